/*
 * Implements the secure-recording pause, voicemail, join, help-request, secure-input and
 * recording-snip actions of an interaction. Each action has a private Impl method that does the
 * work, and most actions also have public entry points, synchronous, asynchronous or both, that
 * wrap the Impl call in trace context. Most Impl methods pass an action capability and parameter
 * callbacks to SendActionMessage, while secure input delegates to the interaction cache and
 * returns a string. Async entry points pack their arguments, callback and user state into an
 * AsyncInteractionState and hand it to _AsyncTaskTracker, together with a matching PerformTask
 * method and Completed method that both receive that same state object. Every public entry point
 * logs any exception and rethrows it.
 */
namespace PELMEDEX.IceLib.Interactions
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using PELMEDEX.IceLib;
    using PELMEDEX.IceLib.Internal;
    using PELMEDEX.ThinBridge;

    /// <summary>
    /// Represents an Interaction Center interaction. It provides functionality for all interaction types.</summary>
    public abstract partial class Interaction
    {
        /// <summary>
        /// Initiates a secure section of the interaction recording. Recording of data is paused until the action times out, or an associated SecureRecordResume action is successful.
        /// </summary>
        /// <param name="parameters">The parameters to determine the resume criteria.</param>
        /// <param name="completedCallback">An event handler method that is invoked if this method is not called synchronously.</param>
        /// <param name="userState">Additional state information.</param>
        public void SecureRecordingPauseAsync(SecureRecordingPauseParameters parameters, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes open so it can be attached to the
            // IceLibTaskId context. It is then stored in the async state, so the perform and
            // completed steps log under the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            // The using blocks push session, task and interaction ids onto the trace context for
            // the duration of the call. They are disposed in reverse order when the block exits,
            // including when an exception propagates.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                // Exceptions are logged with the instance id and rethrown with a bare throw, so
                // the caller sees the original stack trace.
                try
                {
                    // The parameters travel in the state object, and the perform step reads them
                    // back from _SecureRecordingPauseParameters.
                    var asyncState = new AsyncInteractionState(parameters, taskId, completedCallback, userState);
                    // PerformTask receives two methods: one that does the work and one that raises
                    // the caller's handler. Both are given this same asyncState, which is how the
                    // task id, arguments and callback reach them.
                    _AsyncTaskTracker.PerformTask(asyncState, SecureRecordingPauseAsyncPerformTask, SecureRecordingPauseAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker
        private void SecureRecordingPauseAsyncPerformTask(AsyncInteractionState asyncState)
        {
            // The trace context is set up again here rather than relied on from the entry point.
            // It is keyed by the task id saved in the state, so entries logged while the action
            // runs line up with those of the call that queued it.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The only argument is read back from the state that the entry point filled.
                    SecureRecordingPauseImpl(asyncState._SecureRecordingPauseParameters);
                }
                catch (Exception e)
                {
                    // The exception is logged and then rethrown rather than swallowed, so it
                    // leaves this method to whatever invoked it.
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker after PerformTask completes.
        private void SecureRecordingPauseAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // Exception, Cancelled and UserState are copied from the state into standard
                // AsyncCompletedEventArgs. No result value is carried, because pausing returns
                // nothing.
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // SafeRaise receives the trace topic and instance id along with the sender and
                // args. No entry point null-checks the completed callback, so a missing handler is
                // left to SafeRaise.
                asyncState._CompletedCallback.SafeRaise(this, completedArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Voicemail carries no arguments, so the writer callback is empty. The message goes out
        /// under the Messaging capability.
        /// </summary>
        private void VoicemailImpl()
        {
            SendActionMessage(InteractionCapabilities.Messaging, writer => { });
        }

        /// <summary>
        /// Sends this interaction to IC Server Voicemail.
        /// </summary>
        public void Voicemail()
        {
            // The synchronous path opens no task-id context because no tracked task exists.
            // Otherwise it mirrors the async perform step and runs VoicemailImpl on the calling
            // thread.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    VoicemailImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends this interaction to IC Server Voicemail.
        /// </summary>
        /// <param name="completedCallback">An event handler method that is invoked if this method is not called synchronously.</param>
        /// <param name="userState">Additional state information.</param>
        public void VoicemailAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The id is created first so it can scope the trace context and be stored in the
            // state.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // This constructor overload takes no action arguments, because VoicemailImpl
                    // needs none.
                    var asyncState = new AsyncInteractionState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, VoicemailAsyncPerformTask, VoicemailAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker
        private void VoicemailAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Because the same Impl is used, the synchronous and asynchronous paths send
                    // an identical message.
                    VoicemailImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker after PerformTask completes.
        private void VoicemailAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // Outcome fields recorded on the state are turned into the args handed to the
                // caller's handler.
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, completedArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Join has no parameters either, so this differs from VoicemailImpl only in the capability
        /// sent.
        /// </summary>
        private void JoinImpl()
        {
            SendActionMessage(InteractionCapabilities.Join, writer => { });
        }

        /// <summary>
        /// Joins this interaction.
        /// </summary>
        public void Join()
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The same JoinImpl backs both the synchronous and asynchronous paths.
                    JoinImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Joins this interaction.
        /// </summary>
        /// <param name="completedCallback">An event handler method that is invoked if this method is not called synchronously.</param>
        /// <param name="userState">Additional state information.</param>
        public void JoinAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // This id links the entry, perform and completed trace entries for one join request.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The state holds only the task id, the callback and the user state, because
                    // joining takes no arguments.
                    var asyncState = new AsyncInteractionState(taskId, completedCallback, userState);
                    // The perform and completed methods are passed in the order the tracker uses
                    // them: work first, then notification.
                    _AsyncTaskTracker.PerformTask(asyncState, JoinAsyncPerformTask, JoinAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker
        private void JoinAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Same work as Join, run under the task-id trace scope.
                    JoinImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker after PerformTask completes.
        private void JoinAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // The completed step builds args from the state only, because join produces no
                // return value.
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, completedArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// The message is passed twice: it is written to the writer and added to the dictionary
        /// under ActionParameterNames.Message, so both callbacks carry the same value. Both public
        /// callers guard against null before reaching here.
        /// </summary>
        private void RequestHelpImpl(string message)
        {
            SendActionMessage(InteractionCapabilities.RequestHelp, writer => writer.Write(message),
                dict => dict.Add(ActionParameterNames.Message, message));
        }

        /// <summary>
        /// Performs the action "RequestHelp" on the specified interaction.
        /// </summary>
        /// <param name="message">The message to be added to the audit trail of the selected interaction.</param>
        [Obsolete("RequestHelp is no longer used.  Use AgentAssistanceList, SupervisorAssistanceList and InteractionsManager.SendAssistanceRequest instead.")]
        public void RequestHelp(string message)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The guard sits inside the try, so a null message is logged with the instance
                    // id before the exception is rethrown.
                    Guard.ArgumentNotNull(message, "message");

                    RequestHelpImpl(message);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the action "RequestHelp" on an interaction.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        [Obsolete("RequestHelpAsync is no longer used.  Use AgentAssistanceList, SupervisorAssistanceList and InteractionsManager.SendAssistanceRequestAsync instead.")]
        public void RequestHelpAsync(string message, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Validating before the state is built means a null message fails at this call
                    // and no task is handed to the tracker.
                    Guard.ArgumentNotNull(message, "message");

                    // The message is stored in the state and read back as _StringValue by the
                    // perform step.
                    var asyncState = new AsyncInteractionState(message, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, RequestHelpAsyncPerformTask, RequestHelpAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker
        private void RequestHelpAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope()) {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The message validated at the entry point is read back from the state here.
                    RequestHelpImpl(asyncState._StringValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception (e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker after PerformTask completes.
        private void RequestHelpAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var completedArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The handler is raised with the standard args, since a help request returns
                // nothing.
                asyncState._CompletedCallback.SafeRaise(this, completedArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        private string InitiateSecureInputImpl(SecureInputParameters secureInputParameters)
        {
            // Unlike the other actions here, secure input does not go through SendActionMessage.
            // The cache does the work and returns a string, which is passed back unchanged.
            return _InteractionCache.InitiateSecureInputImpl(secureInputParameters);
        }

        /// <summary>
        /// Initiates an interaction of type Secure Input.
        /// </summary>
        /// <param name="secureInputParameters">The secure input parameters.</param>
        public string InitiateSecureInput(SecureInputParameters secureInputParameters)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                // The parameters object is formatted into the trace entry, so its string form is
                // what appears in the log.
                TraceTopics.Interactions.status("Invoked. [secureInputParameters='{}']", secureInputParameters);
                try
                {
                    // The null check runs before the cache is called, and a failure is logged by
                    // the catch below.
                    Guard.ArgumentNotNull(secureInputParameters, "secureInputParameters");

                    var result = InitiateSecureInputImpl(secureInputParameters);

                    // The returned string is logged before being handed back.
                    TraceTopics.Interactions.status("Returning: {}", result);
                    return result;
                }
                catch (Exception e)
                {
                    // Unlike most entry points in this file, the exception is logged here without
                    // the instance id.
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronous version of InitiateSecureInput.
        /// </summary>
        /// <param name="secureInputParameters">The secure input parameters.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">Additional state information.</param>
        public void InitiateSecureInputAsync(SecureInputParameters secureInputParameters,
            EventHandler<InitiateSecureInputCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. {}", secureInputParameters);
                try
                {
                    // Validation happens before any state is built, so a null argument throws at
                    // this call and nothing is queued.
                    Guard.ArgumentNotNull(secureInputParameters, "secureInputParameters");

                    // The later steps read the parameters from _InitiateSecureInputParameters and
                    // the callback from _InitiateSecureInputCompletedCallback, so this overload
                    // must fill those fields.
                    var asyncState = new AsyncInteractionState(secureInputParameters, taskId, completedCallback,
                        userState);
                    _AsyncTaskTracker.PerformTask(asyncState, InitiateSecureInputAsyncPerformTask,
                        InitiateSecureInputAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker.
        private void InitiateSecureInputAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // The result is stored in the state rather than returned, because perform
                    // methods return void. The completed step picks it up from
                    // _InitiateSecureInputReturn.
                    asyncState._InitiateSecureInputReturn = InitiateSecureInputImpl(asyncState._InitiateSecureInputParameters);

                    // Success is traced only when a non-empty string came back. A null or empty
                    // result is still stored and reported to the callback without an error.
                    if (!string.IsNullOrEmpty(asyncState._InitiateSecureInputReturn))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        //  This method is invoked by the AsyncTaskTracker after PerformTask completes.
        private void InitiateSecureInputAsyncCompleted(AsyncInteractionState asyncState)
        {
            // Only the session and task ids are put on the trace context here, and SafeRaise is
            // called without an instance id.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The typed args carry the secure-input result along with the usual outcome
                // fields. If the perform step threw, the return field was not assigned by that
                // step.
                var completedArgs = new InitiateSecureInputCompletedEventArgs(
                    asyncState._InitiateSecureInputReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // This raises the typed handler supplied to InitiateSecureInputAsync, not the
                // plain _CompletedCallback used by the other actions.
                asyncState._InitiateSecureInputCompletedCallback.SafeRaise(this, completedArgs,
                    TraceTopics.Interactions);
            }
        }

        private void InitiateRecordingSnipImpl(bool on, bool supervisor)
        {
            // Two flags are sent under the RecordingSnip capability, one for snipping on or off
            // and one for the supervisor.
            SendActionMessage(InteractionCapabilities.RecordingSnip, writer =>
            {
                // The writer receives on converted by ToInternalToggleParams, while the dictionary
                // gets the raw bool, so the two callbacks encode that flag differently.
                var toggle = ToInternalToggleParams(on);

                // Write returns an object with its own Write, so the toggle and then the
                // supervisor flag are written in that fixed order.
                writer.Write(toggle).Write(supervisor);
            },
            dic =>
            {
                // Both flags are added under their own parameter names, matching the two values
                // written above.
                dic.Add(ActionParameterNames.On, on);
                dic.Add(ActionParameterNames.Supervisor, supervisor);
            });
        }
    }
}
