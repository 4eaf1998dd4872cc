/*
 * Gives each caller its own handle on the recording policy dictionary; every method is a thin
 * traced wrapper over the RecorderPolicyCache obtained from the QualityManagementManager given to
 * the constructor. StartWatching registers this object with the cache. After that,
 * GetRecorderPolicies reads the cache's copy, and RecorderPolicyChanged is raised whenever the
 * cache applies a change message. StopWatching unregisters the object. Start, stop and set each
 * have a synchronous form and an Async form: the Async form packs a fresh task id, the caller's
 * callback and user state into an AsyncRecorderPolicyState, then hands a work method and a
 * completion method to an AsyncTaskTracker. Most failure paths trace with this object's InstanceId
 * and rethrow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

#pragma warning disable 1591

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// The object for monitoring and changing the media recording policy.
    /// </summary>
    internal class RecorderPolicy
    {
        #region Private Fields

        /// <summary>
        /// Creates the task ids and receives the work and completion delegates for the three Async
        /// methods; it is built from the manager's Session.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncRecorderPolicyState> _AsyncTaskTracker;
        /// <summary>
        /// Used only to tag trace messages, so log lines from different wrappers can be told apart;
        /// the initializer runs before the constructor body, so even the null-argument trace has an
        /// id.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Every operation goes through this object; the cache keeps its own watcher list, so
        /// several wrappers can be registered with the same cache.
        /// </summary>
        private readonly RecorderPolicyCache _RecorderPolicyCache;

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor for the recorder policy.
        /// </summary>
        public RecorderPolicy(QualityManagementManager qualityManagementManager)
        {
            // The null check sits inside the try so that a missing manager is traced with this
            // instance's id before the ArgumentNullException reaches the caller.
            try
            {
                if (qualityManagementManager == null)
                {
                    throw new ArgumentNullException("qualityManagementManager");
                }
            }
            catch (Exception e)
            {
                TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                throw;
            }

            // Both fields are read from the manager only after the null check; otherwise a null
            // argument would fail here with a NullReferenceException instead.
            _RecorderPolicyCache = qualityManagementManager.GetRecorderPolicyCache();
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncRecorderPolicyState>(qualityManagementManager.Session);
        }

        #endregion

        #region Public Methods

        #region StartWatching

        /// <summary>
        /// The synchronous and asynchronous paths both end here, so the registration rules are the
        /// same for both: registering an object that is already watching throws
        /// InvalidOperationException from the cache.
        /// </summary>
        private void StartWatchingImpl()
        {
            _RecorderPolicyCache.StartWatching(this);
        }

        /// <summary>
        /// This method tells the system to watch the recorder policy and update the policy when it changes.
        /// </summary>
        public void StartWatching()
        {
            // The session id context wraps the scope, so the scope's entry and exit traces carry
            // the session id.
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            {
                using (ScopeTrace scope = TraceTopics.QualityManagement.scope())
                {
                    TraceTopics.QualityManagement.status("Invoked.");
                    try
                    {
                        StartWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Argument and setup failures are thrown to the caller directly. Failures inside the work
        /// method reach the caller's callback only through the state's Exception property, which
        /// the completion method reads.
        /// </summary>
        public void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace contexts are opened, so the "Invoked." line
            // below is already tagged with it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    // The two-argument-plus-id constructor leaves RecorderPolicies null; that is
                    // fine here because starting to watch needs no payload.
                    AsyncRecorderPolicyState asyncState = new AsyncRecorderPolicyState(taskId, completedCallback, userState);
                    // The tracker receives the state with two delegates: the work method, which
                    // performs the registration, and the completion method, which reports the
                    // result.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reopens the session and task-id contexts from the values stored in the state, so its
        /// trace lines match the ones written by StartWatchingAsync for the same task.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncRecorderPolicyState asyncState)
        {
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");

                try
                {
                    StartWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the finished state into an AsyncCompletedEventArgs and raises it through the
        /// caller's callback, or only traces when the caller passed no callback.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncRecorderPolicyState asyncState)
        {
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.QualityManagement.note("Invoked.");
                // The callback is read into a local once, so the null check and the Invoke below
                // use the same delegate.
                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;
                if (completedCallback != null)
                {
                    try
                    {
                        // The exception, cancel flag and user state come from the state object;
                        // its Exception is passed to the caller's handler rather than thrown here.
                        var asyncEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                        TraceTopics.QualityManagement.verbose("Calling event handler");
                        completedCallback.Invoke(this, asyncEventArgs);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                        // An exception thrown by the caller's own handler is traced here and
                        // rethrown into whatever code called this completion method.
                        throw;
                    }
                }
                else
                {
                    TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                }
            }
        }

        #endregion

        #region IsWatching

        /// <summary>
        /// This method tells you whether the connection is watching the recorder policy.
        /// </summary>
        /// <returns>true if the connection is watching the recorder policy.</returns>
        public bool IsWatching()
        {
            // Only asks the cache whether this exact object is in its watcher list; no message is
            // sent to the server.
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            {
                try
                {
                    return _RecorderPolicyCache.IsWatching(this);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region StopWatching

        /// <summary>
        /// The cache throws InvalidOperationException if this object is not watching. When this is
        /// the last watcher, the cache empties its copy and, only if the connection is up, tells
        /// the server to cancel.
        /// </summary>
        private void StopWatchingImpl()
        {
            _RecorderPolicyCache.StopWatching(this);
        }

        /// <summary>
        ///  Tells the recorder policy object that it should stop watching for changes to the recorder policy.
        /// </summary>
        public void StopWatching()
        {
            // Same tracing layout as StartWatching: session context outside, scope inside, and any
            // failure traced with the InstanceId before it is rethrown.
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            {
                using (ScopeTrace scope = TraceTopics.QualityManagement.scope())
                {
                    TraceTopics.QualityManagement.status("Invoked.");
                    try
                    {
                        StopWatchingImpl();
                    }
                    catch (Exception e)
                    {
                        TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors StartWatchingAsync. A StopWatching failure, such as the object not watching, is
        /// delivered to the callback through the state's Exception rather than thrown from this
        /// call.
        /// </summary>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // As in StartWatchingAsync, the id exists before the contexts open, so every trace
            // line for this request shares it.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.QualityManagement.status("Invoked.");
                try
                {
                    AsyncRecorderPolicyState asyncState = new AsyncRecorderPolicyState(taskId, completedCallback, userState);
                    // The stop-specific work and completion methods are paired with a state that
                    // carries no policy dictionary.
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The work step for StopWatchingAsync: it re-establishes the trace contexts from the state
        /// and runs the same cache call as the synchronous path.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncRecorderPolicyState asyncState)
        {
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Identical in behaviour to StartWatchingAsyncCompleted; the only difference is which
        /// operation's state it reports.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncRecorderPolicyState asyncState)
        {
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.QualityManagement.note("Invoked.");
                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;
                if (completedCallback != null)
                {
                    try
                    {
                        // Built the same way as in the other two completion methods, so callers
                        // see one result shape for start, stop and set.
                        var asyncEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                        TraceTopics.QualityManagement.verbose("Calling event handler");
                        completedCallback.Invoke(this, asyncEventArgs);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the dictionary of recorder policies from the server. This method can throw an <see cref="T:PELMEDEX.I3.IceLib.SessionException"></see>.
        /// </summary>
        /// <returns>The recorder policies.</returns>
        public IDictionary<string, string> GetRecorderPolicies()
        {
            // Reads the cache's local copy without sending anything. The copy is empty until this
            // or another watcher has started watching (or a change message has been applied), and
            // it is cleared again when the last watcher stops. Unlike the other public methods,
            // this one adds no trace context or exception logging.
            return _RecorderPolicyCache.GetRecorderPolicies();
        }

        #region SetRecorderPolicies

        /// <summary>
        /// Only sends the set request. The local cached copy is not touched here; it changes only
        /// when a change message is handled or watching restarts.
        /// </summary>
        private void SetRecorderPoliciesImpl(IDictionary<string, string> recorderPolicies)
        {
            _RecorderPolicyCache.SetRecorderPolicies(recorderPolicies);
        }

        #region Synchronous method

        /// <summary>
        /// Sets the recorder policies within the system. This method can throw an <see cref="T:PELMEDEX.I3.IceLib.SessionException"></see>.
        /// </summary>
        /// <param name="recorderPolicies">The dictionary of recorder policies.</param>
        public void SetRecorderPolicies(IDictionary<string, string> recorderPolicies)
        {
            // No "Invoked." status line is written here, unlike the start and stop methods; the
            // scope trace alone marks the call.
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ScopeTrace scope = TraceTopics.QualityManagement.scope())
            {


                try
                {
                    if (recorderPolicies == null)
                    {
                        throw new ArgumentNullException("recorderPolicies");
                    }

                    // An empty dictionary is rejected before anything is sent, so a set request
                    // always carries at least one pair. Keys and values themselves are not checked
                    // here.
                    if (recorderPolicies.Count == 0)
                    {
                        throw new ArgumentException("recorderPolicies");
                    }

                    SetRecorderPoliciesImpl(recorderPolicies);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Asynchronous method

        /// <summary>
        /// Sets the recorder policies within the system asynchronously.
        /// </summary>
        /// <param name="recorderPolicies">The dictionary of recorder policies.</param>
        /// <param name="completedCallback">The callback that is called when this method is complete.</param>
        /// <param name="userState">The callback's uperState parameter.</param>
        public void SetRecorderPoliciesAsync(IDictionary<string, string> recorderPolicies, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The same null and empty checks as the synchronous method run before the task is
            // queued, so bad input throws straight to the caller rather than reaching the
            // callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(taskId))
            {
                try
                {
                    if (recorderPolicies == null)
                    {
                        throw new ArgumentNullException("recorderPolicies");
                    }

                    if (recorderPolicies.Count == 0)
                    {
                        throw new ArgumentException("recorderPolicies");
                    }

                    // The state stores the caller's dictionary reference, not a copy, so what is
                    // sent is its content at the time the work method reads it. The caller should
                    // leave the dictionary unchanged until the callback fires.
                    AsyncRecorderPolicyState asyncState = new AsyncRecorderPolicyState(recorderPolicies, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetRecorderPoliciesAsyncPerformTask, SetRecorderPoliciesAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the set request for the asynchronous path using the dictionary stored in the state.
        /// </summary>
        private void SetRecorderPoliciesAsyncPerformTask(AsyncRecorderPolicyState asyncState)
        {
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (ScopeTrace scope = TraceTopics.QualityManagement.scope())
            {
                TraceTopics.QualityManagement.status("Invoked.");

                try
                {
                    // The dictionary passed the checks in SetRecorderPoliciesAsync when the state
                    // was built, so no null or empty test is repeated here.
                    SetRecorderPoliciesImpl(asyncState.RecorderPolicies);
                }
                catch (Exception e)
                {
                    TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports the result of the set request in the same way as the start and stop completion
        /// methods.
        /// </summary>
        private void SetRecorderPoliciesAsyncCompleted(AsyncRecorderPolicyState asyncState)
        {
            using (ContextAttributeTracer context = TraceContext.SessionIdFromSession(_RecorderPolicyCache.Session))
            using (ContextAttributeTracer taskContext = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.QualityManagement.note("Invoked.");
                AsyncCompletedEventHandler completedCallback = asyncState.CompletedCallback;
                if (completedCallback != null)
                {
                    try
                    {
                        // A rejected set request surfaces here as the state's Exception rather
                        // than as a throw.
                        var asyncEventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                        TraceTopics.QualityManagement.verbose("Calling event handler");
                        completedCallback.Invoke(this, asyncEventArgs);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.QualityManagement.exception(e, "RecorderPolicy InstanceId={}", _InstanceId);
                        throw;
                    }
                }
                else
                {
                    TraceTopics.QualityManagement.verbose("Event handler not set by the client");
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Raised by the cache through OnRecorderPolicyChanged, and only for wrappers that are
        /// currently in its watcher list when a change message is handled.
        /// </summary>
        public event EventHandler<RecorderPolicyEventArgs> RecorderPolicyChanged;

        /// <summary>
        /// Called by RecorderPolicyCache.HandleRecorderPolicyChanged, once per watcher, each call
        /// with its own RecorderPolicyEventArgs.
        /// </summary>
        internal void OnRecorderPolicyChanged(RecorderPolicyEventArgs e)
        {
            // EventHelper.SafeRaise receives the handler list with the QualityManagement trace
            // topic, so the raise goes through the shared helper rather than invoking the delegate
            // here.
            EventHelper.SafeRaise(RecorderPolicyChanged, this, e, TraceTopics.QualityManagement);
        }

        #endregion

        #region Internal classes

        /// <summary>
        /// Per-request state for the Async methods. The base type carries the task id and user
        /// state; this type adds the callback and, for set requests only, the dictionary to send.
        /// </summary>
        internal class AsyncRecorderPolicyState : AsyncTaskState
        {
            #region Public Properties

            /// <summary>
            /// Set once in either constructor; a null value is allowed, and the completion methods
            /// then only trace.
            /// </summary>
            public AsyncCompletedEventHandler CompletedCallback { get; private set; }
            /// <summary>
            /// Remains null for start and stop requests, which use the constructor without a
            /// dictionary.
            /// </summary>
            public IDictionary<string, string> RecorderPolicies { get; set; }

            #endregion

            #region Constructors

            /// <summary>
            /// Used only by SetRecorderPoliciesAsync.
            /// </summary>
            public AsyncRecorderPolicyState(IDictionary<string, string> recorderPolicies, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                RecorderPolicies = recorderPolicies;
            }

            /// <summary>
            /// Used by StartWatchingAsync and StopWatchingAsync, which have no payload.
            /// </summary>
            public AsyncRecorderPolicyState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
            }

            #endregion
        }

        #endregion
    }
}
