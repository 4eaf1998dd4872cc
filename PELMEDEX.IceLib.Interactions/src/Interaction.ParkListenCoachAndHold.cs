using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>Base class for all Interactions. An unique InteractionId identifies the Interaction.</summary>
    public abstract partial class Interaction
    {

        #region Park

        /// <summary>
        /// Park an Interaction to an individual User or Queue.
        /// </summary>
        /// <param name="target">User or Queue to Park to.</param>
        public void Park(string target)
        {
            // The three scopes tag every trace written inside this call with the session and
            // interaction wire id. They are disposed in reverse order on exit, including when an
            // exception is thrown.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    ParkImpl(target);
                }
                catch (Exception e)
                {
                    // The exception is logged with the instance id and then rethrown with
                    // "throw;", which keeps the original stack trace, so callers still see the
                    // failure.
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Park an Interaction to an individual User or Queue.
        /// </summary>
        /// <param name="target">User or Queue to Park to.</param>
        public void Park(QueueId target)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                // The QueueId overloads log "Invoked." and trace the exception without the
                // InstanceId, unlike the string overloads.
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    Guard.ArgumentNotNull(target, "target");

                    // The QueueId overload checks the queue before parking, which the string
                    // overload never does. A string target goes straight to ParkImpl unchecked.
                    ThrowIfInvalidQueueForTransfer(target, "target");

                    // Parking by QueueId is reduced to its ScopedName, so both overloads end up in
                    // the same string-based ParkImpl.
                    ParkImpl(target.ScopedName);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously Park an Interaction to an individual User or Queue.
        /// </summary>
        /// <param name="target">User or Queue to Park to.</param>
        /// <param name="completedCallback">The callback which will be called when the asynchronous operation completes.</param>
        /// <param name="userState">A user-supplied state object that will be passed to the <see cref="AsyncCompletedEventHandler"/> method invoked when the asynchronous operation completes.</param>
        public void ParkAsync(string target, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // The task id is created before the trace scopes so it can be attached to the trace
            // context. It is carried in the state so the worker and completion traces share the
            // same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // The async entry points open no TraceTopics scope. The scope is opened in the
                // PerformTask method where the work actually runs.
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // A null target throws here, synchronously, before any task is queued, so the
                    // completion callback is not raised for it.
                    Guard.ArgumentNotNull(target, "target");

                    AsyncInteractionState asyncState = new AsyncInteractionState(target, taskId, completedCallback, userState);
                    // PerformTask receives the worker and the completion handler as a pair. The
                    // worker's exceptions are rethrown after tracing, so the tracker sees them,
                    // presumably ending up in asyncState.Exception for the callback.
                    _AsyncTaskTracker.PerformTask(asyncState, ParkAsyncPerformTask, ParkAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously Park an Interaction to an individual User or Queue.
        /// </summary>
        /// <param name="target">User or Queue to Park to.</param>
        /// <param name="completedCallback">The callback which will be called when the asynchronous operation completes.</param>
        /// <param name="userState">A user-supplied state object that will be passed to the <see cref="AsyncCompletedEventHandler"/> method invoked when the asynchronous operation completes.</param>
        public void ParkAsync(QueueId target, AsyncCompletedEventHandler completedCallback, Object userState)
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

                    // The queue check runs on the caller's thread before the task is queued. An
                    // invalid queue therefore throws from ParkAsync itself, and the callback is
                    // never invoked.
                    ThrowIfInvalidQueueForTransfer(target, "target");

                    AsyncInteractionState asyncState = new AsyncInteractionState(target.ScopedName, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ParkAsyncPerformTask, ParkAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs the park on the tracker's task. It rebuilds the trace context from the state's
        /// TaskId because the caller's using-scopes have already been disposed by then.
        /// </summary>
        private void ParkAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Both ParkAsync overloads store a string in _StringValue: the raw target, or
                    // the queue's ScopedName. The worker therefore always receives a string
                    // target.
                    ParkImpl(asyncState._StringValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the completion args from the state's Exception, Cancelled and UserState, so the
        /// caller learns of failure through the args rather than through a throw.
        /// </summary>
        private void ParkAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback is raised through EventHelper.SafeRaise rather than invoked
                // directly, with the trace topic and instance id passed along.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Listen

        /// <summary>
        /// Shared by Listen and ListenAsync. "on" false sends the same action with the toggle off
        /// to stop listening.
        /// </summary>
        private void ListenImpl(bool on, bool supervisor)
        {
            SendActionMessage(InteractionCapabilities.Listen,
                              writer =>
                              {
                                  // The toggle word comes from ToInternalToggleParams(on), not the
                                  // raw bool, so the writer sends it as a uint followed by the
                                  // supervisor flag. This write order must match what the receiver
                                  // reads for the Listen action.
                                  uint toggles = ToInternalToggleParams(on);
                                  writer.Write(toggles);
                                  writer.Write(supervisor);
                              },
                              dict =>
                              {
                                  // The dictionary holds the same two values as the binary writer,
                                  // keyed by name. Keep both lambdas in step when a parameter is
                                  // added or removed.
                                  dict.Add(ActionParameterNames.On, on);
                                  dict.Add(ActionParameterNames.Supervisor, supervisor);
                              });
        }

        /// <summary>
        /// Put this Interaction into its Silent Monitor mode.
        /// </summary>
        /// <param name="on">If true, Listen. If false, Stop Listen.</param>
        /// <param name="supervisor">
        /// If true, used Listen as the Supervisor.
        /// The Configuration Setting determines whether or not a supervisor is allowed to listen to calls to Members in dynamic groups.
        /// </param>
        /// <exception cref="PermissionException">The user does not have the right to listen in on agent calls.</exception>
        public void Listen(bool on, bool supervisor)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    ListenImpl(on, supervisor);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously put this Interaction into its Silent Monitor mode.
        /// </summary>
        /// <param name="on">If true, Listen. If false, Stop Listen</param>
        /// <param name="supervisor">
        /// If true, used Listen as the Supervisor.
        /// The Configuration Setting determines whether or not a supervisor is allowed to listen to calls to Members in dynamic groups.
        /// </param>
        /// <param name="completedCallback">The callback which will be called when the asynchronous operation completes.</param>
        /// <param name="userState">A user-supplied state object that will be passed to the <see cref="AsyncCompletedEventHandler"/> method invoked when the asynchronous operation completes.</param>
        /// <exception cref="PermissionException">The user does not have the right to listen in on agent calls.</exception>
        /// <exception cref="NotFoundException">The InteractionId is not a valid Interaction, or the Interaction has ended.</exception>
        /// <exception cref="NoSuchServiceException">A TeamCommunicator Service is not available to deliver or receive this command.</exception>
        public void ListenAsync(bool on, bool supervisor, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // Listen, Coach and Hold queue the work without validating their bool arguments, so
            // any failure reaches the caller through the callback's Error.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The argument order (on, supervisor) fixes which of _BooleanValue and
                    // _BooleanValue2 each flag lands in.
                    AsyncInteractionState asyncState = new AsyncInteractionState(on, supervisor, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ListenAsyncPerformTask, ListenAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ListenAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Both flags come back out of the shared state object: _BooleanValue is "on"
                    // and _BooleanValue2 is "supervisor". This holds only because ListenAsync
                    // passes them to the constructor in that order.
                    ListenImpl(asyncState._BooleanValue, asyncState._BooleanValue2);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ListenAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Coach

        /// <summary>
        /// Shared by Coach and CoachAsync, with the same parameters and encoding as ListenImpl.
        /// </summary>
        private void CoachImpl(bool on, bool supervisor)
        {
            SendActionMessage(InteractionCapabilities.Coach,
                              writer =>
                              {
                                  // Same layout as Listen: the uint toggle word first, then the
                                  // supervisor bool. Only the capability passed to
                                  // SendActionMessage tells Coach apart from Listen.
                                  uint toggles = ToInternalToggleParams(on);
                                  writer.Write(toggles);
                                  writer.Write(supervisor);
                              },
                              dict =>
                              {
                                  dict.Add(ActionParameterNames.On, on);
                                  dict.Add(ActionParameterNames.Supervisor, supervisor);
                              });
        }

        /// <summary>
        /// Coach.  The Supervisor will speak with the agent.
        /// </summary>
        /// <param name="on">If true, Coach. If false, Stop Coach.</param>
        /// <param name="supervisor">
        /// If true, used Coach as the Supervisor.
        /// The Configuration Setting determines whether or not a supervisor is allowed to coach for Members in dynamic groups.
        /// </param>
        /// <exception cref="PermissionException">The user does not have the right to listen in on agent calls.</exception>
        /// <exception cref="NotFoundException">The InteractionId is not a valid Interaction, or the Interaction has ended.</exception>
        /// <exception cref="NoSuchServiceException">A TeamCommunicator Service is not available to deliver or receive this command.</exception>
        public void Coach(bool on, bool supervisor)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                try
                {
                    CoachImpl(on, supervisor);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously coach the Interaction. The Supervisor will speak with the agent.
        /// </summary>
        /// <param name="on">If true, Coach. If false, Stop Coach.</param>
        /// <param name="supervisor">
        /// If true, used Coach as the Supervisor.
        /// The Configuration Setting determines whether or not a supervisor is allowed to coach for Members in dynamic groups.
        /// </param>
        /// <param name="completedCallback">The callback which will be called when the asynchronous operation completes.</param>
        /// <param name="userState">A user-supplied state object that will be passed to the <see cref="AsyncCompletedEventHandler"/> method invoked when the asynchronous operation completes.</param>
        /// <exception cref="PermissionException">The user does not have the right to listen in on agent calls.</exception>
        /// <exception cref="NotFoundException">The InteractionId is not a valid Interaction, or the Interaction has ended.</exception>
        /// <exception cref="NoSuchServiceException">A TeamCommunicator Service is not available to deliver or receive this command.</exception>
        public void CoachAsync(bool on, bool supervisor, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    AsyncInteractionState asyncState = new AsyncInteractionState(on, supervisor, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, CoachAsyncPerformTask, CoachAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void CoachAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Same mapping as Listen: _BooleanValue is "on" and _BooleanValue2 is
                    // "supervisor", in the order CoachAsync gave them.
                    CoachImpl(asyncState._BooleanValue, asyncState._BooleanValue2);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void CoachAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Hold

        /// <summary>
        /// Shared by Hold and HoldAsync. "on" false takes the interaction off hold.
        /// </summary>
        private void HoldImpl(bool on)
        {
            SendActionMessage(InteractionCapabilities.Hold,
                              writer =>
                              {
                                  // Hold sends only the toggle word and no supervisor flag, so its
                                  // message is shorter than the Listen and Coach messages.
                                  uint toggles = ToInternalToggleParams(on);
                                  writer.Write(toggles);
                              },
                              dict =>
                              {
                                  dict.Add(ActionParameterNames.On, on);
                              });
        }

        /// <summary>
        /// Put the Interaction on hold or taken off hold.
        /// </summary>
        /// <param name="on">If true, put on hold, else take off hold.</param>
        /// <exception cref="NotFoundException">The InteractionId is not a valid Interaction, or the Interaction has ended.</exception>
        /// <exception cref="NoSuchServiceException">A TeamCommunicator Service is not available to deliver or receive this command.</exception>
        public void Hold(bool on)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    HoldImpl(on);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously put the Interaction on hold or taken off hold.
        /// </summary>
        /// <param name="on">If true, put on hold, else take off hold.</param>
        /// <param name="completedCallback">The callback which will be called when the asynchronous operation completes.</param>
        /// <param name="userState">A user-supplied state object that will be passed to the <see cref="AsyncCompletedEventHandler"/> method invoked when the asynchronous operation completes.</param>
        /// <exception cref="NotFoundException">The InteractionId is not a valid Interaction, or the Interaction has ended.</exception>
        /// <exception cref="NoSuchServiceException">A TeamCommunicator Service is not available to deliver or receive this command.</exception>
        public void HoldAsync(bool on, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    AsyncInteractionState asyncState = new AsyncInteractionState(on, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, HoldAsyncPerformTask, HoldAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void HoldAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // HoldAsync used the single-bool constructor, so only _BooleanValue is
                    // meaningful here.
                    HoldImpl(asyncState._BooleanValue);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void HoldAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        #endregion

        #region Mute

        private void MuteImpl(bool on)
        {
            SendActionMessage(InteractionCapabilities.Mute,
                              writer =>
                              {
                                  // Mute has the same one-field layout as Hold, and only the
                                  // capability differs. Mute has no Async variant in this region.
                                  uint toggles = ToInternalToggleParams(on);
                                  writer.Write(toggles);
                              },
                              dict =>
                              {
                                  dict.Add(ActionParameterNames.On, on);
                              });
        }

        /// <summary>
        /// Mute the calling Agent's Interaction.
        /// </summary>
        /// <param name="on">If true, turn on Mute. If false, turn off Mute.</param>
        /// <exception cref="NotFoundException">The InteractionId is not a valid Interaction, or the Interaction has ended.</exception>
        /// <exception cref="NoSuchServiceException">A TeamCommunicator Service is not available to deliver or receive this command.</exception>
        public void Mute(bool on)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    MuteImpl(on);
                }
                catch (Exception e)
                {
                    TraceTopics.Interactions.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        #endregion

    }
}
