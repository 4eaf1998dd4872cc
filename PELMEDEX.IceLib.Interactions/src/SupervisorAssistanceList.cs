using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Maintains a list of Assistance requests sent to this supervisor. 
    /// This list will include both the requests that are sent to this supervisor using 
    /// a TSR with directed transfer to supervisor, and those requests made using
    /// SendAssistanceRequest method.
    /// </summary>
    public class SupervisorAssistanceList : AssistanceList
    {
        private readonly InstanceId _InstanceId = new InstanceId();

        /// <summary>
        /// Constructor of the SupervisorAssistanceList. 
        /// </summary>
        /// <param name="interactionsManager">InteractionsManager to use for communicating with the server.</param>
        /// <exception cref="ArgumentNullException">Thrown if interactionsManager is null.</exception>
        /// <exception cref="InvalidOperationException">Thrown if the session has not been connected.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the session or interactions version is a non-release version.</exception>
        public SupervisorAssistanceList(InteractionsManager interactionsManager)
            : base(interactionsManager)
        {
            // All setup, including the connection and version checks listed in the constructor
            // documentation, happens in the AssistanceList base; this constructor only traces its
            // instance id.
            TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
        }
    }
}
