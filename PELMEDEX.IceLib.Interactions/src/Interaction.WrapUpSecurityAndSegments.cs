/*
 * Exposes wrap-up, security-level, segment, process and consult-call details of an interaction as
 * read-only properties, each read from a watched attribute and converted where needed. It also
 * provides setters for the account code and wrap-up code, and methods that manage which attributes
 * are watched. Every public member follows one pattern: it opens session and interaction-id trace
 * scopes, does its work, and logs any exception with _InstanceId before rethrowing it. The async
 * setters create a task id and check the argument. They then bundle the value into an
 * AsyncInteractionState and pass it to _AsyncTaskTracker with a perform step, which calls the
 * matching Impl setter, and a completed step, which raises the caller's callback. StartWatching
 * turns names into AttributeKeys, removes duplicates and puts ObjectType first before handing the
 * keys to the interaction cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    public abstract partial class Interaction
    {
        #region Public interface

        // Sets the account code and does not wait for the change to apply.
        public void SetAccountCodeIdAsync(string accountCodeId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scopes so the IceLibTaskId scope can carry
            // it. The same id travels in asyncState, so the perform and completed steps reopen a
            // matching trace context and their log lines correlate with this call.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceGuard = TraceContext.IceLibTaskId.create(taskId))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The null check runs before anything is handed to the tracker. A null id
                    // therefore throws straight to the caller, after being logged by the catch
                    // below, and the completed callback is never scheduled.
                    Guard.ArgumentNotNull(accountCodeId, "accountCodeId");

                    // asyncState carries the account code as _StringValue, together with the task
                    // id, the caller's callback and userState. The perform and completed steps get
                    // everything they need from this object.
                    var asyncState = new AsyncInteractionState(accountCodeId, taskId, completedCallback, userState);
                    // The two method groups become the tracker's work step and completion step.
                    // The value itself is not set here; it is set later by
                    // SetAccountCodeIdAsyncPerformTask.
                    _AsyncTaskTracker.PerformTask(asyncState, SetAccountCodeIdAsyncPerformTask, SetAccountCodeIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for SetAccountCodeIdAsync. It rebuilds the session, task-id and interaction-id
        /// trace scopes from asyncState.TaskId, so its tracing matches the call that queued it.
        /// </summary>
        private void SetAccountCodeIdAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceGuard = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Passes the value stored at queue time; it is not validated again here
                    // because SetAccountCodeIdAsync already rejected null.
                    SetAccountCodeIdImpl(asyncState._StringValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    // The exception is rethrown to the tracker after logging; the completed step
                    // reads any failure from asyncState.Exception.
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step for SetAccountCodeIdAsync. It turns the state's Exception, Cancelled and
        /// UserState into standard AsyncCompletedEventArgs, so the caller can tell success, failure
        /// and cancellation apart and recover its userState.
        /// </summary>
        private void SetAccountCodeIdAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceGuard = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);

                // Raises the caller's callback with this interaction as sender. The trace topic
                // and _InstanceId are passed along so that raising the callback is traced under
                // this interaction.
                EventHelper.SafeRaise(
                    asyncState._CompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Interactions,
                    _InstanceId);
            }
        }

        // Gets the wrap-up code ID.
        [Obsolete("WrapUpCodeId is deprecated. Please use WrapUpAssignment instead.")]
        public string WrapUpCodeId
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        // Reads the same WrapUpCode attribute that SetWrapUpCodeIdImpl writes, so
                        // the value set through the obsolete setters can be read back here.
                        return (GetWatchedStringAttributeImpl(AttributeKey.WrapUpCode));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        // Gets the interaction security level requested.
        public InteractionSecurityLevel LocalSecurityLevelRequested
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        // The attribute is stored as a raw integer and ToInteractionSecurityLevel
                        // maps it to the enum. All three security-level properties share this
                        // conversion and differ only in the attribute key.
                        Int32 level = (GetWatchedIntegerAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.LocalSecurityLevelRequested));
                        return ToInteractionSecurityLevel(level);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        // Gets the interaction security level requested.
        public InteractionSecurityLevel RemoteSecurityLevelRequested
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        // Same conversion as LocalSecurityLevelRequested, but it reads the
                        // RemoteSecurityLevelRequested key.
                        Int32 level = (GetWatchedIntegerAttributeImpl(AttributeKey.RemoteSecurityLevelRequested));
                        return ToInteractionSecurityLevel(level);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        // Gets the interaction security level actual.
        public InteractionSecurityLevel SecurityLevelActual
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        // Reads the level actually in effect rather than a requested one, with the
                        // same integer-to-enum conversion.
                        Int32 level = (GetWatchedIntegerAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.SecurityLevelActual));
                        return ToInteractionSecurityLevel(level);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Segments of the interaction, parsed from the WrapupConnectionSegments attribute. Each
        /// get reads and parses the attribute again and builds a new read-only collection, so
        /// callers see the current value but should not read it in tight loops.
        /// </summary>
        public ReadOnlyCollection<InteractionSegment> Segments
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        String value = (GetWatchedStringAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.WrapupConnectionSegments));
                        // A null or empty attribute yields an empty collection instead of null, so
                        // LastSegment and LastSegmentForCurrentUser can enumerate without a null
                        // check.
                        if (String.IsNullOrEmpty(value))
                        {
                            return new ReadOnlyCollection<InteractionSegment>(new List<InteractionSegment>());
                        }

                        // ParseFromAttributeValue splits the compound value and fills one blank
                        // InteractionSegment, made by the factory lambda, for each entry.
                        return new ReadOnlyCollection<InteractionSegment>(
                            CompoundAttributeValue.ParseFromAttributeValue<InteractionSegment>(value, () => new InteractionSegment()));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The current user's segment with the highest SegmentId, or null when none of the segments
        /// belong to that user.
        /// </summary>
        public InteractionSegment LastSegmentForCurrentUser
        {
            get
            {

                InteractionSegment ret = null;
                // Each pass re-reads and re-parses Segments, because the Segments getter builds
                // its result anew each time.
                foreach (var segment in Segments)
                {
                    // User ids are compared without regard to case. For example, with segments (1,
                    // "agent1"), (3, "agent2") and (2, "AGENT1") and a session user of "agent1",
                    // the segments with ids 1 and 2 match and the result is segment 2.
                    if (string.Equals(segment.UserId, InteractionsManager.Session.UserId, StringComparison.OrdinalIgnoreCase))
                    {
                        // The strict less-than keeps the earliest segment when SegmentIds tie. The
                        // null test lets the first match seed the running maximum.
                        if (ret == null || ret.SegmentId < segment.SegmentId)
                        {
                            ret = segment;
                        }
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// The segment with the highest SegmentId across all users, found the same way as
        /// LastSegmentForCurrentUser but without the user filter. It returns null when there are no
        /// segments.
        /// </summary>
        public InteractionSegment LastSegment
        {
            get
            {
                InteractionSegment ret = null;
                foreach (var segment in Segments)
                {
                    if (ret == null || ret.SegmentId < segment.SegmentId)
                    {
                        ret = segment;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Wrap-up assignments parsed from the WrapUpCodeSet attribute. A missing or empty value
        /// gives an empty collection, and any other value is split into one WrapUpAssignment per
        /// entry by the shared compound-value parser.
        /// </summary>
        public ReadOnlyCollection<WrapUpAssignment> WrapUpAssignments
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        // Parses the WrapUpCodeSet attribute into assignments.
                        String value = (GetWatchedStringAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.WrapUpCodeSet));
                        if (String.IsNullOrEmpty(value))
                        {
                            return new ReadOnlyCollection<WrapUpAssignment>(new List<WrapUpAssignment>());
                        }

                        return new ReadOnlyCollection<WrapUpAssignment>(
                            CompoundAttributeValue.ParseFromAttributeValue<WrapUpAssignment>(value, () => new WrapUpAssignment()));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Id of the process instance linked to this interaction, returned exactly as the
        /// ProcessInstanceId attribute holds it, including null or empty.
        /// </summary>
        public string AssociatedProcessInstanceId
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        return (GetWatchedStringAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.ProcessInstanceId));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Display name of the linked process instance, read from the
        /// IPA_ProcessInstanceDisplayName attribute without conversion.
        /// </summary>
        public string AssociatedProcessDisplayName
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        return (GetWatchedStringAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.IPA_ProcessInstanceDisplayName));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Raw text of the SecurityLevelViolation attribute. Unlike the security-level properties,
        /// it is returned as a string and not mapped to InteractionSecurityLevel.
        /// </summary>
        public string SecurityLevelViolation
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        return (GetWatchedStringAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.SecurityLevelViolation));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }
        #endregion

        #region Interaction Attributes

        #region Designer attributes

        // WrapUpCodeId

        private void SetWrapUpCodeIdImpl(string wrapUpCodeId)
        {
            // Single write path for the wrap-up code, shared by SetWrapUpCodeId and the async
            // perform step.
            SetStringAttributeImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.WrapUpCode, wrapUpCodeId);
        }

        // Sets the wrap-up code ID and waits for the change to apply.
        [Obsolete("Use InteractionsManager.AddWrapUpAssignment(WrapUpAssignment assignment)")]
        public void SetWrapUpCodeId(string wrapUpCodeId)
        {
            // Synchronous variant: it writes on the calling thread inside its own trace scope,
            // with no task id and no completion callback.
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // Null is rejected before the write, and the resulting exception is logged and
                    // rethrown like any other.
                    Guard.ArgumentNotNull(wrapUpCodeId, "wrapUpCodeId");
                    SetWrapUpCodeIdImpl(wrapUpCodeId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // Sets the wrap-up code ID and does not wait for the change to apply.
        [Obsolete("Use InteractionsManager.AddWrapUpAssignment(WrapUpAssignment assignment)")]
        public void SetWrapUpCodeIdAsync(string wrapUpCodeId, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Mirrors SetAccountCodeIdAsync. The task id tags the trace scope and is stored in
            // asyncState for the perform and completed steps.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceGuard = TraceContext.IceLibTaskId.create(taskId))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // A null argument fails synchronously here, so the tracker never receives a
                    // task for it.
                    Guard.ArgumentNotNull(wrapUpCodeId, "wrapUpCodeId");

                    var asyncState = new AsyncInteractionState(wrapUpCodeId, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetWrapUpCodeIdAsyncPerformTask, SetWrapUpCodeIdAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Work step for SetWrapUpCodeIdAsync. It reopens the trace scopes with the stored task id
        /// and writes the stored string through SetWrapUpCodeIdImpl.
        /// </summary>
        private void SetWrapUpCodeIdAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceGuard = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    SetWrapUpCodeIdImpl(asyncState._StringValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Completion step for SetWrapUpCodeIdAsync. It reports the outcome recorded in asyncState
        /// to the caller's callback with this interaction as sender.
        /// </summary>
        private void SetWrapUpCodeIdAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceGuard = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs eventArgs = new AsyncCompletedEventArgs(
                    asyncState.Exception,
                    asyncState.Cancelled,
                    asyncState.UserState);
                EventHelper.SafeRaise(
                    asyncState._CompletedCallback,
                    this,
                    eventArgs,
                    TraceTopics.Interactions,
                    _InstanceId);
            }
        }

        #endregion

        // ConsultCallId

        public InteractionId ConsultCallId
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        String interactionId = (GetWatchedStringAttributeImpl(AttributeKey.ConsultCallId));
                        // An empty or missing ConsultCallId gives null rather than an
                        // InteractionId wrapping an empty string, so callers test for null to
                        // detect that there is no consult call.
                        InteractionId ret = !string.IsNullOrEmpty(interactionId) ? new InteractionId(interactionId) : null;
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Parsed view of the ConsultCallSpeakTo attribute. The raw string is handed to
        /// ParseConsultTransferSpeakers on every read.
        /// </summary>
        internal ConsultTransferParticipants ConsultTransferSpeakers
        {
            get
            {
                using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
                using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
                {
                    try
                    {
                        return (ParseConsultTransferSpeakers(GetWatchedStringAttributeImpl(AttributeKey.ConsultCallSpeakTo)));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        #endregion

        #region Watching

        // Checks to see if all attributes are being watched.
        public bool IsWatching()
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                try
                {
                    // Passing null as the key asks the cache about watching in general rather than
                    // about one attribute.
                    return (_InteractionCache.IsWatching(this, null));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // Checks to see if a specific attribute is being watched.
        public bool IsWatching(string attributeName)
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");
                    // The name is turned into an AttributeKey by AttributeKey.GetKey before the
                    // cache is asked, so the cache only ever sees keys.
                    return (_InteractionCache.IsWatching(this, PELMEDEX.IceLib.Interactions.Internal.AttributeKey.GetKey(attributeName)));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        // Utility method for the rest of the StartWatchingImpl methods.
        private static PELMEDEX.IceLib.Interactions.Internal.AttributeKey[] EnsureObjectTypeIncluded(PELMEDEX.IceLib.Interactions.Internal.AttributeKey[] attributeNames)
        {
            // Returns the caller's own array when ObjectType is already present; otherwise it
            // builds a new array with ObjectType first. For example, [A, B] becomes [ObjectType,
            // A, B], while [A, ObjectType] is returned unchanged.
            var ret = attributeNames;

            // ObjectType always gets set to OT_Interaction for mal-formed interactions.  In order to see
            // that effect we need to watch ObjectType even if the caller didn't ask for it.
            bool requestedObjectType = attributeNames.Any(attributeName => (attributeName == PELMEDEX.IceLib.Interactions.Internal.AttributeKey.ObjectType));
            if (requestedObjectType == false)
            {
                ret = new PELMEDEX.IceLib.Interactions.Internal.AttributeKey[attributeNames.Length + 1];
                // Copying at offset 1 shifts every requested key up by one and leaves slot 0 free
                // for ObjectType.
                attributeNames.CopyTo(ret, 1);
                ret[0] = PELMEDEX.IceLib.Interactions.Internal.AttributeKey.ObjectType;
            }

            return ret;
        }

        // Starts watching the specified attributes.
        private void StartWatchingImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey[] attributeNames)
        {
            // Duplicates are removed first. Because ObjectType is added only when it is absent,
            // the keys sent to the cache never repeat. For example, [A, A, ObjectType] becomes [A,
            // ObjectType] and is passed on unchanged.
            PELMEDEX.IceLib.Interactions.Internal.AttributeKey[] attributesToStartWatching = EnsureObjectTypeIncluded(attributeNames.Distinct().ToArray());
            _InteractionCache.StartWatching(this, attributesToStartWatching);
        }

        // Starts watching the specified attributes.  Takes a collection
        // which don't allow nulls or empty collections.
        public void StartWatching(string[] attributeNames)
        {
            using (var traceContextSession = TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (var traceContext = TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                // The requested names are traced before validation, so a call that is later
                // rejected is still recorded.
                TraceTopics.Interactions.status("Invoked. [{}], InstanceId={}", StreamHelpers.TraceArray("attributeNames=", attributeNames, null), _InstanceId);
                try
                {
                    // Rejects a null array, an empty array or any null entry before conversion, so
                    // StartWatchingImpl always receives at least one key.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    // GetKeys maps each name to its AttributeKey. Deduplication and the ObjectType
                    // insertion happen in StartWatchingImpl, not here.
                    StartWatchingImpl(PELMEDEX.IceLib.Interactions.Internal.AttributeKey.GetKeys(attributeNames).ToArray());
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion
    }
}
