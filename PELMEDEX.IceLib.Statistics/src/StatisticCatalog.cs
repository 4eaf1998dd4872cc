using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Represents a collection of <see cref="StatisticDefinition"/>s and other metadata like 
    /// <see cref="StatisticCategory"/>s.
    /// <para>The Platform SDK frequently nests a child object within a parent object. In such a case, <see cref="StatisticCategory"/>s are the parents and the 
    /// <see cref="StatisticDefinition"/>s are the children. Also, <see cref="ParameterType"/>s are an internal construct of statistics objects. Although not 
    /// created from a parent object (being a static type defined at the server) accessor property methods are provided to obtain the data in a finite 
    /// form for convenience.</para>
    /// </summary>
    public class StatisticCatalog : IStatisticCatalogWatcher
    {
        /// <summary>
        /// Carries the caller's completion handler through the task tracker, so the completed step
        /// can raise it with the task's outcome and the caller's user state.
        /// </summary>
        private class AsyncStatisticCatalogState : AsyncTaskState
        {
            public readonly AsyncCompletedEventHandler _CompletedCallback;

            public AsyncStatisticCatalogState(long taskId, AsyncCompletedEventHandler completedCallback,
                object userState) : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }
        }

        /// <summary>
        /// Labels this instance in every trace line, so traces from several catalogs on one session
        /// can be told apart.
        /// </summary>
        private readonly LabeledInstanceId _InstanceId = new LabeledInstanceId("StatisticCatalog");

        private readonly StatisticCatalogWatcherCache _WatcherCache;
        private readonly StatisticsManager _Manager;
        private readonly AsyncTaskTracker<AsyncStatisticCatalogState> _AsyncTaskTracker;

        /// <summary>
        /// An event notifying that the statistics have changed.
        /// </summary>
        public event EventHandler<StatisticCatalogChangedEventArgs> StatisticCatalogChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="statisticsManager">The statistics manager to create this statistic catalog from.</param>
        public StatisticCatalog(StatisticsManager statisticsManager)
        {
            Guard.ArgumentNotNull(statisticsManager, "statisticsManager");
            _Manager = statisticsManager;

            // The watching state and the loaded definitions live in this cache, which comes from
            // the manager and is not created here. Every query and every start or stop call goes
            // through it, passing this instance.
            _WatcherCache = statisticsManager.StatisticCatalogWatcherCache;
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncStatisticCatalogState>(_Manager.Session);

            // This category is built locally with empty lists rather than taken from the server.
            // GetStatisticDefinitions(string) maps its id to the full definition list.
            AllCategories = new StatisticCategory("PELMEDEX.All", LocalResourceStrings.AllCategories_Title(_Manager.Session),
                                                  LocalResourceStrings.AllCategories_Description(_Manager.Session),
                                                  new List<string>(), new List<string>());

            // Log trace information
            TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);
        }

        /// <summary>
        /// The <see cref="StatisticCategory"/> that represents all of the Statistics.
        /// </summary>
        public StatisticCategory AllCategories { get; private set; }

        //
        // Catalog Information
        //
        /// <summary>
        /// Gets the localized display string for the specified <see cref="ParameterTypeId"/>.
        /// </summary>
        /// <param name="parameterType">The <see cref="ParameterTypeId"/> enumeration whose display string is being requested.</param>
        /// <returns>A localized display string for the specified <see cref="ParameterType"/>.</returns>
        public string GetParameterDisplayString(ParameterTypeId parameterType)
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetParameterDisplayString"))
            {
                try
                {
                    // Every catalog query first requires that this instance is watching. Without
                    // that, the cache has no catalog to answer from, so the query throws
                    // InvalidOperationException instead.
                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    Guard.ArgumentNotNull(parameterType, "parameterType");

                    ParameterType paramType = _WatcherCache.DefinitionCache.GetParameterTypeById(parameterType);
                    // An id the server has not defined yields an ArgumentException here.
                    // GetParameterType instead returns whatever the cache gives back for the same
                    // lookup.
                    if (paramType == null)
                    {
                        throw new ArgumentException();
                    }

                    return paramType.DisplayText;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a read-only collection of <see cref="ParameterType"/>s.
        /// </summary>
        /// <returns>A read-only collection of <see cref="ParameterType"/>s.</returns>
        public ReadOnlyCollection<ParameterType> GetParameterTypes()
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetParameterTypes"))
            {
                try
                {
                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    return _WatcherCache.DefinitionCache.GetParameterTypes();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="ParameterType"/> with the specified <see cref="ParameterTypeId"/>.
        /// </summary>
        public ParameterType GetParameterType(ParameterTypeId parameterTypeId)
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetParameterTypes"))
            {
                try
                {
                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // No null check is made here, so an unknown id passes the cache's result
                    // straight to the caller.
                    return _WatcherCache.DefinitionCache.GetParameterTypeById(parameterTypeId);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="StatisticDefinition"/> with the specified <see cref="StatisticIdentifier"/> that identifies it.
        /// <para><see cref="StatisticDefinition"/>s are predetermined by the type of data that the server provides. 
        /// <see cref="EndpointDefinition"/>s are enumerated from the server and stored in the <see cref="StatisticCatalog"/> for use.</para>
        /// </summary>
        /// <param name="statisticId">The <see cref="StatisticIdentifier"/> object that represents the statistic definition being requested.</param>
        /// <returns>The <see cref="StatisticDefinition"/> for the statistic definition being requested.</returns>
        public StatisticDefinition GetStatisticDefinition(StatisticIdentifier statisticId)
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetStatisticDefinition"))
            {
                try
                {
                    Guard.ArgumentNotNull(statisticId, "statisticId");

                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    // Definitions are looked up by the identifier's Uri, so two identifiers with
                    // the same Uri return the same definition.
                    return _WatcherCache.DefinitionCache.GetDefinition(statisticId.Uri);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a read-only collection of <see cref="StatisticDefinition"/>s.
        /// </summary>
        /// <returns>A read-only collection of <see cref="StatisticDefinition"/>s.</returns>
        public ReadOnlyCollection<StatisticDefinition> GetStatisticDefinitions()
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetStatisticDefinitions"))
            {
                try
                {
                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    return _WatcherCache.DefinitionCache.GetAllDefinitions().AsReadOnly();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a read-only collection of <see cref="StatisticDefinition"/>s.
        /// </summary>
        /// <param name="categoryId">The <see cref="StatisticCategory"/> to which the definitions belong.</param>
        /// <returns>A read-only collection of <see cref="StatisticDefinition"/>s.</returns>
        public ReadOnlyCollection<StatisticDefinition> GetStatisticDefinitions(string categoryId)
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetStatisticDefinitions"))
            {
                // The null check and the watching check sit outside the try block, so failures
                // from them are thrown without being traced.
                Guard.ArgumentNotNull(categoryId, "categoryId");

                if (!IsWatchingImpl())
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                // The synthetic all-categories id is answered with every definition rather than
                // passed to the cache as a category id.
                if (categoryId == AllCategories.Id)
                {
                    return GetStatisticDefinitions();
                }

                try
                {
                    return _WatcherCache.DefinitionCache.GetDefinitions(categoryId).AsReadOnly();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a read-only collection of <see cref="StatisticCategory"/>s.
        /// </summary>
        /// <returns>A read-only collection of <see cref="StatisticCategory"/>s.</returns>
        public ReadOnlyCollection<StatisticCategory> GetStatisticCategories()
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetStatisticCategories"))
            {
                try
                {
                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    return _WatcherCache.DefinitionCache.GetCategories().AsReadOnly();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="StatisticCategory"/> with the <see cref="StatisticCategory.Id"/>.
        /// </summary>
        /// <param name="categoryId">The <see cref="StatisticCategory"/> to request.</param>
        /// <returns>The <see cref="StatisticCategory"/> with the specified id.</returns>
        public StatisticCategory GetStatisticCategory(string categoryId)
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.GetStatisticCategories"))
            {
                // As in GetStatisticDefinitions(string), argument and watching failures are thrown
                // untraced; only failures from the cache lookup are traced.
                Guard.ArgumentNotNull(categoryId, "categoryId");

                if (!IsWatchingImpl())
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                try
                {
                    return _WatcherCache.DefinitionCache.GetCategory(categoryId);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        //
        // Statistic Catalog Watching Stuff
        //

        //
        // The Below methods are shared between the synchronous and asynchronous versions. 
        // So if changes are needed below let's keep in mind they need to be compatible 
        // in both use cases.
        //

        private void StartWatchingInternalImpl()
        {
            // When the cache reports true, no catalog load is started by this instance.
            if (_WatcherCache.StartWatching(this))
            {
                return;
            }

            // Load failures are traced and swallowed, so the caller of StartWatchingInternal sees
            // no exception from the load itself. The load runs on the calling thread, unlike in
            // StartWatchingImpl.
            try
            {
                // A fresh id ties the trace lines of this load together.
                long taskId = UniqueId.Next;
                LoadStatisticCatalogFromServerImpl(taskId);
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "InstanceId={}", _InstanceId);
            }
        }

        /// <summary>
        /// Shared by StartWatching and the asynchronous start path. In both, the catalog load runs
        /// on a new thread, so this method returns before the catalog is loaded.
        /// </summary>
        private void StartWatchingImpl()
        {
            // When the cache reports true, no load thread is started.
            if (_WatcherCache.StartWatching(this))
            {
                return;
            }

            // Only failures in starting the thread are caught here. Failures during the load are
            // caught and traced inside LoadStatisticCatalogFromServerImpl on the new thread.
            try
            {
                long taskId = UniqueId.Next;

                // The trace context is set around thread creation. The new thread sets its own
                // context again in LoadStatisticCatalogFromServerImpl.
                using (TraceContext.SessionIdFromSession(_Manager.Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    // This MUST BE MULTI-THREADED. The loading of the catalog actually kicks off an RPC that 
                    // fires off notifications that can only be received on THIS thread. Because we are running
                    // synchronously, the thread will hang indefinitely unless new thread is created.
                    // ALSO: This could potentially be a very long running call. You might be tempted to make 
                    // it two separate threads, but because you have to wait for the response to the request
                    // to know what notification topics to watch, it should be in the same thread.
                    Thread thread = new Thread(() => LoadStatisticCatalogFromServerImpl(taskId));

                    thread.Start();
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "InstanceId={}", _InstanceId);
            }
        }

        /// <summary>
        /// Runs either on the caller's thread or on a dedicated thread. Every exception is traced
        /// and swallowed, so a failed load raises no event and reaches no caller.
        /// </summary>
        private void LoadStatisticCatalogFromServerImpl(long taskId)
        {
            try
            {
                using (TraceContext.SessionIdFromSession(_Manager.Session))
                using (TraceContext.IceLibTaskId.create(taskId))
                using (TraceTopics.Statistics.scope())
                {
                    TraceTopics.Statistics.status("InstanceId={}", _InstanceId);

                    // A null result means there is nothing to report, and StatisticCatalogChanged
                    // is not raised.
                    StatisticCatalogChangedEventArgs changCategories = _WatcherCache.LoadStatisticCatalogFromServer();
                    if (changCategories != null)
                    {
                        OnRaiseStatisticCatalogChanged(changCategories);
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.Statistics.exception(e, "InstanceId={}", _InstanceId);
            }
        }

        /// <summary>
        /// SafeRaise is used so that a handler that throws does not break the load path; the
        /// handler's exception is sent to the statistics trace topic.
        /// </summary>
        internal void OnRaiseStatisticCatalogChanged(StatisticCatalogChangedEventArgs changedCategories)
        {
            EventHelper.SafeRaise(StatisticCatalogChanged, this, changedCategories, TraceTopics.Statistics, _InstanceId);
        }

        //
        // IStatisticCatalogWatcher Interface Implementation
        //

        #region IStatisticCatalogWatcher Interface Implementation

        /// <summary>
        /// Determines whether this object is currently set up to watch for notifications.
        /// </summary>
        /// <returns>Returns true when this object is currently set up to watch for notifications.</returns>
        public bool IsWatching()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.IsWatching"))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    bool isWatching = IsWatchingImpl();
                    TraceTopics.Statistics.status("StatisticCatalog.IsWatching: {}", isWatching);
                    return isWatching;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// The catalog keeps no watching state of its own; the cache is asked, keyed by this
        /// instance.
        /// </summary>
        private bool IsWatchingImpl()
        {
            return _WatcherCache.IsWatching(this);
        }

        /// <summary>
        /// Determines whether this object is done (true) with last call to <see cref="StartWatchingAsync(System.ComponentModel.AsyncCompletedEventHandler, object)"/> or
        /// <see cref="StopWatchingAsync(System.ComponentModel.AsyncCompletedEventHandler, object)"/> so it is either completely watching or done unregistering.
        /// </summary>
        /// <returns>Returns true if this object is done with the last asynchronous call initiated.</returns>
        public bool IsReady()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.IsReady"))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // Readiness is also kept by the cache per instance, and it reflects the last
                    // asynchronous start or stop.
                    bool isReady = _WatcherCache.IsReady(this);
                    TraceTopics.Statistics.status("StatisticCatalog.IsReady: {}", isReady);
                    return isReady;
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same precondition as StartWatching, but the load runs synchronously on the calling
        /// thread through StartWatchingInternalImpl.
        /// </summary>
        internal void StartWatchingInternal()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.StartWatchingInternal"))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // Starting twice is rejected, so the cache is never asked to start this
                    // instance while it is already watching.
                    if (IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    StartWatchingInternalImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Start watching for notifications.
        /// </summary>
        public void StartWatching()
        {
            // Log trace information
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.StartWatching"))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    if (IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                    }
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Start watching for notifications asynchronously. <see cref="IsReady"/> returns true when this asynchronous call is complete.
        /// </summary>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Unlike the synchronous path, this id comes from the tracker, which uses it to
            // identify the task when it runs and completes.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Statistics.scope("StatisticCatalog.StartWatchingAsync"))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                // No watching check is made here. A second start is left to the task itself, whose
                // failure reaches the callback through the task state.
                try
                {
                    AsyncStatisticCatalogState asyncState = new AsyncStatisticCatalogState(taskId, completedCallback,
                                                                                           userState);

                    // The tracker runs the perform step and then the completed step. The completed
                    // step reads Exception and Cancelled from this same state object.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StartWatchingAsyncPerformTask(AsyncStatisticCatalogState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // This calls StartWatchingImpl directly, not StartWatching, so the
                    // already-watching check is skipped. The catalog load still runs on the extra
                    // thread StartWatchingImpl starts, so it can outlive this task.
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    // Rethrown so the tracker can record the failure in the task state for the
                    // completion callback.
                    throw;
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncStatisticCatalogState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The callback's outcome comes from the tracker-filled state, and the caller's
                // userState is handed back unchanged.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                                                                           asyncState.UserState);
                // SafeRaise keeps an exception thrown by the caller's handler from propagating
                // into the tracker.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Statistics, _InstanceId);
            }
        }

        private void StopWatchingImpl()
        {
            _WatcherCache.StopWatching(this);
        }

        /// <summary>
        /// Stop watching for notifications.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.Statistics.scope("StatisticCatalog.StopWatching"))
            {
                try
                {
                    TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                    // Stopping an instance that is not watching is rejected before the cache is
                    // touched.
                    if (!IsWatchingImpl())
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stop watching for notifications asynchronously.
        /// </summary>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // This check runs before a task id is created. Calling this when not watching throws
            // at once, and completedCallback is never invoked.
            if (!IsWatchingImpl())
            {
                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
            }

            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Statistics.scope("StatisticCatalog.StopWatchingAsync"))
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    AsyncStatisticCatalogState asyncState = new AsyncStatisticCatalogState(taskId, completedCallback,
                                                                                           userState);

                    // The stop runs as a tracked task, and IsReady reports when it has finished.
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncPerformTask(AsyncStatisticCatalogState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Statistics.scope())
            {
                TraceTopics.Statistics.status("Invoked. InstanceId={}", _InstanceId);

                try
                {
                    // Calls the cache directly. The watching precondition was checked only when
                    // the asynchronous call was made.
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Statistics.exception(e, " InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncStatisticCatalogState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Built the same way as for the start, so callers can share one handler for both
                // the start and stop calls.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                                                                           asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Statistics, _InstanceId);
            }
        }

        #endregion
    }
}
