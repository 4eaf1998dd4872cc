using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Allows you to control the alerting of queues when a user is monitoring those queues.
    /// With queue alerting enabled, users watching a queue will hear or see an alert when a new item is waiting in the queue.
    /// </summary>
    public class MonitoredQueueAlerting
    {
        #region Fields

        /// <summary>
        /// Tracks the asynchronous enable and disable requests for this session and assigns their
        /// task ids.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncMonitoredQueueAlertingState> _AsyncTaskTracker;
        private readonly Session _Session;
        /// <summary>
        /// Identifies this object in trace output so log lines from several instances can be told
        /// apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId(); 

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoredQueueAlerting"/> class.
        /// </summary>
        /// <param name="interactionsManager">The <see cref="InteractionsManager"/> whose session is used.</param>
        public MonitoredQueueAlerting(InteractionsManager interactionsManager)
        {
            PELMEDEX.Guard.ArgumentNotNull(interactionsManager, "interactionsManager");

            // The tracker and every request use the same session as the manager they came from.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncMonitoredQueueAlertingState>(interactionsManager.Session);
            _Session = interactionsManager.Session;
        }

        #region EnableAlerting Methods

        /// <summary>
        /// Shared by the synchronous and asynchronous paths; argument checks are done by the
        /// callers before this runs.
        /// </summary>
        private void EnableAlertingImpl(IEnumerable<string> scopedQueueNames, MonitoredQueueAlertMode alertMode)
        {
            TraceTopics.Interactions.status("Invoked.");

            try
            {
                // Fails early when the session cannot be used, before any message is built.
                _Session.CheckSession();
                
                // The names are copied into a new list, so the request carries a snapshot of the
                // sequence as it was when sent.
                _Session.SendMessageAndThrowIfError<QueueSetAlertingRequest, QueueSetAlertingResponse>(
                    new QueueSetAlertingRequest()
                        {
                            Enabled = true,
                            ScopedQueueNames = new List<string>(scopedQueueNames),
                            IsAlertSilent = alertMode == MonitoredQueueAlertMode.AlertSilently
                        });
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                // Rethrown after tracing so the public method, or the async completion, still sees
                // the failure.
                throw;
            }
        }

        /// <summary>
        /// Sets the alerting featuring a list of scoped queue names.
        /// </summary>
        /// <param name="scopedQueueNames"> The names of the queues that you want to start alerting on.</param>
        /// <param name="alertMode">The alert mode to enable.</param>
        /// <exception cref="IceLibArgumentException"><para>scopedQueueNames is empty or null</para></exception>
        /// <exception cref="IceLibArgumentException"><para>alertMode is not a defined value</para></exception>
        /// <exception cref="IceLibArgumentException"><para>if scopedQueueNames does not contain ids that exist on the system.</para></exception>
        /// <exception cref="ProtocolException">There was an error communicating with the server.</exception>
        public void EnableAlerting(IEnumerable<string> scopedQueueNames, MonitoredQueueAlertMode alertMode)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope()) 
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Validation runs before any server traffic, so bad input throws without a
                    // request being sent.
                    PELMEDEX.Guard.ArgumentCollectionNotNullOrEmpty(scopedQueueNames, "scopedQueueNames");
                    PELMEDEX.Guard.ArgumentIsValidEnumValue(alertMode, "alertMode");

                    EnableAlertingImpl(scopedQueueNames, alertMode);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "MonitoredQueueAlerting InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets the alerting featuring a list of scoped queue names.
        /// </summary>
        /// <param name="scopedQueueNames"> The names of the queues that you want to start alerting on.</param>
        /// <param name="alertMode">The alert mode to enable.</param>
        /// <param name="completedCallback">The method to be called when the request completes.</param>
        /// <param name="userState">A user-defined state object that is passed to the method invoked when the asynchronous operation completes.</param>
        /// <exception cref="IceLibArgumentException"><para>scopedQueueNames is empty or null</para>
        /// <para>alertMode is not a defined value</para></exception>
        /// <exception cref="ProtocolException">There was an error communicating with the server.</exception>
        public void EnableAlertingAsync(IEnumerable<string> scopedQueueNames, MonitoredQueueAlertMode alertMode, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // The task id is taken before the trace scopes are opened, so every log line for this
            // request carries it.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Interactions.scope()) 
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Invalid arguments throw to the caller right away; the completion callback is
                    // not invoked for them.
                    PELMEDEX.Guard.ArgumentCollectionNotNullOrEmpty(scopedQueueNames, "scopedQueueNames");
                    PELMEDEX.Guard.ArgumentIsValidEnumValue(alertMode, "alertMode");

                    // The sequence is stored, not copied, and is only enumerated when the task
                    // runs, so later changes by the caller can still affect what is sent.
                    var asyncState = new AsyncMonitoredQueueAlertingState(
                        scopedQueueNames,
                        alertMode,
                        taskId,
                        completedCallback, 
                        userState );

                    // The request runs later; its outcome comes back through the callback, not as
                    // an exception from this method.
                    _AsyncTaskTracker.PerformTask(
                        asyncState, 
                        EnableAlertingAsyncPerformTask, 
                        EnableAlertingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "MonitoredQueueAlerting InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs as the task body; an exception thrown here becomes the error passed to the
        /// completion callback.
        /// </summary>
        private void EnableAlertingAsyncPerformTask(AsyncMonitoredQueueAlertingState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope()) 
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Reuses the same code as the synchronous path, so both send the same request.
                    EnableAlertingImpl(asyncState.ScopedQueueNames, asyncState.AlertMode);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "MonitoredQueueAlerting InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the stored outcome into the event args handed to the caller's callback.
        /// </summary>
        private void EnableAlertingAsyncCompleted(AsyncMonitoredQueueAlertingState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // A failed or cancelled task still raises the callback, carrying the error or the
                // cancelled flag.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // Raised through the helper so an exception thrown by the caller's handler is
                // traced with this instance id rather than passed on.
                EventHelper.SafeRaise(
                    asyncState.CompletedCallback, 
                    this, 
                    eventArgs, 
                    TraceTopics.Interactions,
                    _InstanceId);
            }
        }

        #endregion

        #region DisableAlerting Methods

        /// <summary>
        /// Mirrors the enable path but sends Enabled = false; the alert mode is still sent with the
        /// request.
        /// </summary>
        private void DisableAlertingImpl(IEnumerable<string> scopedQueueNames, MonitoredQueueAlertMode alertMode)
        {
            TraceTopics.Interactions.status("Invoked.");

            try
            {
                _Session.CheckSession();

                // Same copy of the names as on enable, so the request holds a snapshot at send
                // time.
                _Session.SendMessageAndThrowIfError<QueueSetAlertingRequest, QueueSetAlertingResponse>(
                    new QueueSetAlertingRequest()
                        {
                            Enabled = false,
                            ScopedQueueNames = new List<string>(scopedQueueNames),
                            IsAlertSilent = alertMode == MonitoredQueueAlertMode.AlertSilently
                        });
            }
            catch (Exception ex)
            {
                TraceTopics.Interactions.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Stops queue alerting featuring a list of scoped queue names.
        /// </summary>
        /// <param name="scopedQueueNames">The names of the queues that you want to stop alerting on.</param>
        /// <param name="alertMode">The alert mode to disable.</param>
        /// <exception cref="IceLibArgumentException"><para>scopedQueueNames is empty or null</para>
        /// <para>alertMode is not a defined value</para>
        /// <para>if scopedQueueNames does not contain ids that exist on the system.</para></exception>
        /// <exception cref="ProtocolException">There was an error communicating with the server.</exception>
        public void DisableAlerting(IEnumerable<string> scopedQueueNames, MonitoredQueueAlertMode alertMode)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope()) 
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    // Same checks as on enable, so an empty list or an undefined mode is rejected
                    // without server traffic.
                    PELMEDEX.Guard.ArgumentCollectionNotNullOrEmpty(scopedQueueNames, "scopedQueueNames");
                    PELMEDEX.Guard.ArgumentIsValidEnumValue(alertMode, "alertMode");

                    DisableAlertingImpl(scopedQueueNames, alertMode);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "MonitoredQueueAlerting InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops queue alerting featuring a list of scoped queue names.
        /// </summary>
        /// <param name="scopedQueueNames">The names of the queues that you want to stop alerting on.</param>
        /// <param name="alertMode">The alert mode to disable.</param>
        /// <param name="completedCallback">The method to be called when the request completes.</param>
        /// <param name="userState">A user-defined state object that is passed to the method invoked when the asynchronous operation completes.</param>
        /// <exception cref="IceLibArgumentException"><para>scopedQueueNames is empty or null</para>
        /// <para>alertMode is not a defined value</para></exception>
        /// <exception cref="ProtocolException">There was an error communicating with the server.</exception>
        public void DisableAlertingAsync(IEnumerable<string> scopedQueueNames, MonitoredQueueAlertMode alertMode, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // The task id is created first so the trace context covers validation as well.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceTopics.Interactions.scope()) 
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    PELMEDEX.Guard.ArgumentCollectionNotNullOrEmpty(scopedQueueNames, "scopedQueueNames");
                    PELMEDEX.Guard.ArgumentIsValidEnumValue(alertMode, "alertMode");

                    // The sequence is kept by reference until the task runs.
                    var asyncState = new AsyncMonitoredQueueAlertingState(
                        scopedQueueNames,
                        alertMode,
                        taskId,
                        completedCallback, 
                        userState );

                    // The outcome, including server errors, reaches the caller only through the
                    // completion callback.
                    _AsyncTaskTracker.PerformTask(
                        asyncState, 
                        DisableAlertingAsyncPerformTask, 
                        DisableAlertingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "MonitoredQueueAlerting InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// An exception thrown here is recorded as the task's error for the completion step.
        /// </summary>
        private void DisableAlertingAsyncPerformTask(AsyncMonitoredQueueAlertingState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope()) 
            {
                TraceTopics.Interactions.status("Invoked.");

                try
                {
                    DisableAlertingImpl(asyncState.ScopedQueueNames, asyncState.AlertMode);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "MonitoredQueueAlerting InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Always raises the callback, whether the task succeeded, failed or was cancelled.
        /// </summary>
        private void DisableAlertingAsyncCompleted(AsyncMonitoredQueueAlertingState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(
                    asyncState.CompletedCallback, 
                    this, 
                    eventArgs, 
                    TraceTopics.Interactions,
                    _InstanceId);
            }
        }
        #endregion

        /// <summary>
        /// Carries the inputs of one enable or disable request from the calling thread to the task
        /// and its completion.
        /// </summary>
        internal class AsyncMonitoredQueueAlertingState : AsyncTaskState
        {
            /// <summary>
            /// May be null; the raise helper receives it as given.
            /// </summary>
            public AsyncCompletedEventHandler CompletedCallback { get; private set; }
            public IEnumerable<string> ScopedQueueNames { get; private set; }
            public MonitoredQueueAlertMode AlertMode { get; private set; }

            public AsyncMonitoredQueueAlertingState(
                IEnumerable<string> scopedQueueNames,
                MonitoredQueueAlertMode alertMode, 
                long taskId,
                AsyncCompletedEventHandler completedCallback, 
                Object userState) :
                base(taskId, userState)
            {
                CompletedCallback = completedCallback;
                ScopedQueueNames = scopedQueueNames;
                AlertMode = alertMode;
            }
        }
    }
}
