/*
 * These are process automation server states, 0 (None) to 3 (Down), numbered in sequence, so each
 * value names exactly one state.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalProcessAutomationServerState
    {
        public const int ProcessAutomationServerStateNone = 0;
        public const int ProcessAutomationServerStateRunning = 1;
        public const int ProcessAutomationServerStateShuttingDown = 2;
        public const int ProcessAutomationServerStateDown = 3;
    }
}
