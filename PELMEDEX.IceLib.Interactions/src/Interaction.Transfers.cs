using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides the base class for all interaction types and exposes the basic properties and 
    /// methods that interactions provide. This class must be inherited.
    /// </summary>
    public abstract partial class Interaction
    {
        #region members
        #region internal interface

        /// <summary>
        /// Pickup the interaction.
        /// </summary>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state object relevant to the completion.</param>
        public void PickupAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is taken before any trace scope is opened, so the IceLibTaskId scope
            // below can tag every trace line from this call with it. The same id is passed into
            // the async state, so the worker and completion methods log under the same task as the
            // caller.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            // The scopes nest session, then task, then interaction, and they are disposed in
            // reverse order when the block exits, so trace context does not leak once this method
            // returns.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Pickup takes no argument, so this state holds only the task id, the callback
                    // and the user state. PerformTask runs PickupAsyncPerformTask for the work and
                    // PickupAsyncCompleted to report the result.
                    var asyncState = new AsyncInteractionState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, PickupAsyncPerformTask, PickupAsyncCompleted);
                }
                catch (Exception exception)
                {
                    // This only logs what fails while the task is being queued, then rethrows it
                    // to the caller. Failures inside the worker are caught separately in
                    // PickupAsyncPerformTask.
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's side, so the session, task and interaction trace scopes are opened
        /// again here from asyncState.TaskId, because the caller's scopes have already been
        /// disposed. Exceptions are logged and rethrown, which leaves the tracker to hand them to
        /// the completion method.
        /// </summary>
        private void PickupAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    PickupImpl();
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Turns the finished task into AsyncCompletedEventArgs, carrying the exception, the
        /// cancelled flag and the caller's userState. SafeRaise is given the trace topic and
        /// _InstanceId to invoke the caller's callback; the callback may be null if the caller
        /// passed none.
        /// </summary>
        private void PickupAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // AsyncCompletedEventArgs is built from the exception and cancellation that the
                // task recorded, so a failed transfer reaches the caller through e.Error and is
                // not thrown on this path.
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region API interface
        #region typesafe
        #region blind transfer

        /// <summary>
        /// Shared by both blind-transfer overloads and their async forms, so the string and QueueId
        /// paths send the same Transfer action. The first delegate writes the target into the
        /// outgoing message, and the second adds the same target under ActionParameterNames.Target
        /// to a dictionary. The two must keep carrying the same value, or what is sent and what
        /// goes into the dictionary will no longer match.
        /// </summary>
        private void BlindTransferImpl(string target)
        {
            SendActionMessage(InteractionCapabilities.Transfer, 
                (writer) =>
                {
                    writer.Write(target);
                },
                (dict) => dict.Add(ActionParameterNames.Target, target)
            );
        }

        /// <summary>
        /// Performs a blind transfer for the interaction.
        /// </summary>
        /// <param name="target">The target recipient of the blind transfer.</param>
        /// <example>
        /// <code language="cs">
        ///     using (Session session = new Session())
        ///     {
        ///         session.Connect(host, session.CreateSessionProperties());
        ///
        ///         // Create and dequeue an interaction on phone1
        ///         InteractionsManager manager = new InteractionsManager(session);
        ///         Interaction voiceInteraction = manager.CreateInteraction(InteractionType.Voice) as VoiceInteraction;
        ///         voiceInteraction.SetLocalStation("phone1");
        ///         voiceInteraction.Dequeue();
        ///
        ///         // Blind transfer to phone2
        ///         voiceInteraction.BlindTransfer("phone2");
        ///     }
        /// </code>
        /// </example>
        /// <seealso cref="Interaction.BlindTransferAsync(string,AsyncCompletedEventHandler,object)"/>
        /// <seealso cref="Interaction.BlindTransferAsync(QueueId,AsyncCompletedEventHandler,object)"/>
        public void BlindTransfer(string target)
        {
            // The synchronous forms open no task-id scope, because they never create an async
            // task. The trace context here is only the session and the interaction.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // A null target is rejected before anything is sent. An empty string is not
                    // checked here and is passed through unchanged.
                    Guard.ArgumentNotNull(target, "target");
                
                    BlindTransferImpl(target);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a blind transfer for the interaction.
        /// </summary>
        /// <param name="target">The target recipient of the blind transfer.</param>
        /// <example>
        /// <code language="cs">
        ///     using (Session session = new Session())
        ///     {
        ///         session.Connect(host, session.CreateSessionProperties());
        ///
        ///         // Create and dequeue an interaction on phone1
        ///         InteractionsManager manager = new InteractionsManager(session);
        ///         Interaction voiceInteraction = manager.CreateInteraction(InteractionType.Voice) as VoiceInteraction;
        ///         voiceInteraction.SetLocalStation("phone1");
        ///         voiceInteraction.Dequeue();
        ///
        ///         // Blind transfer to phone2
        ///         voiceInteraction.BlindTransfer("phone2");
        ///     }
        /// </code>
        /// </example>
        /// <seealso cref="Interaction.BlindTransferAsync(string,AsyncCompletedEventHandler,object)"/>
        /// <seealso cref="Interaction.BlindTransferAsync(QueueId,AsyncCompletedEventHandler,object)"/>
        public void BlindTransfer(QueueId target)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                // The QueueId overloads log "Invoked." and log exceptions without _InstanceId,
                // unlike the string overloads, so their trace lines cannot be matched to an
                // instance by that field.
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    // Queue-level validation runs before anything is sent. It applies only to the
                    // QueueId overloads, because a plain string target has no queue to validate.
                    ThrowIfInvalidQueueForTransfer(target, "target");
                    
                    // A queue target is sent by its ScopedName, so after this point both overloads
                    // follow the same string path.
                    BlindTransferImpl(target.ScopedName);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a blind transfer for the interaction.
        /// </summary>
        /// <param name="target">The target recipient of the blind transfer.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state object relevant to the completion.</param>
        /// <example>
        /// <code language="cs">
        ///     public static void Test()
        ///     {
        ///         using (Session session = new Session())
        ///         {
        ///             InteractionAsyncResult sessionConnectResult = 
        ///                 session.BeginConnect(host, connectProps, null, null);
        ///             session.EndConnect(sessionConnectResult);
        ///
        ///             // Create and dequeue an interaction on phone1
        ///             InteractionsManager manager = new InteractionsManager(session);
        ///             Interaction voiceInteraction = new VoiceInteraction(manager.InteractionCache);
        ///             voiceInteraction.SetLocalStation("phone1");
        ///             voiceInteraction.DequeueAsync(DequeueCompleted, null);
        ///             _waitHandle.WaitOne();
        ///         }
        ///     }
        ///
        ///     public static void DequeueCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         ((VoiceInteraction)sender).BlindTransferAsync("phone2", BlindTransferCompleted, null);
        ///     }
        ///
        ///     public static void BlindTransferCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         _waitHandle.Set();
        ///     }
        /// </code>
        /// </example>
        public void BlindTransferAsync(string target, AsyncCompletedEventHandler completedCallback,
                                       object userState)
        {
            // The async forms validate the target synchronously, so a null target throws here on
            // the caller's thread rather than being reported through the callback.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    
                    // The string target is stored in the async state and later read back as
                    // _StringValue by BlindTransferAsyncPerformTask.
                    var asyncState = new AsyncInteractionState(target, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, BlindTransferAsyncPerformTask, BlindTransferAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a blind transfer for the interaction.
        /// </summary>
        /// <param name="target">The target recipient of the blind transfer.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state object relevant to the completion.</param>
        /// <example>
        /// <code language="cs">
        ///     public static void Test()
        ///     {
        ///         using (Session session = new Session())
        ///         {
        ///             InteractionAsyncResult sessionConnectResult = 
        ///                 session.BeginConnect(host, connectProps, null, null);
        ///             session.EndConnect(sessionConnectResult);
        ///
        ///             // Create and dequeue an interaction on phone1
        ///             InteractionsManager manager = new InteractionsManager(session);
        ///             Interaction voiceInteraction = new VoiceInteraction(manager.InteractionCache);
        ///             voiceInteraction.SetLocalStation("phone1");
        ///             voiceInteraction.DequeueAsync(DequeueCompleted, null);
        ///             _waitHandle.WaitOne();
        ///         }
        ///     }
        ///
        ///     public static void DequeueCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         ((VoiceInteraction)sender).BlindTransferAsync("phone2", BlindTransferCompleted, null);
        ///     }
        ///
        ///     public static void BlindTransferCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         _waitHandle.Set();
        ///     }
        /// </code>
        /// </example>
        public void BlindTransferAsync(QueueId target, AsyncCompletedEventHandler completedCallback,
                                       object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    ThrowIfInvalidQueueForTransfer(target, "target");
                    
                    // The QueueId is reduced to its ScopedName before the task is queued, so the
                    // worker receives only a string. This lets both async overloads share one
                    // worker and one completion method.
                    var asyncState = new AsyncInteractionState(target.ScopedName, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, BlindTransferAsyncPerformTask, BlindTransferAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker shared by both BlindTransferAsync overloads. It relies on _StringValue having
        /// been set by the constructor that takes a string, and it reopens the trace scopes around
        /// the work so that log lines carry the task id.
        /// </summary>
        private void BlindTransferAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    BlindTransferImpl(asyncState._StringValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion for both blind-transfer async overloads. It reports any exception from the
        /// worker through the callback instead of throwing it.
        /// </summary>
        private void BlindTransferAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }
        #endregion

        #region consult transfer

        /// <summary>
        /// Sends the Consult action for the interaction named by consultId. The written message
        /// carries only consultId.WireId, while the parameter dictionary holds the whole
        /// InteractionId object, so the two delegates do not record the same form of the value.
        /// </summary>
        private void ConsultTransferImpl(InteractionId consultId)
        {
            SendActionMessage(InteractionCapabilities.Consult,
                (writer) =>
                {
                    // On the wire, the consult interaction is identified by its WireId, the same
                    // form used for this interaction's own trace scope.
                    writer.Write(consultId.WireId);
                },
                (dict) => dict.Add(ActionParameterNames.ConsultId, consultId)
            );
        }

        /// <summary>
        /// Performs a consultation transfer for the interaction.
        /// </summary>
        /// <param name="consultId">The interaction id.</param>
        /// <example>
        /// <code language="cs">
        ///     using (Session session = new Session())
        ///     {
        ///         session.Connect(host, session.CreateSessionProperties());
        ///
        ///         // Create and dequeue an interaction on phone1
        ///         InteractionsManager manager = new InteractionsManager(session);
        ///         Interaction voiceInteraction = new VoiceInteraction(manager.InteractionCache);
        ///         voiceInteraction.SetLocalStation("phone1");
        ///         voiceInteraction.Dequeue();
        ///         
        ///         // Check that the consult interaction is same type - Voice
        ///         if (!voiceInteraction.Consults.ContainsKey(consultVoiceInteraction.InteractionId))
        ///             throw new Exception("Interaction Ids don't match");;
        ///
        ///         // Start consult on phone2
        ///         voiceInteraction.StartConsult("phone2");
        ///
        ///         // Wait until consult is accepted
        ///         consultVoiceInteraction.CurrentState.WaitForCondition(ConsultAccepted);
        ///
        ///         // Consultation transfer
        ///         voiceInteraction.ConsultTransfer(consultVoiceInteraction.InteractionId);
        ///     }
        /// </code>
        /// </example>
        /// <seealso cref="Interaction.ConsultTransferAsync(InteractionId,AsyncCompletedEventHandler,object)"/>
        public void ConsultTransfer(InteractionId consultId)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // A null consultId is rejected before anything is sent. Whether the id names a
                    // consult of this interaction is not checked here.
                    Guard.ArgumentNotNull(consultId, "consultId");
                    
                    ConsultTransferImpl(consultId);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Performs a consultation transfer for the interaction.
        /// </summary>
        /// <param name="consultId">The interaction id.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state object relevant to the completion.</param>
        /// <example>
        /// <code language="cs">
        ///     public static void TestThatShouldFail()
        ///     {
        ///         using (Session session = new Session())
        ///         {
        ///             InteractionAsyncResult sessionConnectResult = 
        ///                 session.BeginConnect(host, connectProps, null, null);
        ///             session.EndConnect(sessionConnectResult);
        ///
        ///             // Create and dequeue an interaction on phone1
        ///             InteractionsManager manager = new InteractionsManager(session);
        ///             Interaction voiceInteraction = new VoiceInteraction(manager.InteractionCache);
        ///             VoiceInteraction.SetLocalStation("phone1");
        ///             VoiceInteraction.DequeueAsync(DequeueCompleted, null);
        ///             _waitHandle.WaitOne();
        ///         }
        ///     }
        ///
        ///     public static void DequeueCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         VoiceInteraction voiceInteraction = (VoiceInteraction)sender;
        ///         
        ///         // Check that the consult interaction is same type - Voice
        ///         audioInteraction = new AudioInteraction(voiceInteraction.InteractionCache);
        ///         if (voiceInteraction.CurrentConsult.GetType() != audioInteraction.GetType())
        ///             throw new Exception("Consult interaction type does not match.");
        ///
        ///         // Check that the consult interaction Id is the same as the interactions embedded one
        ///         if (voiceInteraction.CurrentConsult.InteractionId != voiceInteraction.Consults.InteractionId)
        ///             throw new Exception("Interaction Ids don't match.");;
        ///
        ///         // Check that the consult list has one member
        ///         if (voiceInteraction.Consults.Count != 1)
        ///             throw new Exception("Consult list should only contain one member.");
        ///
        ///         //  Start consult on phone2
        ///         voiceInteraction.StartConsultAsync("phone2", null, ConsultStarted, null);
        ///     }
        ///
        ///     public static void ConsultStarted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         VoiceInteraction voiceInteraction = (VoiceInteraction)sender;
        ///         voiceInteraction.CurrentState.QueueStateMonitor = new StateMonitor(StateMonitorMode.Queue, ConsultAccepted);
        ///     }
        ///
        ///     // ConsultAccepted will be called until it returns true to the StateMonitor.
        ///     public static bool ConsultAccepted(BaseState state)
        ///     {
        ///         VoiceInteractionState voiceState = (VoiceInteractionState)state;
        ///         // Check if accepted
        ///         if (voiceState.LocalUserState.State == ConsultUserStateMachine.Accepted)
        ///         {
        ///             // call async Consult Transfer method with user state
        ///             voiceState.Interaction.ConsultTransferAsync("accepted", ConsultTransferComplete, voiceState.LocalUserState);
        ///             return true;
        ///         }
        ///         return false;
        ///     }
        ///
        ///     public static void ConsultTransferComplete(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         // Check that we got to the state we wanted
        ///         UserState state = (UserState)e.UserState;
        ///         if (state.State != ConsultUserStateMachine.Acw)
        ///             throw new Exception("Transfer didn't change the state to acw: " + state.State);
        ///
        ///         _waitHandle.Set();
        ///     }
        /// </code>
        /// </example>
        public void ConsultTransferAsync(InteractionId consultId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(consultId, "consultId");
                    
                    // This is the constructor overload that takes an InteractionId. The id is read
                    // back as _InteractionIdValue by ConsultTransferAsyncPerformTask, so the state
                    // must be built with this overload for that field to be set.
                    var asyncState = new AsyncInteractionState(consultId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ConsultTransferAsyncPerformTask, ConsultTransferAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ConsultTransferAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Uses the id stored when the task was queued, not any consult state read at
                    // run time.
                    ConsultTransferImpl(asyncState._InteractionIdValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ConsultTransferAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }
        #endregion

        #region transfer to voicemail

        /// <summary>
        /// Transfer to voicemail goes out as the Messaging capability, not Transfer. The target
        /// string is written into the message and also added under ActionParameterNames.Target, in
        /// the same pattern as a blind transfer.
        /// </summary>
        private void TransferToVoicemailImpl(string target)
        {
            SendActionMessage(InteractionCapabilities.Messaging,
                (writer) =>
                {
                    writer.Write(target);
                },
                (dict) => dict.Add(ActionParameterNames.Target, target)
            );
        }

        /// <summary>
        /// Performs a transfer to voicemail transfer for the interaction.
        /// </summary>
        /// <param name="target">The target recipient of the transfer to voicemail.</param>
        /// <example>
        /// <code language="cs">
        ///     using (Session session = new Session())
        ///     {
        ///         session.Connect(host, session.CreateSessionProperties());
        ///
        ///         // Create and dequeue an interaction on phone1
        ///         InteractionsManager manager = new InteractionsManager(session);
        ///         Interaction voiceInteraction = manager.CreateInteraction(InteractionType.Voice) as VoiceInteraction;
        ///         voiceInteraction.SetLocalStation("phone1");
        ///         voiceInteraction.Dequeue();
        ///
        ///         // Push the interaction to voicemail on phone2
        ///         voiceInteraction.TransferToVoicemail("phone2");
        ///     }
        /// </code>
        /// </example>
        /// <seealso cref="Interaction.TransferToVoicemailAsync(string,AsyncCompletedEventHandler,object)"/>
        /// <seealso cref="Interaction.TransferToVoicemailAsync(QueueId,AsyncCompletedEventHandler,object)"/>
        public void TransferToVoicemail(string target)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    
                    TransferToVoicemailImpl(target);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a transfer to voicemail transfer for the interaction.
        /// </summary>
        /// <param name="target">The target queue of the transfer to voicemail.</param>
        /// <example>
        /// <code language="cs">
        ///     using (Session session = new Session())
        ///     {
        ///         session.Connect(host, session.CreateSessionProperties());
        ///
        ///         // Create and dequeue an interaction on phone1
        ///         InteractionsManager manager = new InteractionsManager(session);
        ///         Interaction voiceInteraction = manager.CreateInteraction(InteractionType.Voice) as VoiceInteraction;
        ///         voiceInteraction.SetLocalStation("phone1");
        ///         voiceInteraction.Dequeue();
        ///
        ///         // Push the interaction to voicemail on phone2
        ///         voiceInteraction.TransferToVoicemail("phone2");
        ///     }
        /// </code>
        /// </example>
        /// <seealso cref="Interaction.TransferToVoicemailAsync(string,AsyncCompletedEventHandler,object)"/>
        /// <seealso cref="Interaction.TransferToVoicemailAsync(QueueId,AsyncCompletedEventHandler,object)"/>
        public void TransferToVoicemail(QueueId target)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Unlike the QueueId blind transfer, no ThrowIfInvalidQueueForTransfer check
                    // runs here, so the queue is not validated before its ScopedName is sent.
                    Guard.ArgumentNotNull(target, "target");
                    
                    TransferToVoicemailImpl(target.ScopedName);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a transfer to voicemail for the interaction.
        /// </summary>
        /// <param name="target">The target recipient of the transfer to voicemail.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state object relevant to the completion.</param>
        /// <example>
        /// <code language="cs">
        ///     public static void Test()
        ///     {
        ///         using (Session session = new Session())
        ///         {
        ///             InteractionAsyncResult sessionConnectResult = 
        ///                 session.BeginConnect(host, connectProps, null, null);
        ///             session.EndConnect(sessionConnectResult);
        ///
        ///             // Create and dequeue an interaction on phone1
        ///             InteractionsManager manager = new InteractionsManager(session);
        ///             Interaction voiceInteraction = new VoiceInteraction(manager.InteractionCache);
        ///             voiceInteraction.SetLocalStation("phone1");
        ///             voiceInteraction.DequeueAsync(DequeueCompleted, null);
        ///             _waitHandle.WaitOne();
        ///         }
        ///     }
        ///
        ///     public static void DequeueCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         ((VoiceInteraction)sender).TransferToVoicemailAsync("phone2", TransferToVoicemailCompleted, null);
        ///     }
        ///
        ///     public static void TransferToVoicemailCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         _waitHandle.Set();
        ///     }
        /// </code>
        /// </example>
        public void TransferToVoicemailAsync(string target, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    
                    var asyncState = new AsyncInteractionState(target, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, TransferToVoicemailAsyncPerformTask, TransferToVoicemailAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs a transfer to voicemail for the interaction.
        /// </summary>
        /// <param name="target">The target queue of the transfer to voicemail.</param>
        /// <param name="completedCallback">Completed callback.</param>
        /// <param name="userState">User state object relevant to the completion.</param>
        /// <example>
        /// <code language="cs">
        ///     public static void Test()
        ///     {
        ///         using (Session session = new Session())
        ///         {
        ///             InteractionAsyncResult sessionConnectResult = 
        ///                 session.BeginConnect(host, connectProps, null, null);
        ///             session.EndConnect(sessionConnectResult);
        ///
        ///             // Create and dequeue an interaction on phone1
        ///             InteractionsManager manager = new InteractionsManager(session);
        ///             Interaction voiceInteraction = new VoiceInteraction(manager.InteractionCache);
        ///             voiceInteraction.SetLocalStation("phone1");
        ///             voiceInteraction.DequeueAsync(DequeueCompleted, null);
        ///             _waitHandle.WaitOne();
        ///         }
        ///     }
        ///
        ///     public static void DequeueCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         ((VoiceInteraction)sender).TransferToVoicemailAsync("phone2", TransferToVoicemailCompleted, null);
        ///     }
        ///
        ///     public static void TransferToVoicemailCompleted(object sender, AsyncCompletedEventArgs e)
        ///     {
        ///         _waitHandle.Set();
        ///     }
        /// </code>
        /// </example>
        public void TransferToVoicemailAsync(QueueId target, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // Only the null check runs before queuing, with no queue validation, which
                    // matches the synchronous TransferToVoicemail(QueueId).
                    Guard.ArgumentNotNull(target, "target");
                    
                    // The ScopedName is resolved now, at the time of the call, and the worker
                    // later sends that stored string.
                    var asyncState = new AsyncInteractionState(target.ScopedName, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, TransferToVoicemailAsyncPerformTask, TransferToVoicemailAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Worker shared by both TransferToVoicemailAsync overloads. It reads the target string
        /// from _StringValue and sends it as a Messaging action.
        /// </summary>
        private void TransferToVoicemailAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    TransferToVoicemailImpl(asyncState._StringValue);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion for both voicemail async overloads. Worker errors reach the caller as e.Error
        /// on the callback.
        /// </summary>
        private void TransferToVoicemailAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var eventArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, eventArgs, TraceTopics.Interactions, _InstanceId);
            }
        }
        #endregion

        #region park

        /// <summary>
        /// Sends the Park action with the target, in the same pattern as the transfer actions. It
        /// is private, and this file declares no public Park method that calls it.
        /// </summary>
        private void ParkImpl(string target)
        {
            SendActionMessage(InteractionCapabilities.Park,
                (writer) =>
                {
                    writer.Write(target);
                },
                (dict) => dict.Add(ActionParameterNames.Target, target)
            );
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
