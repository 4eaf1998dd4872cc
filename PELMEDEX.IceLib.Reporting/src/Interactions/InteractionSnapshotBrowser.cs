using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Interactions.Filters;
using PELMEDEX.IceLib.Reporting.Internal;

namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// A class for retrieving Interaction "snapshots" and the current site id from the reporting database.
    /// Interaction snapshot information is useful for developing custom reporting solutions.
    /// </summary>
    public class InteractionSnapshotBrowser
    {
        /// <summary>
        /// Each browser gets its own InstanceId, and every trace line in this class includes it.
        /// This lets lines from several browsers on one session be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        private readonly I3DbTranProvider _I3DbTranProvider;
        private readonly ReportingManager _ReportingManager;
        private readonly AsyncTaskTracker<AsyncInteractionSnapshotBrowserState> _AsyncTaskTracker;

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionSnapshotBrowser" /> class.
        /// </summary>
        /// <param name="reportingManager">The reporting manager.</param>
        public InteractionSnapshotBrowser(ReportingManager reportingManager)
        {
            // Validate parameters.
            Guard.ArgumentNotNull(reportingManager, "reportingManager");

            _ReportingManager = reportingManager;
            // The tracker and the provider are both built from the manager's session, so every
            // call from this browser, foreground or background, uses that one session. The null
            // guard above must stay first, because both lines dereference
            // reportingManager.Session.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncInteractionSnapshotBrowserState>(_ReportingManager.Session);
            _I3DbTranProvider = new I3DbTranProvider(_ReportingManager.Session);
        }

        #region GetInteractionSnapshot

        /// <summary>
        /// Shared body of the synchronous call and its background task. CheckSession runs on every
        /// call rather than once in the constructor, so a session that changed after this browser
        /// was created is checked at call time.
        /// </summary>
        private InteractionSnapshot GetInteractionSnapshotImpl(GetInteractionSnapshotParameters parameters)
        {
            TraceTopics.Reporting.status("GetInteractionSnapshotImpl(). InstanceId={}", this._InstanceId);
            _ReportingManager.Session.CheckSession();

            // Parameters are non-null here only because both public entry points guard them before
            // reaching this method.
            return _I3DbTranProvider.GetInteractionSnapshot(parameters.InteractionIdKey, parameters.SiteId, parameters.SequenceNumber, parameters.CultureInfo);
        }

        /// <summary>
        /// Gets a snapshot for an Interaction identified by an Interaction ID.
        /// </summary>
        /// <param name="parameters">Parameters filtering the snapshot to return.</param>
        /// <returns>The most recent snapshot for an Interaction.</returns>
        public InteractionSnapshot GetInteractionSnapshot(GetInteractionSnapshotParameters parameters)
        {
            // The session id is put into the trace context before anything else, so every line
            // logged by this call, including a failure, carries it.
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceTopics.Reporting.scope())
                {
                    try
                    {
                        TraceTopics.Reporting.status("InstanceId={}.", this._InstanceId);

                        // Validate parameters.
                        Guard.ArgumentNotNull(parameters, "parameters");

                        // Return results
                        return GetInteractionSnapshotImpl(parameters);
                    }
                    catch (Exception ex)
                    {
                        // The failure is traced with the instance id and rethrown with "throw;",
                        // so the caller gets the original exception and stack trace.
                        TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        #region GetInteractionSnapshotAsync

        /// <summary>
        /// Asynchronously gets a snapshot for an Interaction identified by an Interaction ID.
        /// </summary>
        /// <param name="parameters">Parameters filtering the snapshot to return.</param>
        /// <param name="completedCallback">The callback to be called on completion, may be null.</param>
        /// <param name="userState">User-defined state object, may be null.</param>
        public void GetInteractionSnapshotAsync(GetInteractionSnapshotParameters parameters, EventHandler<GetInteractionSnapshotCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is taken before the trace context is opened. This means even a
            // validation failure below is logged under the task id it would have run as.
            long taskId = this._AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    try
                    {
                        TraceTopics.Reporting.status("InstanceId={}.", this._InstanceId);
                        // Validation runs on the caller's thread. A null argument throws from this
                        // method, no task is started and the completion callback is not called.
                        Guard.ArgumentNotNull(parameters, "parameters");

                        // A null callback is allowed; the task still runs, but its result is then
                        // delivered nowhere.
                        var state = new AsyncInteractionSnapshotBrowserState(parameters, taskId, completedCallback, userState);

                        // Fire off task.
                        this._AsyncTaskTracker.PerformTask(state, this.GetInteractionSnapshotAsyncPerformTask, this.GetInteractionSnapshotAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// A sub-function that is called by the task tracker to perform an asynchronous task.
        /// </summary>
        /// <param name="asyncState">State of the asynchronous task.</param>
        private void GetInteractionSnapshotAsyncPerformTask(AsyncInteractionSnapshotBrowserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Reporting.scope())
                    {
                        TraceTopics.Reporting.status("InstanceId={}", this._InstanceId);

                        try
                        {
                            // An exception here leaves this method and goes back to the task
                            // tracker that invoked it. InteractionSnapshotReturn then keeps its
                            // default of null, and the completion args are built from the state's
                            // Exception and Cancelled members.
                            asyncState.InteractionSnapshotReturn = this.GetInteractionSnapshotImpl(asyncState.InteractionSnapshotParameters);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A sub-function that is called by the task tracker to finish an asynchronous GetInteractionSnapshotAsync task.
        /// </summary>
        /// <param name="asyncState">State of the asynchronous task.</param>
        private void GetInteractionSnapshotAsyncCompleted(AsyncInteractionSnapshotBrowserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // The state carries callbacks for all three operations. This handler reads
                    // only the single-snapshot one, which is the only callback set by the
                    // constructor GetInteractionSnapshotAsync uses.
                    EventHandler<GetInteractionSnapshotCompletedEventArgs> callback = asyncState.GetInteractionCompletedCallback;
                    // With no callback the result is dropped, since there is no other way to
                    // retrieve it from this class.
                    if (callback != null)
                    {
                        var e = new GetInteractionSnapshotCompletedEventArgs(
                            asyncState.InteractionSnapshotReturn,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        // The browser is the sender. The handler is raised through
                        // EventHelper.SafeRaise with the reporting topic and instance id rather
                        // than invoked directly.
                        EventHelper.SafeRaise(callback, this, e, TraceTopics.Reporting, this._InstanceId);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region GetInteractionSnapshots

        /// <summary>
        /// Shared by the synchronous and background paths. The session is checked at call time, as
        /// in the single-snapshot case.
        /// </summary>
        private InteractionSnapshotResults GetInteractionSnapshotsImpl(IEnumerable<InteractionSnapshotFilter> filters)
        {
            TraceTopics.Reporting.status("GetInteractionSnapshotsImpl(). InstanceId={}", this._InstanceId);
            _ReportingManager.Session.CheckSession();

            // The filters go to the provider as given; nothing here copies, orders or
            // de-duplicates them.
            return _I3DbTranProvider.GetInteractionSnapshots(filters);
        }

        /// <summary>
        /// Gets a collection of interaction snapshots filtered by the criteria specified.
        /// </summary>
        /// <param name="filters">A collection of filters used to query the interaction snapshots.</param>
        /// <returns>Read-only collection of interaction snapshots.</returns>
        public InteractionSnapshotResults GetInteractionSnapshots(IEnumerable<InteractionSnapshotFilter> filters)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceTopics.Reporting.scope())
                {
                    try
                    {
                        TraceTopics.Reporting.status("InstanceId={}.", this._InstanceId);

                        // Validate parameters.
                        Guard.ArgumentNotNull(filters, "filters");

                        // Return results
                        return GetInteractionSnapshotsImpl(filters);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        #region GetInteractionSnapshotsAsync

        /// <summary>
        /// Asynchronously gets a collection of interaction snapshots filtered by the criteria specified.
        /// </summary>
        /// <param name="filters">A collection of filters used to query the interaction snapshots.</param>
        /// <param name="completedCallback">The callback to be called on completion, may be null.</param>
        /// <param name="userState">User-defined state object, may be null.</param>
        public void GetInteractionSnapshotsAsync(IEnumerable<InteractionSnapshotFilter> filters, EventHandler<GetInteractionSnapshotsCompletedEventArgs> completedCallback, object userState)
        {
            // Taken before the trace context for the same reason as in
            // GetInteractionSnapshotAsync: validation failures are logged under this task id.
            long taskId = this._AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    try
                    {
                        TraceTopics.Reporting.status("InstanceId={}.", this._InstanceId);

                        // Validate parameters.
                        Guard.ArgumentNotNull(filters, "filters");

                        // The filter sequence is stored by reference, not copied. The caller
                        // should leave it unchanged until the callback fires, or the query may see
                        // the changes.
                        var state = new AsyncInteractionSnapshotBrowserState(filters, taskId, completedCallback, userState);

                        // Fire off task.
                        this._AsyncTaskTracker.PerformTask(state, this.GetInteractionSnapshotsAsyncPerformTask, this.GetInteractionSnapshotsAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A sub-function that is called by the task tracker to perform an asynchronous task.
        /// </summary>
        /// <param name="asyncState">State of the asynchronous task.</param>
        private void GetInteractionSnapshotsAsyncPerformTask(AsyncInteractionSnapshotBrowserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Reporting.scope())
                    {
                        TraceTopics.Reporting.status("InstanceId={}", this._InstanceId);

                        try
                        {
                            // On failure InteractionSnapshotsReturn stays null and the exception
                            // goes back to the task tracker.
                            asyncState.InteractionSnapshotsReturn = this.GetInteractionSnapshotsImpl(asyncState.InteractionSnapshotFilters);
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A sub-function that is called by the task tracker to finish an asynchronous GetInteractionSnapshotsAsync task.
        /// </summary>
        /// <param name="asyncState">State of the asynchronous task.</param>
        private void GetInteractionSnapshotsAsyncCompleted(AsyncInteractionSnapshotBrowserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    // This is the plural-snapshot callback, which only the filters constructor
                    // sets.
                    EventHandler<GetInteractionSnapshotsCompletedEventArgs> callback = asyncState.GetInteractionsCompletedCallback;
                    if (callback != null)
                    {
                        var e = new GetInteractionSnapshotsCompletedEventArgs(
                            asyncState.InteractionSnapshotsReturn,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        EventHelper.SafeRaise(callback, this, e, TraceTopics.Reporting, this._InstanceId);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region GetCurrentSiteId

        private int GetCurrentSiteIdImpl()
        {
            TraceTopics.Reporting.status("GetCurrentSiteIdImpl(). InstanceId={}", this._InstanceId);
            // Checked on each call so that the site id is never read through a session that is no
            // longer valid at call time.
            _ReportingManager.Session.CheckSession();

            return _I3DbTranProvider.GetCurrentSiteId();
        }

        /// <summary>
        /// Gets the current site id.
        /// </summary>
        /// <returns>The current site id.</returns>
        public int GetCurrentSiteId()
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceTopics.Reporting.scope())
                {
                    try
                    {
                        TraceTopics.Reporting.status("InstanceId={}.", this._InstanceId);

                        // Return results
                        return GetCurrentSiteIdImpl();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        #region GetCurrentSiteIdAsync

        /// <summary>
        /// Asynchronously gets the current site id.
        /// </summary>
        /// <param name="completedCallback">The callback to be called on completion, may be null.</param>
        /// <param name="userState">User-defined state object, may be null.</param>
        public void GetCurrentSiteIdAsync(EventHandler<GetCurrentSiteIdCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = this._AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(taskId))
                {
                    try
                    {
                        TraceTopics.Reporting.status("InstanceId={}.", this._InstanceId);

                        // There is no argument to validate. The only synchronous failures come
                        // from creating the state or starting the task.
                        var state = new AsyncInteractionSnapshotBrowserState(taskId, completedCallback, userState);

                        // Fire off task.
                        this._AsyncTaskTracker.PerformTask(state, this.GetCurrentSiteIdAsyncPerformTask, this.GetCurrentSiteIdAsyncCompleted);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A sub-function that is called by the task tracker to perform an asynchronous task.
        /// </summary>
        /// <param name="asyncState">State of the asynchronous task.</param>
        private void GetCurrentSiteIdAsyncPerformTask(AsyncInteractionSnapshotBrowserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    using (TraceTopics.Reporting.scope())
                    {
                        TraceTopics.Reporting.status("InstanceId={}", this._InstanceId);

                        try
                        {
                            // If this throws, CurrentSiteIdReturn keeps its default of 0, and that
                            // 0 is still passed into the completion args alongside the exception.
                            asyncState.CurrentSiteIdReturn = GetCurrentSiteIdImpl();
                        }
                        catch (Exception ex)
                        {
                            TraceTopics.Reporting.exception(ex, "InstanceId={}", this._InstanceId);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A sub-function that is called by the task tracker to finish an asynchronous GetCurrentSiteIdAsync task.
        /// </summary>
        /// <param name="asyncState">State of the asynchronous task.</param>
        private void GetCurrentSiteIdAsyncCompleted(AsyncInteractionSnapshotBrowserState asyncState)
        {
            using (TraceContext.SessionIdFromSession(this._ReportingManager.Session))
            {
                using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
                {
                    EventHandler<GetCurrentSiteIdCompletedEventArgs> callback = asyncState.GetCurrentSiteIdCompletedCallback;
                    if (callback != null)
                    {
                        var e = new GetCurrentSiteIdCompletedEventArgs(
                            asyncState.CurrentSiteIdReturn,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        EventHelper.SafeRaise(callback, this, e, TraceTopics.Reporting, this._InstanceId);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region AsyncState Class

        /// <summary>
        /// One state type serves all three operations. Each constructor fills only its own callback
        /// and input, and the other callback fields stay null. Each completion handler must read
        /// only the fields its own constructor set.
        /// </summary>
        private class AsyncInteractionSnapshotBrowserState : AsyncTaskState
        {
            public readonly EventHandler<GetInteractionSnapshotCompletedEventArgs> GetInteractionCompletedCallback;
            public readonly EventHandler<GetInteractionSnapshotsCompletedEventArgs> GetInteractionsCompletedCallback;
            public readonly EventHandler<GetCurrentSiteIdCompletedEventArgs> GetCurrentSiteIdCompletedCallback;
            public readonly GetInteractionSnapshotParameters InteractionSnapshotParameters;
            public readonly IEnumerable<InteractionSnapshotFilter> InteractionSnapshotFilters;
            public InteractionSnapshot InteractionSnapshotReturn;
            public InteractionSnapshotResults InteractionSnapshotsReturn;
            /// <summary>
            /// An int has no unset value, so 0 is what a failed or never-run site-id task leaves
            /// here.
            /// </summary>
            public int CurrentSiteIdReturn;

            public AsyncInteractionSnapshotBrowserState(GetInteractionSnapshotParameters parameters, long taskId, EventHandler<GetInteractionSnapshotCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                this.InteractionSnapshotParameters = parameters;
                this.GetInteractionCompletedCallback = completedCallback;
            }

            public AsyncInteractionSnapshotBrowserState(IEnumerable<InteractionSnapshotFilter> filters, long taskId, EventHandler<GetInteractionSnapshotsCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                this.InteractionSnapshotFilters = filters;
                this.GetInteractionsCompletedCallback = completedCallback;
            }

            /// <summary>
            /// The site-id request has no input, so both input fields stay null.
            /// </summary>
            public AsyncInteractionSnapshotBrowserState(long taskId, EventHandler<GetCurrentSiteIdCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {                
                this.GetCurrentSiteIdCompletedCallback = completedCallback;
            }
        }

        #endregion
    }
}
