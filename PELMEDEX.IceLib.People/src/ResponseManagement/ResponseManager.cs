using System;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Provides access to Response messages.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	/// <seealso cref="PeopleManager.GetResponseManager()"/>
	public class ResponseManager
	{

        private readonly ResponseManagementCache _ResponseManagementCache;

        private readonly AsyncTaskTracker<AsyncResponseManagementState> _AsyncTaskTracker;

		#region ResponseManager Events

        /// <summary>
        /// Occurs when a Response has been added.
        /// </summary>
        public event System.EventHandler<ResponseChangedEventArgs> ResponseAdded;

        /// <summary>
        /// Occurs when a Response has been changed.
        /// </summary>
        public event System.EventHandler<ResponseChangedEventArgs> ResponseChanged;

        /// <summary>
        /// Occurs when a Response has been deleted.
        /// </summary>
        public event System.EventHandler<ResponseChangedEventArgs> ResponseDeleted;

        /// <summary>
        /// Handles the rx data changes.
        /// </summary>
        /// <param name="e">The <see cref="PELMEDEX.IceLib.People.ResponseChangedEventArgs" /> instance containing the event data.</param>
        internal void HandleRxDataChanges(ResponseChangedEventArgs e)
        {
            // Every change notification is traced with the people id first, so the log shows
            // deliveries even when no client handler is attached.
            TraceTopics.People.note("PeopleId={}", PeopleManager.PeopleId);
            // The delegate is copied into a local once, so the null check and the call below use
            // the same snapshot. A handler removed on another thread in between cannot turn the
            // call into a null invocation.
            System.EventHandler<ResponseChangedEventArgs> eventHandler = null;
            // Only Created, Modified and Deleted map to an event. Any other change type leaves the
            // handler null and is only traced in the else branch below.
            switch (e._ChangeType)
            {
                case ChangeType.Created:
                    eventHandler = ResponseAdded;
                    break;
                case ChangeType.Modified:
                    eventHandler = ResponseChanged;
                    break;
                case ChangeType.Deleted:
                    eventHandler = ResponseDeleted;
                    break;
            }

            if (eventHandler != null)
            {
                try
                {
                    TraceTopics.People.verbose("Calling {} event handler", e._ChangeType.ToString());
                    // This is a multicast call. If one subscriber throws, the subscribers after it
                    // in the list are not invoked for this change.
                    eventHandler(this, e);
                }
                catch (Exception exc)
                {
                    // A subscriber's exception is logged and then rethrown unchanged, so it
                    // reaches whoever delivered the change to this method rather than being
                    // swallowed here.
                    TraceTopics.People.exception(exc);
                    throw;
                }
            }
            else
            {
                TraceTopics.People.verbose("{} Event handler not set by the client", e._ChangeType.ToString());
            }
        }

		#endregion

        public ResponseManager(PeopleManager peopleManager)
        {
            // The argument is checked before anything is read from it, so a null manager fails
            // with the argument name and not a null reference deep in the constructor.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");

            // The task tracker is bound to the session, and every background call on this instance
            // goes through it.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncResponseManagementState>(peopleManager.Session);

			//Fetch the ResponseManagementCache
			string userId = peopleManager.Session.UserId;
			// The cache is looked up by the session's user id at construction. Every later
			// property read and operation on this instance goes through that cache.
			_ResponseManagementCache = peopleManager.GetResponseManagementCache(userId);
        }

        #region Synchronous Methods
		/// <summary>
		/// Gets all of the available Responses.
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		/// <exception cref="DuplicateRequestException">A duplicate request is in progress. The request to update results failed.</exception>
		/// <exception cref="ExecutionErrorException">See the reason for failure of the execute request for more information.</exception>
		/// <exception cref="ExecutionFailedException">The execution of the request failed for reasons unknown.</exception>
		/// <exception cref="IceFaultException">An internal server error occurred.</exception>
		/// <exception cref="ITupleMismatchException">The tuple expected in the event is not the equal or derived from the tuple of the object.</exception>
		/// <exception cref="ServerUnreachableException">The server cannot be contacted. The request to open the Response watcher failed.</exception>
		/// <exception cref="SessionNotInitializedException">The session was not initialized.</exception>
		/// <exception cref="UnsupportedServerException">The version of the server does not support Response Manager.</exception>
        /// <permission cref="SessionRights">Requires <see cref="SessionRights.Read"/> rights.</permission>
        public void GetAvailableResponses()
        {     
            // The session id is pushed into the trace context first, so the log lines below,
            // including the exception trace, carry it.
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {                 
                    // The session is checked before the user id is read and before the cache is
                    // touched, so an uninitialized session fails here without any request being
                    // sent.
                    _ResponseManagementCache.PeopleManager.Session.CheckSession();
                    String userId = _ResponseManagementCache.PeopleManager.Session.UserId;
                    // The user id is read from the session at call time and not from the cache's
                    // UserId.
                    _ResponseManagementCache.GetAvailableResponsesImpl(userId);
                }
                catch (Exception e)
                {
                    // Failures are logged and rethrown as they are, so callers see the exception
                    // types listed in the documentation.
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves the current User Document.
        /// </summary>
        /// <exception cref="AccessDeniedException">Insufficient permissions to perform the operation.</exception>
        /// <exception cref="DuplicateRequestException">A duplicate request is in progress.</exception>
        /// <exception cref="ExecutionErrorException">See the reason for failure for the execute request for more information.</exception>
        /// <exception cref="ExecutionFailedException">The execution of the request failed for reasons unknown.</exception>
        /// <exception cref="IceFaultException">An internal server error occurred.</exception>
        /// <exception cref="ServerUnreachableException">The server cannot be contacted.</exception>
        /// <exception cref="SessionNotInitializedException">The session was not initialized.</exception> 
        /// <exception cref="UnsupportedServerException">The version of the server does not support Response Manager.</exception>
        /// <permission cref="SessionRights">Requires <see cref="SessionRights.Write"/> rights.</permission>
        public void SaveUserDocument()
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // The session check comes before the save, for the same reason as in
                    // GetAvailableResponses.
                    _ResponseManagementCache.PeopleManager.Session.CheckSession();
                    // Saves the document held by the cache under the session's current user id.
                    _ResponseManagementCache.SaveUserDocumentImpl(_ResponseManagementCache.PeopleManager.Session.UserId);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Indicates whether this instance is subscribed to change events of the People manager for the specified session.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is subscribed to; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">If session is null.</exception>
        public bool IsWatching()
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            {
                try
                {
                    // Subscription is tracked per ResponseManager instance, matching
                    // SubscribeImpl(this, ...). Another instance subscribing does not make this
                    // one report true.
                    return _ResponseManagementCache.IsSubscribed(this);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        private void StartWatchingImpl()
        {
            // Starting a watch requires an initialized session. Both the blocking and the
            // background start go through here, so both perform this check.
            _ResponseManagementCache.PeopleManager.Session.CheckSession();
            // Registers this instance with the cache. Change notifications are delivered through
            // HandleRxDataChanges.
            _ResponseManagementCache.SubscribeImpl(this, true);
        }

        /// <summary>
        /// Indicates that this ResponseManager is watching the server for changes.
        /// The PeopleManager for the session is updated with static data and notified of changes for that session.
        /// </summary>
        /// <exception cref="ArgumentNullException">If session is null.</exception>
        /// <exception cref="ExecutionErrorException">See the reason for failure for the execute request for more information.</exception>
        /// <exception cref="ExecutionFailedException">The execution of the request failed for reasons unknown.</exception>
        /// <exception cref="IceFaultException">An internal server error occurred.</exception>
        /// <exception cref="SessionNotInitializedException">The session was not initialized.</exception>        /// <exception cref="UnsupportedServerException">The version of the server does not support Response Manager.</exception>       
        public void StartWatching()
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    this.StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        private void StopWatchingImpl()
        {
            // Unsubscribing does no session check, unlike StartWatchingImpl.
            _ResponseManagementCache.SubscribeImpl(this, false);
        }

        /// <summary>
        /// Indicates that this ResponseManager is no longer watching the server for changes.
        /// Indicate this instance is no longer watching the server for change events for the specified session.
        /// </summary>
        /// <exception cref="ArgumentNullException">If session is null.</exception>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                   this.StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }
		#endregion

		#region Asynchronous Methods
        /// <summary>
        /// Initiates an asynchronous request to get all of the available Responses.
        /// </summary>
		/// <param name="completedCallback">The <see cref="System.ComponentModel.AsyncCompletedEventHandler"/> to invoke when the Response messages are available.</param>
        /// <param name="userState">User state data that will be returned when the request completes.</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="DuplicateRequestException">A duplicate request is in progress. The request to get available Response messages failed.</exception>
        /// <exception cref="ExecutionErrorException">See the reason for failure of the execute request for more information.</exception>
        /// <exception cref="ExecutionFailedException">The execution of the request failed for reasons unknown.</exception>
        /// <exception cref="IceFaultException">An internal server error occurred.</exception>
        /// <exception cref="ITupleMismatchException">The tuple expected in the event is not the equal or derived from the tuple of the object.</exception>
        /// <exception cref="ServerUnreachableException">The server cannot be contacted. The request to open the Response watcher failed.</exception>
        /// <exception cref="SessionNotInitializedException">The session was not initialized.</exception>
        /// <exception cref="UnsupportedServerException">The version of the server does not support Response Manager.</exception>
        /// <permission cref="SessionRights">Requires <see cref="SessionRights.Execute"/> rights.</permission>
		public void GetAvailableResponsesAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
            // The task id is created before the trace context is set up, so every log line for
            // this request, including the ones from the background part, can be tied to the same
            // id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // The session is checked on the calling thread. A session that is not
                    // initialized therefore throws from this call, and no background task is
                    // started.
                    _ResponseManagementCache.PeopleManager.Session.CheckSession();
                    // The user id is captured into the task state now. The background work uses
                    // the id as it was when the request was made.
                    String userId = _ResponseManagementCache.PeopleManager.Session.UserId;
                    var state = new AsyncResponseManagementState(userId, taskId, completedCallback, userState);
                    // Only errors raised while queuing the request reach the catch below. Errors
                    // from the work itself are reported to the completion callback.
                    _AsyncTaskTracker.PerformTask(state, GetAvailableResponsesAsyncPerformTask, GetAvailableResponsesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
		}

        /// <summary>
        /// GetAvailableResponses perform task.
        /// </summary>
        /// <param name="asyncState">AsyncResponseManagementState state.</param>
        private void GetAvailableResponsesAsyncPerformTask(AsyncResponseManagementState asyncState)
        {
            // This runs on the tracker's worker, so the session and task id trace context are
            // re-established here. Otherwise these log lines could not be tied to the request.
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // Uses the user id stored in the state and not the session's current value.
                    _ResponseManagementCache.GetAvailableResponsesImpl(asyncState._UserId);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    // The rethrow hands the failure to the tracker. The completion method reads it
                    // back from asyncState.Exception.
                    throw;
                }
            }
        }

        /// <summary>
        /// GetAvailableResponses completed async task.
        /// </summary>
        /// <param name="asyncState">AsyncResponseManagementState state.</param>
        private void GetAvailableResponsesAsyncCompleted(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Errors and cancellation are passed to the callback through the event args and
                // are not thrown.
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback comes from the state, so every request notifies only the handler
                // passed with it. A null callback is handed to EventHelper.SafeRaise as is.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.People, _ResponseManagementCache.PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// Initiates an asynchronous request to save the current User Document.
        /// </summary>
        /// <param name="completedCallback">The <see cref="AsyncCompletedEventHandler"/> to invoke when the save operation completes.</param>
        /// <param name="userState">User state data that will be returned when the request completes.</param>
        /// <exception cref="AccessDeniedException">Insufficient permissions to perform the operation.</exception>
        /// <exception cref="DuplicateRequestException">A duplicate request is in progress.</exception>
        /// <exception cref="ExecutionErrorException">See the reason for failure for the execute request for more information.</exception>
        /// <exception cref="ExecutionFailedException">The execution of the request failed for reasons unknown.</exception>
        /// <exception cref="IceFaultException">An internal server error occurred.</exception>
        /// <exception cref="ServerUnreachableException">The server cannot be contacted.</exception>
        /// <exception cref="SessionNotInitializedException">The session was not initialized.</exception> 
        /// <exception cref="UnsupportedServerException">The version of the server does not support Response Manager.</exception>
        /// <permission cref="SessionRights">Requires <see cref="SessionRights.Write"/> rights.</permission>
        public void SaveUserDocumentAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // As in GetAvailableResponsesAsync, the task id is created first so that all log lines
            // for the save share it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // The session is checked synchronously, so the caller gets session errors from
                    // this call and not through the callback.
                    _ResponseManagementCache.PeopleManager.Session.CheckSession();
                    // The user id is captured at request time, so the save uses the user id
                    // current when the request was made.
                    String userId = _ResponseManagementCache.PeopleManager.Session.UserId;
                    var state = new AsyncResponseManagementState(userId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, SaveUserDocumentAsyncPerformTask, SaveUserDocumentAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// SaveUserDocument perform task.
        /// </summary>
        /// <param name="asyncState">AsyncResponseManagementState state.</param>
        private void SaveUserDocumentAsyncPerformTask(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // Saves under the user id captured when the request was queued.
                    _ResponseManagementCache.SaveUserDocumentImpl(asyncState._UserId);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// SaveUserDocument completed async task.
        /// </summary>
        /// <param name="asyncState">AsyncResponseManagementState state.</param>
        private void SaveUserDocumentAsyncCompleted(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The outcome of the save is reported only through these args. The tracker
                // recorded any exception from the work step.
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.People, _ResponseManagementCache.PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// This is the background half of StartWatchingAsync. StartWatchingImpl checks the session
        /// again on the worker, in addition to the check made when the request was queued.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // Any subscription failure is rethrown to the tracker and then surfaces in the
                    // completion args.
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Watching has no result data, so the callback only learns whether the
                // subscription succeeded, failed or was cancelled.
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.People, _ResponseManagementCache.PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// Initiates an asynchronous request that indicates that this ResponseManager is watching the server for changes.
        /// The PeopleManager for the session is updated with static data and notified of changes for that session.
        /// </summary>
        /// <param name="completedCallback">The <see cref="System.ComponentModel.AsyncCompletedEventHandler"/> to invoke when the request completes.</param>
        /// <param name="userState">User state data that will be returned when the request completes.</param>
        /// <exception cref="ArgumentNullException">If session is null.</exception>
        /// <exception cref="ExecutionErrorException">See the reason for failure for the execute request for more information.</exception>
        /// <exception cref="ExecutionFailedException">The execution of the request failed for reasons unknown.</exception>
        /// <exception cref="IceFaultException">An internal server error occurred.</exception>
        /// <exception cref="SessionNotInitializedException">The session was not initialized.</exception>
        /// <exception cref="UnsupportedServerException">The version of the server does not support Response Manager.</exception>
		public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
		{
			// The task id is created before tracing starts, as in the other background requests.
			long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // This early check makes an uninitialized session throw to the caller instead
                    // of only failing on the worker.
                    _ResponseManagementCache.PeopleManager.Session.CheckSession();
                    // No user id is stored because subscribing does not take one. The state's
                    // _UserId stays null for watch requests.
                    var state = new AsyncResponseManagementState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
		}

        /// <summary>
        /// This is the background half of StopWatchingAsync. It does no session check, like
        /// StopWatchingImpl.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // Unsubscribes this instance only.
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncResponseManagementState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The callback gets the recorded exception or cancellation flag together with the
                // caller's user state.
                var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.People, _ResponseManagementCache.PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// Initiates an asynchronous request that indicates that this ResponseManager is no longer watching the server for changes.
        /// Indicate this instance is no longer watching the server for change events for the specified session.
        /// </summary>
        /// <param name="completedCallback">The <see cref="System.ComponentModel.AsyncCompletedEventHandler"/> to invoke when the request completes.</param>
        /// <param name="userState">User state data that will be returned when the request completes.</param>
        /// <exception cref="ArgumentNullException">If session is null.</exception>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before tracing starts, as in the other background requests.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}", _ResponseManagementCache.PeopleManager.PeopleId);
                try
                {
                    // Unlike StartWatchingAsync, no session check is made before queuing, matching
                    // the blocking StopWatching.
                    var state = new AsyncResponseManagementState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Holds everything one background request needs: the task id and user state (kept by the
        /// base class), the callback to raise, and for document requests the user id captured at
        /// call time.
        /// </summary>
        private class AsyncResponseManagementState : IceLib.Internal.AsyncTaskState
        {
            /// <summary>
            /// This is null for watch requests, which are created with the constructor that takes
            /// no user id.
            /// </summary>
            public readonly String _UserId;
            public readonly AsyncCompletedEventHandler _CompletedCallback;

            public AsyncResponseManagementState(
                    string userId,
                    long taskId,
                    AsyncCompletedEventHandler completedCallback,
                    object userState)
                : base(taskId, userState)
            {
                _UserId = userId;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// This is used by the watch requests, which never read _UserId.
            /// </summary>
            public AsyncResponseManagementState(
                    long taskId,
                    AsyncCompletedEventHandler completedCallback,
                    object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }

		#endregion

		#region Properties
        /// <summary>
        /// Gets the <see cref="PeopleManager"/> object that the <see cref="ResponseManager"/> object was obtained from.
        /// </summary>
        /// <exception cref="IceLib.InvalidObjectException">Object is not in proper state to call this member.</exception>
		public PeopleManager PeopleManager
        {
			get
            {
				// Returns the manager the cache holds and not the constructor argument.
				return _ResponseManagementCache.PeopleManager;
            }
        }

        /// <summary>
        /// Gets the string representation of the object.
        /// </summary>
        /// <returns>The string representation of the object.</returns>
        /// <exception cref="IceLib.InvalidObjectException">Object is not in proper state to call this member.</exception>
        public override string ToString()
        {
            // This calls ToString on the cache's user id string. If that id is null, a
            // NullReferenceException is thrown.
            return UserId.ToString();
        }

        /// <summary>
        /// Gets the user ID associated with the current user.
        /// </summary>
        /// <exception cref="IceLib.InvalidObjectException">Object is not in proper state to call this member.</exception>
        public String UserId
        {
            get
            {
                // Comes from the cache and not from the session, so it is the user id the cache
                // was fetched for.
                return _ResponseManagementCache.UserId;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the User Document should be displayed in its collapsed form.
        /// </summary>
        /// <exception cref="IceLib.InvalidObjectException">Object is not in proper state to call this member.</exception>
        public bool InitCollapsed
        {
            get
            {
                using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
                {
                    try
                    {
                        // Read from the cache on every access. This instance stores no copy.
                        return _ResponseManagementCache.InitCollapsed;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the EditableResponseDocument specific to this <see cref="ResponseManager"/> object.
        /// </summary>
        /// <exception cref="IceLib.InvalidObjectException">Object is not in proper state to call this member.</exception>
        public EditableResponseDocument UserDocument
        {
            get
            {
                using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
                {
                    try
                    {
                        // Returns the cache's document object. Changes made to it are what
                        // SaveUserDocument sends.
                        return _ResponseManagementCache.UserDocument;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

		/// <summary>
        /// Gets a list of ResponseDocuments that are available for the user.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The collection might contain a user document for the CSR. This is specific to a user and can be saved on the server.
		/// The user document can be accessed separately from the collection and can be modified by the user.
		/// </para>
		/// <para>
		/// In addition, the collection can contain several server documents and interaction documents. These documents are from
		/// a source on the server and represent content for all users on the system.
		/// </para>
		/// <para>
		/// In all three cases, the user documents property can be used to determine if the document can be modified and saved
		/// to the server.
		/// </para>
		/// </remarks>
        /// <seealso cref="GetAvailableResponsesAsync(AsyncCompletedEventHandler, object)"/>
        /// <exception cref="IceLib.InvalidObjectException">Object is not in proper state to call this member.</exception>
		public ReadOnlyCollection<ResponseDocument> ServerDocuments
        {
			get
            {
                using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
                {
                    try
                    {
                        // Each read returns what the cache currently holds, so the contents can
                        // differ before and after a GetAvailableResponses call.
                        return _ResponseManagementCache.ServerDocuments;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of ResponseItems that are interaction message Response messages for the user.
        /// </summary>
        /// <seealso cref="GetAvailableResponsesAsync(AsyncCompletedEventHandler, object)"/>
        [Obsolete("InteractionMessages has been deprecated. Use ServerDocuments instead.")]
        public ReadOnlyCollection<ResponseItem> InteractionMessages
        {
            get 
            {
                using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
                {
                    try
                    {
                        // Still forwarded to the cache so that existing callers keep working. New
                        // code should read ServerDocuments.
                        return _ResponseManagementCache.InteractionMessages;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of ResponseItems that are interaction URL Response messages for the user.
        /// </summary>
        /// <seealso cref="GetAvailableResponsesAsync(AsyncCompletedEventHandler, object)"/>
        [Obsolete("InteractionUrls has been deprecated. Use ServerDocuments instead.")]
        public ReadOnlyCollection<ResponseItem> InteractionUrls
        {
            get 
            {
                using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
                {
                    try
                    {
                        // Forwarded to the cache like InteractionMessages.
                        return _ResponseManagementCache.InteractionUrls;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a list of ResponseItems that are interaction file Response messages for the user.
        /// </summary>
        /// <seealso cref="GetAvailableResponsesAsync(AsyncCompletedEventHandler, object)"/>
        [Obsolete("InteractionFiles has been deprecated. Use ServerDocuments instead.")]
        public ReadOnlyCollection<ResponseItem> InteractionFiles
        {
            get 
            {
                using (TraceContext.SessionIdFromSession(_ResponseManagementCache.PeopleManager.Session))
                {
                    try
                    {
                        // Forwarded to the cache like InteractionMessages.
                        return _ResponseManagementCache.InteractionFiles;
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e);
                        throw;
                    }
                }
            }
        }
		#endregion
	}
}
