/*
 * Three lookups answer, for a thin manager request id or thin session event id, whether it belongs
 * to a special tracing set. Each ContainsEntry is a switch that returns true only for its listed
 * ids and false for any other value. The first class's summary says its ids skip tracing when
 * called via ThinTracing.
 */
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Methods to determine if a given request does or does not use tracing when called via ThinTracing
    /// </summary>
    internal static class InternalThinManagerNoTrace
    {
        public static bool ContainsEntry(long requestId)
        {
            switch (requestId)
            {
                // Both password change requests belong to this set; every other request id falls
                // through to default and returns false.
                case InternalThinManagerEventIds.eThinManagerReq_ChangePassword:
                case InternalThinManagerEventIds.eThinManagerReq_AdminChangePassword:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Uses the same switch pattern as above, here listing the two workflow requests.
    /// </summary>
    internal static class InternalThinManagerObfuscateTracing
    {
        public static bool ContainsEntry(long requestId)
        {
            switch (requestId)
            {
                case InternalThinManagerEventIds.eThinManagerReq_StartWorkflow:
                case InternalThinManagerEventIds.eThinManagerReq_SendWorkflowCommand:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Takes a session event id rather than a manager request id, and lists only the work item show
    /// page event.
    /// </summary>
    internal static class InternalThinSessionObfuscateTracing
    {
        public static bool ContainsEntry(long requestId)
        {
            switch (requestId)
            {
                case InternalThinSessionEventIds.eThinSessionEvt_WorkItemShowPage:
                    return true;
                default:
                    return false;
            }
        }
    }
}
