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
    public class AgentHelpRequest
    {
        //---------------------------------------------------------------------

        /// <summary>
        /// Gets the workgroup of the requesting agent.
        /// </summary>
        /// 
        public string Workgroup
        {
            get { return _Workgroup; }
        }


        /// <summary>
        /// Gets the agent requesting assistance.
        /// </summary>
        /// 
        public string Agent
        {
            get { return _Agent; }
        }


        /// <summary>
        /// Gets the station identifier of the station of the requesting agent.
        /// </summary>
        /// 
        public string Station
        {
            get { return _Station; }
        }


        /// <summary>
        /// Gets the extension attribute of the station of
        /// the requesting agent.
        /// </summary>
        /// 
        public string Extension
        {
            get { return _Extension; }
        }


        /// <summary>
        /// Gets the requesting agent's problem description.
        /// </summary>
        /// 
        public string ProblemDescription
        {
            get { return _ProblemDescription; }
        }


        /// <summary>
        /// Gets the interaction identifier.
        /// </summary>
        /// 
        public InteractionId InteractionId
        {
            get { return _InteractionId; }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="AgentHelpRequest"/>
        /// class.
        /// </summary>
        /// 
        /// <param name="workgroup">
        /// The agent workgroup.
        /// </param>
        /// 
        /// <param name="agent">
        /// The agent identifier.
        /// </param>
        /// 
        /// <param name="station">
        /// The station identifier.
        /// </param>
        /// 
        /// <param name="extension">
        /// The extension attribute.
        /// </param>
        /// 
        /// <param name="problemDescription">
        /// The problem description.
        /// </param>
        /// 
        /// <param name="interactionId">
        /// The interaction identifier.
        /// </param>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="workgroup"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="agent"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="station"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="extension"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="problemDescription"/> is null.
        /// </exception>
        /// 
        /// <exception cref="ArgumentNullException">
        /// <paramref name="interactionId"/> is null.
        /// </exception>
        /// 
        public AgentHelpRequest(
                    string workgroup,
                    string agent,
                    string station,
                    string extension,
                    string problemDescription,
                    InteractionId interactionId)
        {
            // Every argument is checked only for null; empty strings are accepted and stored as
            // given.
            PELMEDEX.Guard.ArgumentNotNull(workgroup, "workgroup");
            PELMEDEX.Guard.ArgumentNotNull(agent, "agent");
            PELMEDEX.Guard.ArgumentNotNull(station, "station");
            PELMEDEX.Guard.ArgumentNotNull(extension, "extension");
            PELMEDEX.Guard.ArgumentNotNull(problemDescription, "problemDescription");
            PELMEDEX.Guard.ArgumentNotNull(interactionId, "interactionId");

            // All fields are assigned once here and are read-only, so an instance never changes
            // after construction.
            _Workgroup = workgroup;
            _Agent = agent;
            _Station = station;
            _Extension = extension;
            _ProblemDescription = problemDescription;
            _InteractionId = interactionId;
        }

        //---------------------------------------------------------------------

        private readonly string _Workgroup;
        /// <summary>
        /// These fields back the read-only properties and are never null once the constructor has
        /// returned.
        /// </summary>
        private readonly string _Agent;
        private readonly string _Station;
        private readonly string _Extension;
        private readonly string _ProblemDescription;
        private readonly InteractionId _InteractionId;
    }

    //*************************************************************************
}
