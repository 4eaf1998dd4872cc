/*
 * These are watch-setting bit flags for a process instance. 1, 2 and 4 combine, so tasks plus data
 * is 3, and 0 means none.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalProcessInstanceWatchSettings
    {
        public const int PROCESS_INSTANCE_WATCH_NONE = 0;
        public const int PROCESS_INSTANCE_WATCH_TASKS_ACTIONS = 1;
        public const int PROCESS_INSTANCE_WATCH_DATA = 2;
        public const int PROCESS_INSTANCE_WATCH_NOTES_AND_RELATED_INTERACTIONS = 4;
    }
}
