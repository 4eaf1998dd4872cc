using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an Interaction object that is obtained through the SessionManager.
    /// </summary>
    public abstract partial class Interaction
    {
        // Methods.

        /// <summary>
        /// Resets all the attributes associated with this Interaction object.
        /// </summary>
        /// <param name="attributes">Dictionary object of attributes to set.</param>
        /// <param name="completedCallback">Method to be called when operation is completed.</param>
        /// <param name="userState">User specified state object.</param>
        public void SetStringAttributesAsync(IDictionary<string, string> attributes,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is taken before tracing scopes open so every trace line for this call,
            // including validation failures, carries the same id.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // Attribute values go through the sensitive-data context before tracing, so values
                // flagged as sensitive are not written to the trace as given.
                TraceTopics.Interactions.status("{}, InstanceId={}",
                    AttributeKey.ToTraceValues(_InteractionCache.InteractionsManager.SensitiveAttributeDataContext,
                        "attributes=[", "]", attributes, ", "),
                    _InstanceId
                );
                try
                {
                    // Validation runs on the calling thread so a null or empty dictionary, or any
                    // null key or value, throws to the caller before a task is queued and the
                    // callback is never raised for it.
                    Guard.ArgumentCollectionNotNullOrEmpty(attributes, "attributes");
                    foreach (var entry in attributes)
                    {
                        Guard.ArgumentNotNull(entry.Key, "key");
                        Guard.ArgumentNotNull(entry.Value, "value");
                    }

                    var asyncState = new AsyncInteractionState(attributes, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetStringAttributesAsyncPerformTask, SetStringAttributesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    // Logged and rethrown so the caller still sees the original exception with its
                    // stack.
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs on the tracker's worker; an exception thrown here is expected to surface through
        /// the state's Exception in the completion callback, not to the original caller.
        /// </summary>
        private void SetStringAttributesAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The async state keeps the caller's dictionary; entries added, removed or set
                    // to null after validation are what get sent, since nothing here copies them.
                    SetStringAttributesImpl(AttributeKey.GetValues(asyncState._StringDictionary));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds completion args from the state's outcome and raises the caller's callback through
        /// SafeRaise, which takes the trace topic and instance id for logging.
        /// </summary>
        private void SetStringAttributesAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled,
                    asyncState.UserState);
                // A null callback is passed to SafeRaise as is; no check is made here.
                asyncState._CompletedCallback.SafeRaise(this, asyncArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Writes a single date/time attribute as a plain set (no append mode, no delimiter) and
        /// mirrors the UTC string into the attribute cache.
        /// </summary>
        private void SetDateTimeAttributeImpl(AttributeKey attributeKey, DateTime attributeValue)
        {
            // Checked before the request is built so a dead session fails without a message being
            // sent.
            _InteractionCache.InteractionsManager.Session.CheckSession();

            // Pass the date/time as UTC.
            var valueAsString = _InteractionCache.InteractionsManager.Session.LocalTimeToUtcString(attributeValue);

            // Request is the same as setting.
            var request = CreateApplyMessage(attributeKey,
                valueAsString,
                InternalAppendMode.None, null);

            // The two error reads below must stay in this order: the first consumes the top-level
            // error, the second the per-attribute error list from the same reader.
            var response = _InteractionCache.InteractionsManager.Session.SendMessage(request);

            StreamErrorInformation.ReadAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo,
                                                       response.Payload.Reader);
            // The cache is updated only after both reads return without throwing, so a rejected
            // value never reaches the local cache.
            StreamErrorInformation.ReadListAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo,
                                                           response.Payload.Reader);

            // Update our cache.
            _InteractionCache.UpdateAttributeCache(attributeKey, valueAsString);
        }

        /// <summary>
        /// Sets or modifies the date and/or time of an attribute associated with this Interaction object. This
        /// method is capable of throwing an exception. When using this method, per month, a maximum of 128000
        /// Add/Set attribute requests are allowed per interaction.
        /// Recommended usage is to batch up updates, e.g. do Set or Add attribute in chunks of 100.
        /// </summary>
        /// <param name="attributeName">Attribute to be set or modified.</param>
        /// <param name="attributeValue">The date and time value to be associated with this attribute.</param>
        public void SetDateTimeAttribute(string attributeName, DateTime attributeValue)
        {
            // The blocking forms open no task-id scope, since no tracker task exists for them.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("attributeName={}, InstanceId={}", attributeName, _InstanceId);
                try
                {
                    // Checked before the key is built so a null name fails as an argument error,
                    // not inside key creation.
                    Guard.ArgumentNotNull(attributeName, "attributeName");
                    SetDateTimeAttributeImpl(AttributeKey.GetKey(attributeName), attributeValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sets or modifies the date and/or time of an attribute associated with this Interaction object. This
        /// method is capable of throwing an exception. When using this method, per month, a maximum of 128000
        /// Add/Set attribute requests are allowed per interaction.
        /// Recommended usage is to batch up updates, e.g. do Set or Add attribute in chunks of 100.
        /// </summary>
        /// <param name="attributeName">Attribute to be set or modified.</param>
        /// <param name="attributeValue">The date and time value to be associated with this attribute.</param>
        /// <param name="completedCallback">Method to be called when operation is completed.</param>
        /// <param name="userState">User specified state object.</param>
        public void SetDateTimeAttributeAsync(string attributeName, DateTime attributeValue,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("attributeName={}, InstanceId={}", attributeName, _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Only the name is checked for null; DateTime is a value type and needs no
                    // check.
                    var asyncState = new AsyncInteractionState(attributeName, attributeValue, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetDateTimeAttributeAsyncPerformTask, SetDateTimeAttributeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Mirrors the blocking set: session check, UTC conversion, send, error reads, cache
        /// update.
        /// </summary>
        private void SetDateTimeAttributeAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The attribute name travels in the state's string slot and is resolved to a
                    // key here, on the worker side, not when the call is queued.
                    SetDateTimeAttributeImpl(AttributeKey.GetKey(asyncState._StringValue), asyncState._DateTimeValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void SetDateTimeAttributeAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, asyncArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Appends to an attribute by name; a null delimiter selects a plain add, any other value,
        /// including an empty string, selects add-with-delimiter.
        /// </summary>
        private void AppendStringAttributeImpl(string attributeName, string appendedValue, string delimiter)
        {
            _InteractionCache.InteractionsManager.Session.CheckSession();

            var modeToUse = InternalAppendMode.Add;
            if (delimiter != null)
            {
                modeToUse = InternalAppendMode.AddWithDelimiter;
            }

            // Unlike the date/time path, no cache update follows, so the cached value for this
            // attribute is not refreshed by an append.
            var request = CreateApplyMessage(AttributeKey.GetKey(attributeName), appendedValue, modeToUse, delimiter);
            var response = _InteractionCache.InteractionsManager.Session.SendMessage(request);

            StreamErrorInformation.ReadAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, response.Payload.Reader);
            StreamErrorInformation.ReadListAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, response.Payload.Reader);
        }

        /// <summary>
        /// Same as the name-based overload but takes a key already resolved by the caller.
        /// </summary>
        private void AppendStringAttributeImpl(AttributeKey attributeKey, string appendedValue, string delimiter)
        {
            _InteractionCache.InteractionsManager.Session.CheckSession();

            var modeToUse = InternalAppendMode.Add;
            if (delimiter != null)
            {
                modeToUse = InternalAppendMode.AddWithDelimiter;
            }

            var request = CreateApplyMessage(attributeKey, appendedValue, modeToUse, delimiter);
            var response = _InteractionCache.InteractionsManager.Session.SendMessage(request);

            StreamErrorInformation.ReadAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, response.Payload.Reader);
            StreamErrorInformation.ReadListAndThrowIfError(_InteractionCache.InteractionsManager.Session.CultureInfo, response.Payload.Reader);
        }

        /// <summary>
        /// Appends this string value to the attribute value string.
        /// This method is capable of throwing an exception. When using this method, per month, a maximum of 128000
        /// Add/Set attribute requests are allowed per interaction.
        /// Recommended usage is to batch up updates, e.g. do Set or Add attribute in chunks of 100.
        /// </summary>
        /// <param name="attributeName">Attribute to be appended.</param>
        /// <param name="appendedValue">The String value to be appended.</param>
        /// <param name="delimiter">Specify some delimiter string for delineation.</param>
        public void AppendStringAttribute(string attributeName, string appendedValue, string delimiter)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("attributeName={}, InstanceId={}", attributeName, _InstanceId);
                try
                {
                    // A null delimiter is allowed here and picks the plain add mode in the
                    // implementation.
                    Guard.ArgumentNotNull(attributeName, "attributeName");
                    Guard.ArgumentNotNull(appendedValue, "appendedValue");
                    AppendStringAttributeImpl(attributeName, appendedValue, delimiter);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Key-based twin of the public append; it checks the key's name rather than a raw string.
        /// </summary>
        private void AppendStringAttribute(AttributeKey attributeKey, string appendedValue, string delimiter)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("attributeName={}, InstanceId={}", attributeKey.Name, _InstanceId);
                try
                {
                    // This checks the key's name, but the message still says attributeName to
                    // match the public overload.
                    Guard.ArgumentNotNull(attributeKey.Name, "attributeName");
                    Guard.ArgumentNotNull(appendedValue, "appendedValue");
                    AppendStringAttributeImpl(attributeKey, appendedValue, delimiter);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Appends this string value to the attribute value string.
        /// This method is capable of throwing an exception. When using this method, per month, a maximum of 128000
        /// Add/Set attribute requests are allowed per interaction.
        /// Recommended usage is to batch up updates, e.g. do Set or Add attribute in chunks of 100.
        /// </summary>
        /// <param name="attributeName">Attribute to be appended.</param>
        /// <param name="appendedValue">The String value to be appended.</param>
        /// <param name="delimiter">Specify some delimiter string for delineation.</param>
        /// <param name="completedCallback">Method to be called when operation is completed.</param>
        /// <param name="userState">User specified state object.</param>
        public void AppendStringAttributeAsync(string attributeName, string appendedValue, string delimiter,
            AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("attributeName={}, InstanceId={}", attributeName, _InstanceId);
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");
                    // The delimiter is not checked, since null is a valid choice meaning no
                    // delimiter.
                    Guard.ArgumentNotNull(appendedValue, "appendedValue");

                    var asyncState = new AsyncInteractionState(attributeName, appendedValue, delimiter, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, AppendStringAttributeAsyncPerformTask, AppendStringAttributeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void AppendStringAttributeAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The async state reuses generic slots: first is the attribute name, second
                    // the appended value, third the delimiter, which may be null.
                    AppendStringAttributeImpl(asyncState._StringValue, asyncState._StringValue2, asyncState._StringValue3);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void AppendStringAttributeAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, asyncArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Disconnect carries no extra payload, so the writer action is empty.
        /// </summary>
        private void DisconnectImpl()
        {
            // After success the object is meant to be discarded; nothing here blocks later calls
            // on it.
            SendActionMessage(InteractionCapabilities.Disconnect, (writer) => { });
        }

        /// <summary>
        /// Asks the server to disconnect the interaction from the session. Other resources may continue to participate
        /// in the interaction - this method requests that the current client no longer participate. If this method
        /// succeeds, the Interaction object should be discarded. This method is capable of throwing an exception.
        /// </summary>
        public void Disconnect()
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    DisconnectImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asks the server to disconnect the interaction from the session. Other resources may continue to participate
        /// in the interaction - this method requests that the current client no longer participate. If this method
        /// succeeds, the Interaction object should be discarded.
        /// </summary>
        /// <param name="completedCallback">Method to be called when operation is completed.</param>
        /// <param name="userState">User specified state object.</param>
        public void DisconnectAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // No arguments to check, so only the task id, callback and user state are
                    // stored.
                    var asyncState = new AsyncInteractionState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, DisconnectAsyncPerformTask, DisconnectAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void DisconnectAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    DisconnectImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void DisconnectAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                var asyncArgs = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                asyncState._CompletedCallback.SafeRaise(this, asyncArgs, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Pickup, like Disconnect, sends only the capability with an empty payload.
        /// </summary>
        private void PickupImpl()
        {
            SendActionMessage(InteractionCapabilities.Pickup, (writer) => { });
        }

        /// <summary>
        /// Asks the server to mark this interaction as being actively processed. This may cause certain status indicators
        /// in the CI Client to change, may affect routing, and may clear and re-send client notifications. This method
        /// is capable of throwing an exception.
        /// </summary>
        public void Pickup()
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    PickupImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
    }
}
