/*
 * Adds object creation to a dynamic configuration list, in both blocking and asynchronous forms.
 * Both forms funnel into the abstract CreateObjectImpl that each concrete list supplies. The
 * asynchronous form builds a per-call AsyncConfigurationState and hands it to a tracker bound to
 * the session. The tracker runs CreateObjectAsyncPerformTask, which stores the new object in that
 * state. Then CreateObjectAsyncCompleted packs the object, exception, cancel flag and user state
 * into event args for the caller's callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    #region EditableConfigurationList<TConfigurationObject, TPropertyEnum>

    /// <summary>
    /// Base class for all editable configuration lists.
    /// </summary>
    /// <typeparam name="TConfigurationObject">The configuration type.</typeparam>
    /// <typeparam name="TPropertyEnum">The configuration property enum for <typeparamref name="TConfigurationObject"/>.</typeparam>
    [SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "T")]
    public abstract class EditableConfigurationList<TConfigurationObject, TPropertyEnum>
        : DynamicConfigurationList<TConfigurationObject, TPropertyEnum>
        where TConfigurationObject : EditableListConfigurationObject<TPropertyEnum>
        where TPropertyEnum : struct
    {
        #region private classes

        /// <summary>
        /// Per-call state passed from the start step to the work step and on to the completion
        /// step. Its base supplies the task id, the user state, and the Exception and Cancelled
        /// values read at completion.
        /// </summary>
        private class AsyncConfigurationState : PELMEDEX.IceLib.Internal.AsyncTaskState
        {
            public readonly EventHandler<CreateObjectCompletedEventArgs<TConfigurationObject, TPropertyEnum>> _CreateObjectCallback;
            /// <summary>
            /// Written by the work step and read by the completion step. It stays null when
            /// CreateObjectImpl throws before assignment.
            /// </summary>
            public TConfigurationObject _ConfigurationObject;

            public AsyncConfigurationState(long taskId, EventHandler<CreateObjectCompletedEventArgs<TConfigurationObject, TPropertyEnum>> completedCallback, object userState)
                : base(taskId, userState)
            {
                _CreateObjectCallback = completedCallback;
            }
        }

        #endregion

        /// <summary>
        /// Tracker for the asynchronous create operations of this list.
        /// </summary>
        private readonly PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncConfigurationState> _EditableAsyncTaskTracker;

        #region constructors/destructor
        
        /// <summary>
        /// Builds a configuration object that can edit.
        /// </summary>
        /// <param name="configurationManager">The manager for that configuration object.</param>
        /// <param name="adminObjectType">The Type of configuration object that the derived type holds.</param>
        internal EditableConfigurationList(
            ConfigurationManager configurationManager,
            InternalAdminObjectType adminObjectType) 
            : base(configurationManager, adminObjectType)
        {
            // Dereferences configurationManager, so the manager must not be null. The tracker must
            // exist because CreateObjectAsync uses it on every call.
            _EditableAsyncTaskTracker = new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncConfigurationState>(configurationManager.Session);   
        }

        /// <summary>
        /// Constructor for use by derived classes that do not contain the list of properties for objects of this type.
        /// </summary>
        /// <param name="configurationManager">The manager for that configuration list.</param>
        internal EditableConfigurationList(ConfigurationManager configurationManager) 
            : base(configurationManager)
        {
            // Same tracker setup as the other constructor, so both construction paths support
            // asynchronous creation.
            _EditableAsyncTaskTracker = new PELMEDEX.IceLib.Internal.AsyncTaskTracker<AsyncConfigurationState>(configurationManager.Session);
        }
        
        #endregion

        #region CreateObject methods
        
        /// <summary>
        /// Creates the specified object.
        /// </summary>
        /// <returns>The new object.</returns>
        public TConfigurationObject CreateObject()
        {
            // The trace scopes are disposed in reverse order whether creation returns or throws.
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    return CreateObjectImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    // Plain throw keeps the original stack trace, so the caller sees the unchanged
                    // exception after it has been logged with the list instance id.
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the specified object asynchronously.
        /// </summary>
        /// <param name="completedCallback">The method to call when the operation has completed.</param>
        /// <param name="userState">Optional input parameter.</param>
        public void CreateObjectAsync(EventHandler<CreateObjectCompletedEventArgs<TConfigurationObject, TPropertyEnum>> completedCallback, object userState)
        {
            // The id is taken first so that the task-id trace context, and every log line of this
            // call, can carry it.
            long taskId = _EditableAsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    // A fresh state per call keeps the results and callbacks of concurrent creates
                    // apart.
                    var asyncState = new AsyncConfigurationState(taskId, completedCallback, userState);
                    // The work step fills asyncState._ConfigurationObject, and the completion step
                    // reads it back from the same state object.
                    _EditableAsyncTaskTracker.PerformTask(asyncState,
                                                  CreateObjectAsyncPerformTask, CreateObjectAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    // Failures while starting the task are logged and rethrown to the caller of
                    // CreateObjectAsync instead of being reported through the callback.
                    throw;
                }
            }
        }

        private void CreateObjectAsyncPerformTask(AsyncConfigurationState asyncState)
        {
            // The trace context is set up again here because this step runs under the tracker, not
            // inside CreateObjectAsync's using block.
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("InstanceId={}", _InstanceId);

                try
                {
                    // The result is stored in the shared state rather than returned, because the
                    // completion step reads it from there.
                    asyncState._ConfigurationObject = CreateObjectImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex, "InstanceId={}", _InstanceId);
                    // Rethrown after logging so the failure leaves this step instead of being
                    // swallowed.
                    throw;
                }
            }
        }

        private void CreateObjectAsyncCompleted(AsyncConfigurationState asyncState)
        {
            using (TraceContext.SessionIdFromSession(ConfigurationManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // When creation failed, the object is null, so callbacks should check the
                // exception and cancel flag before using it.
                var e = new CreateObjectCompletedEventArgs<TConfigurationObject, TPropertyEnum>(asyncState._ConfigurationObject, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Invokes the caller's callback with this list as the sender, passing the trace
                // topic and instance id to the helper.
                PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CreateObjectCallback, this, e, TraceTopics.Configuration, _InstanceId);
            }
        }

        #endregion

        #region abstract methods
        
        /// <summary>
        /// Each concrete list builds one new object here. It is the single method called by both
        /// CreateObject and the asynchronous work step.
        /// </summary>
        internal abstract TConfigurationObject CreateObjectImpl();
        
        #endregion
    }

    #endregion
}
