/*
 * Handles wrap-up code assignment and outbound call placement for the interactions manager, along
 * with the enum conversions these requests need. A wrap-up assignment is sent as a
 * SetWrapupCodeRequest in one of two ways: directly on the caller's thread, or through the async
 * task tracker. The tracker is given a work step and a completion step, and the completion step
 * raises the caller's callback. A call is placed by writing a binary request (target, attributes
 * and mode fields) into a session message, then reading the error, interaction id and optional
 * failure details from the reply. On error it throws; otherwise it raises CallMade and returns the
 * shared Interaction. The static helpers translate between public enums and the integers or
 * internal enums used on the wire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using Topics = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Contains all methods and properties for viewing and managing <see cref="Interaction"/>s. Allows subscribing to, and obtaining reference to, <see cref="Interaction"/>s.
    /// </summary>
    /// <remarks>This class is a wrapper of all the messages sent and received from the Interaction Center and provides the capability to control the <see cref="Interaction"/>s.</remarks>
    public partial class InteractionsManager
    {
        /// <summary>
        /// Add a wrap up assignment.  Assignments are sent to the server synchronously.
        /// </summary>
        /// <param name="assignment">The assignment to add.</param>
        /// <include file='Examples.xml' path='IceLibDocs/TraceContext/clientmethod[@name="None"]'/>
        public void AddWrapUpAssignment(WrapUpAssignment assignment)
        {
            // The session-id and topic scopes wrap the whole method, so both the status line and
            // any traced exception are tagged with the session.
            using (TraceContext.SessionIdFromSession(Session))
            using (Topics.Interactions.scope())
            {
                try
                {
                    // The null check sits inside the try, so an ArgumentNullException is traced by
                    // the catch before it propagates.
                    Guard.ArgumentNotNull(assignment, "assignment");

                    // The interaction-id scope is opened from the target interaction's wire id. It
                    // covers both the status trace and the server send, so their trace entries
                    // carry that id.
                    using (TraceContext.InteractionId.create(assignment.InteractionId.WireId))
                    {
                        Topics.Interactions.status("Invoked. sourceId={}, targetId={}, segmentId={}, wrapUpCodeId={}, timeStamp={}",
                            assignment.SourceInteractionId, assignment.InteractionId, assignment.SegmentId,
                            assignment.WrapUpCode, assignment.Timestamp);
                        // This blocks until SendMessage returns the SetWrapupCodeResponse. Any
                        // failure surfaces here and is traced and rethrown by the catch below.
                        AddWrapUpAssignmentImpl(assignment);
                    }
                }
                catch (Exception ex)
                {
                    Topics.Interactions.exception(ex);
                    // A bare throw rethrows the original exception with its stack intact, after it
                    // has been traced once.
                    throw;
                }
            }
        }

        /// <summary>
        /// Add a wrap up assignment.  Assignments are sent to the server asynchronously.
        /// </summary>
        /// <param name="assignment">The assignment to add.</param>
        /// <param name="completedCallback">The event to execute when the request is complete.</param>
        /// <param name="userState">The user state.</param>
        /// <include file='Examples.xml' path='IceLibDocs/TraceContext/clientmethod[@name="None"]'/>
        public void AddWrapUpAssignmentAsync(WrapUpAssignment assignment, EventHandler completedCallback, Object userState)
        {
            // The task id is created before any trace scope so it can be attached to the trace
            // context and stored in the state. This lets the work and completion steps trace under
            // the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            AsyncInteractionsManagerState asyncState;

            using (TraceContext.SessionIdFromSession(Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (Topics.Interactions.scope())
            {
                try
                {
                    // Validation runs on the caller's thread. A null assignment throws here and no
                    // task is handed to the tracker.
                    Guard.ArgumentNotNull(assignment, "assignment");

                    using (TraceContext.InteractionId.create(assignment.InteractionId.WireId))
                    {
                        Topics.Interactions.status("Invoked. sourceId={}, targetId={}, segmentId={}, wrapUpCodeId={}, timeStamp={}",
                            assignment.SourceInteractionId, assignment.InteractionId, assignment.SegmentId,
                            assignment.WrapUpCode, assignment.Timestamp);
                        // Create the state
                        asyncState = new AsyncInteractionsManagerState(assignment, taskId, completedCallback, userState);
                        // The tracker receives the state plus two delegates: the work step and the
                        // completion step. Both methods read the task id, assignment, callback and
                        // user state back from this same state object.
                        _AsyncTaskTracker.PerformTask(asyncState,
                            AddWrapUpAssignmentPerformTask, AddWrapUpAssignmentAsyncCompleted);
                    }
                }
                catch (Exception ex)
                {
                    Topics.Interactions.exception(ex);
                    throw;
                }
            }
        }
        
        /// <summary>
        /// This is the body shared by the synchronous and async paths. The request carries the
        /// source interaction's wire id, the target interaction's wire id, the segment id, and the
        /// assignment rendered through its ICompoundAttributeValue implementation as a single
        /// attribute value.
        /// </summary>
        private void AddWrapUpAssignmentImpl(WrapUpAssignment assignment)
        {
            // Stamps the assignment with the session's user id before formatting. Any User value
            // the caller set is overwritten, and the change stays on the caller's object.
            assignment.User = Session.UserId;
            Session.SendMessage<SetWrapupCodeRequest, SetWrapupCodeResponse>(
                new SetWrapupCodeRequest
                {
                    InteractionId = assignment.SourceInteractionId.WireId,
                    InteractionIdToSetWrapup = assignment.InteractionId.WireId,
                    WrapupSegmentId = assignment.SegmentId,
                    WrapupAttributeValue = ((ICompoundAttributeValue)assignment).FormatAsAttributeValue()
                });
        }

        /// <summary>
        /// This is the work step for the async path. It re-creates the session and task-id trace
        /// contexts from the state, so its entries match the call that queued it.
        /// </summary>
        private void AddWrapUpAssignmentPerformTask(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (Topics.Interactions.scope())
            {
                Topics.Interactions.status("Invoked.");
                try
                {
                    // The assignment comes from the state built in AddWrapUpAssignmentAsync; it
                    // was already null-checked there.
                    AddWrapUpAssignmentImpl(asyncState._WrapUpAssignment);
                }
                catch (Exception ex)
                {
                    Topics.Interactions.exception(ex);
                    // The exception is rethrown after tracing, so it reaches the task tracker
                    // rather than being swallowed here.
                    throw;
                }
            }
        }

        /// <summary>
        /// This is the completion step for the async path. It packages the state's Exception,
        /// Cancelled flag and UserState into a standard AsyncCompletedEventArgs for the caller.
        /// </summary>
        private void AddWrapUpAssignmentAsyncCompleted(AsyncInteractionsManagerState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                var workgroupQueueAttributesCompletedEventArgs = new AsyncCompletedEventArgs(asyncState.Exception,
                                                                                             asyncState.Cancelled,
                                                                                             asyncState.UserState);

                // The callback is raised through SafeRaise with the Interactions topic, using this
                // manager as the sender.
                asyncState._WrapUpCompletedCallback.SafeRaise(this, workgroupQueueAttributesCompletedEventArgs,
                                                              Topics.Interactions);
            }
        }

        /// <summary>
        /// Returns a new array of the distinct names, keeping the order of each name's first
        /// occurrence. For example, ["a","b","a","c"] becomes ["a","b","c"]. A null or empty input
        /// gives an empty array, never null. Comparison uses the list's default string equality, so
        /// "A" and "a" both stay. A null entry is kept once.
        /// </summary>
        internal static string[] EnsureUnique(string[] attributeNames)
        {
            List<string> uniqueNames = new List<string>();
            if (attributeNames != null)
            {
                if (attributeNames.Length > 0)
                {
                    foreach (string attribute in attributeNames)
                    {
                        // List.Contains is a linear scan, so this loop costs quadratic time in the
                        // number of names.
                        if (!uniqueNames.Contains(attribute))
                        {
                            uniqueNames.Add(attribute);
                        }
                    }
                }
            }
            return uniqueNames.ToArray();
        }

        /// <summary>
        /// Converts the public InteractionState to the integer code written to the wire. The cases
        /// run from Alerting as 1 to Proceeding as 11; for example, Parked gives 4 and Offering
        /// gives 10.
        /// </summary>
        private static int ToInternalInteractionState(InteractionState state)
        {
            switch (state)
            {
                case InteractionState.Alerting:
                    return 1;
                case InteractionState.Connected:
                    return 2;
                case InteractionState.Held:
                    return 3;
                case InteractionState.Parked:
                    return 4;
                case InteractionState.InternalDisconnect:
                    return 5;
                case InteractionState.ExternalDisconnect:
                    return 6;
                case InteractionState.Messaging:
                    return 7;
                case InteractionState.Suspended:
                    return 8;
                case InteractionState.System:
                    return 9;
                case InteractionState.Offering:
                    return 10;
                case InteractionState.Proceeding:
                    return 11;
                default:
                    // Any value outside the listed cases is traced as a warning and sent as 2, the
                    // same code Connected produces.
                    Topics.Interactions.warning("Unknown enum value, defaulted to InteractionStateConnected");
                    return 2;
            }
        }

        /// <summary>
        /// Converts InteractionDirection to its wire integer: Incoming gives 1 and Outgoing gives
        /// 2.
        /// </summary>
        private static int ToInternalInteractionDirection(InteractionDirection direction)
        {
            switch (direction)
            {
                case InteractionDirection.Incoming:
                    return 1;
                case InteractionDirection.Outgoing:
                    return 2;
                default:
                    // Any other value is traced as a warning and returns 0, a value neither named
                    // case produces.
                    Topics.Interactions.warning("Unknown enum value, defaulted to Incoming.");
                    return 0;
            }
        }
        
        /// <summary>
        /// Converts the party type to its wire integer: Internal gives 1 and External gives 2. Any
        /// other partyType falls back on defaultValue. If defaultValue is Internal the result is 1;
        /// any other defaultValue, even an unrecognized one, gives 2.
        /// </summary>
        private static int ToInternalInteractionPartyType(InteractionPartyType partyType, InteractionPartyType defaultValue)
        {
            switch (partyType)
            {
                case InteractionPartyType.Internal:
                    return 1;
                case InteractionPartyType.External:
                    return 2;
                default:
                    if (defaultValue == InteractionPartyType.Internal)
                    {
                        return 1;
                    }
                    return 2;
            }
        }
        
        /// <summary>
        /// Only ACCEPTED and COMPLETED map to named states. Every other internal state, including
        /// any added later, comes back as AssistanceItemState.None.
        /// </summary>
        internal static AssistanceItemState ToAssistanceItemState(InternalAssistanceRequestState internalState)
        {
            AssistanceItemState state = AssistanceItemState.None;
            switch (internalState)
            {
                case InternalAssistanceRequestState.ACCEPTED:
                    state = AssistanceItemState.Accepted;
                    break;
                case InternalAssistanceRequestState.COMPLETED:
                    state = AssistanceItemState.Completed;
                    break;
                default:
                    break;
            }
            return state;
        }

        /// <summary>
        /// ACCEPTED, IGNORED and INITIATED map to their public counterparts. Every other status
        /// comes back as AssistanceParticipantAction.None.
        /// </summary>
        internal static AssistanceParticipantAction ToAssistanceParticipantAction(
            InternalAssistanceRequestParticipantStatus internalStatus)
        {
            AssistanceParticipantAction action = AssistanceParticipantAction.None;
            switch (internalStatus)
            {
                case InternalAssistanceRequestParticipantStatus.ACCEPTED:
                    action = AssistanceParticipantAction.Accepted;
                    break;
                case InternalAssistanceRequestParticipantStatus.IGNORED:
                    action = AssistanceParticipantAction.Ignored;
                    break;
                case InternalAssistanceRequestParticipantStatus.INITIATED:
                    action = AssistanceParticipantAction.Initiated;
                    break;
                default:
                    break;
            }
            return action;
        }
        
        private void OnCallMade(CallMadeEventArgs e)
        {
            // CallMade is raised through SafeRaiseCancel with this manager as sender and the
            // Interactions topic for tracing.
            CallMade.SafeRaiseCancel(this, e, Topics.Interactions);
        }

        internal void OnPerformingAction(PerformingActionEventArgs e)
        {
            // Passes the event's Action as the extra argument to SafeRaiseCancel alongside the
            // Interactions topic.
            PerformingAction.SafeRaiseCancel(this, e, Topics.Interactions, e.Action);
        }

        internal void OnPerformedAction(PerformedActionEventArgs e)
        {
            // Raised through SafeRaise, which also receives e.Action in addition to the sender and
            // topic.
            PerformedAction.SafeRaise(this, e, Topics.Interactions, e.Action);
        }

        /// <summary>
        /// Places a call through the callback-specific request. It is reached only from
        /// MakeCallInternal, when the callback id is nonzero and the server reports feature version
        /// 1 of the callback make-call feature. The request holds the callback wire id, the raw
        /// target, an attribute count and the key/value pairs. Unlike the plain path, it sends no
        /// workgroup, mode, analysis type, or target with byte order marks removed.
        /// </summary>
        private Interaction CallbackMakeCallInternal(CallInteractionParameters callParameters)
        {
            try
            {
                // CheckSession runs before any message is built, so no request is created on a
                // session that fails the check.
                _Session.CheckSession();

                PELMEDEX.ThinBridge.Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_CallbackMakeCall);
                request.Payload.Writer.Write(callParameters.CallbackInteractionId.WireId);
                request.Payload.Writer.Write(callParameters.Target);

                // Add the call parameters
                IDictionary<string, string> callAttributes = callParameters.GetAttributes();
                IDictionary<string, string> otherAttributes = callParameters.AdditionalAttributes;
                // One combined count is written ahead of the pairs, and the two loops below must
                // write exactly that many pairs. For example, 3 call attributes and 2 additional
                // attributes give a count of 5 followed by 5 key/value pairs. A key present in
                // both dictionaries is sent twice.
                request.Payload.Writer.Write(callAttributes.Count + otherAttributes.Count);
                foreach (KeyValuePair<string, string> pair in callAttributes)
                {
                    request.Payload.Writer.Write(pair.Key).Write(pair.Value);
                }

                foreach (KeyValuePair<string, string> pair in otherAttributes)
                {
                    request.Payload.Writer.Write(pair.Key).Write(pair.Value);
                }
                // The send is synchronous; the reply payload is read in the same order the server
                // wrote it.
                PELMEDEX.ThinBridge.Message response = _Session.SendMessage(request);

                // Check the error...
                int internalmakecallerror = 0;
                string internalmakecallerrorstring = string.Empty;
                // ReadLastError consumes the error code and error string from the start of the
                // reply. It must run before the optional fields below so the reader is positioned
                // past them.
                StreamErrorInformation.ReadLastError(response.Payload.Reader,
                    out internalmakecallerror, out internalmakecallerrorstring, false);

                UInt32 interactionId = 0;
                // The interaction id is optional. It is read only when bytes remain in the stream;
                // otherwise it stays 0.
                if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                {
                    interactionId = response.Payload.Reader.ReadUInt32();
                }

                IsdnCauseCode isdnCauseCode = IsdnCauseCode.None;
                MakeCallFailureCode makeCallFailureCode = MakeCallFailureCode.None;
                // The failure code and ISDN cause code travel as a pair after the id. They are
                // read only if the stream still has bytes, as an Int32 followed by a UInt32.
                if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                {
                    makeCallFailureCode = ToMakeCallFailureCode(response.Payload.Reader.ReadInt32());
                    isdnCauseCode = ToIsdnCauseCode(response.Payload.Reader.ReadUInt32());
                }

                // ThrowIfError gets the id and both failure details so a thrown error can carry
                // them. Only if nothing is thrown does the code go on to build the interaction.
                ThrowIfError(_Session.CultureInfo, internalmakecallerror, internalmakecallerrorstring, null, interactionId, isdnCauseCode, makeCallFailureCode);

                using (TraceContext.InteractionId.create(interactionId))
                {
                    Topics.Interactions.status("Invoked.");
                    // Set up attributes, raise MakeCall event.
                    Interaction interaction = GetOrCreateSharedInteraction(interactionId, InteractionType.Call);
                    CallMadeEventArgs eventArgs = new CallMadeEventArgs(interaction);
                    // CallMade is raised before the interaction is returned, so handlers see it
                    // before the caller does.
                    OnCallMade(eventArgs);
                    Topics.Interactions.status("Returning: {}", interaction.InteractionId);
                    return interaction;
                }
                
            }
            catch (Exception ex)
            {
                Topics.Interactions.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Entry point for placing a call. It traces the parameters through ToTraceValue with the
        /// sensitive-attribute context, then either delegates to the callback path or builds the
        /// plain make-call request.
        /// </summary>
        private Interaction MakeCallInternal(CallInteractionParameters callParameters)
        {
            using (Topics.Interactions.scope())
            {
                Topics.Interactions.status("Invoked. {}", callParameters != null ? callParameters.ToTraceValue(_SensitiveAttributeDataContext) : null);
                try
                {
                    _Session.CheckSession();

                    // Both conditions are required. A callback id of 0, or a server that lacks
                    // callback make-call version 1, falls through to the plain request, which
                    // still carries the callback id at its end.
                    if (callParameters.CallbackInteractionId.Id != 0 && _Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.CallbackMakeCallVersion, 1))
                    {
                        return CallbackMakeCallInternal(callParameters);
                    }

                    PELMEDEX.ThinBridge.Message request = _Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_MakeCall);
                    // Byte order marks are stripped from the target before it is written;
                    // OnBehalfOfWorkgroup follows directly after it.
                    request.Payload.Writer.Write(StringHelper.RemoveByteOrderMarks(callParameters.Target))
                        .Write(callParameters.OnBehalfOfWorkgroup);

                    // Add the call parameters
                    IDictionary<string, string> callAttributes = callParameters.GetAttributes();
                    IDictionary<string, string> otherAttributes = callParameters.AdditionalAttributes;
                    // As in the callback path, the combined count must equal the number of pairs
                    // written by the two loops that follow.
                    request.Payload.Writer.Write(callAttributes.Count + otherAttributes.Count);
                    foreach (KeyValuePair<string, string> pair in callAttributes)
                    {
                        request.Payload.Writer.Write(pair.Key).Write(pair.Value);
                    }

                    foreach (KeyValuePair<string, string> pair in otherAttributes)
                    {
                        request.Payload.Writer.Write(pair.Key).Write(pair.Value);
                    }

                    // Append the async connect param, if async is requested.
                    InternalMakeCallParams internalParams =
                        ToInternalMakeCallParams(callParameters.CallMadeStage);
                    // The field order after the attributes is fixed: call-made mode as UInt32,
                    // then call analysis type as Int32, then the callback wire id.
                    request.Payload.Writer.Write((UInt32) internalParams);

                    InternalCallAnalysisType internalCallAnalysisType =
                        ToInternalCallAnalysisType(callParameters.CallAnalysisType);
                    request.Payload.Writer.Write((Int32) internalCallAnalysisType);

                    // The callback id is sent even when it is 0 or when the server lacks the
                    // callback feature.
                    request.Payload.Writer.Write(callParameters.CallbackInteractionId.WireId);

                    PELMEDEX.ThinBridge.Message response = _Session.SendMessage(request);

                    // Check the error...
                    int internalMakeCallError = 0;
                    string internalMakeCallErrorString = string.Empty;
                    // The reply is parsed exactly as in CallbackMakeCallInternal: error first,
                    // then an optional id, then an optional pair of failure code and ISDN cause
                    // code.
                    StreamErrorInformation.ReadLastError(response.Payload.Reader,
                                                         out internalMakeCallError, out internalMakeCallErrorString,
                                                         false);

                    UInt32 interactionId = 0;
                    if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                    {
                        interactionId = response.Payload.Reader.ReadUInt32();
                    }

                    IsdnCauseCode isdnCauseCode = IsdnCauseCode.None;
                    MakeCallFailureCode makeCallFailureCode = MakeCallFailureCode.None;
                    if (response.Payload.Reader.BaseStream.Position != response.Payload.Reader.BaseStream.Length)
                    {
                        makeCallFailureCode = ToMakeCallFailureCode(response.Payload.Reader.ReadInt32());
                        isdnCauseCode = ToIsdnCauseCode(response.Payload.Reader.ReadUInt32());
                    }

                    // A nonzero error throws here together with the id and failure details.
                    // Otherwise the interaction is built and CallMade is raised below.
                    ThrowIfError(_Session.CultureInfo, internalMakeCallError, internalMakeCallErrorString, null,
                                 interactionId, isdnCauseCode, makeCallFailureCode);

                    using (TraceContext.InteractionId.create(interactionId))
                    {
                        Topics.Interactions.status("Invoked.");
                        // Set up attributes, raise MakeCall event.
                        Interaction interaction
                            = GetOrCreateSharedInteraction(interactionId, InteractionType.Call);
                        CallMadeEventArgs eventArgs
                            = new CallMadeEventArgs(interaction);
                        OnCallMade(eventArgs);
                        Topics.Interactions.status("Returning: {}", interaction.InteractionId);
                        return interaction;
                    }
                }
                catch (Exception ex)
                {
                    Topics.Interactions.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Converts the raw server number to IsdnCauseCode with Enum.ToObject. If that throws
        /// ArgumentException, the exception is traced only when note-level tracing is enabled, and
        /// None is returned.
        /// </summary>
        private static IsdnCauseCode ToIsdnCauseCode(UInt32 codeFromServer)
        {
            IsdnCauseCode code = IsdnCauseCode.None;
            try
            {
                code = (IsdnCauseCode) Enum.ToObject(typeof (IsdnCauseCode), codeFromServer);
            }
            catch (ArgumentException ex)
            {
                if (Topics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    Topics.Interactions.exception(ex,
                        "Got unknown ISDN cause code from server. Code: {}.  Using IsdnCauseCode.None.", codeFromServer);
                }
            }
            return code;
        }

        /// <summary>
        /// Maps each exact integer the server sends to a named MakeCallFailureCode; 0 maps to None.
        /// Since every case is a constant, the order of the cases has no effect, and supporting a
        /// new server value takes one more case.
        /// </summary>
        private static MakeCallFailureCode ToMakeCallFailureCode(Int32 codeFromServer)
        {
            MakeCallFailureCode code;
            switch (codeFromServer)
            {
                case 0:
                    code = MakeCallFailureCode.None;
                    break;
                case -2147467235:
                    code = MakeCallFailureCode.UnexpectedMessageFormat;
                    break;
                case -2147221503:
                    code = MakeCallFailureCode.Authentication;
                    break;
                case -2147221487:
                    code = MakeCallFailureCode.Cancelled;
                    break;
                case -2147221486:
                    code = MakeCallFailureCode.Timeout;
                    break;
                case -2147221485:
                    code = MakeCallFailureCode.InvalidVersion;
                    break;
                case -2147221484:
                    code = MakeCallFailureCode.InvalidApiVersion;
                    break;
                case -2147221483:
                    code = MakeCallFailureCode.NoneRunningAsync;
                    break;
                case -2147221482:
                    code = MakeCallFailureCode.CallDoesNotExist;
                    break;
                case -2147221481:
                    code = MakeCallFailureCode.QueueNotFound;
                    break;
                case -2147221480:
                    code = MakeCallFailureCode.InvalidQueue;
                    break;
                case -2147221479:
                    code = MakeCallFailureCode.InvalidStation;
                    break;
                case -2147221478:
                    code = MakeCallFailureCode.StationNotActive;
                    break;
                case -2147221477:
                    code = MakeCallFailureCode.ConferenceDoesNotExist;
                    break;
                case -2147221476:
                    code = MakeCallFailureCode.ConferenceNotEmpty;
                    break;
                case -2147221475:
                    code = MakeCallFailureCode.ActiveNotInterrupted;
                    break;
                case -2147221474:
                    code = MakeCallFailureCode.InvalidLine;
                    break;
                case -2147221473:
                    code = MakeCallFailureCode.LineNotActive;
                    break;
                case -2147221472:
                    code = MakeCallFailureCode.LineAlreadyUsedByStation;
                    break;
                case -2147221471:
                    code = MakeCallFailureCode.NoStationVolume;
                    break;
                case -2147221470:
                    code = MakeCallFailureCode.NoVoiceResource;
                    break;
                case -2147221469:
                    code = MakeCallFailureCode.NoConferenceResource;
                    break;
                case -2147221468:
                    code = MakeCallFailureCode.NoIpResource;
                    break;
                case -2147221467:
                    code = MakeCallFailureCode.InvalidCallState;
                    break;
                case -2147221466:
                    code = MakeCallFailureCode.InvalidLineState;
                    break;
                case -2147221465:
                    code = MakeCallFailureCode.InvalidCallType;
                    break;
                case -2147221464:
                    code = MakeCallFailureCode.TargetSelf;
                    break;
                case -2147221463:
                    code = MakeCallFailureCode.InvalidStationState;
                    break;
                case -2147221462:
                    code = MakeCallFailureCode.InvalidNumber;
                    break;
                case -2147221461:
                    code = MakeCallFailureCode.NoAnswer;
                    break;
                case -2147221460:
                    code = MakeCallFailureCode.NoRingback;
                    break;
                case -2147221459:
                    code = MakeCallFailureCode.NoDialTone;
                    break;
                case -2147221458:
                    code = MakeCallFailureCode.NormalBusy;
                    break;
                case -2147221457:
                    code = MakeCallFailureCode.NoAvailableVMSession;
                    break;
                case -2147221456:
                    code = MakeCallFailureCode.NoLinesAvailable;
                    break;
                case -2147221455:
                    code = MakeCallFailureCode.StationNotReached;
                    break;
                case -2147221454:
                    code = MakeCallFailureCode.StationNotReachedNoAnswer;
                    break;
                case -2147221453:
                    code = MakeCallFailureCode.StationNotReachedNoRingback;
                    break;
                case -2147221452:
                    code = MakeCallFailureCode.StationNotReachedNoDialTone;
                    break;
                case -2147221451:
                    code = MakeCallFailureCode.StationNotReachedBusy;
                    break;
                case -2147221450:
                    code = MakeCallFailureCode.StationNotReachedNoIpResponse;
                    break;
                case -2147221449:
                    code = MakeCallFailureCode.StationNotReachedNoLinesAvailable;
                    break;
                case -2147221448:
                    code = MakeCallFailureCode.Private;
                    break;
                case -2147221447:
                    code = MakeCallFailureCode.NotPrivate;
                    break;
                case -2147221446:
                    code = MakeCallFailureCode.AlreadyPrivate;
                    break;
                case -2147221445:
                    code = MakeCallFailureCode.NotMuted;
                    break;
                case -2147221444:
                    code = MakeCallFailureCode.AlreadyMuted;
                    break;
                case -2147221443:
                    code = MakeCallFailureCode.MuteIntercom;
                    break;
                case -2147221442:
                    code = MakeCallFailureCode.General;
                    break;
                case -2147221433:
                    code = MakeCallFailureCode.OrbitInUse;
                    break;
                case -2147221385:
                    code = MakeCallFailureCode.SitToneDetected;
                    break;
                case -2147221376:
                    code = MakeCallFailureCode.SubsystemFailure;
                    break;
                case -2147221384:
                    code = MakeCallFailureCode.StationNotReachedNoCircuitsAvailable;
                    break;
                case -2147221383:
                    code = MakeCallFailureCode.StationNotReachedOperatorIntercept;
                    break;
                case -2147221366:
                    code = MakeCallFailureCode.MaximumNumberOfCallAppearancesReached;
                    break;
                case -2147221365:
                    code = MakeCallFailureCode.OutboundCallLimitExceeded;
                    break;
                case -2147221364:
                    code = MakeCallFailureCode.NoCircuitAvailable;
                    break;
                case -2147221363:
                    code = MakeCallFailureCode.OperatorIntercept;
                    break;
                case -2147221362:
                    code = MakeCallFailureCode.AnsweringMachineConnection;
                    break;
                case -2147221361:
                    code = MakeCallFailureCode.DestinationNotReachedUnknown;
                    break;
                case -2147221360:
                    code = MakeCallFailureCode.NoRemoteFaxTone;
                    break;
                case -2147221359:
                    code = MakeCallFailureCode.StationNotReachedSitToneDetected;
                    break;
                case -2147221358:
                    code = MakeCallFailureCode.ReOrder;
                    break;
                case -2147221375:
                    code = MakeCallFailureCode.Rfc2833Required;
                    break;
                default:
                    Topics.Interactions.note(
                        "Got unknown MakeCall Failure Code from server. Code: {}. Using MakeCallFailureCode.None.",
                        codeFromServer);
                    // Any value not listed is traced as a note and becomes UnrecognizedError.
                    code = MakeCallFailureCode.UnrecognizedError;
                    break;
            }
            return code;
        }

        /// <summary>
        /// Yes and No map to their internal counterparts. Any other value, including an unset one,
        /// is sent as DEFAULT.
        /// </summary>
        private static InternalCallAnalysisType ToInternalCallAnalysisType(CallAnalysisType analysisType)
        {
            switch (analysisType)
            {
                case CallAnalysisType.Yes:
                    return InternalCallAnalysisType.YES;
                case CallAnalysisType.No:
                    return InternalCallAnalysisType.NO;
                default:
                    return InternalCallAnalysisType.DEFAULT;
            }
        }
        
        /// <summary>
        /// Converts the public call-made stage to the mode flag written into the make-call request.
        /// Allocated, Started and Completed each have their own flag.
        /// </summary>
        internal static InternalMakeCallParams ToInternalMakeCallParams(CallMadeStage callMadeStage)
        {
            switch (callMadeStage)
            {
                case CallMadeStage.Allocated:
                    return InternalMakeCallParams.eModeSyncCallAllocd;
                case CallMadeStage.Started:
                    return InternalMakeCallParams.eModeSyncCallStarted;
                case CallMadeStage.Completed:
                    return InternalMakeCallParams.eModeSyncCallCompleted;
                default:
                    // Any unlisted stage falls back to the same flag that Allocated produces.
                    return InternalMakeCallParams.eModeSyncCallAllocd;
            }
        }
    }
}
