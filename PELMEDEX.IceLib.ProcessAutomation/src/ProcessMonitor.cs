/*
 * Provides process-automation monitoring and control over the session held by a ProcessManager.
 * Watching, searching and listing watched processes go through a ProcessMonitorCache, while cancel
 * and retry requests are built here as session messages and sent directly. Each public operation
 * has a synchronous form that validates its arguments, opens trace scopes and logs then rethrows
 * any exception. Each also has an Async form that packs its arguments into an
 * AsyncProcessMonitorState and gives a perform step and a completion step to one shared
 * AsyncTaskTracker. Static DoDiffCopy helpers copy server values into fields and flag whether
 * anything changed.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Version = System.Version;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Holds no watch state of its own. Whether watching is active and which instances are cached
    /// is asked of _ProcessCache on each call, so what this monitor reports is whatever the cache
    /// reports at that moment.
    /// </summary>
    class ProcessMonitor
    {
        // Constants:
        private const string _IonUtcMinFormat = @"yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Message type passed to Session.CreateMessage by CancelRunningProcessesImpl; the payload
        /// written after it must keep the layout that method produces.
        /// </summary>
        private const long _ProcessInstanceGroupCancelRequestMessage = 659L;
        /// <summary>
        /// Message type used by RetryFailedProcessesImpl for its request.
        /// </summary>
        private const long _ProcessInstanceGroupRetryFailedRequestMessage = 665L;
        /// <summary>
        /// Written before every instance id in a retry request, so each entry in that payload is
        /// this integer followed by the id.
        /// </summary>
        private const int _UniqueGroupFilter = 1;
		
        #region Private Members

        /// <summary>
        /// Source of the Session used for trace contexts, outgoing messages and the async tracker.
        /// </summary>
        private readonly ProcessManager _Manager;
        /// <summary>
        /// Watching, listing, searching and bulk removal are all delegated to this cache.
        /// </summary>
        private readonly ProcessMonitorCache _ProcessCache;
        #endregion

        #region Public Events

        /// <summary>
        /// Fired only by RaiseProcessInstanceAdded and only with a non-empty list; its args always
        /// carry false for the immediate flag.
        /// </summary>
        public event EventHandler<ProcessMonitorEventArgs> ProcessInstancesAdded;

        public event EventHandler<ProcessMonitorEventArgs> ProcessInstancesChanged;

        /// <summary>
        /// The only instance event whose immediate flag comes from the caller of its Raise method
        /// rather than being fixed at false.
        /// </summary>
        public event EventHandler<ProcessMonitorEventArgs> ProcessInstancesDeleted;

        /// <summary>
        /// Fired by RaiseProcessMonitorError with args built by the caller; unlike the instance
        /// events, there is no empty check before it fires.
        /// </summary>
        public event EventHandler<ProcessMonitorErrorEventArgs> ProcessMonitorError;

        #endregion
        #region ProcessMonitor

        public ProcessMonitor(ProcessManager manager)
		{
			// _Manager is assigned first because the tracker created below reads its Session.
			_Manager = manager;
		    // The cache is built once here and, since the field is readonly, never replaced, so
		    // every watch, list and search call on this monitor shares it.
		    _ProcessCache = new ProcessMonitorCache(manager, this);
            // One tracker serves all the Async methods; each Async call draws a fresh task id from
            // it before doing anything else.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncProcessMonitorState>(_Manager.Session);
        }

        #endregion

        /// <summary>
        /// Callers must have started watching; otherwise a NotCachedException is thrown before the
        /// trace scope opens, so that failure is not traced here.
        /// </summary>
        public ReadOnlyCollection<ProcessInstance> GetWatchedProcesses()
        {
            // Validate.
            if (!IsWatching())
            {
                throw new NotCachedException(CommonResourceStrings.ObjectNotWatched());
            }

            // Go get them.
            using (TraceTopics.ProcessAutomation.scope())
            {
                // Returns the cache's read-only view as is; RemoveAllProcesses copies it into its
                // own list before handing it back to the cache.
                return _ProcessCache.GetCachedProcesses();
            }
        }

        public bool IsWatching()
        {
            // Any failure from the cache is logged on the ProcessAutomation topic and rethrown by
            // the bare throw, keeping its original stack.
            try
            {
                return _ProcessCache.IsWatching();
            }
            catch (Exception e)
            {
                TraceTopics.ProcessAutomation.exception(e);
                throw;
            }
        }

        #region Private Properites

        /// <summary>
        /// Resolved through _Manager on each access rather than stored in a field of its own.
        /// </summary>
        private Session Session
        {
            get { return _Manager.Session; }
        }

        #endregion

        internal void RaiseProcessInstanceChanged(List<ProcessInstance> changed)
        {
            TraceTopics.ProcessAutomation.status("Raising Changed event. Count={}", changed.Count);
            // An empty list is still traced with its count but raises no event; a null list would
            // throw at the Count read before either happens.
            if (changed.Count > 0)
            {
                // The false given to the args marks these changes as not immediate, in contrast to
                // deletions, where the flag is supplied.
                EventHelper.SafeRaise(ProcessInstancesChanged, this, new ProcessMonitorEventArgs(changed, false), TraceTopics.ProcessAutomation);
            }
        }

        internal void RaiseProcessInstanceAdded(List<ProcessInstance> added)
        {
            TraceTopics.ProcessAutomation.status("Raising Added event. Count={}", added.Count);
            if (added.Count > 0)
            {
                EventHelper.SafeRaise(ProcessInstancesAdded, this, new ProcessMonitorEventArgs(added, false), TraceTopics.ProcessAutomation);
            }
        }

        internal void RaiseProcessInstanceDeleted(List<ProcessInstance> deleted, bool immediate)
        {
            TraceTopics.ProcessAutomation.status("Raising Added event. Count={}", deleted.Count);
            // Same empty-list rule as the other Raise methods, but here the immediate flag is
            // forwarded from the caller into the event args.
            if (deleted.Count > 0)
            {
                EventHelper.SafeRaise(ProcessInstancesDeleted, this, new ProcessMonitorEventArgs(deleted, immediate), TraceTopics.ProcessAutomation);
            }
        }

        internal void RaiseProcessMonitorError(ProcessMonitorErrorEventArgs monitorError)
        {
            TraceTopics.ProcessAutomation.status("Raising Error event.");
            // No count or content check applies, so every call reaches SafeRaise.
            EventHelper.SafeRaise(ProcessMonitorError, this, monitorError, TraceTopics.ProcessAutomation);
        }

        #region Start/Stop/Change Watching
        /// <summary>
        /// Shared by StartWatching and its async perform step so both reach the cache the same way;
        /// the bool is whatever the cache's StartWatching returns.
        /// </summary>
        bool StartWatchingImpl(ProcessMonitorFilter filter)
        {
            return _ProcessCache.StartWatching(filter);
        }

        public bool StartWatching(ProcessMonitorFilter filter)
        {
            // The session id context and the trace scope cover the whole call, and the using
            // blocks close them in reverse order even when an exception escapes.
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // A null filter fails inside the try, so the guard's exception is traced like
                    // any cache failure before it is rethrown.
                    Guard.ArgumentNotNull(filter, "filter");
                    return StartWatchingImpl(filter);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        #region StartWatchingAsync
        public void StartWatchingAsync(ProcessMonitorFilter filter, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace context so that every trace line of this
            // call is tagged with it, including a validation failure.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // The filter is checked here, before PerformTask is reached, so a null filter
                    // throws from this call and no task is handed to the tracker.
                    Guard.ArgumentNotNull(filter, "filter");
                    AsyncProcessMonitorState asyncState = new AsyncProcessMonitorState(filter, taskId, completedCallback, userState);
                    // The tracker receives the state, the step that does the work and the step
                    // that reports completion; both steps read and write only this state object.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void StartWatchingAsyncPerformTask(AsyncProcessMonitorState asyncState)
        {
            // The perform step sets up its own session and task-id trace context from the state
            // rather than relying on the one opened in StartWatchingAsync.
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // The cache's result is kept on the state; a perform step returns nothing
                    // itself.
                    asyncState._IsUsingPASv2 = StartWatchingImpl(asyncState._Filter);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    // After logging, the exception leaves this step; the completion step later
                    // builds its args from asyncState.Exception.
                    throw;
                }
            }
        }

        void StartWatchingAsyncCompleted(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Completion args are built from the state's Exception, Cancelled and UserState,
                // so the callback gets back the userState passed to StartWatchingAsync.
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, TraceTopics.ProcessAutomation);
            }
        }

        #endregion
        #endregion

        #region Change Watching

        void ChangeWatchedProcessesImpl(ProcessMonitorFilter filter)
        {
            
        }

        /// <summary>
        /// Validates the filter and delegates to ChangeWatchedProcessesImpl inside the usual
        /// session and trace scopes; any exception is logged and rethrown.
        /// </summary>
        public void ChangeWatchedProcesses(ProcessMonitorFilter filter)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(filter, "filter");
                    ChangeWatchedProcessesImpl(filter);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        public void ChangeWatchedProcessesAsync(ProcessMonitorFilter filter, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // Same state constructor as StartWatchingAsync, so _Filter is the only
                    // argument field set on this state.
                    Guard.ArgumentNotNull(filter, "filter");
                    AsyncProcessMonitorState asyncState = new AsyncProcessMonitorState(filter, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedProcessesAsyncPerformTask, ChangeWatchedProcessesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void ChangeWatchedProcessesAsyncPerformTask(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // Reads the filter captured when ChangeWatchedProcessesAsync built the state.
                    ChangeWatchedProcessesImpl(asyncState._Filter);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void ChangeWatchedProcessesAsyncCompleted(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Plain AsyncCompletedEventArgs are used because this operation stores no result
                // on the state.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, TraceTopics.ProcessAutomation);
            }
        }

        #endregion

        /// <summary>
        /// Remove all the processes from our cache.
        /// </summary>
        internal void RemoveAllProcesses()
        {
            // Generate the list of processes.
            List<ProcessInstance> processToDelete = new List<ProcessInstance>();
            // GetWatchedProcesses throws NotCachedException when the monitor is not watching, so
            // this must only be called while watching. The read-only view is copied into a fresh
            // list before the cache's delete handler receives it.
            processToDelete.AddRange(GetWatchedProcesses());

            // Remove them all from our cache.
            _ProcessCache.HandleProcessInstanceDeleteNotification(processToDelete, true);
        }

        #region Stop Watching

        void StopWatchingImpl()
        {
            // StopWatching and the async stop step both end here.
            _ProcessCache.StopWatching();
        }

        public void StopWatching()
        {
            StopWatchingImpl();
        }

        #region StopWatchingAsync
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // The constructor without an argument payload is used, since stopping needs
                    // only the task id, the callback and userState.
                    AsyncProcessMonitorState asyncState = new AsyncProcessMonitorState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void StopWatchingAsyncPerformTask(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void StopWatchingAsyncCompleted(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, TraceTopics.ProcessAutomation);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Builds one request covering every entry: the count first, then each instance id followed
        /// by its cancel reason. For two entries the payload is 2, id1, reason1, id2, reason2.
        /// </summary>
        void CancelRunningProcessesImpl(ICollection<ProcessMonitorCancelData> cancelData)
        {
            try
            {
                // The session is checked before any message is created, so a session that fails
                // the check throws before the payload is written.
                Session.CheckSession();

                Message message = Session.CreateMessage(_ProcessInstanceGroupCancelRequestMessage);
                message.Payload.Writer
                    .Write(cancelData.Count);

                foreach (ProcessMonitorCancelData d in cancelData)
                {
                    message.Payload.Writer
                        .Write(d.ProcessInstance.Id);
                    message.Payload.Writer
                        .Write(d.CancelReason);
                }

                // Sent through the manager's session; an error reply surfaces as an exception that
                // is logged below and rethrown.
                _Manager.Session.SendMessageAndThrowIfError(message);
            }
            catch (Exception e)
            {
                TraceTopics.ProcessAutomation.exception(e, "While canceling processes");
                throw;
            }
        }

        public void CancelRunningProcesses(ProcessMonitorCancelData[] cancelData)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(cancelData, "cancelData");

                    // Null and empty arrays are both rejected before a message is built, so this
                    // path never sends a count of zero.
                    if (cancelData.Length == 0)
                        throw new ArgumentException(@"Need one or more items to cancel", @"cancelData");

                    CancelRunningProcessesImpl(cancelData);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        #region CancelRunningProcessesAsync
        public void CancelRunningProcessesAsync(ProcessMonitorCancelData[] cancelData, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // The array is stored on the state as given and is read only when the perform
                    // step calls CancelRunningProcessesImpl.
                    AsyncProcessMonitorState asyncState = new AsyncProcessMonitorState(cancelData, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, CancelRunningProcessesAsyncPerformTask, CancelRunningProcessesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void CancelRunningProcessesAsyncPerformTask(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // Uses the array captured on the state when CancelRunningProcessesAsync ran.
                    CancelRunningProcessesImpl(asyncState._CancelData);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void CancelRunningProcessesAsyncCompleted(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, TraceTopics.ProcessAutomation);
            }
        }

        #endregion

        /// <summary>
        /// Same shape as the cancel request, but each entry is _UniqueGroupFilter followed by the
        /// instance id. For two processes the payload is 2, 1, id1, 1, id2.
        /// </summary>
        void RetryFailedProcessesImpl(ICollection<ProcessInstance> failedProcesses)
        {
            try
            {
                Session.CheckSession();

                Message message = Session.CreateMessage(_ProcessInstanceGroupRetryFailedRequestMessage);
                // The count is written before the loop runs, so the collection must not change
                // between this write and the end of the loop, or the count and the entries would
                // disagree.
                message.Payload.Writer
                    .Write(failedProcesses.Count);

                foreach (ProcessInstance processInstance in failedProcesses)
                {
                    message.Payload.Writer
                        .Write(_UniqueGroupFilter)
                        .Write(processInstance.Id);
                }

                _Manager.Session.SendMessageAndThrowIfError(message);
            }
            catch (Exception e)
            {
                TraceTopics.ProcessAutomation.exception(e, "While canceling processes");
                throw;
            }
        }

        public void RetryFailedProcesses(ICollection<ProcessInstance> failedProcesses)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(failedProcesses, "failedProcesses");

                    // After the null guard, an empty collection is rejected with ArgumentException
                    // before any message is built.
                    if (failedProcesses.Count == 0)
                        throw new ArgumentException(@"Need one or more items to retry", @"failedProcesses");

                    RetryFailedProcessesImpl(failedProcesses);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        #region RetryFailedProcessesAsync
        public void RetryFailedProcessesAsync(ICollection<ProcessInstance> failedProcesses, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // failedProcesses is kept by reference on the state, so its count and items
                    // are read only when the perform step runs.
                    AsyncProcessMonitorState asyncState = new AsyncProcessMonitorState(failedProcesses, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, RetryFailedProcessesAsyncPerformTask, RetryFailedProcessesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void RetryFailedProcessesAsyncPerformTask(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    RetryFailedProcessesImpl(asyncState._FailedProcesses);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void RetryFailedProcessesAsyncCompleted(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, completedArgs, TraceTopics.ProcessAutomation);
            }
        }

        #endregion

        #region SearchForProcesses
        ProcessInstanceSearchResults SearchForProcessesImpl(ProcessInstanceSearchSettings searchSettings)
        {
            // Called by both the sync and async search paths so they reach the cache the same way.
            return _ProcessCache.SearchForProcesses(searchSettings);
        }

        public ProcessInstanceSearchResults SearchForProcesses(ProcessInstanceSearchSettings searchSettings)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(searchSettings, "searchSettings");

                    return SearchForProcessesImpl(searchSettings);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        public void SearchForProcessesAsync(ProcessInstanceSearchSettings searchSettings, EventHandler<SearchForProcessesAsyncEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(searchSettings, "searchSettings");
                    // This constructor sets _SearchCompletedCallback instead of
                    // _CompletedCallback, matching the completion step that reports results.
                    AsyncProcessMonitorState asyncState = new AsyncProcessMonitorState(searchSettings, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SearchForProcessesAsyncPerformTask, SearchForProcessesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void SearchForProcessesAsyncPerformTask(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.ProcessAutomation.scope())
            {
                TraceTopics.ProcessAutomation.status("Invoked.");
                try
                {
                    // The results are stored on the state so the completion step can pass them to
                    // the callback.
                    asyncState._SearchResults = SearchForProcessesImpl(asyncState._SearchSettings);
                }
                catch (Exception e)
                {
                    TraceTopics.ProcessAutomation.exception(e);
                    throw;
                }
            }
        }

        void SearchForProcessesAsyncCompleted(AsyncProcessMonitorState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Manager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The results are included even when the search threw; the field then stays at its
                // default null, because the assignment in the perform step never ran.
                var completedArgs = new SearchForProcessesAsyncEventArgs(asyncState._SearchResults, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._SearchCompletedCallback, this, completedArgs, TraceTopics.ProcessAutomation);
            }
        }
        #endregion

        #region Static Helpers

        /// <summary>
        /// Shared by every Async method; it is assigned in the constructor.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncProcessMonitorState> _AsyncTaskTracker;
        /// <summary>
        /// Carries one async call's inputs and results between its perform and completion steps.
        /// Each constructor fills only the fields its operation needs and leaves the rest at null
        /// or false.
        /// </summary>
        private class AsyncProcessMonitorState : AsyncTaskState
        {
            // From public interface.
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly EventHandler<SearchForProcessesAsyncEventArgs> _SearchCompletedCallback;
            public readonly ICollection<ProcessInstance> _FailedProcesses;
            public readonly ProcessMonitorCancelData[] _CancelData;
            public readonly ProcessMonitorFilter _Filter;
            public readonly ProcessInstanceSearchSettings _SearchSettings;

            // Internal.
            public ProcessInstanceSearchResults _SearchResults;
            /// <summary>
            /// Set by the start-watching perform step from the cache's return value.
            /// </summary>
            public bool _IsUsingPASv2;

            /// <summary>
            /// Used by StopWatchingAsync, which has no operation arguments.
            /// </summary>
            public AsyncProcessMonitorState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            public AsyncProcessMonitorState(ProcessMonitorCancelData[] cancelData, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
                _CancelData = cancelData;
            }

            public AsyncProcessMonitorState(ICollection<ProcessInstance> failedProcesses, long taskId, AsyncCompletedEventHandler completedCallback, object userState) :
                base(taskId, userState)
            {
                _FailedProcesses = failedProcesses;
                _CompletedCallback = completedCallback;
            }

            public AsyncProcessMonitorState(ProcessMonitorFilter filter, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
                _Filter = filter;
            }

            /// <summary>
            /// The only constructor that leaves _CompletedCallback null; the search completion step
            /// reads _SearchCompletedCallback instead.
            /// </summary>
            public AsyncProcessMonitorState(ProcessInstanceSearchSettings searchSettings, long taskId, EventHandler<SearchForProcessesAsyncEventArgs> searchCompletedCallback, object userState)
                : base(taskId, userState)
            {
                _SearchCompletedCallback = searchCompletedCallback;
                _SearchSettings = searchSettings;
            }
        }
        #endregion

        #region Public Static Helpers
        /// <summary>
        /// Every DoDiffCopy overload follows one rule: currentVal is overwritten, and changed set
        /// to true, only when the new value differs, and changed is never reset to false. Callers
        /// can clear one flag, run several copies and test it once.
        /// </summary>
        internal static void DoDiffCopy(string newVal, ref bool currentVal, ref bool changed)
        {
            // Only the exact string "1" gives true; "0", "true" and null all give false.
            var boolVal = newVal == "1" ? true : false;
            if (boolVal != currentVal)
            {
                currentVal = boolVal;
                changed = true;
            }
        }

        internal static void DoDiffCopy(bool newVal, ref bool currentVal, ref bool changed)
        {
            if (!newVal.Equals(currentVal))
            {
                currentVal = newVal;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref string currentVal, ref bool changed)
        {
            // string.Equals here is ordinal and case-sensitive, so "Abc" replacing "abc" counts as
            // a change; newVal must not be null, because Equals is called on it.
            if (!newVal.Equals(currentVal))
            {
                currentVal = newVal;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref FlowStatus currentVal, ref bool changed)
        {
            // Convert.ToInt32 turns a null string into 0 and throws FormatException for
            // non-numeric text, which propagates to the caller. Example: "3" maps to
            // FlowStatus.Error, and "8" has no case and maps to FlowStatus.None.
            int intValFromServer = Convert.ToInt32(newVal);
            FlowStatus flowStatus = ConvertToFlowStatus(intValFromServer);
            if (!flowStatus.Equals(currentVal))
            {
                currentVal = flowStatus;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref ProcessLaunchMode currentVal, ref bool changed)
        {
            int intValFromServer = Convert.ToInt32(newVal);
            // The integer-to-mode mapping is left to ProcessManager.IntegerToProcessLaunchMode.
            ProcessLaunchMode launchMode = ProcessManager.IntegerToProcessLaunchMode(intValFromServer);
            if (!launchMode.Equals(currentVal))
            {
                currentVal = launchMode;
                changed = true;
            }
        }

        internal static void DoDiffCopy(FlowStatus newVal, ref FlowStatus currentVal, ref bool changed)
        {
            if (!newVal.Equals(currentVal))
            {
                currentVal = newVal;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref long currentVal, ref bool changed)
        {
            // Unlike the date and version overloads, text that is not a number is not skipped:
            // Convert.ToInt64 throws and currentVal keeps its old value.
            long longVal = Convert.ToInt64(newVal);
            if (!longVal.Equals(currentVal))
            {
                currentVal = longVal;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref LaunchType currentVal, ref bool changed)
        {
            // "5" becomes LaunchType.UserTest; any value outside 0 to 6 becomes LaunchType.None.
            int intValFromServer = Convert.ToInt32(newVal);
            LaunchType launchType = ConvertToLaunchType(intValFromServer);
            if (!launchType.Equals(currentVal))
            {
                currentVal = launchType;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref Version currentVal, ref bool changed)
        {
            Version version;
            if (TryParseVersionRelaxed(newVal, out version) && !version.Equals(currentVal))
            {
                currentVal = version;
                changed = true;
            }
        }

        internal static void DoDiffCopy(string newVal, ref DateTime currentVal, ref bool changed)
        {
            DateTime dt;
            // Unset or unparseable strings, including those starting with "<not_set_", are ignored
            // rather than copied as DateTime.MinValue, so an existing time survives a missing
            // server value.
            if (TryParseIonUtcFormat(newVal, out dt) && !dt.Equals(currentVal))
            {
                currentVal = dt;
                changed = true;
            }
        }

        internal static void DoDiffCopy(DateTime newVal, ref DateTime currentVal, ref bool changed)
        {
            if (!newVal.Equals(currentVal))
            {
                currentVal = newVal;
                changed = true;
            }
        }

        #endregion

        /// <summary>
        /// Attempt to convert a string from ION to a DateTime value.
        /// It will return false when the string can not be parsed and
        /// set the out parameter to DateTime.MinValue.
        /// </summary>
        internal static bool TryParseIonUtcFormat(string dateString, out DateTime dtValue)
        {
            dtValue = DateTime.MinValue;
            // The length test compares against the 19 characters of the yyyy-MM-dd HH:mm:ss
            // pattern, so any shorter string counts as not set. The pattern itself is not
            // enforced, because DateTime.Parse accepts any form it recognises in the invariant
            // culture.
            try
            {
                // If the string is not set exit.
                if (!string.IsNullOrEmpty(dateString) && !dateString.StartsWith("<not_set_", StringComparison.InvariantCultureIgnoreCase)
                    && dateString.Length >= _IonUtcMinFormat.Length)
                {
                    // If Parse throws, dtValue keeps the DateTime.MinValue set above, and after
                    // logging the method falls through to return false.
                    dtValue = DateTime.Parse(dateString, CultureInfo.InvariantCulture);
                    TraceTopics.ProcessAutomation.note("Parsed UTC time string successfully: '{}'", dateString);
                    return true;
                }
            }
            catch (Exception e)
            {
                TraceTopics.ProcessAutomation.exception(e, "While parsing this UTC time string: '{}'", dateString);
            }
            return false;
        }

        internal static bool TryParseVersionRelaxed(string versionAsString, out Version version)
        {
            version = null;
            
            // Null and empty strings fail at once, leaving version null.
            if (string.IsNullOrEmpty(versionAsString))
                return false;

            // Handling version strings that use periods.
            if (versionAsString.Contains(@"."))
            {
                // Parse what can be parsed.
                try
                {
                    // System.Version needs at least a major and a minor part, so inputs such as
                    // "7." or "a.b" throw here and are reported as false.
                    version = new Version(versionAsString);
                }
                catch
                {
                    return false;
                }

                // Make sure that the values are not left as -1 and set them to zero.
                version = new Version(
                    version.Major,
                    version.Minor,
                    version.Build < 0 ? 0 : version.Build,
                    version.Revision < 0 ? 0 : version.Revision);

                return true;
            }            

            // Version doesn't contain a period, trying to parse an integer then constructing a version manually.
            int intVersion;
            if (!int.TryParse(versionAsString, out intVersion))
                return false;
            version = new Version(intVersion, 0, 0, 0);
            return true;
        }

        /// <summary>
        /// Convert integer to enum.
        /// </summary>
        internal static FlowStatus ConvertToFlowStatus(int enumVal)
        {
            // Codes 8 and 9 have no case and, like any other unknown code, fall to the default
            // with a warning.
            switch (enumVal)
            {
                case 0:
                    return FlowStatus.NotFound;
                case 1:
                    return FlowStatus.Invalid;
                case 2:
                    return FlowStatus.Running;
                case 3:
                    return FlowStatus.Error;
                case 4:
                    return FlowStatus.Completed;
                case 5:
                    return FlowStatus.Cancelled;
                case 6:
                    return FlowStatus.RestoredInError;
                case 7:
                    return FlowStatus.PropagatedError;
                case 10:
                    return FlowStatus.Queued;
                // FlowStatus.None is returned only for unrecognised codes; code 0 maps to
                // NotFound, not None.
                default:
                    TraceTopics.ProcessAutomation.warning("ProcessMontior received {} for enumVal.", enumVal);
                    return FlowStatus.None;
            }
        }

        /// <summary>
        /// Convert integer to enum.
        /// </summary>
        internal static LaunchType ConvertToLaunchType(int enumVal)
        {
            // Codes 0 to 6 map one to one; anything else becomes LaunchType.None.
            switch (enumVal)
            {
                case 0:
                    return LaunchType.Unspecified;
                case 1:
                    return LaunchType.User;
                case 2:
                    return LaunchType.Email;
                case 3:
                    return LaunchType.Handler;
                case 4:
                    return LaunchType.Flow;
                case 5:
                    return LaunchType.UserTest;
                case 6:
                    return LaunchType.FlowTest;
                // Unlike ConvertToFlowStatus, no warning is traced for an unknown code.
                default:
                    return LaunchType.None;
            }
        }

    }
}
