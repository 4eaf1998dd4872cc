using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using PELMEDEX.ThinBridge;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Provides the <see cref="CustomNotification" />.
    /// </summary>
    public class CustomNotification
    {
        private readonly CustomNotificationsCache _CustomNotificationsCache;
        private readonly AsyncTaskTracker<AsyncCustomNotificationState> _AsyncTaskTracker;
        /// <summary>
        /// Each instance gets its own id, used in trace lines and when raising events, to tell
        /// instances apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();

        /// <summary>
        /// Provides the <see cref="CustomNotification" />.
        /// </summary>
        /// <param name="session">An active session.</param>
        public CustomNotification(Session session)
        {
            // The session is checked before either helper is built, so a null session fails here
            // and not inside the tracker or cache.
            Guard.ArgumentNotNull(session, "session");

            _AsyncTaskTracker = new AsyncTaskTracker<AsyncCustomNotificationState>(session);
            // The cache is obtained per session, so all CustomNotification objects on one session
            // share it and its Session.
            _CustomNotificationsCache = CustomNotificationsCache.GetInstance(session);
        }

        #region Sending Methods

        CustomMessage SendCustomNotificationImpl(CustomRequest request, bool serverWaits)
        {
            // A request that already had an application value written is refused here. Such
            // requests belong to SendApplicationRequest, and the same localized error as a
            // malformed payload is thrown.
            if (request.WasApplicationValueWritten)
            {
                throw new InvalidOperationException(
                    Localization.LoadString(_CustomNotificationsCache.Session, "INVALID_CUSTOM_MESSAGE_FORMAT"));
            }

            // The argument list must support strings. Even an empty string must be accompaied
            // by a length of '0'. Not all client SDKs present an actual string. Java can only
            // support bytes. This code takes a best guess of how many strings are provided.
            string[] argumentList;
            try
            {
                // An empty payload becomes an empty argument list without reading the stream. The
                // reader is never asked for strings when there are no bytes at all.
                if (request._Payload.Reader.BaseStream.Length == 0)
                {
                    argumentList = new string[] {};
                }
                else
                {
                    // The reader is rewound first, so a payload that was already read or written
                    // through is parsed from its start.
                    request._Payload.Reset();
                    argumentList = request._Payload.Reader.ReadStrings();
                }
            }
            catch (Exception)
            {
                // Any failure while parsing the payload into strings is reported as one
                // InvalidOperationException with the localized format message. The original
                // exception is not passed on.
                throw new InvalidOperationException(
                    Localization.LoadString(_CustomNotificationsCache.Session, "INVALID_CUSTOM_MESSAGE_FORMAT"));
            }

            // Whether the call blocks for a reply is decided by serverWaits. It is true only for
            // the deprecated SendServerRequest forms.
            return _CustomNotificationsCache.SendCustomNotificationImpl(this, request, argumentList, serverWaits);
        }

        #region Send server request - Async

        private void SendCustomNotificationAsyncPerformTask(AsyncCustomNotificationState asyncState)
        {
            // The session id and task id are set up again here because this step runs under the
            // tracker, not inside the caller's scopes.
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    asyncState._OutputResponse = SendCustomNotificationImpl(asyncState._InputRequest, asyncState._ServerWaits);
                    TraceTopics.Session.status("_OutputResponse: {}", asyncState._OutputResponse.ToString());
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    // The exception is rethrown unchanged after tracing, so the tracker's
                    // completion sees the original failure.
                    throw;
                }
            }
        }

        private void SendCustomNotificationAsyncCompleted(AsyncCustomNotificationState asyncState)
        {
            // The completion step opens no TraceTopics scope, only the context ids.
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                if (asyncState._NoResponse)
                {
                    AsyncCompletedEventArgs e =
                        new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    // The server-waits flag is passed along to SafeRaise with the event args.
                    EventHelper.SafeRaise(asyncState._AsyncCompletedCallback, this, e, TraceTopics.Session,
                        asyncState._ServerWaits);
                }
                else
                {
                    // The response is only meaningful when no exception occurred. On failure,
                    // _OutputResponse is still unset.
                    SendCompletedEventArgs e = new SendCompletedEventArgs(asyncState._OutputResponse,
                        asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState._AsyncSendCompletedCallback, this, e, TraceTopics.Session,
                        asyncState._ServerWaits);
                }
            }
        }

        #endregion

        CustomMessage SendApplicationMessageImpl(CustomRequest request)
        {
            return _CustomNotificationsCache.SendApplicationMessageImpl(this, request);
        }

        #region Send application message

        void SendApplicationMessageAsyncPerformTask(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    asyncState._OutputResponse = SendApplicationMessageImpl(asyncState._InputRequest);
                    TraceTopics.Session.status("_OutputResponse: {}", asyncState._OutputResponse.ToString());
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        void SendApplicationMessageAsyncCompleted(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._AsyncCompletedCallback, this, e, TraceTopics.Session);
            }
        }

        #endregion

        #region Watching members - Async

        void WatchingAsyncPerformTask(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // A null type list passes through as null, which is the stop case. Otherwise
                    // the array is copied into a new list, so later changes to the caller's array
                    // do not reach the cache.
                    WatchImpl(asyncState._StartWatch,
                        asyncState._MessageTypesAdded == null
                            ? null
                            : new List<CustomMessageHeader>(asyncState._MessageTypesAdded));
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        void WatchingAsyncCompleted(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._AsyncCompletedCallback, this, e, TraceTopics.Session);
            }
        }

        void ChangeWatchingAsyncPerformTask(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    // Both arrays are copied into new lists before the cache update, for the same
                    // reason as in WatchingAsyncPerformTask.
                    ChangeWatchImpl(
                        new List<CustomMessageHeader>(asyncState._MessageTypesAdded),
                        new List<CustomMessageHeader>(asyncState._MessageTypesRemoved));
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        #endregion

        #endregion

        #region Custom Notification

        /// <summary>
        /// Asynchronously sends a custom notification to the server.
        /// </summary>
        /// <param name="customRequest">The custom request to be sent to the server.</param>
        public void SendServerRequestNoResponse(CustomRequest customRequest)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. customRequest={}", customRequest);

                try
                {
                    Guard.ArgumentNotNull(customRequest, "customRequest");

                    SendCustomNotificationImpl(customRequest, false);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously sends a custom notification to the server.
        /// </summary>
        /// <param name="customRequest">The custom request to be sent to the server.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        public void SendServerRequestNoResponseAsync(CustomRequest customRequest,
            EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes, so every trace line for this call,
            // including a validation failure, carries it.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. customRequest={}", customRequest);

                try
                {
                    // Validation runs inside the try, so a null argument is traced before it is
                    // rethrown to the caller, and no task is started.
                    Guard.ArgumentNotNull(customRequest, "customRequest");

                    // This CustomRequest plus AsyncCompletedEventArgs callback constructor selects
                    // the one-way form, with _ServerWaits false.
                    asyncState = new AsyncCustomNotificationState(customRequest, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendCustomNotificationAsyncPerformTask,
                        SendCustomNotificationAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends a custom notification to the server and waits for a response
        /// </summary>
        /// <param name="customRequest">The custom request to be sent to the server.</param>
        /// <returns>
        /// The response as an array of bytes.
        /// </returns>
        [Obsolete(
            "SendServerRequest has been deprecated. Handlers do not send responses. Use SendServerRequestNoResponse instead."
            )]
        public CustomMessage SendServerRequest(CustomRequest customRequest)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. customRequest={}", customRequest);

                try
                {
                    Guard.ArgumentNotNull(customRequest, "customRequest");

                    return SendCustomNotificationImpl(customRequest, true);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends a custom notification to the server and waits for a response asynchronously.
        /// </summary>
        /// <param name="customRequest">The custom request to be sent to the server.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        [Obsolete(
            "SendServerRequestAsync has been deprecated. Handlers do not send responses. Use SendServerRequestNoResponseAsync instead."
            )]
        public void SendServerRequestAsync(CustomRequest customRequest,
            EventHandler<SendCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. customRequest={}", customRequest);

                try
                {
                    Guard.ArgumentNotNull(customRequest, "customRequest");

                    // The SendCompletedEventArgs callback selects the constructor that sets
                    // _ServerWaits true and carries the response back in the event args.
                    asyncState = new AsyncCustomNotificationState(customRequest, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendCustomNotificationAsyncPerformTask,
                        SendCustomNotificationAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        // custom request should already have routing and additional parameters added
        /// <summary>
        /// Asynchronously Sends a custom notification to the server.
        /// </summary>
        /// <param name="customRequest">The custom request to be sent to the server.</param>
        public void SendApplicationRequest(CustomRequest customRequest)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. customRequest={}", customRequest);

                try
                {
                    Guard.ArgumentNotNull(customRequest, "customRequest");

                    SendApplicationMessageImpl(customRequest);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        // custom request should already have routing and additional parameters added
        /// <summary>
        /// Asynchronously Sends a custom notification to the server.
        /// </summary>
        /// <param name="customRequest">The custom request to be sent to the server.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        public void SendApplicationRequestAsync(CustomRequest customRequest,
            EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. customRequest={}", customRequest);

                try
                {
                    Guard.ArgumentNotNull(customRequest, "customRequest");

                    asyncState = new AsyncCustomNotificationState(customRequest, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendApplicationMessageAsyncPerformTask,
                        SendApplicationMessageAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Custom message types travel as their underlying int value. Changing the enum values
        /// changes what is sent.
        /// </summary>
        static int MessageTypeToInt(CustomMessageType messageType)
        {
            return (int)messageType;
        }

        void SendApplicationResponseImpl(CustomResponse customResponse)
        {
            Message msg = _CustomNotificationsCache.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SendCustomNotification);
            // The fields are written in a fixed order: the endianness flag, the message type as an
            // int, the routing context, then the object and event ids of the original message.
            // Reordering them changes the wire layout the server reads.
            msg.Payload.Writer.Write(false) // Array data is not little-endian
                .Write(MessageTypeToInt(CustomMessageType.ApplicationResponse))
                .Write("Custom") // routing context
                .Write(customResponse.OriginalMessage.ObjectId)
                .Write(customResponse.OriginalMessage.EventId);

            // Remove any utf BOMs from response so that client Extension can append data to message.
            var utf8bytes = StringHelper.RemoveByteOrderMarks(
                customResponse._Payload.GetBytes(0, customResponse._Payload.GetLength()));
            // The stripped bytes go in as raw data after the header fields, not as a
            // length-prefixed string.
            msg.Payload.Writer.PutData(utf8bytes, utf8bytes.Length);

            // Failures reported by the session surface as exceptions to the caller, or to the
            // async completion callback.
            _CustomNotificationsCache.Session.SendMessageAndThrowIfError(msg);
        }

        /// <summary>
        /// Sends a response to a custom message received from the server.
        /// </summary>
        /// <param name="customResponse">The custom response to be sent.</param>
        public void SendApplicationResponse(CustomResponse customResponse)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. customResponse={}", customResponse);

                try
                {
                    Guard.ArgumentNotNull(customResponse, "customResponse");

                    SendApplicationResponseImpl(customResponse);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends a response to a custom message received from the server asynchronously.
        /// </summary>
        /// <param name="customResponse">The custom response to be sent.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        public void SendApplicationResponseAsync(CustomResponse customResponse,
            EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. customResponse={}", customResponse);

                try
                {
                    Guard.ArgumentNotNull(customResponse, "customResponse");

                    // The CustomResponse constructor stores only _InputResponse, which
                    // SendCustomResponseAsyncPerformTask reads.
                    asyncState = new AsyncCustomNotificationState(customResponse, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SendCustomResponseAsyncPerformTask,
                        SendCustomResponseAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        void SendCustomResponseAsyncPerformTask(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked.");

                try
                {
                    SendApplicationResponseImpl(asyncState._InputResponse);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        void SendCustomResponseAsyncCompleted(AsyncCustomNotificationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(asyncState._AsyncCompletedCallback, this, e, TraceTopics.Session);
            }
        }

        #endregion

        #region Watching members
        /// <summary>
        /// Gets a value indicating whether the session is watching for
        /// custom notification receipt.
        /// </summary>
        /// <value>true if the session is watching for custom notifications; otherwise, false.</value>
        public bool IsWatching()
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            {
                try
                {
                    // True when this instance watches at least one header in the session's shared
                    // cache.
                    return _CustomNotificationsCache.GetWatchedHeaders(this).Count > 0;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a session is watching for a
        /// specified notification receipt.
        /// </summary>
        /// <param name="messageType">The notification type.</param>
        /// <returns>rue if the session is watching for the specified notification; otherwise false.</returns>
        public bool IsWatching(CustomMessageHeader messageType)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            {
                try
                {
                    Guard.ArgumentNotNull(messageType, "messageType");

                    // Membership uses the header's own equality, as List.Contains does.
                    return _CustomNotificationsCache.GetWatchedHeaders(this).Contains(messageType);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the session is watching for notification receipt.
        /// </summary>
        /// <param name="messageTypes">The custom notification message types.</param>
        /// <returns>true if the session is watching for the specified notifications; otherwise false.</returns>
        public bool IsWatching(List<CustomMessageHeader> messageTypes)
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            {
                try
                {
                    Guard.ArgumentCollectionMembersNotNull(messageTypes, "messageTypes");

                    List<CustomMessageHeader> watchedHeader = _CustomNotificationsCache.GetWatchedHeaders(this);
                    // An empty messageTypes list yields true, because TrueForAll holds for no
                    // elements.
                    return messageTypes.TrueForAll(messageType => watchedHeader.Contains(messageType));
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stopping ignores messageTypes and removes this instance as a watcher. Starting replaces
        /// or sets its watched set through SetWatcher.
        /// </summary>
        void WatchImpl(bool start, List<CustomMessageHeader> messageTypes)
        {
            if (!start)
            {
                _CustomNotificationsCache.RemoveWatcher(this);
                return;
            }

            // The watcher is keyed by this instance, so several CustomNotification objects on one
            // session keep separate watch sets.
            _CustomNotificationsCache.SetWatcher(this, messageTypes);
        }

        /// <summary>
        /// Starts watching for the specified notifications.
        /// </summary>
        /// <param name="messageTypes">The custom notification message types.</param>
        public void StartWatching(CustomMessageHeader[] messageTypes)
        {
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. InstanceId={}. {}", _InstanceId,
                    StreamHelpers.TraceArray("notificationTypes==>", messageTypes, ","));

                try
                {
                    // At least one non-null header is required. To watch nothing, use
                    // StopWatching.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(messageTypes, "messageTypes");

                    WatchImpl(true, new List<CustomMessageHeader>(messageTypes));
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts watching for the given services.
        /// </summary>
        /// <param name="messageTypes">The custom notification message types.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        public void StartWatchingAsync(CustomMessageHeader[] messageTypes,
            EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. InstanceId={}. {}", _InstanceId,
                    StreamHelpers.TraceArray("notificationTypes==>", messageTypes, ","));

                try
                {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(messageTypes, "messageTypes");

                    asyncState = new AsyncCustomNotificationState(messageTypes, true, taskId, completedCallback,
                        userState);
                    _AsyncTaskTracker.PerformTask(asyncState, WatchingAsyncPerformTask, WatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        void ChangeWatchImpl(List<CustomMessageHeader> typesAdded, List<CustomMessageHeader> typesRemoved)
        {
            _CustomNotificationsCache.UpdateWatcher(this, typesAdded, typesRemoved);
        }

        /// <summary>
        /// Sets up a session to watch for a given set of notifications.
        /// </summary>
        /// <param name="typesAdded">The custom notification message types to add.</param>
        /// <param name="typesRemoved">The custom notification message types to remove.</param>
        public void ChangeWatchedNotifications(CustomMessageHeader[] typesAdded, CustomMessageHeader[] typesRemoved)
        {
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. {}\n{}",
                    StreamHelpers.TraceArray("typesAdded==>", typesAdded, ","),
                    StreamHelpers.TraceArray("typesRemoved==>", typesRemoved, ","));

                try
                {
                    // Only null members are checked. Empty add or remove arrays are allowed.
                    Guard.ArgumentCollectionMembersNotNull(typesAdded, "typesAdded");
                    Guard.ArgumentCollectionMembersNotNull(typesRemoved, "typesRemoved");

                    ChangeWatchImpl(new List<CustomMessageHeader>(typesAdded), new List<CustomMessageHeader>(typesRemoved));
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously sets up a session to watch for a given set of notifications.
        /// </summary>
        /// <param name="typesAdded">The custom notification message types to add.</param>
        /// <param name="typesRemoved">The custom notification message types to remove.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        public void ChangeWatchedNotificationsAsync(CustomMessageHeader[] typesAdded,
            CustomMessageHeader[] typesRemoved, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. {}\n{}",
                    StreamHelpers.TraceArray("typesAdded==>", typesAdded, ","),
                    StreamHelpers.TraceArray("typesRemoved==>", typesRemoved, ","));

                try
                {
                    Guard.ArgumentCollectionMembersNotNull(typesAdded, "typesAdded");
                    Guard.ArgumentCollectionMembersNotNull(typesRemoved, "typesRemoved");

                    asyncState = new AsyncCustomNotificationState(typesAdded, typesRemoved, taskId, completedCallback,
                        userState);
                    // Completion reuses WatchingAsyncCompleted, because both report only an
                    // AsyncCompletedEventArgs.
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchingAsyncPerformTask,
                        WatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the custom notification watching collection.
        /// messageTypes are added and any that already exist in the watch collection are ignored.
        /// </summary>
        /// <param name="messageTypes">The custom notification message types to retrieve.</param>
        public void ChangeWatchedNotifications(CustomMessageHeader[] messageTypes)
        {
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. InstanceId={}. {}", _InstanceId,
                    StreamHelpers.TraceArray("notificationTypes==>", messageTypes, ","));

                try
                {
                    // An empty array is rejected here, while the two-array overload accepts empty
                    // arrays.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(messageTypes, "messageTypes");

                    // This takes the same UpdateWatcher path as the two-array overload, with nothing removed.
                    ChangeWatchImpl(new List<CustomMessageHeader>(messageTypes), new List<CustomMessageHeader>());
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously updates the collection of notifications being watched for receipt.
        /// messageTypes are added and any that already exist in the watch collection are ignored.
        /// </summary>
        /// <param name="messageTypes">The custom notification message types to add.</param>
        /// <param name="completedCallback">A callback that is invoked when the operation completes.</param>
        /// <param name="userState">The user defined state to pass when the operation completes.</param>
        public void ChangeWatchedNotificationsAsync(CustomMessageHeader[] messageTypes,
            EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. InstanceId={}. {}", _InstanceId,
                    StreamHelpers.TraceArray("notificationTypes==>", messageTypes, ","));

                try
                {
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(messageTypes, "messageTypes");

                    // This takes the same UpdateWatcher path as the two-array overload, with nothing removed.
                    asyncState = new AsyncCustomNotificationState(messageTypes, new CustomMessageHeader[0], taskId,
                        completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchingAsyncPerformTask, WatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops watching for notifications.
        /// </summary>
        public void StopWatching()
        {
            using (TraceTopics.Session.scope())
            {
                TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    WatchImpl(false, null);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously stops watching for custom notifications.
        /// </summary>
        public void StopWatching(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncCustomNotificationState asyncState;
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Session.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // A null type array with startWatch false makes WatchingAsyncPerformTask call
                    // WatchImpl in its stop form.
                    asyncState = new AsyncCustomNotificationState(null, false, taskId, completedCallback,
                        userState);
                    _AsyncTaskTracker.PerformTask(asyncState, WatchingAsyncPerformTask, WatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the CustomMessageHeaders that the client is watching for.
        /// </summary>
        public ReadOnlyCollection<CustomMessageHeader> GetCurrentlyWatchedHeaders()
        {
            using (TraceContext.SessionIdFromSession(_CustomNotificationsCache.Session))
            {
                try
                {
                    // ReadOnlyCollection wraps the list it is given rather than copying it, so
                    // callers cannot add or remove through it.
                    return new ReadOnlyCollection<CustomMessageHeader>(_CustomNotificationsCache.GetWatchedHeaders(this));
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }
        #endregion

        #region Incoming notification events

        /// <summary>
        /// Raised when a custom notification has been received.
        /// </summary>
        public event EventHandler<CustomNotificationReceivedEventArgs> CustomNotificationReceived;

        internal void OnNotificationReceived(CustomMessage message)
        {
            TraceTopics.Session.note("Message={}", message._Header.ToString());

            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the raise cannot leave a null handler.
            EventHandler<CustomNotificationReceivedEventArgs> handler = CustomNotificationReceived;
            if (null != handler)
            {
                try
                {
                    CustomNotificationReceivedEventArgs e = new CustomNotificationReceivedEventArgs(message);
                    TraceTopics.Session.note("Calling the event handler");
                    // The instance id goes along with the raise so traces from handler failures
                    // can be tied to this object.
                    EventHelper.SafeRaise(handler, this, e, TraceTopics.Session, _InstanceId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
            else
            {
                // A message arriving with no subscriber is only traced and then dropped.
                TraceTopics.Session.note("Event handler not set by the client");
            }
        }

        #endregion

        /// <summary>
        /// Per-call state handed to the task tracker. The constructor used fixes which input is
        /// set, which callback is stored and how the completion step reports. The watch
        /// constructors leave _NoResponse at its default of true, and _ServerWaits stays false for
        /// every form except the request-with-response one.
        /// </summary>
        class AsyncCustomNotificationState : AsyncTaskState
        {
            // Callback for async responses
            public readonly EventHandler<SendCompletedEventArgs> _AsyncSendCompletedCallback;

            // Callback for async responses
            public readonly EventHandler<AsyncCompletedEventArgs> _AsyncCompletedCallback;

            /// <summary>
            /// This defaults to true. Only the CustomRequest constructor with a send-completed callback sets it to false.
            /// </summary>
            public readonly bool _NoResponse =true;

            // Is this a one-way message (true) or a serverWaits (false)?
            public readonly bool _ServerWaits;

            // input request from user
            public readonly CustomRequest _InputRequest = null;

            // input response from user
            public readonly CustomResponse _InputResponse = null;

            // The execution optput parameters
            public CustomMessage _OutputResponse;

            public AsyncCustomNotificationState(CustomResponse response, long taskId,
                EventHandler<AsyncCompletedEventArgs> completedCallback, object userState) : base(taskId,
                userState)
            {
                _NoResponse = true;
                _ServerWaits = false;
                _InputResponse = response;
                _AsyncCompletedCallback = completedCallback;
            }
            public AsyncCustomNotificationState(CustomRequest request, long taskId,
                EventHandler<SendCompletedEventArgs> completedCallback, object userState) : base(taskId, userState)
            {
                _NoResponse = false;
                _ServerWaits = true;
                _InputRequest = request;
                _AsyncSendCompletedCallback = completedCallback;
            }
            public AsyncCustomNotificationState(CustomRequest request, long taskId,
                EventHandler<AsyncCompletedEventArgs> completedCallback, object userState) : base(taskId, userState)
            {
                _NoResponse = true;
                _ServerWaits = false;
                _InputRequest = request;
                _AsyncCompletedCallback = completedCallback;
            }
            public AsyncCustomNotificationState(CustomMessageHeader[] messageTypes, bool startWatch, long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // _MessageTypesRemoved stays null in this form. Only
                // ChangeWatchingAsyncPerformTask reads it, and that step is never paired with this
                // constructor.
                _MessageTypesAdded = messageTypes;
                _StartWatch = startWatch;
                _AsyncCompletedCallback = completedCallback;
            }

            public AsyncCustomNotificationState(CustomMessageHeader[] messageTypesAdded, CustomMessageHeader[] messageTypesRemoved, long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                _MessageTypesAdded = messageTypesAdded;
                _MessageTypesRemoved = messageTypesRemoved;
                // The add/remove form never goes through WatchImpl, so _StartWatch is unused here
                // and left false.
                _StartWatch = false;
                _AsyncCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The array reference is kept as given. The perform steps copy it into lists when they
            /// run.
            /// </summary>
            public readonly CustomMessageHeader[] _MessageTypesAdded;
            public readonly CustomMessageHeader[] _MessageTypesRemoved;
            public readonly bool _StartWatch;
        }
    }
}
