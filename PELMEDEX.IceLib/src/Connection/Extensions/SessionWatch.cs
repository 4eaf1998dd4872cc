using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// This class allows a client to set the types of objects  (ie. the list of system events) the client wants to listen 
    /// to and dictates which objects and state will be sent over the ICE bus.
    /// </summary>
    public class SessionWatch
    {
        /// <summary>
        /// Comes from SessionWatchCache.GetInstance(session), so the cache is per session and can
        /// be shared by several SessionWatch objects. Every cache call passes this instance, so
        /// each SessionWatch's own watch list is kept apart from the others on the same session.
        /// </summary>
        private readonly SessionWatchCache _SessionWatchCache;
        private readonly AsyncTaskTracker<AsyncSessionWatchState> _AsyncTaskTracker;

        #region Constructors

        /// <summary>
        /// Constructor for the SessionWatch class.
        /// </summary>
        /// <param name="session">Defines the session this comes from.</param>
        public SessionWatch(Session session)
        {
            // Validate arguments
            Guard.ArgumentNotNull(session, "session");

            // Local variables
            _SessionWatchCache = SessionWatchCache.GetInstance(session);
            // Creates the task ids and runs the Perform/Completed pairs for the *Async methods of
            // this instance.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncSessionWatchState>(session);
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method informs the caller of whether or not this session is watching for any events. Before starting 
        /// to watch or to stop watching, call this to see if any other sessions are already intercepting those same events.
        /// </summary>
        /// <returns>
        /// If there is an iceSession associated with this object and at least one Guid has been specified for an object or state
        /// to be sent over the ICE bus, then this returns true. Otherwise this returns false.
        /// </returns>

        public bool IsWatching()
        {
            // The trace context is opened outside the try, so the exception logged in the catch
            // still carries the session id.
            using (TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
            {
                try {
                    #region Main Code

                    // A null watch id asks whether this instance watches anything at all, not one
                    // particular id.
                    return _SessionWatchCache.IsWatching(this, null);

                    #endregion
                }
                catch (Exception ex)
                {
                    // Logged and rethrown unchanged, so callers see the original exception with
                    // its stack trace.
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines if the current instance of SessionWatch is watching the specified SessionWatchId.
        /// </summary>
        /// <param name="watchId">The SessionWatchId to determine if this SessionWatch instance is watching</param>
        /// <returns>true if this instance is watching for the watchId, otherwise false.</returns>
        public bool IsWatching(SessionWatchId watchId)
        {
            using (TraceContext.SessionIdFromSession(_SessionWatchCache.Session)) 
            {
                try
                {
                    // The guard sits inside the try, so a null argument is traced like any other
                    // failure before it is rethrown.
                    Guard.ArgumentNotNull(watchId, "watchId");

                    // Answers only for this SessionWatch instance, even when other watches on the
                    // same session hold the id.
                    return _SessionWatchCache.IsWatching(this, watchId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Helper function that will start watching for the specified SessionWatchIds.
        /// </summary>
        /// <param name="watchIds">The SessionWatchIds to watch for.</param>
        /// <returns>The complete list of SessionWatchSettings of objects currently being watched.</returns>
        private ReadOnlyCollection<SessionWatchSettings> StartWatchingImpl(SessionWatchId[] watchIds)
        {
            // Shared by StartWatching and StartWatchingAsyncPerformTask, so both paths change the
            // cache in the same way.
            return _SessionWatchCache.StartWatching(this, watchIds);
        }

        /// <summary>
        /// This method notifies the server to intercept and send HTTP body state updates and/or Guid object change notifications
        /// to the Bus via ICE.
        /// </summary>
        /// <param name="watchIds">
        /// List of GUIDs representing the objects or states that this method should send over the ICE bus.
        /// </param>
        /// <returns>
        /// A list of GUIDs of the objects and/or states that this method intercepted and sent over to the ICE bus. The returned list 
        /// may be more than the guids defined by the argument list of this method if other sessions have already notified the server
        /// to intercept and send the same types of events requested here.
        /// <para>
        /// If this is the first time StartWatching() is invoked and there are no preexisting iceSessions in this program requesting
        /// any event types, then the return type of this method is the same as the array passed sent as an argument.
        /// </para>
        /// <para>
        /// Derived from the requester's iceSession:
        /// i3 client authenticates itself with the i3 server by sending logon parameters. 
        /// Further, any MW component who hosts a client that wants to receive i3 notifications is also required to pass 
        /// logon parameters to the ICE library to authenticate itself with the i3 system.
        /// </para>
        /// </returns>
        public ReadOnlyCollection<SessionWatchSettings> StartWatching(SessionWatchId[] watchIds)
        {
            using (TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
            {
                using(TraceTopics.Session.scope()){
                    // Traced before validation, so a rejected call (a null or empty array) is
                    // still recorded with its arguments.
                    TraceTopics.Session.status("Invoked. [{}]", StreamHelpers.TraceArray("sessionWatchIds=", watchIds, ","));
                    try
                    {
                        #region Main Code

                        // A null array, an empty array or any null element throws here, before the
                        // cache is touched.
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(watchIds, "watchIds");
                        // The returned collection can hold more than watchIds when other watches
                        // already cover more ids.
                        return StartWatchingImpl(watchIds);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This method is the async version of watchSessions that notifies the server to intercept and send session updates 
        /// to the Bus via ICE.
        /// </summary>
        /// <param name="watchIds">List of sessionWatchIds that this method will start watching.</param>
        /// <param name="completedCallback">The method that should be called upon completion of this method.</param>
        /// <param name="userState">optional parameter that specifies to the callback method the object that is the user state.</param>
        public void StartWatchingAsync(
            SessionWatchId[] watchIds, 
            EventHandler<SessionWatchAsyncEventArgs> completedCallback, 
            object userState)
        {
            // Setup Async Task Tracker
            var taskId = _AsyncTaskTracker.CreateTaskId();

            // The task id is created before validation, so a call that fails validation still uses
            // up an id and its trace lines carry it.
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                using(TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
                {
                    // Traced before validation, as in the synchronous version.
                    TraceTopics.Session.status("Invoked. [{}]", StreamHelpers.TraceArray("sessionWatchIds=", watchIds, ","));
                    // Validation errors are thrown straight to the caller on this thread; in that
                    // case no task is started and completedCallback is never called.
                    try
                    {
                        #region Main Code

                        // Validate Parameters
                        Guard.ArgumentCollectionNotEmptyAndMembersNotNull(watchIds, "watchIds");

                        // Setup async state
                        var asyncState = new AsyncSessionWatchState(watchIds, taskId, completedCallback, userState);

                        // Invoke the task
                        _AsyncTaskTracker.PerformTask(
                            asyncState,
                            StartWatchingAsyncPerformTask,
                            StartWatchingAsyncCompleted);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Performs StartWatchingAsync operation
        /// </summary>
        /// <param name="asyncState">State information for this asynchronous operation.</param>
        private void StartWatchingAsyncPerformTask(AsyncSessionWatchState asyncState)
        {
            // This runs as the tracker's task, so the task id is set again here for the trace
            // lines.
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using(TraceTopics.Session.scope()){
                    TraceTopics.Session.status("Invoked.");
                    try
                    {
                        #region Main Code

                        // Start watching
                        asyncState.SessionWatchSettings = StartWatchingImpl(asyncState.WatchIds);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Rethrown to the tracker after tracing; the completion step then reads
                        // asyncState.Exception and asyncState.Cancelled.
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// StartWatchingAsyncCompleted operation completed
        /// </summary>
        /// <param name="asyncState">State information for this asynchronous operation.</param>
        private void StartWatchingAsyncCompleted(AsyncSessionWatchState asyncState)
        {
            // Only the task id is put in the trace context here; the session id is not set in this
            // method.
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // On failure or cancellation SessionWatchSettings may still be null;
                // SessionWatchAsyncEventArgs accepts null only in those cases.
                var eventArgs = new SessionWatchAsyncEventArgs(asyncState.SessionWatchSettings, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Raised through SafeRaise with the Session trace topic; the watch callback is
                // used because the start state was built with an
                // EventHandler<SessionWatchAsyncEventArgs>.
                EventHelper.SafeRaise(asyncState.WatchCompletedCallback, this, eventArgs, TraceTopics.Session);
            }
        }

        /// <summary>
        /// Helper function that will stop watching for all sessionWatchIds.
        /// </summary>
        private void StopWatchingImpl()
        {
            // Local variables
            _SessionWatchCache.StopWatching(this);
        }

        /// <summary>
        /// Method that notifies the server to stop intercepting and sending all events 
        /// to this consumer of PELMEDEX.IceLib. This disassociates the SessionWatch from the users.
        /// </summary>
        public void StopWatching()
        {
            // Takes no arguments, so there is nothing to validate; it only traces and delegates.
            using (TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
            {
                using(TraceTopics.Session.scope()){
                    TraceTopics.Session.status("Invoked.");
                    try
                    {
                        #region Main Code

                        // Perform StopWatching operation
                        StopWatchingImpl();

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This method is the async version of stopWatchSessions that notifies the server to stop intercepting and 
        /// sending all events to this consumer of PELMEDEX.IceLib.
        /// </summary>
        /// <param name="completedCallback">The method that should be called upon completion of this method.</param>
        /// <param name="userState">optional parameter that specifies to the callback method the object that is the user state.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Setup Async Task Tracker
            var taskId = _AsyncTaskTracker.CreateTaskId();

            // The task id scope is opened before the session scope, so trace lines written during
            // setup carry both.
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                using(TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
                {
                    // There is nothing to validate, so the only thing that can fail synchronously
                    // here is starting the task.
                    TraceTopics.Session.status("Invoked.");
                    try
                    {
                        #region Main Code

                        // Setup async state
                        var asyncState = new AsyncSessionWatchState(taskId, completedCallback, userState);

                        // Invoke the task
                        _AsyncTaskTracker.PerformTask(
                            asyncState,
                            StopWatchingAsyncPerformTask,
                            StopWatchingAsyncCompleted);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Performs StopWatchingAsync operation
        /// </summary>
        /// <param name="asyncState">State information for this asynchronous operation.</param>
        private void StopWatchingAsyncPerformTask(AsyncSessionWatchState asyncState)
        {
            // This runs as the tracker's task, so the task id is set again for tracing.
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                using(TraceTopics.Session.scope()){
                    TraceTopics.Session.status("Invoked.");
                    try
                    {
                        #region Main Code

                        // Perform StopWatchingAsync operation
                        StopWatchingImpl();

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Rethrown to the tracker after tracing, so the failure is handed back to
                        // it.
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// StopWatchingAsyncCompleted operation completed
        /// </summary>
        /// <param name="asyncState">State information for this asynchronous operation.</param>
        private void StopWatchingAsyncCompleted(AsyncSessionWatchState asyncState)
        {
            // The completion uses plain AsyncCompletedEventArgs because stopping returns no
            // settings.
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Raise the completed event
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Must use CompletedCallback: the stop state never sets WatchCompletedCallback.
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Session);
            }
        }

        /// <summary>
        /// Helper function that will change the watched SessionWatchIds.
        /// </summary>
        /// <param name="sessionWatchIdsToAdd">List of SessionWatchIds that this method will start watching.</param>
        /// <param name="sessionWatchIdsToRemove">List of SessionWatchIds that this method will stop watching.</param>
        /// <param name="replaceExisting">
        /// Flag specifying whether to replace existing sessions watched by this object, and rebuild list of watched sessions.
        /// </param>
        /// <returns>The complete list of SessionWatchSettings of objects currently being watched.</returns>
        private ReadOnlyCollection<SessionWatchSettings> ChangeWatchedSessionsImpl(
            SessionWatchId[] sessionWatchIdsToAdd,
            SessionWatchId[] sessionWatchIdsToRemove,
            bool replaceExisting)
        {
            // Perform the operation
            return _SessionWatchCache.ChangeWatch(
                this,
                sessionWatchIdsToAdd,
                sessionWatchIdsToRemove,
                replaceExisting);
        }

        /// <summary>
        /// Watch for the specified SessionWatchId values.
        /// </summary>
        /// <param name="sessionWatchIdsToAdd">List of SessionWatchIds that this method will start watching.</param>
        /// <param name="sessionWatchIdsToRemove">List of SessionWatchIds that this method will stop watching.</param>
        /// <param name="replaceExisting">
        /// Flag specifying whether to replace existing sessions watched by this object, and rebuild list of watched sessions.
        /// </param>
        /// <returns><see cref="ReadOnlyCollection{T}">Collection</see> of
        /// watched <see cref="SessionWatchSettings">SessionWatchSettings</see> objects.</returns>
        public ReadOnlyCollection<SessionWatchSettings> ChangeWatchedSessions(
            SessionWatchId[] sessionWatchIdsToAdd,
            SessionWatchId[] sessionWatchIdsToRemove,
            bool replaceExisting)
        {
            using (TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
            {
                using(TraceTopics.Session.scope()){
                    TraceTopics.Session.status("Invoked. [{}] [{}] replace={}",
                        StreamHelpers.TraceArray("add=", sessionWatchIdsToAdd, null), StreamHelpers.TraceArray("remove=", sessionWatchIdsToRemove, null), replaceExisting);
                    try
                    {
                        #region Main Code

                        // Validate parameters
                        if (sessionWatchIdsToAdd != null)
                            Guard.ArgumentCollectionMembersNotNull(sessionWatchIdsToAdd, "sessionWatchIdsToAdd");
                        // Checked on its own, so a null add list combined with a non-null remove
                        // list (or the reverse) is accepted.
                        if (sessionWatchIdsToRemove != null)
                            Guard.ArgumentCollectionMembersNotNull(sessionWatchIdsToRemove, "sessionWatchIdsToRemove");

                        // Perform the operation
                        return ChangeWatchedSessionsImpl(
                            sessionWatchIdsToAdd,
                            sessionWatchIdsToRemove,
                            replaceExisting);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Begin watching for the specified SessionWatchId values.
        /// </summary>
        /// <param name="sessionWatchIdsToAdd">List of SessionWatchIds that this method will start watching.</param>
        /// <param name="sessionWatchIdsToRemove">List of SessionWatchIds that this method will stop watching.</param>
        /// <param name="replaceExisting">
        /// Flag specifying whether to replace existing sessions watched by this object, and rebuild list of watched sessions.
        /// </param>
        /// <param name="completedCallback">The method that should be called upon completion of this method.</param>
        /// <param name="userState">optional parameter that specifies to the callback method the object that is the user state.</param>
        public void ChangeWatchedSessionsAsync(
            SessionWatchId[] sessionWatchIdsToAdd,
            SessionWatchId[] sessionWatchIdsToRemove,
            bool replaceExisting,
            EventHandler<SessionWatchAsyncEventArgs> completedCallback,
            object userState)
        {
            // Setup Async Task Tracker
            var taskId = _AsyncTaskTracker.CreateTaskId();

            // Here the session scope is opened before the task id scope, the reverse of the other
            // async methods; both are active for the trace lines below.
            using(TraceContext.SessionIdFromSession(_SessionWatchCache.Session)){
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    TraceTopics.Session.status("Invoked. [{}] [{}] replace={}",
                        StreamHelpers.TraceArray("add=", sessionWatchIdsToAdd, null), StreamHelpers.TraceArray("remove=", sessionWatchIdsToRemove, null), replaceExisting);
                    try
                    {
                        #region Main Code

                        // Validate parameters
                        if (sessionWatchIdsToAdd != null)
                            Guard.ArgumentCollectionMembersNotNull(sessionWatchIdsToAdd, "sessionWatchIdsToAdd");
                        // The same null rules as ChangeWatchedSessions; the async path accepts
                        // exactly the same inputs as the sync path.
                        if (sessionWatchIdsToRemove != null)
                            Guard.ArgumentCollectionMembersNotNull(sessionWatchIdsToRemove, "sessionWatchIdsToRemove");

                        // Setup async state
                        var asyncState = new AsyncSessionWatchState(
                            sessionWatchIdsToAdd,
                            sessionWatchIdsToRemove,
                            replaceExisting,
                            taskId,
                            completedCallback,
                            userState);

                        // Invoke the task
                        _AsyncTaskTracker.PerformTask(
                            asyncState,
                            ChangeWatchedSessionsAsyncPerformTask,
                            ChangeWatchedSessionsAsyncCompleted);

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Session.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Performs ChangeWatchedSessionsAsync operation
        /// </summary>
        /// <param name="asyncState">State information for this asynchronous operation.</param>
        private void ChangeWatchedSessionsAsyncPerformTask(AsyncSessionWatchState asyncState)
        {
            // This task also sets the session id, unlike the start and stop tasks, so its trace
            // lines carry both ids.
            using(TraceContext.SessionIdFromSession(_SessionWatchCache.Session)){
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using(TraceTopics.Session.scope()){
                        TraceTopics.Session.status("Invoked.");
                        try
                        {
                            #region Main Code

                            // Change the watched sessions
                            asyncState.SessionWatchSettings = ChangeWatchedSessionsImpl(
                                asyncState.WatchIdsToAdd,
                                asyncState.WatchIdsToRemove,
                                asyncState.ReplaceExisting);

                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // Rethrown to the tracker after tracing, so the failure is handed back
                            // to it.
                            TraceTopics.Session.exception(ex);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ChangeWatchedSessionsAsync operation completed
        /// </summary>
        /// <param name="asyncState">State information for this asynchronous operation.</param>
        private void ChangeWatchedSessionsAsyncCompleted(AsyncSessionWatchState asyncState)
        {
            // The session scope is set here too, so the callback runs with both ids in the trace
            // context.
            using(TraceContext.SessionIdFromSession(_SessionWatchCache.Session)){
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // Raise the completed event
                    var eventArgs = new SessionWatchAsyncEventArgs(
                        asyncState.SessionWatchSettings,
                        asyncState.Exception, 
                        asyncState.Cancelled, 
                        asyncState.UserState);
                    // Uses the watch callback, which the add/remove constructor sets.
                    EventHelper.SafeRaise(asyncState.WatchCompletedCallback, this, eventArgs, TraceTopics.Session);
                }
            }
        }

        /// <summary>
        /// Method that returns the list of sessions being watched.
        /// </summary>
        /// <returns>
        /// Returns the list of sessions being watched.
        /// </returns>
        public ReadOnlyCollection<SessionWatchSettings> GetWatchedSessions()
        {
            using (TraceContext.SessionIdFromSession(_SessionWatchCache.Session))
            {
                try
                {
                    #region Main Code

                    // Returns only the settings for this instance, not those of every watch on the
                    // session.
                    return _SessionWatchCache.GetWatchedObjects(this);

                    #endregion
                }
                catch (Exception ex)
                {
                    // Logged and rethrown unchanged.
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        #endregion
        #region Events
        /// <summary>
        /// This event is raised when user sessions(s) changed on the server.
        /// </summary>
        [Obsolete("SessionWatchUserChanged event has been deprecated. Please use SessionWatchedUserAdded " +
            "and SessionWatchedUserRemoved instead.")]
        public event EventHandler<SessionWatchedUserChangedEventArgs> SessionWatchedUserChanged;

        /// <summary>
        /// This event is raised when user session(s) added to the server.
        /// </summary>
        public event EventHandler<SessionWatchedUserAddedRemovedEventArgs> SessionWatchedUserAdded;

        /// <summary>
        /// This event is raised when user session(s) removed from the server.
        /// </summary>
        public event EventHandler<SessionWatchedUserAddedRemovedEventArgs> SessionWatchedUserRemoved;

        /// <summary>
        /// Raises the <see cref="SessionWatchedUserChanged"/> event notifies watchers of session changes.
        /// </summary>
        /// <param name="e">An <see cref="SessionWatchedUserChangedEventArgs"/> object.</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Method is used to raise the event")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Method is used to raise the event")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "System.EventArgs.Empty", Justification = "Not a parameter")]
        internal void OnUserSessionChanged(SessionWatchedUserChangedEventArgs e)
        {
            // Kept so listeners of the obsolete event are still raised; SafeRaise is given the
            // Session trace topic.
            EventHelper.SafeRaise(SessionWatchedUserChanged, this, e, TraceTopics.Session);
        }

        /// <summary>
        /// Raises the <see cref="SessionWatchedUserAdded"/> event notifies watchers of session changes.
        /// </summary>
        /// <param name="e">An <see cref="SessionWatchedUserAddedRemovedEventArgs"/> object.</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Method is used to raise the event")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Method is used to raise the event")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "System.EventArgs.Empty", Justification = "Not a parameter")]
        internal void OnUserSessionAdded(SessionWatchedUserAddedRemovedEventArgs e)
        {
            // Called from within the assembly when a watched user session is added; listeners get
            // the args object as passed in.
            EventHelper.SafeRaise(SessionWatchedUserAdded, this, e, TraceTopics.Session);
        }

        /// <summary>
        /// Raises the <see cref="SessionWatchedUserRemoved"/> event notifies watchers of session changes.
        /// </summary>
        /// <param name="e">An <see cref="SessionWatchedUserAddedRemovedEventArgs"/> object.</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Method is used to raise the event")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Method is used to raise the event")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "System.EventArgs.Empty", Justification = "Not a parameter")]
        internal void OnUserSessionRemoved(SessionWatchedUserAddedRemovedEventArgs e)
        {
            // The counterpart of OnUserSessionAdded for removed user sessions.
            EventHelper.SafeRaise(SessionWatchedUserRemoved, this, e, TraceTopics.Session);
        }
        #endregion

        #region AsyncSessionWatchState Class

        /// <summary>
        /// Async event state for SessionWatch class
        /// </summary>
        private class AsyncSessionWatchState:AsyncTaskState
        {
            /// <summary>
            /// private variable for <see cref="WatchCompletedCallback">WatchCompletedCallback</see>
            /// </summary>
            private readonly EventHandler<SessionWatchAsyncEventArgs> _WatchCompletedCallback;

            /// <summary>
            /// private variable for <see cref="CompletedCallback">CompletedCallback</see> 
            /// </summary>
            private readonly AsyncCompletedEventHandler _CompletedCallback;

            /// <summary>
            /// The SessionWatchIds to watch for.
            /// </summary>
            public SessionWatchId[] WatchIds { get; set; }

            /// <summary>
            /// List of SessionWatchIds that will be watched.
            /// </summary>
            public SessionWatchId[] WatchIdsToAdd { get; set; }

            /// <summary>
            /// List of SessionWatchIds that will be stopped watching.
            /// </summary>
            public SessionWatchId[] WatchIdsToRemove { get; set; }

            /// <summary>
            /// Flag specifying whether to replace existing sessions watched by this object, and rebuild list of watched sessions.
            /// </summary>
            public bool ReplaceExisting { get; set; }

            /// <summary>
            /// Gets the stop watching complete callback
            /// </summary>
            /// <value>The callback to invoke when the operation completes.</value>
            public AsyncCompletedEventHandler CompletedCallback
            {
                // Set only by the stop-state constructor; null in the start and change states.
                get { return _CompletedCallback; }
            }

            /// <summary>
            /// Gets the session watch complete callback
            /// </summary>
            /// <value>The callback to invoke when the operation completes.</value>
            public EventHandler<SessionWatchAsyncEventArgs> WatchCompletedCallback
            {
                // Set only by the start and change constructors; null in the stop state.
                get { return _WatchCompletedCallback; }
            }

            /// <summary>
            /// The SessionWatchSettings resulting from the operation.
            /// </summary>
            public ReadOnlyCollection<SessionWatchSettings> SessionWatchSettings { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="taskId">Task identifier for async operation</param>
            /// <param name="completedCallback">Callback to be invoked when async operation completes</param>
            /// <param name="userState">Opaque object that will be passed to callback method</param>
            public AsyncSessionWatchState(long taskId, 
                AsyncCompletedEventHandler completedCallback, 
                object userState) : base(taskId, userState)
            {
                // Only the plain completion callback is set; the id arrays stay null, since a stop
                // needs none.
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="watchIds">Watch Guids to intercept and send over the bus.</param>
            /// <param name="taskId">Task identifier for async operation</param>
            /// <param name="completedCallback">Callback to be invoked when async operation completes</param>
            /// <param name="userState">Opaque object that will be passed to callback method</param>
            public AsyncSessionWatchState(
                SessionWatchId[] watchIds, 
                long taskId, 
                EventHandler<SessionWatchAsyncEventArgs> completedCallback, 
                object userState) : base(taskId, userState)
            {
                // Initialize State
                WatchIds = watchIds;
                // Only WatchIds is filled in; WatchIdsToAdd and WatchIdsToRemove stay null for a
                // start operation.
                _WatchCompletedCallback = completedCallback;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="watchIdsToAdd">List of SessionWatchIds that this method will start watching.</param>
            /// <param name="watchIdsToRemove">List of SessionWatchIds that this method will stop watching.</param>
            /// <param name="replaceExisting">Flag specifying whether to replace existing sessions watched by this object, and rebuild list of watched sessions.</param>
            /// <param name="taskId">Task identifier for async operation</param>
            /// <param name="completedCallback">Callback to be invoked when async operation completes</param>
            /// <param name="userState">Opaque object that will be passed to callback method</param>
            public AsyncSessionWatchState(
                SessionWatchId[] watchIdsToAdd,
                SessionWatchId[] watchIdsToRemove,
                bool replaceExisting,
                long taskId,
                EventHandler<SessionWatchAsyncEventArgs> completedCallback,
                object userState) : base(taskId, userState)
            {
                // Initialize State
                WatchIdsToAdd = watchIdsToAdd;
                // Either list may be null here, because the change methods allow null lists.
                WatchIdsToRemove = watchIdsToRemove;
                // Passed on to the cache unchanged when the task runs.
                ReplaceExisting = replaceExisting;
                // Change operations report through the same callback type as start operations.
                _WatchCompletedCallback = completedCallback;
            }
        }
        #endregion
    }
}
