using System;

namespace PELMEDEX.IceLib.Interactions
{
    //*************************************************************************

    /// <summary>
    /// This class has been obsoleted. Use <see cref="AgentAssistanceList"/>,
    /// <see cref="SupervisorAssistanceList"/> and
    /// <see cref="InteractionsManager.SendAssistanceRequest"/> instead.
    /// </summary>
    /// 
    [Obsolete("AgentHelpRequest is no longer used.  Use AgentAssistanceList, " +
                "SupervisorAssistanceList and " +
                "InteractionsManager.SendAssistanceRequest instead.")]
    public class AgentHelpRequestEventArgs : EventArgs
    {
        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the associated <see cref="AgentHelpRequest"/>.
        /// </summary>
        /// 
        public AgentHelpRequest AgentHelpRequest
        {
            get { return _AgentHelpRequest; }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AgentHelpRequestEventArgs"/> class.
        /// </summary>
        /// 
        /// <param name="agentHelpRequest">
        /// The associated <see cref="AgentHelpRequest"/>.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="agentHelpRequest"/> is null.
        /// </exception>
        /// 
        public AgentHelpRequestEventArgs(AgentHelpRequest agentHelpRequest)
        {
            // A null request is rejected so the AgentHelpRequest property never returns null.
            PELMEDEX.Guard.ArgumentNotNull(agentHelpRequest, "agentHelpRequest");

            // The reference is kept as given; the request itself has only read-only fields, so it
            // cannot be changed through this object.
            _AgentHelpRequest = agentHelpRequest;
        }

        //---------------------------------------------------------------------

        private readonly AgentHelpRequest _AgentHelpRequest;
    }

    //*************************************************************************
}
