/*
 * Gives one client a handle on the built-in legacy report list held by the configuration manager's
 * LegacyReportListCache. Start and stop calls, synchronous or asynchronous, first check on the
 * caller's thread whether this instance is registered with the cache, then delegate to the cache,
 * which tracks each handle and talks to the server only for the first and the last one. The
 * asynchronous forms run the cache call through an AsyncTaskTracker and report back through the
 * callback stored in a per-call state object. Change notifications arrive from the cache through
 * HandleLegacyReportsListChanged and are passed on to LegacyReportsListChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class LegacyReportList
    {
        /// <summary>
        /// Taken from the manager at construction; this instance registers itself there as a
        /// watcher, and the report contents live there rather than in this object.
        /// </summary>
        private readonly LegacyReportListCache _LegacyReportListCache;
        private readonly ConfigurationManager _ConfigurationManager;
        /// <summary>
        /// Issues the task ids and runs the work and completion steps of each asynchronous call; it
        /// is bound to the manager's session.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncLegacyReportListState> _AsyncTaskTracker;

        /// <summary>
        /// Builds a handle that is not yet watching; nothing is sent to the server until
        /// StartWatching or StartWatchingAsync is called.
        /// </summary>
        public LegacyReportList(ConfigurationManager configurationManager)
        {
            _ConfigurationManager = configurationManager;
            _LegacyReportListCache = configurationManager.LegacyReportListCache;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncLegacyReportListState>(_ConfigurationManager.Session);
        }

        #region Watch
        #region Sync
        /// <summary>
        /// Determines if this client is watching the report list or not.
        /// </summary>
        public bool IsWatching
        {
            // Watching means this exact instance is in the cache's watcher list, so two handles on
            // one manager are tracked separately.
            get { return _LegacyReportListCache.IsWatching(this); }
        }

        /// <summary>
        /// Registers this instance with the cache and returns the cache's copy of the reports; the
        /// cache rechecks registration under its own lock and throws if this instance is already
        /// present, which also covers another thread starting after the public check.
        /// </summary>
        ReadOnlyCollection<LegacyReport> StartWatchingImpl()
        {
            // If this client is not watching the object, then add it to the list of watchers
            return _LegacyReportListCache.StartWatching(this);
        }

        /// <summary>
        /// Starts watching object. When an object is being watched any change to the object will cause
        /// the appropriate event handler to be fired. This method is synchronous.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This object is already being watched.</exception>
        /// <exception cref="IceLib.IceLibException">This error indicates that an exception occurred during the operation.</exception>
        /// 
        public ReadOnlyCollection<LegacyReport> StartWatching()
        {
            // Both scopes attach the session id and a configuration trace scope to every trace
            // line in this call, including the exception trace in the catch.
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked.");
                try
                {
                    // A second start on the same instance is rejected with
                    // InvalidOperationException, which the catch below traces with the manager's
                    // instance id.
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    return StartWatchingImpl();
                }
                catch (Exception ex)
                {
                    // Every failure, the already-watched case included, is traced and then
                    // rethrown with a bare throw, so the caller sees the original exception and
                    // stack.
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _ConfigurationManager.InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #region Async
        /// <summary>
        /// Starts watching object. When an object is being watched any change to the object will cause
        /// the appropriate event handler to be fired. This method is asynchronous.
        /// </summary>
        public void StartWatchingAsync(EventHandler<AsyncGetLegacyReportsCompletedEventArgs> completedCallback, object userState)
        {
            // The id is created before the trace scopes because the task-id scope needs it, and
            // the same id goes into the state so the work and completion steps trace under it too.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _ConfigurationManager.InstanceId);
                try
                {
                    // This check runs synchronously on the caller's thread, so an already-watching
                    // instance gets the exception from this call and the callback is never
                    // invoked.
                    if (IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    // The callback's delegate type selects the constructor that fills
                    // GetCompletedCallback; WatchCompletedCallback stays null for this state.
                    AsyncLegacyReportListState asyncState = new AsyncLegacyReportListState(taskId,
                                                                                completedCallback,
                                                                                userState);

                    // Perform task
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _ConfigurationManager.InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the asynchronous start: registers with the cache and stores the copy in
        /// asyncState.Reports, which the completion step reads. A failure here is traced and
        /// rethrown to the tracker.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncLegacyReportListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.note("InstanceId={}", _ConfigurationManager.InstanceId);
                try
                {
                    asyncState.Reports = StartWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _ConfigurationManager.InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step: packs the stored reports with the state's Exception, Cancelled and
        /// UserState into the event args and raises GetCompletedCallback. This class never assigns
        /// Exception or Cancelled itself, and if the work step threw, Reports keeps its default
        /// null.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncLegacyReportListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncGetLegacyReportsCompletedEventArgs asyncCompletedEventArgs = new AsyncGetLegacyReportsCompletedEventArgs(asyncState.Reports, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // Execute the callback
                EventHelper.SafeRaise(asyncState.GetCompletedCallback,
                                      this,
                                      asyncCompletedEventArgs,
                                      TraceTopics.Configuration,
                                      _ConfigurationManager.InstanceId);
            }
        }
        #endregion
        #endregion

        #region StopWatch
        #region Sync
        /// <summary>
        /// Removes this instance from the cache's watchers; the cache sends the stop request only
        /// when this is the last watcher and the session is up.
        /// </summary>
        void StopWatchingImpl()
        {
            _LegacyReportListCache.StopWatchingImpl(this);
        }
        /// <summary>
        /// Stops watching the object. When an object is being watched any change to the object will cause
        /// the appropriate event handler to be fired. This method is synchronous.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This object is not being watched.</exception>
        /// <exception cref="IceLib.IceLibException">This error indicates that an exception occurred during the operation.</exception>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked.");
                try
                {
                    // Stopping an instance that never started, or has already stopped, is rejected
                    // with InvalidOperationException.
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    StopWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _ConfigurationManager.InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #region Async
        /// <summary>
        /// Stops watching object. When an object is being watched any change to the object will cause
        /// the appropriate event handler to be fired. This method is asynchronous.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">This object is not being watched.</exception>
        /// <exception cref="IceLib.IceLibException">This error indicates that an exception occurred during the operation.</exception>
        public void StopWatchingAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // As in StartWatchingAsync, the task id is created first so every trace of this call
            // carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _ConfigurationManager.InstanceId);
                try
                {
                    // Like the start path, the not-watching check throws from this call itself
                    // rather than through the callback.
                    if (!IsWatching)
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    // The AsyncCompletedEventArgs handler type selects the constructor that sets
                    // only WatchCompletedCallback; Reports stays null throughout a stop.
                    AsyncLegacyReportListState asyncState = new AsyncLegacyReportListState(taskId,
                                                        completedCallback,
                                                        userState);

                    // Perform task
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _ConfigurationManager.InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step of the asynchronous stop; nothing is stored in the state on success, so the
        /// completion step reports only Exception, Cancelled and UserState.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncLegacyReportListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.note("InstanceId={}", _ConfigurationManager.InstanceId);
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _ConfigurationManager.InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Raises WatchCompletedCallback, the only callback a stop state carries, with plain
        /// AsyncCompletedEventArgs since a stop yields no report list.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncLegacyReportListState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs asyncCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // Execute the callback
                EventHelper.SafeRaise(asyncState.WatchCompletedCallback,
                                      this,
                                      asyncCompletedEventArgs,
                                      TraceTopics.Configuration,
                                      _ConfigurationManager.InstanceId);
            }
        }
        #endregion
        #endregion

        #region AsyncLegacyReportListState
        /// <summary>
        /// Per-call state handed from the tracker's work step to its completion step. Only one of
        /// the two callback fields is set, by whichever constructor the callback's delegate type
        /// selects: start states use GetCompletedCallback and stop states WatchCompletedCallback.
        /// </summary>
        private class AsyncLegacyReportListState : AsyncTaskState
        {
            public readonly EventHandler<AsyncCompletedEventArgs> WatchCompletedCallback;
            public readonly EventHandler<AsyncGetLegacyReportsCompletedEventArgs> GetCompletedCallback;

            /// <summary>
            /// Written by the start work step and read by its completion step; left null by stop
            /// calls.
            /// </summary>
            public ReadOnlyCollection<LegacyReport> Reports;

            public AsyncLegacyReportListState(long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, Object userState)
                : base(taskId, userState)
            {
                WatchCompletedCallback = completedCallback;
            }

            public AsyncLegacyReportListState(long taskId, EventHandler<AsyncGetLegacyReportsCompletedEventArgs> completedCallback, Object userState)
                : base(taskId, userState)
            {
                GetCompletedCallback = completedCallback;
            }
        }
        #endregion

        #region LegacyReports changed event related methods and objects
        /// <summary>
        /// A public delegate field rather than an event, so code with access can replace or invoke
        /// it directly; it is null until a handler is assigned.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public EventHandler<LegacyReportListEventArgs> LegacyReportsListChanged;
        /// <summary>
        /// Called by the cache for each registered watcher when the server pushes a new list; the
        /// cache's sender is passed through unchanged along with the diffed event args.
        /// </summary>
        internal void HandleLegacyReportsListChanged(object sender, LegacyReportListEventArgs eventArgs)
        {
            EventHelper.SafeRaise(LegacyReportsListChanged,
                sender,
                eventArgs,
                TraceTopics.Configuration,
                _ConfigurationManager.InstanceId);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the cache's current contents as a fresh read-only copy without requiring this
        /// instance to be watching; the cache clears the list before its first watcher starts and
        /// when its last watcher stops.
        /// </summary>
        public ReadOnlyCollection<LegacyReport> Reports
        {
            get { return _LegacyReportListCache.Reports; }
        }
        #endregion
    }
}
