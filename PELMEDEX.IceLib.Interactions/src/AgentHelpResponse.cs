using System;
using System.ComponentModel;


using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Used to handle agent help requests.
    /// </summary>
    /// <preliminary />
    /// <threading>Synchronized</threading>
    [System.Obsolete("AgentHelpResponse is no longer used.  Use AgentAssistanceList and SupervisorAssistanceList instead.")]
    public class AgentHelpResponse
    {

        #region Class Data

        private readonly InteractionsManager _InteractionsManager;
        private readonly AsyncTaskTracker<AsyncAgentHelpResponseState> _AsyncTaskTracker;

        #endregion


        #region Events

        /// <summary>
        /// Raised when an agent requests help.
        /// </summary>
        public event EventHandler<AgentHelpRequestEventArgs> AgentHelpRequested;

        /// <summary>
        /// Raised when a response to an agent help request is received.
        /// </summary>
        public event EventHandler<AgentHelpResponseEventArgs> AgentHelpResponseReceived;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates an <c>AgentHelpResponse</c> connected to the given interactions manager.
        /// </summary>
        /// <param name="interactionsManager">The interactions manager from which 
        ///   to get responses.</param>
        public AgentHelpResponse(InteractionsManager interactionsManager)
        {
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            // The tracker is bound to the same session that is used for sending responses.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncAgentHelpResponseState>(interactionsManager.Session);
            _InteractionsManager = interactionsManager;
            // Registering lets the manager route incoming help requests and supervisor replies to
            // HandleAgentHelpRequest and HandleAgentHelpSupvResponse.
            _InteractionsManager.RegisterAgentHelpResponse(this);
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the <c>InteractionsManager</c> associated with this instance of <c>AgentHelpResponse</c>.
        /// </summary>
        public InteractionsManager InteractionsManager
        {
            get { return _InteractionsManager; }
        }

        #endregion


        #region Methods

        private void SendResponseImpl(AgentHelpRequest agentHelpRequest, bool willHelp, string response)
        {
            // Fails before a message is built if the session is not usable.
            _InteractionsManager.Session.CheckSession();

            Message message;
            // Message type 410 is the supervisor's reply to a help request; the server decodes the
            // payload by position, so the write order below must not change.
            message = _InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AgentHelpResponse);
            // The request fields are echoed back in the same order HandleAgentHelpRequest reads
            // them, followed by willHelp and the response text.
            message.Payload.Writer.Write(agentHelpRequest.Workgroup)
                .Write(agentHelpRequest.Agent)
                .Write(agentHelpRequest.Station)
                .Write(agentHelpRequest.Extension)
                .Write(agentHelpRequest.ProblemDescription)
                .Write(agentHelpRequest.InteractionId.WireId)
                .Write(willHelp)
                .Write(response)
                ;
            // Throws on a network or server error, so a failed send reaches the caller of
            // SendResponse or becomes the async task's Exception.
            _InteractionsManager.Session.SendMessageAndThrowIfError(message);
        }

        /// <summary>
        /// Sends a response to the specified agent help request.
        /// </summary>
        /// <param name="agentHelpRequest">The agent help request that we want to respond to.  Note
        ///   that this is the event arguments passed to the <c>AgentHelpRequested</c> event handler.</param>
        /// <param name="willHelp">Set to <c>true</c> if we will be able to help.</param>
        /// <param name="response">The text message to pass back to the agent indicating 
        ///   our response.  If <c>willHelp</c> is <c>false</c>, this should indicate why,
        ///   if we wish to pass along a reason.</param>
        /// <exception cref="IceLibException">Thrown if a network or server error occurs.</exception>
        public void SendResponse(AgentHelpRequest agentHelpRequest, bool willHelp, string response)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(agentHelpRequest, "agentHelpRequest");
                    // The response text is required even when willHelp is false; pass an empty
                    // string for no reason.
                    Guard.ArgumentNotNull(response, "response");

                    // Request validation runs before this scope, since a null request has no
                    // interaction id to trace.
                    using (TraceContext.InteractionId.create(agentHelpRequest.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Invoked.");
                        SendResponseImpl(agentHelpRequest, willHelp, response);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Asynchronously sends a response to the specified agent help request.
        /// </summary>
        /// <param name="agentHelpRequest">The agent help request that we want to respond to.  Note
        ///   that this is the event arguments passed to the <c>AgentHelpRequested</c> event handler.</param>
        /// <param name="willHelp">Set to <c>true</c> if we will be able to help.</param>
        /// <param name="response">The text message to pass back to the agent indicating 
        ///   our response.  If <c>willHelp</c> is <c>false</c>, this should indicate why,
        ///   if we wish to pass along a reason.</param>
        /// <param name="completedCallback">The callback that is invoked when the response is sent.</param>
        /// <param name="userState">The caller's context plugged into the asynchronous call.</param>
        /// <exception cref="IceLibException">Thrown if a network or server error occurs.</exception>
        public void SendResponseAsync(AgentHelpRequest agentHelpRequest, bool willHelp, string response, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is taken before validation so that even an argument failure is traced
            // under this task's id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    Guard.ArgumentNotNull(agentHelpRequest, "agentHelpRequest");
                    Guard.ArgumentNotNull(response, "response");

                    using (TraceContext.InteractionId.create(agentHelpRequest.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Invoked.");
                        var asyncState = new AsyncAgentHelpResponseState(agentHelpRequest, willHelp, response, taskId, completedCallback, userState);
                        // Only argument checks and queuing happen on the calling thread; the send
                        // runs in SendResponseAsyncPerformTask and the callback runs in
                        // SendResponseAsyncCompleted.
                        _AsyncTaskTracker.PerformTask(asyncState, SendResponseAsyncPerformTask, SendResponseAsyncCompleted);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }
        private void SendResponseAsyncPerformTask(AsyncAgentHelpResponseState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(asyncState._AgentHelpRequest.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    SendResponseImpl(asyncState._AgentHelpRequest, asyncState._WillHelp, asyncState._Response);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }
        private void SendResponseAsyncCompleted(AsyncAgentHelpResponseState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(asyncState._AgentHelpRequest.InteractionId.WireId))
            {
                // The exception, cancel flag and user state come from the tracker's task state.
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise is used so that a null callback or a throwing handler is dealt with by
                // the helper and traced, not passed back to the tracker.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions);
            }
        }

        private void OnAgentHelpRequested(AgentHelpRequestEventArgs e)
        {
            using (TraceContext.InteractionId.create(e.AgentHelpRequest.InteractionId.WireId))
            {
                TraceTopics.Interactions.note("agent={}, problem={}", e.AgentHelpRequest.Agent, e.AgentHelpRequest.ProblemDescription);
                // Handlers receive the request inside the interaction's trace scope, so their own
                // trace output carries its id.
                EventHelper.SafeRaise(AgentHelpRequested, this, e, TraceTopics.Interactions);
            }
        }

        private void OnAgentHelpResponseReceived(AgentHelpResponseEventArgs e)
        {
            TraceTopics.Interactions.note("agent={}, problem={}, responder={}, willHelp={}, response={}", e.AgentHelpRequest.Agent, e.AgentHelpRequest.ProblemDescription, e.Responder, e.WillHelp, e.Response);
            EventHelper.SafeRaise(AgentHelpResponseReceived, this, e, TraceTopics.Interactions);
        }

        internal void HandleAgentHelpRequest(Message message)
        {
            try
            {
                string workgroup;
                string agent;
                string station;
                string extension;
                string description;
                uint interactionId;
                workgroup = message.Payload.Reader.ReadString();
                agent = message.Payload.Reader.ReadString();
                station = message.Payload.Reader.ReadString();
                extension = message.Payload.Reader.ReadString();
                description = message.Payload.Reader.ReadString();
                // The interaction is carried as a 32-bit wire id and wrapped in an InteractionId
                // here.
                interactionId = message.Payload.Reader.ReadUInt32();
                var request = new AgentHelpRequest(workgroup, agent, station, extension, description, new InteractionId(interactionId));
                using (TraceContext.InteractionId.create(request.InteractionId.WireId))
                {
                    var e = new AgentHelpRequestEventArgs(request);
                    OnAgentHelpRequested(e);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        internal void HandleAgentHelpSupvResponse(Message message)
        {
            try
            {
                string workgroup;
                string agent;
                string station;
                string extension;
                string description;
                uint interactionId;
                string responder;
                bool willHelp;
                string response;
                // Fields are read strictly in wire order; reading one out of place shifts every
                // later field.
                workgroup = message.Payload.Reader.ReadString();
                agent = message.Payload.Reader.ReadString();
                station = message.Payload.Reader.ReadString();
                extension = message.Payload.Reader.ReadString();
                description = message.Payload.Reader.ReadString();
                interactionId = message.Payload.Reader.ReadUInt32();
                // On a reply the flag is read before the responder's name, which differs from the
                // outgoing order (response text last, no responder field); keep this sequence
                // matched to the server.
                willHelp = message.Payload.Reader.ReadBoolean();
                responder = message.Payload.Reader.ReadString();
                response = message.Payload.Reader.ReadString();
                var request = new AgentHelpRequest(workgroup, agent, station, extension, description, new InteractionId(interactionId));
                using (TraceContext.InteractionId.create(request.InteractionId.WireId))
                {
                    var e = new AgentHelpResponseEventArgs(request, responder, willHelp, response);
                    OnAgentHelpResponseReceived(e);
                }
            }
            catch (Exception e)
            {
                TraceTopics.Interactions.exception(e);
                throw;
            }
        }

        #endregion


        #region Helper Classes

        /// <summary>
        /// Carries the arguments of one SendResponseAsync call to the worker and completion steps;
        /// the fields are readonly, so nothing changes after queuing.
        /// </summary>
        private class AsyncAgentHelpResponseState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly AgentHelpRequest _AgentHelpRequest;
            public readonly bool _WillHelp;
            public readonly string _Response;

            public AsyncAgentHelpResponseState(AgentHelpRequest agentHelpRequest, bool willHelp, string response, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _AgentHelpRequest = agentHelpRequest;
                _WillHelp = willHelp;
                _Response = response;
                _CompletedCallback = completedCallback;
            }
        }

        #endregion
    }
}
