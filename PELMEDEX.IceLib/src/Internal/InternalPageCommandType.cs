/*
 * These are page command codes 0 to 5. Save (3) equals Submit | Cancel bitwise, so compare these
 * codes for equality and do not test them as flags.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalPageCommandType
    {
        public const int PageCommandTypeNone = 0;
        public const int PageCommandTypeSubmit = 1;
        public const int PageCommandTypeCancel = 2;
        public const int PageCommandTypeSave = 3;
        public const int PageCommandTypeHold = 4;
        public const int PageCommandTypeError = 5;
    }
}
