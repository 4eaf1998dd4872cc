using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// Provides functionality to listen for alert notifications.
    /// </summary>
    public class AlertListener
    {
        /// <summary>
        /// This is the class which implements IAlertListenerWatcher and is used by the alert listener watcher cache
        /// to raise events on the AlertListener
        /// </summary>
        private class AlertListenerWatcherProxy : IAlertListenerWatcher
        {
            /// <summary>
            /// Creates a new instance of AlertListenerWatcherProxy with a parent object.
            /// </summary>
            /// <param name="parent">The alert listener that this proxy corresponds to</param>
            public AlertListenerWatcherProxy(AlertListener parent)
            {
                // The proxy keeps a fixed reference to its listener. The watcher cache identifies
                // this listener by the proxy instance, so each AlertListener has exactly one proxy
                // for its whole lifetime.
                _Parent = parent;
            }

            public void RaiseAlertNotification(AlertNotificationEventArgs alertNotificatonEventArgs)
            {
                // The sender passed to AlertReceived handlers is the owning AlertListener, not
                // this proxy. The null-conditional skips the call when no handler is attached.
                _Parent.AlertReceived?.Invoke(_Parent, alertNotificatonEventArgs);
            }

            public void RaiseAlertChanged(AlertListenerChangedEventArgs alertChangedEventArgs)
            {
                // As with AlertReceived, AlertChanged handlers receive the AlertListener as sender
                // rather than the proxy.
                _Parent.AlertChanged?.Invoke(_Parent, alertChangedEventArgs);
            }

            private readonly AlertListener _Parent;
        }

        /// <summary>
        /// Contains AlertListener-specific state information for asynchronous operations.
        /// </summary>
        private class AsyncAlertListenerState : AsyncTaskState
        {
            /// <summary>
            /// Gets/sets the completed callback.
            /// </summary>
            public AsyncCompletedEventHandler CompletedCallback { get; private set; }

            /// <summary>
            /// Gets/sets keys to add.
            /// </summary>
            public AlertFilterKey[] KeysToAdd { get; private set; }

            /// <summary>
            /// Gets/sets keys to remove.
            /// </summary>
            public AlertFilterKey[] KeysToRemove { get; private set; }

            /// <summary>
            /// Gets/sets ReplaceExisting
            /// </summary>
            public bool ReplaceExisting { get; private set; }

            /// <summary>
            /// Gets/sets the filter.
            /// </summary>
            public AlertListenerFilter Filter { get; private set; }

            /// <summary>
            /// Creates a new AsyncAlertListenerState object with the given parameters.
            /// </summary>
            /// <param name="taskId">The task ID for this object.</param>
            /// <param name="completedCallback">The completed callback.</param>
            /// <param name="userState">The user state.</param>
            public AsyncAlertListenerState(long taskId, AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Creates a new AsyncAlertListenerState object with the given parameters.
            /// </summary>
            /// <param name="keysToAdd">Keys to add.</param>
            /// <param name="filter">Filter.</param>
            /// <param name="taskId">The task ID for this object.</param>
            /// <param name="completedCallback">The completed callback.</param>
            /// <param name="userState">The user state.</param>
            public AsyncAlertListenerState(AlertFilterKey[] keysToAdd, AlertListenerFilter filter,
                long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                KeysToAdd = keysToAdd;
                Filter = filter;
                CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Creates a new AsyncAlertListenerState object with the given parameters.
            /// </summary>
            /// <param name="keysToAdd">Keys to add.</param>
            /// <param name="keysToRemove">Keys to remove.</param>
            /// <param name="replaceExisting">ReplaceExisting</param>
            /// <param name="filter">Filter.</param>
            /// <param name="taskId">The task ID for this object.</param>
            /// <param name="completedCallback">The completed callback.</param>
            /// <param name="userState">The user state.</param>
            public AsyncAlertListenerState(AlertFilterKey[] keysToAdd, AlertFilterKey[] keysToRemove,
                bool replaceExisting, AlertListenerFilter filter, long taskId,
                AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                KeysToAdd = keysToAdd;
                KeysToRemove = keysToRemove;
                ReplaceExisting = replaceExisting;
                Filter = filter;
                CompletedCallback = completedCallback;
            }
        }

        /// <summary>
        /// Raised when an AlertNotification is received for an alert that we are listening to.
        /// </summary>
        public event EventHandler<AlertNotificationEventArgs> AlertReceived;

        /// <summary>
        /// Raised when an AlertRule that we are watching changes.
        /// </summary>
        public event EventHandler<AlertListenerChangedEventArgs> AlertChanged;

        /// <summary>
        /// Unique identifier for log messages
        /// </summary>
        private readonly LabeledInstanceId _InstanceId = new LabeledInstanceId("AlertListener");

        /// <summary>
        /// Creates a new instance of AlertListener.
        /// </summary>
        /// <param name="statisticsManager">The StatisticsManager associated with this AlertListener.</param>
        public AlertListener(StatisticsManager statisticsManager)
        {
            // This check runs before any field is assigned, so a null manager fails with no partly
            // built listener and no watcher registered on the manager.
            PELMEDEX.Guard.ArgumentNotNull(statisticsManager, "statisticsManager");

            _Manager = statisticsManager;
            // The cache is taken from the manager once and kept. All later calls go through this
            // reference, and the trace contexts read the session back through it.
            _WatcherCache = statisticsManager.AlertListenerWatcherCache;
            _WatcherProxy = new AlertListenerWatcherProxy(this);
            // The tracker is bound to the manager's session. Task ids for the Async methods come
            // from it.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncAlertListenerState>(_Manager.Session);
            // The proxy, not the listener, is handed to the manager as its alert watcher. This is
            // the same instance passed to every watcher-cache call, so cache lookups and raised
            // events line up with this listener.
            _Manager.AlertWatcher = _WatcherProxy;
            TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
        }

        internal AlertListenerWatcherCache WatcherCache
        {
            get
            {
                return _WatcherCache;
            }
        }

        internal StatisticsManager Manager
        {
            get
            {
                return _Manager;
            }
        }

        /// <summary>
        /// Gets the list of keys that this alert listener is watching.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<AlertFilterKey> GetFilterKeys()
        {
            try
            {
                // Keys are looked up by this listener's proxy, so two AlertListeners on the same
                // manager see only their own keys.
                return _WatcherCache.GetFilterKeys(_WatcherProxy);
            }
            catch (Exception ex)
            {
                // Failures are logged to the statistics topic and rethrown with their original
                // stack trace.
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the list of AlertNotifications that are cached for this particular IAlertListenerWatcher and
        /// the given AlertSet.
        /// </summary>
        /// <param name="alertSet"></param>
        /// <returns></returns>
        public ReadOnlyCollection<AlertNotification> GetAlertNotifications(AlertSet alertSet)
        {
            try
            {
                // The cache returns a list, which is wrapped rather than copied. Callers cannot
                // change the list through the wrapper, but it shows any later change the cache
                // makes to that list.
                return _WatcherCache.GetNotifications(_WatcherProxy, alertSet).AsReadOnly();
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the list of AlertNotifications that are cached for this particular IAlertListenerWatcher and
        /// the given AlertSet. The AlertSet containing the given StatisticKey will be retrieved from the alert manager
        /// and used to look up the notifications.
        /// </summary>
        /// <param name="statisticKey"></param>
        /// <returns></returns>
        public ReadOnlyCollection<AlertNotification> GetAlertNotifications(StatisticKey statisticKey)
        {
            try
            {
                // The AlertSet containing this statistic key is looked up by the cache, and the
                // result is wrapped the same way as in the AlertSet overload.
                return _WatcherCache.GetNotifications(_WatcherProxy, statisticKey).AsReadOnly();
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Indicates whether or not the alert listener is watching for alerts.
        /// </summary>
        /// <returns></returns>
        public bool IsWatching()
        {
            try
            {
                // Answers from the cache for this proxy only. StartWatching's reservation is held
                // in the cache under the same proxy.
                return _WatcherCache.IsWatching(_WatcherProxy);
            }
            catch (Exception ex)
            {
                TraceTopics.Statistics.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Implementation of StartWatching.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="keysToAdd"></param>
        internal void StartWatchingImpl(AlertFilterKey[] keysToAdd, AlertListenerFilter filter)
        {
            // Starting only adds keys. Null for keys to remove and false for replaceExisting mean
            // nothing already in the cache is dropped.
            _WatcherCache.ChangeWatchedValues(_WatcherProxy, keysToAdd, null, false, filter);
        }

        /// <summary>
        /// Updates the filter for this alert listener to include the AlertFilterKeys provided, and sets the
        /// AlertListenerFilter property for this listener to the provided value.
        /// </summary>
        /// <param name="keysToAdd"></param>
        /// <param name="filter"></param>
        public void StartWatching(AlertFilterKey[] keysToAdd, AlertListenerFilter filter)
        {
            // The session id is set in the trace context before the scope opens, so the scope and
            // status lines are tagged with this session.
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertListener.StartWatching"))
                {
                    // The filter is logged before validation, so invalid values still show up in
                    // the trace.
                    TraceTopics.Statistics.status("Invoked. InstanceId={}, filter='{}'", _InstanceId, filter);

                    try
                    {
                        // Make sure of non-null parameters.
                        PELMEDEX.Guard.ArgumentCollectionMembersNotNull(keysToAdd, "keysToAdd");
                        // The filter must be a defined AlertListenerFilter value. Keys may be an
                        // empty array, but no member may be null.
                        PELMEDEX.Guard.ArgumentIsValidEnumValue(filter, "filter");

                        // The reservation is made before any keys are applied. If the proxy is
                        // already reserved or watching, the call fails with
                        // InvalidOperationException and the existing watch is left unchanged. A
                        // second StartWatching without a StopWatching in between therefore always
                        // throws.
                        if (!_WatcherCache.ReserveForWatching(_WatcherProxy))
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        // This runs only after the arguments are validated and the reservation
                        // succeeds.
                        StartWatchingImpl(keysToAdd, filter);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Statistics.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This overload of StartWatchingAsync performs it's work asynchronously, significantly reducing the amount
        /// of time required to call the method.
        /// </summary>
        /// <param name="keysToAdd"></param>
        /// <param name="filter"></param>
        /// <param name="completedCallback"></param>
        /// <param name="userState"></param>
        public void StartWatchingAsync(AlertFilterKey[] keysToAdd, AlertListenerFilter filter,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes are entered, so every log line for
            // this request, including validation failures, carries the same id as the background
            // work and the completion.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    using (TraceTopics.Statistics.scope())
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}, filter='{}'", _InstanceId, filter);

                        try
                        {
                            // Make sure of non-null parameters.
                            PELMEDEX.Guard.ArgumentCollectionMembersNotNull(keysToAdd, "keysToAdd");
                            PELMEDEX.Guard.ArgumentIsValidEnumValue(filter, "filter");

                            // The reservation is made synchronously on the caller's thread, before
                            // the background task is queued. A second StartWatchingAsync call
                            // fails at once, even if the first call's work has not run yet.
                            // Argument and reservation errors are thrown to the caller here, not
                            // reported through completedCallback.
                            if (!_WatcherCache.ReserveForWatching(_WatcherProxy))
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                            }

                            AsyncAlertListenerState asyncState = new AsyncAlertListenerState(
                                keysToAdd, filter, taskId, completedCallback, userState);
                            // The arguments are captured in the state object because the perform
                            // and completed steps run later and get only that state.
                            _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask,
                                StartWatchingAsyncCompleted);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void StartWatchingAsyncPerformTask(AsyncAlertListenerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Statistics.scope())
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                        try
                        {
                            // The keys were validated and the reservation taken on the calling
                            // thread, so this step only applies the keys.
                            StartWatchingImpl(asyncState.KeysToAdd, asyncState.Filter);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
                            // Rethrowing lets the exception reach the task tracker, which hands it
                            // to the completed step through asyncState.Exception.
                            throw;
                        }
                    }
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncAlertListenerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The callback receives the exception, the cancelled flag and the caller's
                    // userState from the state object, so callers can match the completion to
                    // their request.
                    AsyncCompletedEventArgs completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception,
                        asyncState.Cancelled, asyncState.UserState);
                    // The completion is raised with this AlertListener as sender, as are
                    // AlertReceived and AlertChanged.
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, completedEventArgs,
                        TraceTopics.Statistics, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Implementation of ChangeWatchedAlerts.
        /// </summary>
        /// <param name="keysToAdd"></param>
        /// <param name="keysToRemove"></param>
        /// <param name="replaceExisting"></param>
        /// <param name="filter"></param>
        internal void ChangeWatchedAlertsImpl(AlertFilterKey[] keysToAdd, AlertFilterKey[] keysToRemove, bool replaceExisting, AlertListenerFilter filter)
        {
            // Passing replaceExisting as true replaces the current filter instead of merging
            // keysToAdd and keysToRemove into it.
            _WatcherCache.ChangeWatchedValues(_WatcherProxy, keysToAdd, keysToRemove, replaceExisting, filter);
        }

        /// <summary>
        /// As with the StartWatching method, this method updates the filter for this alert listener with some number
        /// of alert keys. This method also may remove keys from the filter if the keysToRemove parameter is not null,
        /// and replaces the existing filter entirely if replaceExisting is set to true.
        /// </summary>
        /// <param name="keysToAdd"></param>
        /// <param name="keysToRemove"></param>
        /// <param name="replaceExisting"></param>
        /// <param name="filter"></param>
        public void ChangeWatchedAlerts(AlertFilterKey[] keysToAdd, AlertFilterKey[] keysToRemove,
            bool replaceExisting, AlertListenerFilter filter)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertListener.ChangeWatchedAlerts"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        // Changing the watched alerts requires an active watch. Call StartWatching
                        // first, or this throws InvalidOperationException. Unlike StartWatching,
                        // the keys and filter are passed on without being checked here.
                        if (!_WatcherCache.IsWatching(_WatcherProxy))
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        ChangeWatchedAlertsImpl(keysToAdd, keysToRemove, replaceExisting, filter);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Statistics.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This overload of ChangeWatchedAlerts performs it's work asynchronously, significantly reducing the amount
        /// of time required to call the method.
        /// </summary>
        /// <param name="keysToAdd"></param>
        /// <param name="keysToRemove"></param>
        /// <param name="replaceExisting"></param>
        /// <param name="filter"></param>
        /// <param name="completedCallback"></param>
        /// <param name="userState"></param>
        public void ChangeWatchedAlertsAsync(AlertFilterKey[] keysToAdd, AlertFilterKey[] keysToRemove,
            bool replaceExisting, AlertListenerFilter filter,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    using (TraceTopics.Statistics.scope())
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                        try
                        {
                            // The watching check is made on the caller's thread at queue time. If
                            // StopWatching runs before the background step, the change is still
                            // applied without another check.
                            if (!_WatcherCache.IsWatching(_WatcherProxy))
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                            }

                            AsyncAlertListenerState asyncState = new AsyncAlertListenerState(
                                keysToAdd, keysToRemove, replaceExisting, filter, taskId,
                                completedCallback, userState);
                            // Only the arguments and the callback are captured. The watch state is
                            // read again when ChangeWatchedAlertsImpl runs.
                            _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedAlertsAsyncPerformTask,
                                ChangeWatchedAlertsAsyncCompleted);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void ChangeWatchedAlertsAsyncPerformTask(AsyncAlertListenerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Statistics.scope())
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                        try
                        {
                            // The values come from the state object built at call time. Later
                            // changes to the caller's arrays are visible here, because the arrays
                            // are not copied.
                            ChangeWatchedAlertsImpl(asyncState.KeysToAdd, asyncState.KeysToRemove,
                                asyncState.ReplaceExisting, asyncState.Filter);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void ChangeWatchedAlertsAsyncCompleted(AsyncAlertListenerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception,
                        asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, completedEventArgs,
                        TraceTopics.Statistics, _InstanceId);
                }
            }
        }

        /// <summary>
        /// Implementation of StopWatching.
        /// </summary>
        internal void StopWatchingImpl()
        {
            _WatcherCache.StopWatching(_WatcherProxy);
        }

        /// <summary>
        /// Clears this alert listener's filter and sets the AlertListenerFilter value for this listener to be empty.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceTopics.Statistics.scope("AlertListener.StopWatching"))
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    try
                    {
                        // This goes through the public IsWatching, so a failure while asking the
                        // cache is traced there and again in the catch below before it is
                        // rethrown.
                        if (!IsWatching())
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        // This runs only when the proxy is watching. Stopping twice throws
                        // InvalidOperationException on the second call.
                        StopWatchingImpl();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Statistics.exception(ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This overload of StopWatchingAsync performs it's work asynchronously, significantly reducing the amount
        /// of time required to call the method.
        /// </summary>
        /// <param name="completedCallback"></param>
        /// <param name="userState"></param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    using (TraceTopics.Statistics.scope())
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                        try
                        {
                            // The stop state carries no keys or filter. It uses the constructor
                            // that sets only the callback and the task id.
                            AsyncAlertListenerState asyncState = new AsyncAlertListenerState(taskId,
                                completedCallback, userState);
                            // Unlike StopWatching, no watching check is made before the task is
                            // queued. Whatever the cache does for a proxy that is not watching is
                            // reported through the completed callback.
                            _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask,
                                StopWatchingAsyncCompleted);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncAlertListenerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Statistics.scope())
                    {
                        TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                        try
                        {
                            // The same cache call as StopWatching, without its precondition.
                            StopWatchingImpl();
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Statistics.exception(ex, " InstanceId={}", _InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncAlertListenerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WatcherCache.StatisticsManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    AsyncCompletedEventArgs completedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception,
                        asyncState.Cancelled, asyncState.UserState);
                    EventHelper.SafeRaise(asyncState.CompletedCallback, this, completedEventArgs,
                        TraceTopics.Statistics, _InstanceId);
                }
            }
        }

        #region Data Members

        private readonly AlertListenerWatcherCache _WatcherCache;
        private readonly StatisticsManager _Manager;
        private readonly AlertListenerWatcherProxy _WatcherProxy;
        private readonly AsyncTaskTracker<AsyncAlertListenerState> _AsyncTaskTracker;

        #endregion
    }

    /// <summary>
    /// Contains an updated list of the AlertRules that the listener is currently watching.
    /// </summary>
    public class AlertListenerChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new AlertListenerChangedEventArgs instance.
        /// </summary>
        /// <param name="changes"></param>
        internal AlertListenerChangedEventArgs(List<AlertRuleDelta> changes)
        {
            // A null list fails here with NullReferenceException. The collection wraps the given
            // list, so later changes to that list are visible to handlers.
            _Changes = changes.AsReadOnly();
        }

        /// <summary>
        /// The list of AlertRules that are being watched.
        /// </summary>
        public ReadOnlyCollection<AlertRuleDelta> Changes
        {
            get
            {
                return _Changes;
            }
        }

        private readonly ReadOnlyCollection<AlertRuleDelta> _Changes;
    }
}
