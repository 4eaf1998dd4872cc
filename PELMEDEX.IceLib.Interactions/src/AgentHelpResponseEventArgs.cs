using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents the arguments of an agent help response event.
    /// </summary>
    /// <preliminary />
    /// <threading>Immutable</threading>
    [System.Obsolete("AgentHelpResponse is no longer used.  Use AgentAssistanceList and SupervisorAssistanceList instead.")]
    public class AgentHelpResponseEventArgs : AgentHelpRequestEventArgs
    {
        /// <summary>
        /// Fields are readonly, which keeps the class immutable as its threading note says.
        /// </summary>
        readonly private string _Responder;
        readonly private bool _WillHelp;
        readonly private string _Response;

        /// <summary>
        /// Constructs an instance of <c>AgentHelpResponseEventArgs</c>.
        /// </summary>
        /// <param name="agentHelpRequest">The agent help request.</param>
        /// <param name="responder">The identifier of the agent helper or supervisor helper.</param>
        /// <param name="willHelp">Will the <c>responder</c> help the agent.</param>
        /// <param name="response">The text response.</param>
        public AgentHelpResponseEventArgs(AgentHelpRequest agentHelpRequest, string responder, bool willHelp, string response)
            : base(agentHelpRequest)
        {
            // A null responder or response is rejected, so handlers can use both strings without
            // checking; incoming replies that decode to null fail here.
            Guard.ArgumentNotNull(responder, "responder");
            Guard.ArgumentNotNull(response, "response");

            // The request itself is stored by the base class.
            _Responder = responder;
            _WillHelp = willHelp;
            _Response = response;
        }

        /// <summary>
        /// Gets the responding (second) party of an agent help request.
        /// </summary>
        public string Responder
        {
            get { return _Responder; }
        }

        /// <summary>
        /// Gets the boolean indicating if the <c>Responder</c> will help the agent who is requesting help.
        /// </summary>
        public bool WillHelp
        {
            get { return _WillHelp; }
        }

        /// <summary>
        /// Gets the text response from the <c>Responder</c>.
        /// </summary>
        public string Response
        {
            get { return _Response; }
        }
    }
}
