/*
 * Connects a session to screen recording for quality management. It logs a user in or off with
 * requests that wait for a reply. It turns eight kinds of incoming session notifications into
 * typed .NET events. It also sends acknowledgements and an orphan-rescue request that expect no
 * reply. Logging in registers one shared dispatcher, HandleEventNotification, for all eight
 * notification ids before the login request is sent, and logging off removes it before the logoff
 * request goes out; the m_handlersRegistered flag stops either step from running twice in a row.
 * Each login or logoff call has an async twin that packs its arguments into an
 * AsyncScrRecManagerState, hands it to an AsyncTaskTracker, and later calls the caller's callback
 * with the response, the exception and the cancel flag, while two static helpers classify an
 * IceLibException by its error code.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Uses the Session of the parent QualityManagementManager for all message traffic and for its
    /// async tracker, so everything it sends or receives goes through that one session.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    internal class ScrRecManager
    {
        #region AsyncScrRecManagerState

        /// <summary>
        /// Carries one login or logoff call through the async tracker. The constructor stores the
        /// user id and one completion callback, the work method fills LoginResponse or
        /// LogoffResponse, and the completion method reads that response together with Exception,
        /// Cancelled, UserState and TaskId from the AsyncTaskState base.
        /// </summary>
        internal class AsyncScrRecManagerState : AsyncTaskState
        {
            /// <summary>
            /// Picked by overload resolution when the callback is typed for a login response.
            /// LogoffCompletedCallback stays null on such an instance, which is why
            /// LoginClientAsync pairs it only with LoginClientAsyncCompleted.
            /// </summary>
            public AsyncScrRecManagerState(
                string userId,
                long taskId,
                EventHandler<ResponseEventArgs<CapClientLoginResponse>> completedCallback,
                object userState)
                : base(taskId, userState)
            {
                LoginCompletedCallback = completedCallback;
                UserId = userId;
            }

            /// <summary>
            /// Picked when the callback is typed for a logoff response. LoginCompletedCallback
            /// stays null here, so a state built by this overload is completed only by
            /// LogoffClientAsyncCompleted.
            /// </summary>
            public AsyncScrRecManagerState(
                string userId,
                long taskId,
                EventHandler<ResponseEventArgs<CapClientLogoffResponse>> completedCallback,
                object userState)
                : base(taskId, userState)
            {
                LogoffCompletedCallback = completedCallback;
                UserId = userId;
            }

            #region Public Properties

            /// <summary>
            /// Gets the LoginCompletedCallback.
            /// </summary>
            public EventHandler<ResponseEventArgs<CapClientLoginResponse>> LoginCompletedCallback
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the LogoffCompletedCallback.
            /// </summary>
            public EventHandler<ResponseEventArgs<CapClientLogoffResponse>> LogoffCompletedCallback
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the UserId.
            /// </summary>
            public string UserId { get; private set; }

            /// <summary>
            /// Gets the LoginResponse.
            /// </summary>
            public CapClientLoginResponse LoginResponse { get; internal set; }

            /// <summary>
            /// Gets the LogoffResponse.
            /// </summary>
            public CapClientLogoffResponse LogoffResponse { get; internal set; }

            #endregion 
        }

        #endregion

        #region Message Types

        /// <summary>
        /// Message and event ids used by the screen recording messages.
        /// </summary>
        private static class ScrRecMessageType
        {
            /// <summary>
            /// The first eight values are session event ids for notifications that arrive from the
            /// server; RegisterEventHandlers and DeregisterEventHandlers handle exactly these
            /// eight, and HandleEventNotification switches on them. The remaining values are
            /// manager request ids used as the event id of outgoing messages.
            /// </summary>
            public const uint StartRecordingNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderStartRecording;
            public const uint StopRecordingNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderStopRecording;
            public const uint PauseRecordingsNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderPauseRecordings;
            public const uint ResumeRecordingsNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderResumeRecordings;
            public const uint TransferRecordingNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderTransferRecording;
            public const uint StartupScrRecServerNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderServerStartup;
            public const uint DeleteRecordingNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderDeleteRecording;
            public const uint ConfigChangedNotification = (uint)InternalThinSessionEventIds.eThinSessionEvt_RecorderConfigChanged;
            /// <summary>
            /// The login and logoff ids are sent with SendMessage, and the reply is parsed into a
            /// CapClientLoginResponse or CapClientLogoffResponse.
            /// </summary>
            public const uint CapturePlayLoginRequest = (uint)InternalThinManagerEventIds.eThinManagerReq_ScrRecLoginClient;
            public const uint CapturePlayLogoffRequest = (uint)InternalThinManagerEventIds.eThinManagerReq_ScrRecLogoffClient;
            /// <summary>
            /// The acknowledgement ids from here down, and RescueOrphansRequest, go out through
            /// SendMessageNoResponse, so no reply is read for any of them.
            /// </summary>
            public const uint StartRecordingResponse = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderStartScrRecordingAck;
            public const uint StopRecordingResponse = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderStopScrRecordingAck;
            public const uint PauseRecordingsResponse = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderPauseScrRecordingsAck;
            public const uint ResumeRecordingsResponse = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderResumeScrRecordingsAck;
            public const uint TransferRecordingResponse = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderTransferRecordingAck;
            public const uint RescueOrphansRequest = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderRescueOrphans;
            public const uint DeleteRecordingResponse = (uint)InternalThinManagerEventIds.eThinManagerReq_RecorderDeleteRecordingAck;
        }

        /// <summary>
        /// Error code of an authentication error.
        /// </summary>
        private const int AuthenticationErrorCode = -2147221503;

        /// <summary>
        /// Error code of an authentication error because the user does not exist.
        /// </summary>
        private const int UnknownUserErrorCode = -2147221497;

        #endregion

        #region Private Fields

        /// <summary>
        /// Creates the task ids and runs the work and completion pairs for LoginClientAsync and
        /// LogoffClientAsync; it is built on the same session as m_session.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncScrRecManagerState> m_asyncTaskTracker;
        /// <summary>
        /// The single channel for every outgoing request, acknowledgement and handler registration
        /// in this class; each method that builds a message calls CheckSession on it first.
        /// </summary>
        private readonly Session m_session;
        /// <summary>
        /// True from a successful RegisterEventHandlers until the next successful
        /// DeregisterEventHandlers. This is why a second login skips registration, and why a logoff
        /// without a login only logs a warning.
        /// </summary>
        private bool m_handlersRegistered;

        #endregion

        #region Events

        /// <summary>
        /// Raised by OnStartRecording with the payload decoded into a StartScreenRecordingRequest.
        /// If nothing is subscribed, the notification is dropped without its payload being read;
        /// the same holds for every request-style event below.
        /// </summary>
        internal event EventHandler<RequestEventArgs<StartScreenRecordingRequest>> StartRecording;

        internal event EventHandler<RequestEventArgs<StopScreenRecordingRequest>> StopRecording;

        internal event EventHandler<RequestEventArgs<PauseScreenRecordingsRequest>> PauseRecordings;

        internal event EventHandler<RequestEventArgs<ResumeScreenRecordingsRequest>> ResumeRecordings;

        internal event EventHandler<RequestEventArgs<TransferScreenRecordingRequest>> TransferRecording;

        internal event EventHandler<RequestEventArgs<DeleteScreenRecordingRequest>> DeleteRecording;

        /// <summary>
        /// Carries plain EventArgs; the startup notification's payload is never read.
        /// </summary>
        internal event EventHandler<EventArgs> ServerStartup;

        /// <summary>
        /// Raised with the notification payload decoded into a ConfigChangedEvent.
        /// </summary>
        internal event EventHandler<RequestEventArgs<ConfigChangedEvent>> ConfigChanged;

        #endregion

        /// <summary>
        /// Initializes a new instances of the <see cref="ScrRecManager" /> class.
        /// </summary>
        /// <param name="qualityManagementManager">Parent quality management manager.</param>
        public ScrRecManager(QualityManagementManager qualityManagementManager)
        {
            // Checked before the parent's Session is read, so a null parent throws here rather
            // than a NullReferenceException inside the field setup.
            if (qualityManagementManager == null)
            {
                throw new ArgumentNullException("qualityManagementManager");
            }

            // The tracker and m_session are both built from the same Session property, so async
            // work and direct calls use one connection.
            m_asyncTaskTracker = new AsyncTaskTracker<AsyncScrRecManagerState>(qualityManagementManager.Session);
            m_session = qualityManagementManager.Session;
            m_handlersRegistered = false;
        }

        /// <summary>
        /// Registers event handlers necessary for the user finding/event notification using the associated
        /// session.
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Hooks HandleEventNotification to all eight notification ids. Only LoginClientImpl
            // calls it, and it runs before the login request is sent, so notifications that follow
            // the login already find a dispatcher.
            using (TraceTopics.QualityManagement.scope())
            {
                try
                {
                    // Guards against registering the same handler twice on the session; a second
                    // login only logs a note here.
                    if (m_handlersRegistered == false)
                    {
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.StartRecordingNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.StopRecordingNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.PauseRecordingsNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.ResumeRecordingsNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.TransferRecordingNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.DeleteRecordingNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.StartupScrRecServerNotification,
                            HandleEventNotification);
                        m_session.RegisterMessageHandler(
                            ScrRecMessageType.ConfigChangedNotification,
                            HandleEventNotification);
                        // Set only after all eight registrations have returned. If one throws, the
                        // flag stays false and the next login tries the whole set again.
                        m_handlersRegistered = true;
                    }
                    else
                    {
                        TraceTopics.QualityManagement.note("Event handlers have already been registered");
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and not rethrown, so LoginClientImpl goes on to send
                    // the login request even when registration failed.
                    TraceTopics.QualityManagement.exception(e);
                }
            }
        }

        /// <summary>
        /// Deregisters event handlers necessary for the user finding/event notification using the associated
        /// session.
        /// </summary>
        private void DeregisterEventHandlers()
        {
            // Mirror of RegisterEventHandlers for the same eight ids and the same delegate. Only
            // LogoffClientImpl calls it, before the logoff request is sent, so no notification is
            // dispatched after that point even if the logoff request later fails.
            using (TraceTopics.QualityManagement.scope())
            {
                try
                {
                    // Deregistration is skipped when nothing was registered, for example when
                    // logoff is called without an earlier login.
                    if (m_handlersRegistered)
                    {
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.StartRecordingNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.StopRecordingNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.PauseRecordingsNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.ResumeRecordingsNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.TransferRecordingNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.DeleteRecordingNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.StartupScrRecServerNotification,
                            HandleEventNotification);
                        m_session.DeregisterMessageHandler(
                            ScrRecMessageType.ConfigChangedNotification,
                            HandleEventNotification);
                        
                        // Cleared only after all eight deregistrations succeed, which lets a later
                        // login register the full set again.
                        m_handlersRegistered = false;
                    }
                    else
                    {
                        TraceTopics.QualityManagement.warning("Event handlers have not been registered");
                    }
                }
                catch (Exception e)
                {
                    // Swallowed like the registration failure, so the logoff request is still
                    // sent.
                    TraceTopics.QualityManagement.exception(e);
                }
            }
        }

        /// <summary>
        /// Event handler for when a message is delivered to the MessageReceived event.
        /// </summary>
        /// <param name="sender">Event sender. Unused in this method.</param>
        /// <param name="e">MessageReceivedEventArgs.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void HandleEventNotification(object sender, MessageReceivedEventArgs e)
        {
            // The session calls this for any of the eight registered ids. It routes each id to one
            // On method, which builds the typed request from the payload and raises the matching
            // event. Subscriber code runs inside this call.
            using (TraceTopics.QualityManagement.scope())
            {
                try
                {
                    TraceTopics.QualityManagement.note("EventId={}", e.Message.EventID);

                    // A switch over the uint constants works because every ScrRecMessageType
                    // member is a compile-time const.
                    switch (e.Message.EventID)
                    {
                        case ScrRecMessageType.StartRecordingNotification:
                            OnStartRecording(e.Message);
                            break;
                        case ScrRecMessageType.StopRecordingNotification:
                            OnStopRecording(e.Message);
                            break;
                        case ScrRecMessageType.PauseRecordingsNotification:
                            OnPauseRecordings(e.Message);
                            break;
                        case ScrRecMessageType.ResumeRecordingsNotification:
                            OnResumeRecordings(e.Message);
                            break;
                        case ScrRecMessageType.TransferRecordingNotification:
                            OnTransferRecording(e.Message);
                            break;
                        case ScrRecMessageType.DeleteRecordingNotification:
                            OnDeleteRecording(e.Message);
                            break;
                        case ScrRecMessageType.StartupScrRecServerNotification:
                            OnServerStartup(e.Message);
                            break;
                        case ScrRecMessageType.ConfigChangedNotification:
                            OnConfigChanged(e.Message);
                            break;
                        // The handler is registered only for the eight ids above, so this branch
                        // is reached only if the session delivers some other id to this delegate;
                        // the message is logged and ignored.
                        default:
                            TraceTopics.QualityManagement.warning(
                                "Unknown message received EventId={}",
                                e.Message.EventID);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    // Unlike the registration methods, a failure here, including one thrown by a
                    // subscriber or by payload parsing, is rethrown to the session after it is
                    // logged.
                    throw;
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that Start screen recording action is requested
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnStartRecording(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                // The event is copied to a local first, so a subscriber removed between the null
                // check and the call cannot make the call hit null; every On method follows this
                // pattern.
                var handler = StartRecording;

                if (handler != null)
                {
                    // The payload reader is handed to the request's constructor only here, after a
                    // subscriber is known to exist.
                    handler(
                        this,
                        new RequestEventArgs<StartScreenRecordingRequest>(new StartScreenRecordingRequest(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that Stop screen recording is requested
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnStopRecording(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                var handler = StopRecording;

                if (handler != null)
                {
                    handler(
                        this,
                        new RequestEventArgs<StopScreenRecordingRequest>(new StopScreenRecordingRequest(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that Pause screen recording is requested
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnPauseRecordings(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                var handler = PauseRecordings;

                if (handler != null)
                {
                    handler(
                        this,
                        new RequestEventArgs<PauseScreenRecordingsRequest>(new PauseScreenRecordingsRequest(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that Resume screen recording is requested
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnResumeRecordings(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                var handler = ResumeRecordings;

                if (handler != null)
                {
                    handler(
                        this,
                        new RequestEventArgs<ResumeScreenRecordingsRequest>(new ResumeScreenRecordingsRequest(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that a recording transfer is requested
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnTransferRecording(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                var handler = TransferRecording;

                if (handler != null)
                {
                    handler(
                        this,
                        new RequestEventArgs<TransferScreenRecordingRequest>(new TransferScreenRecordingRequest(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that a recording deletion is requested
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnDeleteRecording(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                var handler = DeleteRecording;

                if (handler != null)
                {
                    handler(
                        this,
                        new RequestEventArgs<DeleteScreenRecordingRequest>(new DeleteScreenRecordingRequest(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that a screen recording server startup notification
        /// </summary>
        /// <param name="messge">Message to be processed.</param>
        private void OnServerStartup(Message messge)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                // The message argument is not used; subscribers learn only that the server
                // started.
                var handler = ServerStartup;

                if (handler != null)
                {
                    handler(
                        this,
                        new EventArgs());
                }
            }
        }

        /// <summary>
        /// Method to process an incoming notification that a screen recording configuration changed.
        /// </summary>
        /// <param name="message">Message to be processed.</param>
        private void OnConfigChanged(Message message)
        {
            using (TraceTopics.QualityManagement.scope())
            {
                var handler = ConfigChanged;

                if (handler != null)
                {
                    handler(
                        this,
                        new RequestEventArgs<ConfigChangedEvent>(new ConfigChangedEvent(message.Payload.Reader)));
                }
            }
        }

        /// <summary>
        /// Implementation for Login Client
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>CapClientLoginResponse</returns>
        private CapClientLoginResponse LoginClientImpl(string userId)
        {
            // Shared by LoginClient and the async work method. The order is: check the session,
            // register the dispatcher, build the login message with the serialized user id, send
            // it and wait for the reply, and parse that reply into the result. Any exception is
            // logged and rethrown, so callers see the original failure.
            try
            {
                m_session.CheckSession();
                // Runs before the request is built, so the dispatcher is in place by the time the
                // server might start sending recording notifications.
                RegisterEventHandlers();
                CapClientLoginResponse responseMsg = null;
                Message request = m_session.CreateMessage(ScrRecMessageType.CapturePlayLoginRequest);
                new CapClientLoginRequest(userId).serialize(request.Payload.Writer);
                // SendMessage returns the reply message, so this call does not return until a
                // reply is available or the send fails.
                Message response = m_session.SendMessage(request);
                responseMsg = new CapClientLoginResponse(response.Payload.Reader);
                return responseMsg;
            }
            catch (Exception exception)
            {
                TraceTopics.QualityManagement.exception(exception);
                throw;
            }
        }

        /// <summary>
        /// Login a user to our notification service.
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>CapClientLoginResponse</returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "userId")]
        public CapClientLoginResponse LoginClient(string userId)
        {
            // Synchronous login. Arguments are checked on the caller's thread before any session
            // call; all network work is done by LoginClientImpl.
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.  userId={}", userId);
                try
                {
                    // A null userId is rejected by Guard, and the next line rejects an empty
                    // string, so LoginClient("") throws ArgumentException without touching the
                    // session or the handler registration.
                    Guard.ArgumentNotNull(userId, "userId");
                    if (userId.Length == 0) { throw new ArgumentException("userId"); }
                    return LoginClientImpl(userId);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Login client (async)
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="completedCallback">Callback routine</param>
        /// <param name="userState">User state</param>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "userId")]
        public void LoginClientAsync(string userId, EventHandler<ResponseEventArgs<CapClientLoginResponse>> completedCallback, object userState)
        {
            // The task id is taken before the arguments are checked, so a call rejected below
            // still uses up an id; it also labels the trace context for this call.
            long taskId = m_asyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.status("Invoked.  userId={}", userId);
                try
                {
                    // Argument errors are thrown straight to the caller, not delivered through
                    // completedCallback, because no task has been started yet.
                    Guard.ArgumentNotNull(userId, "userId");
                    if (userId.Length == 0) { throw new ArgumentException("userId"); }

                    // Because completedCallback is typed for a login response, this resolves to
                    // the login constructor, so only LoginCompletedCallback is set.
                    var asyncState = new AsyncScrRecManagerState(
                        userId,
                        taskId,
                        completedCallback,
                        userState);

                    // Hands the state to the tracker with its work method and its completion
                    // method; LoginClientAsyncPerformTask fills LoginResponse, and
                    // LoginClientAsyncCompleted delivers it.
                    m_asyncTaskTracker.PerformTask(
                        asyncState,
                        LoginClientAsyncPerformTask,
                        LoginClientAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }


        /// <summary>
        /// Async task wrapper for LoginClient()
        /// </summary>
        /// <param name="asyncState">AsyncScrRecManagerState object</param>
        [ExcludeFromCodeCoverage]
        private void LoginClientAsyncPerformTask(AsyncScrRecManagerState asyncState)
        {
            // Work step of LoginClientAsync. It does the same network sequence as the synchronous
            // call and stores the result on the state. On failure the exception is logged and
            // rethrown to the tracker, and LoginResponse keeps its default of null.
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    asyncState.LoginResponse = LoginClientImpl(
                        asyncState.UserId);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async method called upon completion or failure of the LoginClientAsyncPerformTask wrapper.
        /// </summary>
        /// <param name="asyncState">AsyncScrRecManagerState object contains the response data.</param>
        private void LoginClientAsyncCompleted(AsyncScrRecManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.QualityManagement.note("Invoked.");
                // Completion step of LoginClientAsync. It reads the callback from the state rather
                // than from a field, so each call reports only to the callback it was given.
                EventHandler<ResponseEventArgs<CapClientLoginResponse>> handler = asyncState.LoginCompletedCallback;
                if (handler != null)
                {
                    try
                    {
                        // Bundles the response with the base state's Exception, Cancelled and
                        // UserState, so the callback can tell success from failure or
                        // cancellation; after a failure the response is null.
                        var clientLoginResponseArgs = new ResponseEventArgs<CapClientLoginResponse>(
                            asyncState.LoginResponse,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        TraceTopics.QualityManagement.verbose("Calling event handler");
                        handler(this, clientLoginResponseArgs);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.QualityManagement.exception(exception);
                        // An exception thrown by the caller's callback is logged and rethrown out
                        // of the completion step.
                        throw;
                    }
                }
                else
                {
                    // With no callback, the call finishes silently and its response is only logged
                    // at verbose level.
                    TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                }
            }
        }

        /// <summary>
        /// Implementation for Logoff Client
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>CapClientLogoffResponse</returns>
        private CapClientLogoffResponse LogoffClientImpl(string userId)
        {
            // Mirror of LoginClientImpl for logoff. It removes the dispatcher before building and
            // sending the logoff request, then parses the reply into a CapClientLogoffResponse.
            try
            {
                m_session.CheckSession();
                // Deregistration comes before the request, so notifications stop being dispatched
                // even when the logoff request itself fails.
                DeregisterEventHandlers();
                CapClientLogoffResponse responseMsg = null;
                Message request = m_session.CreateMessage(ScrRecMessageType.CapturePlayLogoffRequest);
                new CapClientLogoffRequest(userId).serialize(request.Payload.Writer);
                Message response = m_session.SendMessage(request);
                responseMsg = new CapClientLogoffResponse(response.Payload.Reader);
                return responseMsg;
            }
            catch (Exception exception)
            {
                TraceTopics.QualityManagement.exception(exception);
                throw;
            }
        }

        /// <summary>
        /// Logoff a user to our notification service.
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>CapClientLogoffResponse</returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "userId")]
        public CapClientLogoffResponse LogoffClient(string userId)
        {
            // Synchronous logoff, with the same null and empty checks as LoginClient before any
            // session call is made.
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.  userId={}", userId);
                try
                {
                    Guard.ArgumentNotNull(userId, "userId");
                    if (userId.Length == 0) { throw new ArgumentException("userId"); }
                    return LogoffClientImpl(userId);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Logoff client (async)
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="completedCallback">Callback routine</param>
        /// <param name="userState">User state</param>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "userId")]
        public void LogoffClientAsync(string userId, EventHandler<ResponseEventArgs<CapClientLogoffResponse>> completedCallback, object userState)
        {
            // As in LoginClientAsync, the id is taken before the checks and also labels the trace
            // context.
            long taskId = m_asyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.status("Invoked.  userId={}", userId);
                try
                {
                    Guard.ArgumentNotNull(userId, "userId");
                    if (userId.Length == 0) { throw new ArgumentException("userId"); }

                    var asyncState = new AsyncScrRecManagerState(
                        userId,
                        taskId,
                        completedCallback,
                        userState);

                    m_asyncTaskTracker.PerformTask(
                        asyncState,
                        LogoffClientAsyncPerformTask,
                        LogoffClientAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }


        /// <summary>
        /// Async task wrapper for LogoffClient()
        /// </summary>
        /// <param name="asyncState">AsyncScrRecManagerState object</param>
        [ExcludeFromCodeCoverage]
        private void LogoffClientAsyncPerformTask(AsyncScrRecManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    // Stores the logoff reply on the state; on failure the exception is rethrown
                    // to the tracker, and LogoffResponse stays null.
                    asyncState.LogoffResponse = LogoffClientImpl(
                        asyncState.UserId);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async method called upon completion or failure of the LogoffClientAsyncPerformTask wrapper.
        /// </summary>
        /// <param name="asyncState">AsyncScrRecManagerState object contains the response data.</param>
        private void LogoffClientAsyncCompleted(AsyncScrRecManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.QualityManagement.note("Invoked.");
                // Reads the logoff callback set by the logoff constructor; for this state
                // LoginCompletedCallback is null and is never used.
                EventHandler<ResponseEventArgs<CapClientLogoffResponse>> handler = asyncState.LogoffCompletedCallback;
                if (handler != null)
                {
                    try
                    {
                        var clientLogoffResponseArgs = new ResponseEventArgs<CapClientLogoffResponse>(
                            asyncState.LogoffResponse,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        TraceTopics.QualityManagement.verbose("Calling event handler");
                        handler(this, clientLogoffResponseArgs);
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.QualityManagement.exception(exception);
                        throw;
                    }
                }
                else
                {
                    TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                }
            }
        }

        /// <summary>
        /// Send the start screen recording acknowledgement
        /// </summary>
        /// <param name="response">Response to send</param>
        public void StartScrRecordingAck(StartScreenRecordingResponse response)
        {
            // Sends the caller-built response under the start acknowledgement id. It does not wait
            // for a reply, so returning only means the message was handed to the session. The
            // other acknowledgement methods below differ only in the response type and message id.
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.StartRecordingResponse);
                    response.serialize(request.Payload.Writer);
                    // The response is serialized into the payload before sending. It is not
                    // null-checked here, so a null response fails at serialize, and that exception
                    // is logged and rethrown.
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Send the stop screen recording acknowledgement
        /// </summary>
        /// <param name="response">Response to send</param>
        public void StopScrRecordingAck(StopScreenRecordingResponse response)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.StopRecordingResponse);
                    response.serialize(request.Payload.Writer);
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Send the pause screen recording acknowledgement
        /// </summary>
        /// <param name="response">Response to send</param>
        public void PauseScrRecordingsAck(PauseScreenRecordingsResponse response)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.PauseRecordingsResponse);
                    response.serialize(request.Payload.Writer);
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Send the resume screen recording acknowledgement
        /// </summary>
        /// <param name="response">Response to send</param>
        public void ResumeScrRecordingsAck(ResumeScreenRecordingsResponse response)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.ResumeRecordingsResponse);
                    response.serialize(request.Payload.Writer);
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Send the transfer recording acknowledgement
        /// </summary>
        /// <param name="response">Response to send</param>
        public void TransferRecordingAck(TransferScreenRecordingResponse response)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.TransferRecordingResponse);
                    response.serialize(request.Payload.Writer);
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Send the delete screen recording acknowledgement
        /// </summary>
        /// <param name="response">Response to send</param>
        public void DeleteRecordingAck(DeleteScreenRecordingResponse response)
        {
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.DeleteRecordingResponse);
                    response.serialize(request.Payload.Writer);
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Send the rescue screen orphans request
        /// </summary>
        /// <param name="msgData">Message data</param>
        public void OrphanRescue(RescueScreenOrphansRequest msgData)
        {
            // Uses the same fire-and-forget send as the acknowledgements, but it is a request sent
            // on this side's own initiative rather than a reply to a notification.
            using (TraceContext.SessionIdFromSession(m_session))
            using (TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    m_session.CheckSession();
                    Message request = m_session.CreateMessage(ScrRecMessageType.RescueOrphansRequest);
                    msgData.serialize(request.Payload.Writer);
                    m_session.SendMessageNoResponse(request);
                }
                catch (Exception exception)
                {
                    TraceTopics.QualityManagement.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines if error code represents an authentication error.
        /// </summary>
        /// <param name="ex">IceLibException to check</param>
        /// <returns>True if exception is an authentication error</returns>
        public static bool IsAuthenticationError(IceLibException ex)
        {
            // A null exception is treated as "not this error" rather than throwing, so callers can
            // pass the result of a cast straight in.
            if (ex == null)
            {
                return false;
            }

            // An exact match on one code. The two error codes differ, so for any one exception at
            // most one of IsAuthenticationError and IsUnknownUserError returns true.
            return ex.ErrorCode == AuthenticationErrorCode;
        }

        /// <summary>
        /// Determines if error code represents an authentication error because the user does not exist.
        /// </summary>
        /// <param name="ex">IceLibException to check</param>
        /// <returns>True if exception is an authentication error</returns>
        public static bool IsUnknownUserError(IceLibException ex)
        {
            if (ex == null)
            {
                return false;
            }

            // An exception carrying AuthenticationErrorCode returns false here; only the
            // unknown-user code matches.
            return ex.ErrorCode == UnknownUserErrorCode;
        }
    }
}
