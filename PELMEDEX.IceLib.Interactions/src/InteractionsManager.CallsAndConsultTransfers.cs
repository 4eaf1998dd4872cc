using System;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides a container for interactions and methods for managing interactions.
    /// </summary>
    public partial class InteractionsManager
    {
        /// <summary>
        /// Invites a party to join an interaction.
        /// </summary>
        /// <param name="inviteTo">The interaction to which others should be invited.</param>
        /// <param name="inviteParameters">The <see cref="InvitePartyParameters"/> to use when creating the invitation.</param>
        /// <param name="completedCallback">A <see cref="EventHandler"/> to invoke when the operation completes.</param>
        /// <param name="userState">A User-defined value that is returned in the completed callback.</param>
        /// <exception cref="NotSupportedException"><see cref="CallMadeStage.Started"/> is not supported here.</exception>
        /// <exception cref="ArgumentException">Not a valid interaction.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="inviteTo"/> or <paramref name="inviteParameters"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public void InvitePartyAsync(InteractionId inviteTo, InvitePartyParameters inviteParameters,
            EventHandler<InvitePartyCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scope so every trace line for this request,
            // including those written on the worker, can carry the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncInteractionsManagerState state;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. [inviteTo={}, inviteParameters={}]",
                    new object[] { inviteTo, inviteParameters });
                try
                {
                    Guard.ArgumentNotNull(inviteTo, "inviteTo");
                    Guard.ArgumentNotNull(inviteParameters, "inviteParameters");
                    // Only Started is rejected, and it is rejected here on the caller's thread, so
                    // the caller gets NotSupportedException directly. Allocated and Completed pass
                    // through to the background task.
                    if (inviteParameters.CallMadeStage == CallMadeStage.Started)
                    {
                        throw new NotSupportedException("CallMadeStage.Started is not supported here, use " +
                            "CallMadeStage.Allocated or CallMadeStage.Completed");
                    }

                    // Create the state and save all parameters for the call.
                    state = new AsyncInteractionsManagerState(inviteTo, inviteParameters, taskId,
                        completedCallback, userState);

                    // Validation failures above throw synchronously to the caller and no task is
                    // queued. Failures inside the perform step are reported through the state's
                    // Exception in the completed callback instead.
                    _AsyncTaskTracker.PerformTask(state,
                        InvitePartyAsyncPerformTask, InvitePartyAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// This runs in the background for InvitePartyAsync. Its result is stored on the state so
        /// the completed step can hand it to the callback.
        /// </summary>
        private void InvitePartyAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // We throw if it failed because the InteractionReturn wouldn't really be complete if we didn't.
                    asyncState._InteractionReturn = InvitePartyImpl(asyncState._InteractionIdValue, asyncState._InviteParameters);

                    // This dereferences the returned interaction, so a null return would surface
                    // as an exception and be traced and rethrown below.
                    TraceTopics.Interactions.status("InteractionId={}", asyncState._InteractionReturn.InteractionId.WireId);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// A missing callback is allowed and only traced. When a callback exists, an exception it
        /// throws is traced and rethrown rather than swallowed, unlike the SafeRaise path used by
        /// the call methods.
        /// </summary>
        private void InvitePartyAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.Interactions.note("Invoked.");
                EventHandler<InvitePartyCompletedEventArgs> callback = asyncState._InvitePartyCompletedCallback;
                if (callback != null)
                {
                    // The result, the exception and the cancelled flag all go into the event args,
                    // so the handler must check Exception before using the interaction.
                    try
                    {
                        // Create wrapper class for the result
                        InvitePartyCompletedEventArgs results = new InvitePartyCompletedEventArgs(
                            asyncState._InteractionReturn,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        TraceTopics.Interactions.verbose("Calling event handler");
                        callback(this, results);
                    }
                    catch (System.Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex);
                        throw;
                    }
                }
                else
                {
                    TraceTopics.Interactions.verbose("Event handler not set by the client");
                }
            }
        }

        /// <summary>
        /// Makes a call and synchronously returns results of the call.
        /// </summary>
        /// <param name="callParameters">The <see cref="CallInteractionParameters"/> to use when making the call.</param>
        /// <returns>The newly made call interaction.</returns>
        private Interaction MakeCallImpl(CallInteractionParameters callParameters)
        {
            return MakeCallInternal(callParameters);
        }

        /// <summary>
        /// Makes a call and synchronously returns results of the call.
        /// </summary>
        /// <param name="callParameters">The <see cref="CallInteractionParameters"/> to use when making the call.</param>
        /// <returns>The newly made call interaction.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="callParameters"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public Interaction MakeCall(CallInteractionParameters callParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                // The parameters are traced through ToTraceValue with the sensitive-data context
                // rather than raw. The null check lets the trace line be written before the guard
                // below throws.
                TraceTopics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(callParameters, "callParameters");
                    // The interaction id is only pushed into the trace context after the call
                    // succeeds, because no id exists before then.
                    Interaction interaction = MakeCallImpl(callParameters);
                    // The return inside the using still disposes the trace context before the
                    // value leaves the method.
                    using (TraceContext.InteractionId.create(interaction.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                        return interaction;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a call.
        /// </summary>
        /// <param name="callParameters">The <see cref="CallInteractionParameters"/> to use when making the call.</param>
        /// <param name="completedCallback">A <see cref="EventHandler"/> to invoke when the operation completes.</param>
        /// <param name="userState">A User-defined value that is returned in the completed callback.</param>
        /// <exception cref="ArgumentNullException"><paramref name="callParameters"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public void MakeCallAsync(CallInteractionParameters callParameters,
            EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncInteractionsManagerState state;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    // A null parameters object is rejected before any task id is consumed by a
                    // queued task. The task id was already created above and simply goes unused.
                    Guard.ArgumentNotNull(callParameters, "callParameters");

                    // Create the state and save all parameters for the call.
                    state = new AsyncInteractionsManagerState(callParameters, taskId,
                        completedCallback, userState);

                    // The perform step and the completed step are passed separately, so the result
                    // is set on the worker and read back in the completed step.
                    _AsyncTaskTracker.PerformTask(state,
                        MakeCallAsyncPerformTask, MakeCallAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// An exception here propagates to the task tracker. The completed step then sees it
        /// through asyncState.Exception, and _InteractionReturn stays unset.
        /// </summary>
        private void MakeCallAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // We throw if it failed because the InteractionReturn wouldn't really be complete if we didn't.
                    asyncState._InteractionReturn = MakeCallImpl(asyncState._CallParameters);

                    // This dereferences _InteractionReturn, so it relies on MakeCallImpl returning
                    // a non-null interaction on success.
                    using (TraceContext.InteractionId.create(asyncState._InteractionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// SafeRaise is used here, so a null callback or a throwing handler is dealt with by the
        /// helper. The invite and consult-transfer completions raise their callbacks by hand
        /// instead.
        /// </summary>
        private void MakeCallAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // The args are built even when no callback was given, because the null check is
                // left to SafeRaise.
                InteractionCompletedEventArgs args = new InteractionCompletedEventArgs(
                    asyncState._InteractionReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise<InteractionCompletedEventArgs>(asyncState._InteractionCompletedCallback, this, args,
                    TraceTopics.Interactions);
            }
        }

        /// <summary>
        /// Makes a new consult call. Private method for the syncrhonous function to use.
        /// </summary>
        /// <param name="callParameters">The call paremeters that needs to be sent to the client.</param>
        /// <returns>Returns the newly created interaction object.</returns>
        private Interaction ConsultMakeCallImpl(CallInteractionParameters callParameters)
        {
            // We always want to set this attribute
            System.Collections.Generic.IDictionary<string, string> attribs = callParameters.AdditionalAttributes;
            // The existing value is kept if the caller already set this attribute, and the default
            // of yes is added only when it is absent. Because Add is used after the ContainsKey
            // check, a duplicate-key exception cannot occur here.
            if (!attribs.ContainsKey(InteractionAttributeName.DisconnectRingNoAnswer))
            {
                // This writes into the caller's own AdditionalAttributes dictionary. After a
                // consult call the parameters object keeps the attribute, and reusing it for a
                // plain MakeCall still sends it.
                attribs.Add(InteractionAttributeName.DisconnectRingNoAnswer, InteractionAttributeValue.ValueYes);
            }

            return MakeCallInternal(callParameters);
        }

        /// <summary>
        /// Makes a new consult call.
        /// Note: Before calling this function, the client must be in the
        /// <see cref="SwitchStationStatus">CallResponding</see> state.
        /// </summary>
        /// <param name="target">The DN to make the call to.</param>
        /// <param name="callMadeStage">The stage of call creation.</param>
        /// <returns>Returns the newly created interaction object.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public Interaction ConsultMakeCall(string target, CallMadeStage callMadeStage)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. target={}", target);
                try
                {
                    // A string target is checked for null only. An empty string is passed through
                    // to the server unchanged.
                    Guard.ArgumentNotNull(target, "target");
                    // A fresh parameters object is created on each call, so the attribute added in
                    // ConsultMakeCallImpl never touches anything the caller owns.
                    Interaction interaction = ConsultMakeCallImpl(
                        new CallInteractionParameters(target, callMadeStage));
                    using (TraceContext.InteractionId.create(interaction.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                        return interaction;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a new consult call.
        /// Note: Before calling this function, the client must be in the
        /// <see cref="SwitchStationStatus">CallResponding</see> state.
        /// </summary>
        /// <param name="target">The queue to make the call to.</param>
        /// <param name="callMadeStage">The stage of call creation.</param>
        /// <returns>Returns the newly created interaction object.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public Interaction ConsultMakeCall(QueueId target, CallMadeStage callMadeStage)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. target={}", target);
                try
                {
                    Guard.ArgumentNotNull(target, "target");
                    Interaction interaction = ConsultMakeCallImpl(
                        new CallInteractionParameters(target, callMadeStage));
                    using (TraceContext.InteractionId.create(interaction.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                        return interaction;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a new consult call.
        /// Note: Before calling this function, the client must be in the
        /// <see cref="SwitchStationStatus">CallResponding</see> state.
        /// </summary>
        /// <param name="callParameters">The <see cref="CallInteractionParameters"/> to use when making the call.</param>
        /// <returns>Returns the newly created interaction object.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="callParameters"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public Interaction ConsultMakeCall(CallInteractionParameters callParameters)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                // This overload traces the parameters through ToTraceValue with the
                // sensitive-data context, so attribute values are masked in the trace.
                TraceTopics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(callParameters, "callParameters");
                    // The caller's parameters object is passed straight in, so it gains the
                    // disconnect-ring-no-answer attribute as a side effect.
                    Interaction interaction = ConsultMakeCallImpl(callParameters);
                    using (TraceContext.InteractionId.create(interaction.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                        return interaction;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a new consult call. Generates an event when the call has completed.
        /// Note: Before calling this function, the client must be in the
        /// <see cref="SwitchStationStatus">CallResponding</see> state.
        /// </summary>
        /// <param name="target">The DN to make the call to.</param>
        /// <param name="callMadeStage">The stage of call creation.</param>
        /// <param name="completedCallback">A <see cref="EventHandler"/> to invoke when the operation completes.</param>
        /// <param name="userState">A User-defined value that is returned in the completed callback.</param>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public void ConsultMakeCallAsync(string target, CallMadeStage callMadeStage,
            EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            CallInteractionParameters callParams;
            AsyncInteractionsManagerState state;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. target={}", target);
                try
                {
                    Guard.ArgumentNotNull(target, "target");

                    // The parameters are built before the task is queued, so the worker only ever
                    // sees a complete object.
                    callParams = new CallInteractionParameters(target, callMadeStage);

                    // Create the state and save all parameters for the call.
                    state = new AsyncInteractionsManagerState(callParams, taskId,
                        completedCallback, userState);

                    // All three async consult overloads share the same perform and completed
                    // steps; they differ only in how the parameters are built.
                    _AsyncTaskTracker.PerformTask(state,
                        ConsultMakeCallAsyncPerformTask, ConsultMakeCallAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a new consult call. Generates an event when the call has completed.
        /// Note: Before calling this function, the client must be in the
        /// <see cref="SwitchStationStatus">CallResponding</see> state.
        /// </summary>
        /// <param name="target">The queue to make the call to.</param>
        /// <param name="callMadeStage">The stage of call creation.</param>
        /// <param name="completedCallback">A <see cref="EventHandler"/> to invoke when the operation completes.</param>
        /// <param name="userState">A User-defined value that is returned in the completed callback.</param>
        /// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public void ConsultMakeCallAsync(QueueId target, CallMadeStage callMadeStage,
            EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            CallInteractionParameters callParams;
            AsyncInteractionsManagerState state;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Interactions.status("Invoked. target={}", target);
                try
                {
                    Guard.ArgumentNotNull(target, "target");

                    callParams = new CallInteractionParameters(target, callMadeStage);

                    // Create the state and save all parameters for the call.
                    state = new AsyncInteractionsManagerState(callParams, taskId,
                        completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(state,
                        ConsultMakeCallAsyncPerformTask, ConsultMakeCallAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a new consult call. Generates an event when the call has completed.
        /// Note: Before calling this function, the client must be in the
        /// <see cref="SwitchStationStatus">CallResponding</see> state.
        /// </summary>
        /// <param name="callParameters">The <see cref="CallInteractionParameters"/> to use when making the call.</param>
        /// <param name="completedCallback">A <see cref="EventHandler"/> to invoke when the operation completes.</param>
        /// <param name="userState">A User-defined value that is returned in the completed callback.</param>
        /// <exception cref="ArgumentNullException"><paramref name="callParameters"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public void ConsultMakeCallAsync(CallInteractionParameters callParameters,
            EventHandler<InteractionCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncInteractionsManagerState state;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                // As in the synchronous overload, the parameters are traced masked here.
                TraceTopics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(callParameters, "callParameters");

                    // Create the state and save all parameters for the call.
                    state = new AsyncInteractionsManagerState(callParameters, taskId,
                        completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(state,
                        ConsultMakeCallAsyncPerformTask, ConsultMakeCallAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The attribute is added on the worker thread. For the overload that takes caller
        /// parameters, this means the caller's dictionary is modified concurrently with anything
        /// the caller does with it after queuing.
        /// </summary>
        private void ConsultMakeCallAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // We throw if it failed because the InteractionReturn wouldn't really be complete if we didn't.
                    asyncState._InteractionReturn = ConsultMakeCallImpl(asyncState._CallParameters);

                    using (TraceContext.InteractionId.create(asyncState._InteractionReturn.InteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        private void ConsultMakeCallAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                InteractionCompletedEventArgs args = new InteractionCompletedEventArgs(
                    asyncState._InteractionReturn,
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise<InteractionCompletedEventArgs>(asyncState._InteractionCompletedCallback, this, args,
                    TraceTopics.Interactions);
            }
        }

        /// <summary>
        /// Makes a new consult transfer.
        /// </summary>
        /// <param name="consultTransferParams">Consult transfer parameters containing</param>
        /// the parameters of the consult, and additional parameters used
        /// by the server when creating the interactions.
        /// <returns>Consult transfer object used to associated the two related calls.</returns>
        private ConsultTransfer MakeConsultTransferImpl(ConsultTransferParameters consultTransferParams)
        {
            ThinBridge.Message response = null;
            // The request is built in a fixed order: caller interaction wire id, target, make-call
            // stage as an int, attribute count, then one key and value pair per attribute. The
            // reader expects the count before the pairs, so the count and the loop must stay in
            // step.
            ThinBridge.Message message = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ConsultTransferMake);

            message.Payload.Writer.Write(consultTransferParams.CallerInteractionId.WireId)
                                  .Write(consultTransferParams.Target)
                                  .Write((int)ToInternalMakeCallParams(consultTransferParams.CallMadeStage))
                                  .Write(consultTransferParams.AdditionalAttributes.Count);
            // The count written above is taken from the same dictionary that is enumerated here.
            // If the dictionary changed between the two, the count would not match the number of
            // pairs written.
            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in consultTransferParams.AdditionalAttributes)
            {
                message.Payload.Writer.Write(pair.Key).Write(pair.Value);
            }

            // Returns only on success, so a failed request never builds a ConsultTransfer.
            response = _Session.SendMessageAndThrowIfError(message);

            // The reply carries only the new consult interaction id as a UInt32. The caller
            // interaction id is not echoed back and is reused from the parameters.
            uint consultInteractionId = response.Payload.Reader.ReadUInt32();
            // The returned transfer always starts with both the agent and the consult party
            // flagged as participants.
            return new ConsultTransfer(this, consultTransferParams.CallerInteractionId,
                new InteractionId(consultInteractionId),
                ConsultTransferParticipants.Agent | ConsultTransferParticipants.Consult);
        }

        /// <summary>
        /// Makes a new consult transfer.
        /// </summary>
        /// <param name="consultTransferParams">Consult transfer parameters containing</param>
        /// the parameters of the consult, and additional parameters used
        /// by the server when creating the interactions.
        /// <returns>Consult transfer object used to associated the two related calls.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="consultTransferParams"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public ConsultTransfer MakeConsultTransfer(ConsultTransferParameters consultTransferParams)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceTopics.Interactions.scope())
            {
                // Traced through ToTraceValue so sensitive attributes stay masked, and this runs
                // before the null guard so a null argument is still logged.
                TraceTopics.Interactions.status("Invoked. {}", consultTransferParams != null ? consultTransferParams.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(consultTransferParams, "consultTransferParams");
                    ConsultTransfer consultTransfer = MakeConsultTransferImpl(consultTransferParams);
                    // The trace context carries the consult interaction id, not the caller's id.
                    using (TraceContext.InteractionId.create(consultTransfer.ConsultInteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                        return consultTransfer;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes a new consult transfer.
        /// </summary>
        /// <param name="consultTransferParameters">Consult transfer parameters containing</param>
        /// the parameters of the consult, and additional parameters used by the server when creating the interactions.
        /// <param name="completedCallback">A <see cref="EventHandler"/> to invoke when the operation completes.</param>
        /// <param name="userState">A User-defined value that is returned in the completed callback.</param>
        /// <exception cref="ArgumentNullException"><paramref name="consultTransferParameters"/> is null.</exception>
        /// <exception cref="InvalidOperationException">InteractionsManager is not initialized.</exception>
        public void MakeConsultTransferAsync(ConsultTransferParameters consultTransferParameters,
            EventHandler<MakeConsultTransferCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncInteractionsManagerState state;

            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                // The parameters are masked in the trace before validation runs.
                TraceTopics.Interactions.status("Invoked. {}", consultTransferParameters != null ? consultTransferParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    Guard.ArgumentNotNull(consultTransferParameters, "consultTransferParameters");

                    // Create the state and save all parameters for the call.
                    state = new AsyncInteractionsManagerState(consultTransferParameters, taskId,
                        completedCallback, userState);

                    // Guard failures throw on the caller's thread. Server errors reach the
                    // callback only through the state's Exception.
                    _AsyncTaskTracker.PerformTask(state,
                        MakeConsultTransferAsyncPerformTask, MakeConsultTransferAsyncCompleted);
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        private void MakeConsultTransferAsyncPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked.");
                try
                {
                    // We throw if it failed because the InteractionReturn wouldn't really be complete if we didn't.
                    asyncState._ConsultTransferReturn = MakeConsultTransferImpl(asyncState._ConsultTransferParameters);

                    // The consult id is taken from the object just built, which is set from the
                    // server reply.
                    using (TraceContext.InteractionId.create(asyncState._ConsultTransferReturn.ConsultInteractionId.WireId))
                    {
                        TraceTopics.Interactions.status("Succeeded.");
                    }
                }
                catch (System.Exception ex)
                {
                    TraceTopics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// As with invite, a throwing handler is traced and rethrown from the completed step rather
        /// than contained.
        /// </summary>
        private void MakeConsultTransferAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                TraceTopics.Interactions.note("Invoked.");
                // The callback is read from the state once, and that same reference is then both
                // null-checked and invoked.
                EventHandler<MakeConsultTransferCompletedEventArgs> callback = asyncState._MakeConsultTransferCompletedCallback;
                if (callback != null)
                {
                    try
                    {
                        // Create wrapper class for the result
                        MakeConsultTransferCompletedEventArgs results = new MakeConsultTransferCompletedEventArgs(
                            asyncState._ConsultTransferReturn,
                            asyncState.Exception,
                            asyncState.Cancelled,
                            asyncState.UserState);

                        TraceTopics.Interactions.verbose("Calling event handler");
                        callback(this, results);
                    }
                    catch (System.Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex);
                        throw;
                    }
                }
                else
                {
                    TraceTopics.Interactions.verbose("Event handler not set by the client");
                }
            }
        }

        /// <summary>
        /// Makes a new Interaction Conference out of the interactions given.
        /// The IceLib does not interact with the server to make a conference, but merely
        /// creates a local conference object to manipulate. Because of this, a conference
        /// object is returned by value.
        /// </summary>
        /// <param name="interactions">Interactions to become part of the conference.</param>
        /// <returns>A valid InteractionConference object.</returns>
        /// <exception cref="ArgumentException">Not all interactions are of the same type.</exception>
        private InteractionConference MakeNewConferenceImpl(Interaction[] interactions)
        {
            // Verify all types of the interactions are the same type.
            InteractionType interactionType = interactions[0].InteractionType;
            // Every element, the first included, is compared against the type of interactions[0].
            // An empty array throws IndexOutOfRangeException before this loop runs, and a null
            // element throws NullReferenceException rather than ArgumentException.
            foreach (Interaction interaction in interactions)
            {
                if (interaction.InteractionType != interactionType)
                {
                    throw new ArgumentException(
                        Localization.LoadString(_Session, "INTERACTIONS_NOT_SAME_TYPE_ERROR"),
                        "interactions");
                }
            }

            // The conference type is taken from the first interaction, and the loop above has
            // proven every interaction shares that type. So parties of mixed types never reach
            // AddParties from here.
            InteractionConference interactionConference =
                new InteractionConference(this, interactionType);

            // No server request is made when building a conference, so failures come only from
            // AddParties or from the type check above.
            interactionConference.AddParties(interactions);
            return interactionConference;
        }
    }
}
