/*
 * A concrete assistance list that adds no behavior of its own: the base constructor validates the
 * manager and takes its shared cache, then this constructor traces the new instance.
 */
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    //*************************************************************************

    /// <summary>
    /// Provides a read-only list of requests for assistance for the logged-in
    /// agent.
    /// </summary>
    /// 
    public class AgentAssistanceList : AssistanceList
    {
        //---------------------------------------------------------------------

        public AgentAssistanceList(InteractionsManager interactionsManager)
            : base(interactionsManager)
        {
            // This traces the subclass's own identifier, separate from the base class's private
            // one; field initializers run before the base constructor, so it is already assigned
            // here.
            PELMEDEX.IceLib.Internal.TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
        }

        //---------------------------------------------------------------------

        private readonly InstanceId _InstanceId = new InstanceId();
    }

    //*************************************************************************
}
