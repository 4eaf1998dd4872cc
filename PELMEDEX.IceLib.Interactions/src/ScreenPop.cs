using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// This object is used to subscribe to ScreenPop alerts.
    /// </summary>
    public class ScreenPop
    {
        /// <summary>
        /// Tags every trace line from this instance, so that several ScreenPop objects sharing one
        /// session can be told apart in the logs.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        private readonly AsyncTaskTracker<AsyncScreenPopState> _AsyncTaskTracker;
        private readonly ScreenPopCache _ScreenPopCache;

        /// <summary>
        /// Constructor of the ScreenPop class.
        /// </summary>
        /// <param name="interactionsManager">InteractionsManager to use for communicating with the server.</param>
        /// <exception cref="ArgumentNullException">Thrown if interactionsManager is null.</exception>
        public ScreenPop(InteractionsManager interactionsManager)
        {
            Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            // All ScreenPop instances created from the same InteractionsManager share this cache,
            // which holds the single server-side watch for the session.
            _ScreenPopCache = interactionsManager.GetScreenPopCache();
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncScreenPopState>(interactionsManager.Session);
        }

        #region Public Methods

        private void StartWatchingImpl()
        {
            _ScreenPopCache.StartWatching(this);
        }

        /// <summary>
        /// Begin watching for screen pops.
        /// </summary>
        public void StartWatching()
        {
            // Trace context scopes are nested by using blocks, so they close in reverse order even
            // when the call throws.
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // The exception is logged with this instance's id and then rethrown unchanged,
                    // so callers see the original error type.
                    StartWatchingImpl();
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "ScreenPop InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins an asynchronously operation to start watching for screen pops.
        /// When the operation is complete, the user specified completedCallback method 
        /// is invoked with user specified userState.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when asynchronous operation is complete.</param>
        /// <param name="userState">User state object to be passed to the completedCallback</param>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before entering the trace scope so that the scope and the
            // queued state carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    AsyncScreenPopState asyncState = new AsyncScreenPopState(taskId, completedCallback, userState);
                    // PerformTask receives the work delegate and the completion delegate
                    // separately. A failure in StartWatchingImpl surfaces through
                    // asyncState.Exception in the completion callback rather than being thrown
                    // from this call.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "ScreenPop InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs as the task body, so the session and task id trace contexts are set up again here
        /// rather than relying on the caller's scope.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncScreenPopState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    StartWatchingImpl();
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "ScreenPop InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the standard AsyncCompletedEventArgs from the tracked state. SafeRaise traces
        /// exceptions from the user callback against this instance.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncScreenPopState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Per-call state for the async start and stop operations, carrying the user's completion
        /// callback alongside the base task id and user state.
        /// </summary>
        internal class AsyncScreenPopState : AsyncTaskState
        {
            private readonly AsyncCompletedEventHandler _CompletedCallback;
            public AsyncCompletedEventHandler CompletedCallback
            {
                get { return _CompletedCallback; }
            }
            
            public AsyncScreenPopState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }
        
        /// <summary>
        /// MANAGED ONLY
        /// Checks wether this instance is watching. 
        /// </summary>
        /// <returns>True if it is watching</returns>
        public bool IsWatching()
        {
            // Only a local membership check under the cache lock; no message is sent to the
            // server.
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            {
                try
                {
                    return _ScreenPopCache.IsWatching(this);
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException from the cache if this instance is not currently
        /// watching.
        /// </summary>
        private void StopWatchingImpl()
        {
            _ScreenPopCache.StopWatching(this);
        }

        /// <summary>
        /// Stop watching for screen pops.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "ScreenPop InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous operation to stop watching for screen pop.
        /// When the operation is complete, the user specified completedCallback method 
        /// is invoked with user specified userState.
        /// </summary>
        /// <param name="completedCallback">The method to invoke when asynchronous operation is complete.</param>
        /// <param name="userState">User state object to be passed to the completedCallback</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    AsyncScreenPopState asyncState = new AsyncScreenPopState(taskId, completedCallback, userState);
                    // Mirrors StartWatchingAsync; an error such as "not watched" is delivered to
                    // completedCallback rather than thrown here.
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "ScreenPop InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncScreenPopState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error, "ScreenPop InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncScreenPopState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ScreenPopCache.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState.CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Public Events
        /// <summary>
        /// Raised when a screen pop is detected. The ScreenPopItem returned will contain a unique
        /// set of information pertaining to that alert. ScreenPop events will only be received if
        /// the StartWatching method was previously called.
        /// </summary>
        public event EventHandler<ScreenPopEventArgs> ScreenPopCreated;
        #endregion

        #region Private Event Invokers
        /// <summary>
        /// Called by ScreenPopCache while it holds its watcher lock, so handlers of
        /// ScreenPopCreated run inside that lock.
        /// </summary>
        internal void OnScreenPopReceived(ScreenPopEventArgs e)
        {
            EventHelper.SafeRaise(ScreenPopCreated, this, e, TraceTopics.Interactions, _InstanceId);
        }
        #endregion
    }

    /// <summary>
    /// Reference-counts ScreenPop watchers for one session. The server watch is requested when the
    /// first watcher is added and released when the last one is removed.
    /// </summary>
    internal class ScreenPopCache
    {
        private readonly Session _Session;

        /// <summary>
        /// Session to use for communicating with the server.
        /// </summary>
        public Session Session { get { return _Session; } }

        private readonly List<ScreenPop> _Watchers = new List<ScreenPop>();
        
        #region Public Methods
        public ScreenPopCache(Session session)
        {
            _Session = session;
        }

        public void StartWatching(ScreenPop screenPop)
        {
            TraceTopics.Interactions.status("Invoked.");
            try
            {
                // The check, the add and the server request all run under one lock, so two
                // concurrent first watchers cannot both send the start request.
                lock (_Watchers)
                {
                    if (_Watchers.Contains(screenPop))
                    {
                        // Watching twice with the same instance is rejected rather than counted
                        // twice, which keeps the count equal to the number of distinct watchers.
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    // The session is checked before the add, so a dead session leaves the list
                    // unchanged.
                    _Session.CheckSession();
                    _Watchers.Add(screenPop);
                    if (_Watchers.Count == 1)
                    {
                        // Only the transition from 0 to 1 contacts the server. If this request
                        // fails, the watcher is removed from the list again.
                        try
                        {
                            _Session.SendMessageAndThrowIfError<ScreenPopWatchRequest, ScreenPopWatchResponse>(new ScreenPopWatchRequest { StartWatch = true });
                        }
                        catch
                        {
                            _Watchers.Remove(screenPop);
                            throw;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                TraceTopics.Interactions.exception(error);
                throw;
            }
        }

        public bool IsWatching(ScreenPop screenPop)
        {
            bool isWatching;
            lock (_Watchers)
            {
                isWatching = _Watchers.Contains(screenPop);
            }
            return isWatching;
        }

        public void StopWatching(ScreenPop screenPop)
        {
            try
            {
                TraceTopics.Interactions.status("Invoked.");
                lock (_Watchers)
                {
                    if (!_Watchers.Contains(screenPop))
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    // The watcher is removed before the server request, so it stays removed even
                    // if the stop request throws.
                    _Watchers.Remove(screenPop);
                    if (_Watchers.Count == 0)
                    {
                        // When the connection is down, the stop request is skipped and only
                        // traced; the local list still ends empty.
                        if(_Session.ConnectionState != Connection.ConnectionState.Up)
                        {
                            TraceTopics.Interactions.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        }
                        else {
                            _Session.SendMessageAndThrowIfError<ScreenPopWatchRequest, ScreenPopWatchResponse>(new ScreenPopWatchRequest { StartWatch = false });
                        }
                        
                    }
                }
            }
            catch (Exception error)
            {
                TraceTopics.Interactions.exception(error);
                throw;
            }
        }
        #endregion

        #region Message Handing
        public void HandleScreenPop(ScreenPopEvent message)
        {
            using (TraceTopics.Interactions.scope("HandleScreenPop"))
            {
                try
                {
                    // One ScreenPopItem is shared by every watcher, so all handlers see the same
                    // Commands list instance.
                    ScreenPopItem newItem = new ScreenPopItem(message);
                    lock (_Watchers)
                    {
                        // Iterating under the lock prevents concurrent Start and Stop calls from
                        // modifying the list mid-loop. A handler that calls StopWatching on this
                        // thread re-enters the lock, so the loop runs over a snapshot of the list.
                        foreach (ScreenPop screenPop in _Watchers.ToArray())
                        {
                            screenPop.OnScreenPopReceived(new ScreenPopEventArgs(newItem));
                        }
                    }
                }
                catch (Exception error)
                {
                    TraceTopics.Interactions.exception(error);
                    throw;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The argument passed to the ScreenPopCreated event.
    /// </summary>
    public class ScreenPopEventArgs : EventArgs
    {
        private readonly ScreenPopItem _ScreenPopItem;

        internal ScreenPopEventArgs(ScreenPopItem screenPopItem)
        {
            _ScreenPopItem = screenPopItem;
        }

        /// <summary>
        /// The ScreenPopItem that represents the relevant ScreenPop data.
        /// </summary>
        public ScreenPopItem ScreenPopItem
        {
            get { return _ScreenPopItem; }
        }
    }

    /// <summary>
    /// Contains data relevant to a SreenPop.
    /// </summary>
    public class ScreenPopItem
    {
        private readonly long _InteractionId;
        private readonly string _ActionName;
        private readonly string _ExecutableName;
        private readonly string _ApplicationName;
        private readonly string _TopicName;
        private readonly List<string> _Commands;

        #region Public Properties
        /// <summary>
        /// The unique interaction id containing information pertaining to the interaction from the server.
        /// </summary>
        public long InteractionId
        {
            get {return _InteractionId;}
        }

        /// <summary>
        /// The name of the action that was taken to initiate this screen pop.
        /// </summary>
        public string ActionName
        {
            get { return _ActionName; }
        }

        /// <summary>
        /// The executable file called to create this screen pop. Usually a .exe.
        /// </summary>
        public string ExecutableName
        {
            get { return _ExecutableName; }
        }

        /// <summary>
        /// The name of the application presenting this screen pop.
        /// </summary>
        public string ApplicationName
        {
            get { return _ApplicationName; }
        }

        /// <summary>
        /// The topic the application indicated that allows for a more specific identification
        /// of the screen pop.
        /// </summary>
        public string TopicName
        {
            get { return _TopicName; }
        }

        /// <summary>
        /// The list of information about the interaction. This information typically contains
        /// things such as Caller ID, account numbers and other queue specific information that
        /// may be relevant to the screen pop on the client.
        /// </summary>
        public List<string> Commands
        {
            get { return _Commands; }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Commands is copied into a new list, so changes made by handlers do not reach the source
        /// message. The constructor throws if sourceMessage.Commands is null.
        /// </summary>
        internal ScreenPopItem(ScreenPopEvent sourceMessage)
        {
            // The server's CallId becomes the public InteractionId.
            _InteractionId = sourceMessage.CallId;
            _ActionName = sourceMessage.ActionName;
            _ExecutableName = sourceMessage.ExecutableName;
            _ApplicationName = sourceMessage.ApplicationName;
            _TopicName = sourceMessage.TopicName;
            _Commands = new List<string>(sourceMessage.Commands);
        }
        #endregion
    }
}
