/*
 * Carries out actions on a server-managed interaction and converts its values between the server's
 * wire form and the public enums. A recording-snippet request either runs directly through
 * InitiateRecordingSnipImpl or is packed into an AsyncInteractionState and handed to
 * _AsyncTaskTracker, which runs a perform step and then a completed step that raises the caller's
 * callback. Generic actions go through SendActionMessage. It first raises PerformingAction, where
 * a handler may cancel. Otherwise it writes an ExecuteAction request, sends it and raises
 * PerformedAction. Query and apply helpers write the interaction's wire id followed by attribute
 * keys or key/value entries. The static To* converters map flag bits, strings and integers both
 * ways and fall back to a None or Unknown value with a trace warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an interaction that is being managed by Interaction Server. You typically
    /// retrieve an Interaction object through InteractionsManager.GetInteraction() or from 
    /// the events sent by Interaction Server (such as InteractionState, ItemChanged, and Offering
    /// events). The properties and methods properties of the Interaction class mirror the
    /// set of attributes that of which Interactions Server exposes and the rights that it
    /// grants to client applications.
    /// </summary>
    /// <seealso cref="InteractionsManager" />
    public abstract partial class Interaction
    {
        #region Recording Snippets
        /// <summary>
        /// Starts or stops recording of the specified snippet type.
        /// </summary>
        /// <param name="on">A value indicating whether to start or stop recording.</param>
        /// <param name="supervisor">The supervisor.</param>
        /// <exception cref="ArgumentException">The type of recording is not supported for the given interaction.</exception>
        /// <exception cref="IceLibException">Record is not supported on this interaction.</exception>
        public void InitiateRecordingSnip(bool on, bool supervisor)
        {
            // Opens the session, interaction and topic trace scopes so that every log line from
            // the call carries them; the scopes close in reverse order when the block ends, even
            // on an exception.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                // Logs the instance id at status level before any work, so a later exception log
                // can be matched to the call that produced it.
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The synchronous and asynchronous paths both end in this same implementation,
                    // so any change to the recording behaviour belongs there rather than in these
                    // wrappers.
                    InitiateRecordingSnipImpl(on, supervisor);
                }
                catch (Exception exception)
                {
                    // Logs the failure with the instance id, then uses a bare throw so the
                    // original exception and its stack trace reach the caller unchanged.
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously starts or stops recording of the specified snippet type.
        /// </summary>
        /// <param name="on">A value indicating whether to start or stop recording.</param>
        /// <param name="supervisor">The supervisor.</param>
        /// <param name="completedCallback">The callback function that is called when the asynchronous operation is complete.</param>
        /// <param name="userState">The user state object to include with the asynchronous operations.</param>
        /// <exception cref="ArgumentException">The type of recording is not supported for the given interaction.</exception>
        /// <exception cref="IceLibException">Record is not supported on this interaction.</exception>
        public void InitiateRecordingSnipAsync(bool on, bool supervisor, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes open, because both the IceLibTaskId
            // scope and the state object need the same id to link log lines from the start,
            // perform and completed steps.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncInteractionState asyncState;
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The perform step reads _BooleanValue as on and _BooleanValue2 as supervisor,
                    // so the arguments must reach the state in this order.
                    asyncState = new AsyncInteractionState(on, supervisor, taskId, completedCallback, userState);
                    // The tracker gets the state, the work step and the completion step;
                    // exceptions caught below are the ones thrown while building the state or
                    // handing it to the tracker.
                    _AsyncTaskTracker.PerformTask(asyncState, InitiateRecordingSnipAsyncPerformTask, InitiateRecordingSnipAsyncCompleted);
                }
                catch (Exception exception)
                {
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// The work step of the asynchronous request; it reopens the session, task and interaction
        /// trace scopes so its log lines carry the same task id as the call that queued it.
        /// </summary>
        private void InitiateRecordingSnipAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Unpacks the two flags stored by InitiateRecordingSnipAsync and runs the same
                    // implementation as the synchronous call.
                    InitiateRecordingSnipImpl(asyncState._BooleanValue, asyncState._BooleanValue2);
                }
                catch (Exception exception)
                {
                    // Logs and rethrows; the completed step later reads asyncState.Exception when
                    // it builds the callback arguments.
                    TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs after the work step and reports its outcome to the caller's
        /// AsyncCompletedEventHandler.
        /// </summary>
        private void InitiateRecordingSnipAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // Copies the exception, cancelled flag and user state from the task state into
                // standard AsyncCompletedEventArgs, so the caller sees a failure there instead of
                // as a thrown exception.
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // Raises the callback through EventHelper together with the trace topic and
                // instance id, with this interaction as the sender.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Interactions, _InstanceId);
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Finishes a send that was started asynchronously elsewhere: it collects the final
        /// response for asyncResult and turns any error block in it into an exception.
        /// </summary>
        internal void EndAction(IAsyncResult asyncResult)
        {
            try
            {
                // Checking this arg here is redundant but correct nonetheless
                Guard.ArgumentNotNull(asyncResult, "asyncResult");
                        
                // The session is checked before the response is collected.
                InteractionsManager.Session.CheckSession();
                Message finalResponseMessage = InteractionsManager.Session.EndSendMessage(asyncResult);
                // The error block is read from the start of the response payload; if it reports a
                // failure, ReadAndThrowIfError throws, using the session culture for the message.
                StreamErrorInformation.ReadAndThrowIfError(InteractionsManager.Session.CultureInfo,
                    finalResponseMessage.Payload.Reader);
            }
            catch (Exception exception)
            {
                // Every failure, from the argument guard, the session check or the server error,
                // is logged with the instance id and rethrown as is.
                TraceTopics.Interactions.exception(exception, "InstanceId={}", _InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Used to send an action message to Interaction Server, then writes custom data using the method
        /// that is supplied as a parameter.
        /// </summary>
        /// <param name="action">Represents the action that is being performed. Typically this is a flag
        /// that represents an action as defined by the InteractionCapabilities enumeration.</param>
        /// <param name="writerPayload">A method that is called to write custom data into the action request message.</param>
        private void SendActionMessage(InteractionCapabilities action, Action<NotifierWriter> writerPayload)
        {
            // Convenience overload for actions with no extra parameters; passing null skips the
            // addParameters step in the full overload.
            SendActionMessage(action, writerPayload, null);
        }

        /// <summary>
        /// Used to send an action message to Interaction Server by writing custom data using the method
        /// that is supplied as a parameter, as well as adding key - value pairs (common attributes)
        /// supplied by the method as a second delegate parameter.
        /// </summary>
        /// <param name="action">Represents the action that is being performed. Typically this is a flag
        /// that represents an action as defined by the InteractionCapabilities enumeration.</param>
        /// <param name="writePayload">A method that is called to write custom data into the action request message.</param>
        /// <param name="addParameters">A method that is called to add key-value pairs from a given action. The
        /// method adds a dictionary of Key - Value pairs representing parameters and the values that will be
        /// written into the action request message. These key-value pairs may or may not also represent
        /// attributes that will be change upon a successful completion of the action.</param>
        private void SendActionMessage(InteractionCapabilities action, Action<NotifierWriter> writePayload, Action<IDictionary<string, object>> addParameters)
        {
            // The session is checked first, so on a failed check neither PerformingAction nor
            // PerformedAction is raised.
            InteractionsManager.Session.CheckSession();

            // Keys compare case-insensitively, so "Target" and "target" name the same entry; a
            // later write under either spelling replaces the earlier value.
            IDictionary<string, object> actionParameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Parameters are filled before CreateActionMessage, so PerformingAction handlers see
            // the full set and can decide whether to cancel based on it.
            if (addParameters != null)
                addParameters(actionParameters);
            // CreateActionMessage returns null when a PerformingAction handler cancelled the
            // action.
            Message request = CreateActionMessage(action, actionParameters);
            // A cancelled action returns quietly: nothing is sent, PerformedAction is not raised
            // and the caller gets no exception.
            if (request != null)
            {
                // Custom payload data is written after the header fields that CreateActionMessage
                // already wrote, so it follows the action code in the message.
                writePayload(request.Payload.Writer);
                // If the send throws or the server reports an error, the exception leaves here and
                // FinishActionMessage is skipped, so PerformedAction is raised only for actions
                // the server accepted.
                InteractionsManager.Session.SendMessageAndThrowIfError(request);
                FinishActionMessage(action, actionParameters);
            }
        }

        /// <summary>
        /// Raises PerformingAction and, unless a handler cancels, builds the ExecuteAction request
        /// with its fixed header fields.
        /// </summary>
        private Message CreateActionMessage(InteractionCapabilities interactionCapability,
            IDictionary<string, object> actionParameters)
        {
            // Handlers receive the parameters in a read-only dictionary, so they can inspect them
            // but not change what is sent.
            var immutableActionParameters = new ReadOnlyDictionary<string, object>(actionParameters);
            var performingActionArgs = new PerformingActionEventArgs(interactionCapability, this,
                immutableActionParameters);
            _InteractionCache.InteractionsManager.OnPerformingAction(performingActionArgs);
            // Cancel is read only after every handler has run, so any handler can veto the action;
            // the cancellation is noted in the trace together with the action and interaction id.
            if (performingActionArgs.Cancel)
            {
                TraceTopics.Interactions.note("action canceled action:{} intc:{}", interactionCapability, _InteractionCache.InteractionId);
                return null;
            }

            // The header is written in this order: a false flag, the interaction's wire id, then
            // the action as an internal capability value.
            var request = _InteractionCache.InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ExecuteAction);
            // The public flag is converted to the server's bit; for example,
            // InteractionCapabilities.Hold becomes InternalInteractionCapabilities.Hold.
            var internalCapability = ToInternalInteractionCapability(interactionCapability);
            request.Payload.Writer.Write(false)
                .Write(_InteractionCache.InteractionId.WireId)
                .Write(internalCapability);
            return request;
        }

        /// <summary>
        /// Raises PerformedAction once the server has accepted the action, with a new read-only
        /// dictionary over the same parameters that PerformingAction saw.
        /// </summary>
        private void FinishActionMessage(InteractionCapabilities interactionCapability, IDictionary<string, object> actionParameters)
        {
            var immutableActionParameters = new ReadOnlyDictionary<string, object>(actionParameters);
            var performedActionArgs = new PerformedActionEventArgs(interactionCapability, this, immutableActionParameters);
            _InteractionCache.InteractionsManager.OnPerformedAction(performedActionArgs);
        }

        /// <summary>
        /// Builds a GetInteractionAttributes request for one key; wrapping it in a one-element
        /// array gives the same layout as the collection overload: wire id, then the key list.
        /// </summary>
        private Message CreateQueryMessage(AttributeKey attributeKey)
        {
            Message request = _InteractionCache.InteractionsManager.Session.CreateMessage(InteractionsMethod.GetInteractionAttributes);
            request.Payload.Writer.Write(_InteractionCache.InteractionId.WireId);
            AttributeKey.WriteKeys(request.Payload.Writer, new AttributeKey[] {attributeKey});
            return request;
        }

        /// <summary>
        /// Builds a GetInteractionAttributes request for several keys, with the interaction's wire
        /// id first and then the key list written by AttributeKey.WriteKeys.
        /// </summary>
        private Message CreateQueryMessage(ICollection<AttributeKey> attributeKeys)
        {
            Message request = _InteractionCache.InteractionsManager.Session.CreateMessage(InteractionsMethod.GetInteractionAttributes);
            request.Payload.Writer.Write(_InteractionCache.InteractionId.WireId);
            AttributeKey.WriteKeys(request.Payload.Writer, attributeKeys);
            return request;
        }

        /// <summary>
        /// Wraps the single key and value in a dictionary so that one layout writer serves both
        /// overloads.
        /// </summary>
        private Message CreateApplyMessage(AttributeKey attributeKey, string attributeValue,
            InternalAppendMode appendMode, string delimiter)
        {
            var attributes = new Dictionary<AttributeKey, string>();
            // With a single entry the message count is always 1.
            attributes[attributeKey] = attributeValue;
            return CreateApplyMessage(attributes, appendMode, delimiter);
        }

        /// <summary>
        /// Builds a SetInteractionAttributes request; every entry uses the same append mode and
        /// delimiter.
        /// </summary>
        private Message CreateApplyMessage(IDictionary<AttributeKey, string> attributes,
            InternalAppendMode appendMode, string delimiter)
        {
            var request = _InteractionCache.InteractionsManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_SetInteractionAttributes);
            // Layout: wire id, entry count, then for each entry its key, its value, the append
            // mode as an int and, only in AddWithDelimiter mode, the delimiter.
            var writer = request.Payload.Writer
                .Write(_InteractionCache.InteractionId.WireId)
                .Write(attributes.Count);

            // The count written above comes from attributes.Count, so the loop must write exactly
            // that many entries; an empty dictionary gives a count of 0 and no entries.
            foreach (var kvp in attributes)
            {
                AttributeKey.WriteKey(writer, kvp.Key);
                writer.Write(kvp.Value).Write((int)appendMode);
                // The delimiter is written only in AddWithDelimiter mode. Writing it in other modes would
                // shift every following field the server reads.
                if (InternalAppendMode.AddWithDelimiter == appendMode)
                {
                    writer.Write(delimiter);
                }
            }
            return request;
        }

        /// <summary>
        /// Parses the response to a single-key query; the error block is read first and, if
        /// present, thrown, before any attribute is parsed.
        /// </summary>
        private static string ReadAttribute(CultureInfo cultureInfo, Message response)
        {
            StreamErrorInformation.ReadAndThrowIfError(cultureInfo, response.Payload.Reader);
            AttributeKey[] keys;
            string[] values;
            AttributeKey.ReadAttributes(response.Payload.Reader, out keys, out values);

            // Exactly one key and one value are accepted; a response with zero or with two entries
            // throws a localized IceLibException.
            if (1 != keys.Length || 1 != values.Length)
            {
                throw new IceLibException(Localization.LoadString(cultureInfo, "UNEXPECTED_ATTRIBUTES_ERROR"));
            }
            return values[0];
        }

        /// <summary>
        /// Parses the response to a multi-key query into a key-to-value dictionary once the error
        /// block has been checked.
        /// </summary>
        private static IDictionary<AttributeKey, string> ReadAttributes(CultureInfo cultureInfo, Message response)
        {
            StreamErrorInformation.ReadAndThrowIfError(cultureInfo, response.Payload.Reader);
            return AttributeKey.ReadAttributes(response.Payload.Reader);
        }
        #endregion

        #region ToXxx internal methods

        /// <summary>
        /// Builds the public capability flags by testing each internal bit in turn and setting the
        /// matching public flag; internal bits with no public counterpart are dropped.
        /// </summary>
        internal static InteractionCapabilities ToInteractionCapability(long internalCapabilities, SessionFeatureVersionSettings featureVersionSettings)
        {
            var caps = InteractionCapabilities.None;
            // True when the server supports version 1 of the TransferToVoicemail feature; it
            // decides where TransferToVoicemail comes from. For example, a server without that
            // feature version that sends Messaging gives Messaging | TransferToVoicemail, while a
            // server with it that sends Messaging but no TransferToVoicemail bit gives Messaging
            // alone.
            var disableTransferVM = featureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.TransferToVoicemail, 1);
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Consult) > 0)
                caps |= InteractionCapabilities.Consult;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Disconnect) > 0)
                caps |= InteractionCapabilities.Disconnect;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Hold) > 0)
                caps |= InteractionCapabilities.Hold;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Listen) > 0)
                caps |= InteractionCapabilities.Listen;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Messaging) > 0)
            {
                caps |= InteractionCapabilities.Messaging;
                //TransferVM doesn't exist on old servers, therefore we want to set TransferToVoicemail if its 
                // not part of the feature set
                if (!disableTransferVM)
                    caps |= InteractionCapabilities.TransferToVoicemail;
            }
            //if we have TransferVM add it
            if (disableTransferVM)
            {
                // On servers with the feature version, TransferToVoicemail is set only by its own
                // internal bit.
                if ((internalCapabilities & (long)InternalInteractionCapabilities.TransferToVoicemail) > 0)
                {
                    caps |= InteractionCapabilities.TransferToVoicemail;
                }
            }
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Mute) > 0)
                caps |= InteractionCapabilities.Mute;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Park) > 0)
                caps |= InteractionCapabilities.Park;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Pause) > 0)
                caps |= InteractionCapabilities.Pause;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Pickup) > 0)
                caps |= InteractionCapabilities.Pickup;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Private) > 0)
                caps |= InteractionCapabilities.Private;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Record) > 0)
                caps |= InteractionCapabilities.Record;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.RequestHelp) > 0)
                caps |= InteractionCapabilities.RequestHelp;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Transfer) > 0)
                caps |= InteractionCapabilities.Transfer;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Join) > 0)
                caps |= InteractionCapabilities.Join;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.ObjectWindow) > 0)
                caps |= InteractionCapabilities.ObjectWindow;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.Conference) > 0)
                caps |= InteractionCapabilities.Conference;
            // Coach's constant needs unchecked here because its value overflows the target type,
            // and constant conversions are checked at compile time.
            if ((internalCapabilities & unchecked((long)InternalInteractionCapabilities.Coach)) > 0)
                caps |= InteractionCapabilities.Coach;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.SecureRecordingPause) > 0)
                caps |= InteractionCapabilities.SecureRecordingPause;
            if ((internalCapabilities & (long)InternalInteractionCapabilities.SecureInput) > 0)
                caps |= InteractionCapabilities.SecureInput;
            // The internal RecordingSnippets bit maps to the public RecordingSnip flag.
            if ((internalCapabilities & (long)InternalInteractionCapabilities.RecordingSnippets) > 0)
                caps |= InteractionCapabilities.RecordingSnip;
            return caps;
        }

        /// <summary>
        /// Reverses the mapping, turning public flags into the int bit set the server expects;
        /// CreateActionMessage passes a single action, but combined flags map bit by bit as well.
        /// </summary>
        internal static int ToInternalInteractionCapability(InteractionCapabilities interactionCapabilities)
        {
            var caps = 0;
            if ((interactionCapabilities & InteractionCapabilities.Consult) > 0)
                caps |= (int)InternalInteractionCapabilities.Consult;
            if ((interactionCapabilities & InteractionCapabilities.Disconnect) > 0)
                caps |= (int)InternalInteractionCapabilities.Disconnect;
            if ((interactionCapabilities & InteractionCapabilities.Hold) > 0)
                caps |= (int)InternalInteractionCapabilities.Hold;
            if ((interactionCapabilities & InteractionCapabilities.Listen) > 0)
                caps |= (int)InternalInteractionCapabilities.Listen;
            if ((interactionCapabilities & InteractionCapabilities.Messaging) > 0)
                caps |= (int)InternalInteractionCapabilities.Messaging;
            if ((interactionCapabilities & InteractionCapabilities.Mute) > 0)
                caps |= (int)InternalInteractionCapabilities.Mute;
            if ((interactionCapabilities & InteractionCapabilities.Park) > 0)
                caps |= (int)InternalInteractionCapabilities.Park;
            if ((interactionCapabilities & InteractionCapabilities.Pause) > 0)
                caps |= (int)InternalInteractionCapabilities.Pause;
            if ((interactionCapabilities & InteractionCapabilities.Pickup) > 0)
                caps |= (int)InternalInteractionCapabilities.Pickup;
            if ((interactionCapabilities & InteractionCapabilities.Private) > 0)
                caps |= (int)InternalInteractionCapabilities.Private;
            if ((interactionCapabilities & InteractionCapabilities.Record) > 0)
                caps |= (int)InternalInteractionCapabilities.Record;
            if ((interactionCapabilities & InteractionCapabilities.RequestHelp) > 0)
                caps |= (int)InternalInteractionCapabilities.RequestHelp;
            if ((interactionCapabilities & InteractionCapabilities.Transfer) > 0)
                caps |= (int)InternalInteractionCapabilities.Transfer;
            if ((interactionCapabilities & InteractionCapabilities.Join) > 0)
                caps |= (int)InternalInteractionCapabilities.Join;
            if ((interactionCapabilities & InteractionCapabilities.ObjectWindow) > 0)
                caps |= (int)InternalInteractionCapabilities.ObjectWindow;
            if ((interactionCapabilities & InteractionCapabilities.Conference) > 0)
                caps |= (int)InternalInteractionCapabilities.Conference;
            if ((interactionCapabilities & InteractionCapabilities.Coach) > 0)
                caps |= unchecked((int)InternalInteractionCapabilities.Coach);
            // Bit 0x20000 of the public value is copied to the same bit of the result directly,
            // without a named flag on either side.
            if (((int)interactionCapabilities & 0x20000) > 0)
                caps |= 0x20000;
            if ((interactionCapabilities & InteractionCapabilities.SecureRecordingPause) > 0)
                caps |= (int)InternalInteractionCapabilities.SecureRecordingPause;
            if ((interactionCapabilities & InteractionCapabilities.SecureInput) > 0)
                caps |= (int)InternalInteractionCapabilities.SecureInput;
            if ((interactionCapabilities & InteractionCapabilities.RecordingSnip) > 0)
                caps |= (int)InternalInteractionCapabilities.RecordingSnippets;
            // TransferToVoicemail is always sent as its own internal bit, whatever the server's
            // feature version; only the inbound mapping depends on that version.
            if ((interactionCapabilities & InteractionCapabilities.TransferToVoicemail) > 0)
                caps |= (int)InternalInteractionCapabilities.TransferToVoicemail;

            return caps;
        }

        /// <summary>
        /// Passes the station flag to the interaction cache and returns the cache's answer
        /// unchanged.
        /// </summary>
        internal bool UpdateEffectiveCapabilities(bool hasEffectiveStation)
        {
            return _InteractionCache.UpdateEffectiveCapabilities(hasEffectiveStation);
        }

        /// <summary>
        /// Both settings ask for an event; on adds MAKECHANGE and off adds UNDOCHANGE, so the
        /// result differs only in which of those two bits is set.
        /// </summary>
        private static uint ToInternalToggleParams(bool on)
        {
            return on
                ? (uint)(InternalInteractionFlags.SENDEVENT | InternalInteractionFlags.MAKECHANGE)
                : (uint)(InternalInteractionFlags.SENDEVENT | InternalInteractionFlags.UNDOCHANGE);
        }

        /// <summary>
        /// Strings are compared with ==, so matching is ordinal and case-sensitive; the coach and
        /// monitor values are checked first, a null or empty string then gives None without a
        /// warning, and any other value gives None with a warning.
        /// </summary>
        private static InteractionMonitorType ToInteractionMonitorType(string internalMonitorType)
        {
            if (internalMonitorType == InteractionAttributeValue.MonitorTypeCoach)
                return InteractionMonitorType.Coach;
            if (internalMonitorType == InteractionAttributeValue.MonitorTypeMonitor)
                return InteractionMonitorType.Monitor;
            if (String.IsNullOrEmpty(internalMonitorType))
                return InteractionMonitorType.None;
            TraceTopics.Interactions.warning("Unknown internal enum value for interaction monitor type '{}'", internalMonitorType);
            return InteractionMonitorType.None;
        }

        /// <summary>
        /// Case-sensitive lookup of the server's state string; a null, empty or unknown string
        /// gives InteractionState.None with a trace warning instead of an exception.
        /// </summary>
        private static InteractionState ToInteractionState(string internalInteractionState)
        {
            if (internalInteractionState == InteractionAttributeValue.StateAlerting)
                return InteractionState.Alerting;
            if (internalInteractionState == InteractionAttributeValue.StateConnected)
                return InteractionState.Connected;
            if (internalInteractionState == InteractionAttributeValue.StateHeld)
                return InteractionState.Held;
            if (internalInteractionState == InteractionAttributeValue.StateMessaging)
                return InteractionState.Messaging;
            if (internalInteractionState == InteractionAttributeValue.StateOffering)
                return InteractionState.Offering;
            if (internalInteractionState == InteractionAttributeValue.StateParked)
                return InteractionState.Parked;
            if (internalInteractionState == InteractionAttributeValue.StateProceeding)
                return InteractionState.Proceeding;
            if (internalInteractionState == InteractionAttributeValue.StateSystem)
                return InteractionState.System;
            if (internalInteractionState == InteractionAttributeValue.StateInternalDisconnect)
                return InteractionState.InternalDisconnect;
            if (internalInteractionState == InteractionAttributeValue.StateExternalDisconnect)
                return InteractionState.ExternalDisconnect;
            if (internalInteractionState == InteractionAttributeValue.StateSuspended)
                return InteractionState.Suspended;

            TraceTopics.Interactions.warning("Unknown internal enum value interaction state '{}'", internalInteractionState);
            return InteractionState.None;
        }

        /// <summary>
        /// Maps the server's type string to InteractionType by exact match; an unknown string,
        /// including null, gives InteractionType.None and a warning.
        /// </summary>
        internal static InteractionType ToInteractionType(string interactionTypeString)
        {
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeCall)
                return InteractionType.Call;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeCallback)
                return InteractionType.Callback;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeChat)
                return InteractionType.Chat;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeEmail)
                return InteractionType.Email;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeGeneric)
                return InteractionType.Generic;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeMonitor)
                return InteractionType.Monitor;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeRecorder)
                return InteractionType.Recorder;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeWorkItem)
                return InteractionType.WorkItem;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeSocialConversation)
                return InteractionType.SocialConversation;
            if (interactionTypeString == InteractionAttributeValue.InteractionTypeSocialDirectMessage)
                return InteractionType.SocialDirectMessage;

            TraceTopics.Interactions.warning("Unknown internal enum value for interaction type '{}'", interactionTypeString);
            return InteractionType.None;
        }

        /// <summary>
        /// Unlike the other converters, an unmatched value falls back to
        /// InteractionCallPartyType.Unknown rather than a None value.
        /// </summary>
        private static InteractionCallPartyType ToInteractionCallPartyType(string internalCallPartyType)
        {
            if (internalCallPartyType == InteractionAttributeValue.CallPartyTypeInternal)
                return InteractionCallPartyType.Internal;
            if (internalCallPartyType == InteractionAttributeValue.CallPartyTypeExternal)
                return InteractionCallPartyType.External;
            if (internalCallPartyType == InteractionAttributeValue.CallPartyTypeSystem)
                return InteractionCallPartyType.System;

            TraceTopics.Interactions.warning("Unknown internal enum value call party type '{}'", internalCallPartyType);
            return InteractionCallPartyType.Unknown;
        }

        /// <summary>
        /// Inverse of ToInteractionType for the ten named types; None or any other value gives
        /// String.Empty and a warning.
        /// </summary>
        internal static string ToInternalInteractionType(InteractionType interactionType)
        {
            if (interactionType == InteractionType.Call)
                return InteractionAttributeValue.InteractionTypeCall;
            if (interactionType == InteractionType.Callback)
                return InteractionAttributeValue.InteractionTypeCallback;
            if (interactionType == InteractionType.Chat)
                return InteractionAttributeValue.InteractionTypeChat;
            if (interactionType == InteractionType.Email)
                return InteractionAttributeValue.InteractionTypeEmail;
            if (interactionType == InteractionType.Generic)
                return InteractionAttributeValue.InteractionTypeGeneric;
            if (interactionType == InteractionType.Monitor)
                return InteractionAttributeValue.InteractionTypeMonitor;
            if (interactionType == InteractionType.Recorder)
                return InteractionAttributeValue.InteractionTypeRecorder;
            if (interactionType == InteractionType.WorkItem)
                return InteractionAttributeValue.InteractionTypeWorkItem;
            if (interactionType == InteractionType.SocialConversation)
                return InteractionAttributeValue.InteractionTypeSocialConversation;
            if (interactionType == InteractionType.SocialDirectMessage)
                return InteractionAttributeValue.InteractionTypeSocialDirectMessage;
            TraceTopics.Interactions.warning("Unknown internal enum value for interaction type '{}'", interactionType);
            return String.Empty;
        }

        /// <summary>
        /// Maps the server's numeric security level; for example, 80 gives Trusted, while an
        /// unlisted value such as 50 gives None with a warning.
        /// </summary>
        internal static InteractionSecurityLevel ToInteractionSecurityLevel(int interactionSecurityLevel)
        {
            switch (interactionSecurityLevel)
            {
                case 0: // PELMEDEX.IceLib.Connection.InternalSecurityLevels.INTRN_SEC_LEVEL_NONE
                    return InteractionSecurityLevel.None;
                case 80: // PELMEDEX.IceLib.Connection.InternalSecurityLevels.INTRN_SEC_LEVEL_TRUSTED
                    return InteractionSecurityLevel.Trusted;
                case 100: // PELMEDEX.IceLib.Connection.InternalSecurityLevels.INTRN_SEC_LEVEL_ENCRYPTED
                    return InteractionSecurityLevel.Encrypted;
                default:
                    TraceTopics.Interactions.warning("Unknown internal enum value for interaction security level '{}'", interactionSecurityLevel);
                    return InteractionSecurityLevel.None;
            }
        }
        #endregion

        /// <summary>
        /// Throws ArgumentException, naming parameterName and carrying a localized message, unless
        /// the target is a station, user, workgroup or orbit queue.
        /// </summary>
        private void ThrowIfInvalidQueueForTransfer(QueueId target, string parameterName)
        {
            // CTI requires user, workgroup, station or orbit queue types
            if (QueueType.Station != target.QueueType &&
                 QueueType.User != target.QueueType &&
                 QueueType.Workgroup != target.QueueType &&
                 QueueType.Orbit != target.QueueType)
            {
                throw new ArgumentException(Localization.LoadString(_InteractionCache.InteractionsManager.Session, "INVALID_QUEUE_TYPE"), parameterName);
            }
        }

        /// <summary>
        /// Returns the consult transfer speakers from the specified string.
        /// </summary>
        /// <param name="speakTo">The string to parse.</param>
        /// <returns>The consult speakers.</returns>
        /// <remarks>
        /// The speakTo parameter is a string that can include any of the following sub-strings
        /// to indicate which participants will speak: "caller", "consult", "agent", and "none".
        /// These sub-strings can be separated with commas or pipes.
        /// - none: No participant will speak; only recognized when it is the whole string.
        /// - caller: The caller will speak.
        /// - consult: The consult party will speak.
        /// - agent: The agent will speak; the agent is always included unless the string is empty or "none".
        /// Note: The parameter value is case insensitive. An empty string is treated as "none".
        /// </remarks>
        internal static ConsultTransferParticipants ParseConsultTransferSpeakers(string speakTo)
        {
            // Null, empty or a whole string equal to the none value, compared case-insensitively
            // with the invariant culture, gives None.
            if (String.IsNullOrEmpty(speakTo) || 
                 String.Compare(speakTo, _ConsultTransferSpeakerNone, true, CultureInfo.InvariantCulture) == 0)
            {
                return ConsultTransferParticipants.None;
            }

            // Agent is set before parsing, so any other string includes Agent even if it names no
            // known role; for example, "xyz" gives Agent alone.
            var retValue = ConsultTransferParticipants.Agent;
            // Splits on both '|' and ',' and drops empty pieces, so "caller,,|consult" gives Agent
            // | Caller | Consult; pieces are not trimmed, so " caller" with a leading space does
            // not match.
            var roles = speakTo.Split(new [] {'|', ','}, StringSplitOptions.RemoveEmptyEntries);
            // Each token is compared case-insensitively; tokens that match neither the consult nor
            // the caller value, including an embedded none or agent, add nothing, so "none,caller"
            // gives Agent | Caller.
            foreach (string role in roles)
            {
                if (String.Compare(role, _ConsultTransferSpeakerConsult, true, CultureInfo.InvariantCulture) == 0)
                {
                    retValue |= ConsultTransferParticipants.Consult;
                }
                if (String.Compare(role, _ConsultTransferSpeakerCaller, true, CultureInfo.InvariantCulture) == 0)
                {
                    retValue |= ConsultTransferParticipants.Caller;
                }
            }
            return retValue;
        }

        #region Notify raising
        /// <summary>
        /// Each On* method below raises one event through EventHelper, with this interaction as
        /// sender and the instance id for tracing.
        /// </summary>
        internal void OnAttributesChanged(AttributesEventArgs e)
        {
            EventHelper.SafeRaise(_AttributesChanged, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnDeallocated(EventArgs e)
        {
            EventHelper.SafeRaise(_Deallocated, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnLostRights(EventArgs e)
        {
            EventHelper.SafeRaise(_LostRights, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnMorphed(InteractionEventArgs e)
        {
            EventHelper.SafeRaise(_Morphed, this, e, TraceTopics.Interactions, _InstanceId);
        }

        internal void OnRecordingSnippetCreated(RecordingSnippetCreatedEventArgs e)
        {
            EventHelper.SafeRaise(_RecordingSnippetCreated, this, e, TraceTopics.Interactions, _InstanceId);
        }
        #endregion

        #region AsyncInteractionState
        internal partial class AsyncInteractionState : AsyncTaskState
        {

            /// <summary>
            /// Each constructor sets at most one of these callbacks, and the completed step for an
            /// operation reads the callback that matches its result type.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            public readonly EventHandler<GetAttributeCompletedEventArgs<string>> _GetStringAttributeCompletedCallback;
            public readonly EventHandler<GetAttributeCompletedEventArgs<DateTime>> _GetDateTimeAttributeCompletedCallback;
            public readonly EventHandler<GetAttributeCompletedEventArgs<Boolean>> _GetBooleanAttributeCompletedCallback;
            public readonly EventHandler<GetAttributeCompletedEventArgs<Int32>> _GetIntegerAttributeCompletedCallback;
            public readonly EventHandler<GetStringAttributesCompletedEventArgs> _GetStringAttributesCompletedCallback;
            public readonly EventHandler<InitiateSecureInputCompletedEventArgs> _InitiateSecureInputCompletedCallback;

            /// <summary>
            /// Readonly inputs, fixed when the state is created and read by the perform step;
            /// fields a constructor does not set keep their default values.
            /// </summary>
            public readonly IDictionary<string, string> _StringDictionary;
            public readonly string[] _StringsValue;
            public readonly string[] _StringsValue2;
            public readonly string _StringValue;
            public readonly string _StringValue2;
            public readonly string _StringValue3;
            public readonly DateTime _DateTimeValue;
            public readonly InteractionId _InteractionIdValue;
            public readonly bool _BooleanValue;
            public readonly bool _BooleanValue2;
            public readonly SecureInputParameters _InitiateSecureInputParameters;
            public readonly SecureRecordingPauseParameters _SecureRecordingPauseParameters;

            /// <summary>
            /// Result slots are left writable so that a perform step can fill them after
            /// construction and the completed step can pass them to the callback.
            /// </summary>
            public string _StringReturn;
            public IDictionary<string, string> _StringDictionaryReturn;
            public DateTime _DateTimeReturn;
            public bool _BooleanReturn;
            public int _IntegerReturn;
            public string _InitiateSecureInputReturn;

            /// <summary>
            /// State for operations that take a string dictionary and report through a plain
            /// AsyncCompletedEventHandler.
            /// </summary>
            public AsyncInteractionState(IDictionary<string, string> dictionary,
                long taskId, AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                _StringDictionary = dictionary;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// State for operations that need only a task id, a completion callback and user state.
            /// </summary>
            public AsyncInteractionState(
                long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// State for operations that take one string and report through a plain
            /// AsyncCompletedEventHandler.
            /// </summary>
            public AsyncInteractionState(string stringValue,
                long taskId, AsyncCompletedEventHandler completedCallback,
                object userState)
                : base(taskId, userState)
            {
                _StringValue = stringValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// State for a single-string request whose result goes to a typed string-attribute
            /// callback rather than the plain completion callback.
            /// </summary>
            public AsyncInteractionState(string stringValue,
                 long taskId, EventHandler<GetAttributeCompletedEventArgs<string>> completedCallback,
                 object userState)
                 : base(taskId, userState)
            {
                _StringValue = stringValue;
                _GetStringAttributeCompletedCallback = completedCallback;
            }
        }
        #endregion
    }
}
