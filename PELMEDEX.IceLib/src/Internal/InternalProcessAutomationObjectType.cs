/*
 * These are process automation object type codes 0 to 4. They are single values, not flags, since
 * Task (3) equals Process | Action bitwise.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalProcessAutomationObjectType
    {
        public const int ProcessAutomationObjectTypeNone = 0;
        public const int ProcessAutomationObjectTypeProcess = 1;
        public const int ProcessAutomationObjectTypeAction = 2;
        public const int ProcessAutomationObjectTypeTask = 3;
        public const int ProcessAutomationObjectTypeScript = 4;
    }
}
