namespace PELMEDEX.IceLib.Interactions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Security;

    using PELMEDEX.IceLib.Interactions.Internal;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// An Interactions API base class that handles basic interactions such as
    /// watching, getting, and setting interaction attributes, resume, and disconnect.
    /// Interaction objects are constructed through the <see cref="InteractionsManager"/> class.
    /// </summary>
    public abstract partial class Interaction
    {
        /// <summary>
        /// Enables clients to watch for changes to the specified attributes
        /// on this interaction. By default, all attributes are watched.
        /// This method returns immediately and an <see cref="AttributeChanged"/>
        /// or <see cref="AttributesChanged"/> event is raised when changes occur.
        /// Note that registering for attribute updates will only be successful when
        /// <see cref="InteractionsManager" />.Configuration.SubscriptionMode is set to Full.
        /// </summary>
        /// <param name="attributeNames"> An array of attribute name to watch. </param>
        /// <param name="completedCallback">The method to call when the operation completes.</param>
        /// <param name="userState">A user-defined state object that will be
        /// passed to the callback when the operation completes.</param>
        /// <exception cref="InvalidOperationException">
        /// This interaction is not attached.
        /// </exception>
        public void StartWatchingAsync(string[] attributeNames, AsyncCompletedEventHandler completedCallback,
                                       Object userState)
        {
            // The task id is created before the trace contexts are entered, so the Invoked trace
            // line carries the same id as the background task and its completion.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. [{}], InstanceId={}", StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);

                try
                {
                    // Validation runs on the caller's thread. An empty or null array, or a null
                    // element, throws here, is traced and rethrown, and never starts a task.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    var asyncState = new AsyncInteractionState(attributeNames, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void StartWatchingAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                using (var trace = TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // Any exception here is recorded by the tracker and delivered through the
                        // completion callback, not thrown to the original caller.
                        StartWatchingImpl(AttributeKey.GetKeys(asyncState._StringsValue).ToArray());
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;   // To AsyncTaskTracker which will pass the exception to the StartWatchingAsyncCompleted callback...
                    }
                }
            }
        }

        private void StartWatchingAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // The arguments carry the task's exception and cancellation flag. The callback
                // must inspect Error before assuming the watch took effect.
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled, asyncState.UserState);

                // SafeRaise is used so that a throwing user callback is routed through EventHelper
                // with this topic and instance id rather than propagating from the completion
                // path.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        private void ChangeWatchedAttributesImpl(AttributeKey[] attributeNamesToAdd, AttributeKey[] attributeNamesToRemove, bool replaceExisting)
        {
            // Duplicates are removed from both lists before they reach the cache, so a name given
            // twice in one list is applied once.
            _InteractionCache.ChangeWatchedAttributes(this, attributeNamesToAdd.Distinct().ToArray(), attributeNamesToRemove.Distinct().ToArray(), replaceExisting);
        }

        /// <summary>
        /// Changes the named attributes on this interaction that the client watches for changes.
        /// </summary>
        /// <param name="attributeNamesToAdd">An array of attribute names to add to the list of watched attributes.</param>
        /// <param name="attributeNamesToRemove">An array of attribute names to remove from the list of watched attributes.</param>
        /// <param name="replaceExisting">True to replace all watched attributes with the included attributeName strings and to
        /// remove all others; false to add names to the watch list.</param>
        /// <remarks>
        /// You must remove unwatched attributes; you cannot leave them and expect this method
        /// to reset their watched state to false.
        /// </remarks>
        public void ChangeWatchedAttributes(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (var trace = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("Invoked. [{}] [{}] replace={}, InstanceId={}", StreamHelpers.TraceArray("add=", attributeNamesToAdd), StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting, _InstanceId);
                try
                {
                    // Each list may be null, but no element of a supplied list may be null. This
                    // matches the asynchronous overload.
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string attribute in attributeNamesToAdd)
                        {
                            if (attribute == null)
                                throw new ArgumentNullException("attributeNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    if (attributeNamesToRemove != null)
                    {
                        foreach (string attribute in attributeNamesToRemove)
                        {
                            if (attribute == null)
                                throw new ArgumentNullException("attributeNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    // The null-element checks above run before any key conversion, so a bad
                    // element raises ArgumentNullException naming the offending list. A null array
                    // itself is allowed and is passed on to AttributeKey.GetKeys.
                    ChangeWatchedAttributesImpl(AttributeKey.GetKeys(attributeNamesToAdd).ToArray(), AttributeKey.GetKeys(attributeNamesToRemove).ToArray(), replaceExisting);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }

        }

        /// <summary>
        /// Asynchronously changes the named attributes on this interaction
        /// that the client watches for changes.
        /// </summary>
        /// <param name="attributeNamesToAdd">An array of attribute names to add to the list of watched attributes.
        /// The caller can specify null.</param> 
        /// <param name="attributeNamesToRemove">An array of attribute names to remove from the
        /// list of watched attributes. The caller can specify null.</param>
        /// <param name="replaceExisting">Specify true to replace all watched attributes with the included
        /// attributeName strings and to remove all others; false to add names to the watch list.</param>
        /// <param name="completedCallback">The method to call when the operation completes.</param>
        /// <param name="userState">A user-defined state object that will be
        /// passed to the callback when the operation completes.</param>
        public void ChangeWatchedAttributesAsync(string[] attributeNamesToAdd, string[] attributeNamesToRemove,
                                        bool replaceExisting, AsyncCompletedEventHandler completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("Invoked. [{}] [{}] replace={}, InstanceId={}", StreamHelpers.TraceArray("add=", attributeNamesToAdd), StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting, _InstanceId);

                try
                {
                    // These are the same element checks as the blocking overload. They run on the
                    // calling thread, so a null element throws to the caller and never reaches the
                    // completion callback.
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string attribute in attributeNamesToAdd)
                        {
                            if (attribute == null)
                                throw new ArgumentNullException("attributeNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    if (attributeNamesToRemove != null)
                    {
                        foreach (string attribute in attributeNamesToRemove)
                        {
                            if (attribute == null)
                                throw new ArgumentNullException("attributeNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    // The string arrays are stored as given and converted to keys only in the
                    // background task. The add list goes to _StringsValue, the remove list to
                    // _StringsValue2 and the replace flag to _BooleanValue.
                    // ChangeWatchedAttributesAsyncPerformTask reads them back in that order.
                    var asyncState = new AsyncInteractionState(attributeNamesToAdd, attributeNamesToRemove, replaceExisting,
                        taskId, completedCallback, userState);

                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedAttributesAsyncPerformTask,
                                                  ChangeWatchedAttributesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void ChangeWatchedAttributesAsyncPerformTask(AsyncInteractionState asyncState)
        {
            // The trace contexts are entered again here, since the background task runs outside
            // the caller's using blocks.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                using (var trace = TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // The argument order must match how the state was built in
                        // ChangeWatchedAttributesAsync. Swapping the two string arrays would add
                        // the names meant for removal.
                        ChangeWatchedAttributesImpl(
                            AttributeKey.GetKeys(asyncState._StringsValue).ToArray(),
                            AttributeKey.GetKeys(asyncState._StringsValue2).ToArray(),
                            asyncState._BooleanValue);
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;   // To AsyncTaskTracker which will pass the exception to the ChangeWatchedAttributesAsyncCompleted callback...
                    }
                }
            }
        }

        private void ChangeWatchedAttributesAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Stops the current client watch on this interaction if one exists.
        /// </summary>
        private void StopWatchingImpl()
        {
            // Removal is delegated entirely to the cache, which receives this instance.
            _InteractionCache.StopWatching(this);
        }

        /// <summary>
        /// Stops the current client watch on this interaction if one exists.
        /// This method blocks until the operation is completed.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (var trace = TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    StopWatchingImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously stops the current client watch on this interaction if one exists.
        /// </summary>
        /// <param name="completedCallback">The method to call when the operation completes.</param>
        /// <param name="userState">A user-defined state object that will be
        /// passed to the callback when the operation completes.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, Object userState)
        {
            // StopWatchingAsync takes no arguments to validate, so only a failure inside
            // PerformTask itself can throw to the caller.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // This state carries no strings, only the id, the callback and the user state.
                    var asyncState = new AsyncInteractionState(taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// This runs on the tracker's worker and re-enters the session, task and interaction trace
        /// contexts, because they do not flow from the invoking thread.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                using (var trace = TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                    try
                    {
                        StopWatchingImpl();
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;   // To AsyncTaskTracker which will pass the exception to the StopWatchingAsyncCompleted callback...
                    }
                }
            }
        }

        private void StopWatchingAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {

                AsyncCompletedEventArgs e = new AsyncCompletedEventArgs(asyncState.Exception,
                    asyncState.Cancelled, asyncState.UserState);

                EventHelper.SafeRaise(asyncState._CompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Watched attributes are answered from the interaction cache with no server call.
        /// Unwatched ones cost one blocking query and need a connected session.
        /// </summary>
        private string GetStringAttributeImpl(AttributeKey attributeKey)
        {
            if (_InteractionCache.IsAttributeWatched(attributeKey))
            {
                return GetWatchedStringAttributeImpl(attributeKey);
            }
            else
            {
                TraceTopics.Interactions.note("Fetching unwatched attribute.  Attribute={}, InstanceId={}", attributeKey, _InstanceId);

                // This check runs before the message is built and sent, so a disconnected session
                // fails here rather than during the send.
                _InteractionCache.InteractionsManager.Session.CheckSession();

                var message = CreateQueryMessage(attributeKey);
                // Send blocks until the server replies. The response is parsed with the session's
                // culture.
                var response = _InteractionCache.InteractionsManager.Session.SendMessage(message);
                var result = ReadAttribute(_InteractionCache.InteractionsManager.Session.CultureInfo, response);
                // The value is traced through the sensitive-data context rather than raw, so that
                // masked attributes stay out of the trace.
                TraceTopics.Interactions.note("Attribute={}, Returning={}, InstanceId={}", attributeKey, _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, result), _InstanceId);

                return result;
            }
        }

        /// <summary>
        /// Gets a string interaction attribute value.
        /// This method blocks until the operation is completed.
        /// </summary>
        /// <param name="attributeName">The attribute name that you want to query.</param>
        /// <returns>The value of the attribute.</returns>
        /// <remarks>
        /// InteractionsManager.Session must be started and connected before calling this method.
        /// </remarks>
        /// <exception cref="SessionStateException">InteractionsManager.Session is not connected.</exception>
        /// <exception cref="ServerCommunicationException">An error occurred on the server
        /// while retrieving interactions.</exception>
        /// <exception cref="InvalidDataException">Received an invalid response from the interactions server.</exception>
        /// <exception cref="Interactions.AttributeNotSetException">The attribute has never been set on this
        /// interaction.</exception>
        /// <exception cref="IncapableObjectTypeException">The attribute value is not a string.</exception>
        public string GetStringAttribute(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (var trace = TraceTopics.Interactions.scope())
            {
                try
                {
                    // The null check is inside the try so that the ArgumentNullException is traced
                    // with the instance id before it is rethrown.
                    Guard.ArgumentNotNull(attributeName, "attributeName");
                    return GetStringAttributeImpl(AttributeKey.GetKey(attributeName));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously gets a string interaction attribute value.
        /// </summary>
        /// <param name="attributeName">The attribute name that you want to query.</param>
        /// <param name="completedCallback">The method to call when the operation completes.</param>
        /// <param name="userState">A user-defined state object that will be
        /// passed to the callback when the operation completes.</param>
        /// <exception cref="ArgumentNullException">AttributeName was null.</exception>
        /// <exception cref="SessionStateException">InteractionsManager.Session is not connected.</exception>
        public void GetStringAttributeAsync(string attributeName, EventHandler<GetAttributeCompletedEventArgs<string>> completedCallback, Object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                try
                {
                    // A null name is rejected synchronously. Session and server errors from the
                    // fetch arrive later through the callback's Exception.
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    var asyncState = new AsyncInteractionState(attributeName, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, GetStringAttributeAsyncPerformTask, GetStringAttributeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        private void GetStringAttributeAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                using (var trace = TraceTopics.Interactions.scope())
                {
                    TraceTopics.Interactions.status("InstanceId={}", _InstanceId);

                    try
                    {
                        // The result is stored on the state so that the completion handler can
                        // pass it to the callback. If the fetch throws, _StringReturn is left
                        // unset, and the caller should read Error first.
                        asyncState._StringReturn = GetStringAttributeImpl(AttributeKey.GetKey(asyncState._StringValue));
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                        throw;   // To AsyncTaskTracker which will pass the exception to the GetStringAttributeAsyncCompleted callback...
                    }
                }
            }
        }

        private void GetStringAttributeAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // The requested name is returned with the value, so one handler can serve several
                // outstanding requests.
                GetAttributeCompletedEventArgs<string> e = new GetAttributeCompletedEventArgs<string>(asyncState._StringValue, asyncState._StringReturn,
                                                                                       asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // This raises the typed string-result callback rather than _CompletedCallback,
                // which the other operations use.
                EventHelper.SafeRaise<GetAttributeCompletedEventArgs<string>>(asyncState._GetStringAttributeCompletedCallback, this, e, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Splits the keys into watched ones, read from the cache, and unwatched ones, fetched in a
        /// single server query. An empty key sequence returns an empty dictionary without touching
        /// the session. Results are keyed by attribute name. A later entry with the same name
        /// overwrites an earlier one, so duplicate keys yield one entry.
        /// </summary>
        private IDictionary<string, string> GetStringAttributesImpl(IEnumerable<AttributeKey> attributeKeys)
        {
            var results = new Dictionary<string, string>();
            var keysNotInCache = new List<AttributeKey>();

            foreach (var attributeKey in attributeKeys)
            {
                if (_InteractionCache.IsAttributeWatched(attributeKey))
                {
                    results[attributeKey.Name] = GetWatchedStringAttributeImpl(attributeKey);
                }
                else
                {
                    keysNotInCache.Add(attributeKey);
                }
            }

            if (keysNotInCache.Count > 0)
            {
                // The level check skips building the collection trace string when Note tracing is
                // off.
                if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
                {
                    TraceTopics.Interactions.note("Fetching unwatched attributes. {}, InstanceId={}", StreamHelpers.TraceCollection("Attributes=", keysNotInCache), _InstanceId);
                }

                // The session is checked only when a server round trip is needed. A fully watched
                // request therefore succeeds even without a connected session.
                _InteractionCache.InteractionsManager.Session.CheckSession();

                var message = CreateQueryMessage(keysNotInCache);
                var response = _InteractionCache.InteractionsManager.Session.SendMessage(message);
                var queriedResults = ReadAttributes(_InteractionCache.InteractionsManager.Session.CultureInfo, response);

                // Server results are merged after the cached ones. If a name appears in both, the
                // queried value wins.
                foreach (var result in queriedResults)
                {
                    results[result.Key.Name] = result.Value;
                }
            }

            TraceTopics.Interactions.note("{}, InstanceId={}", AttributeKey.ToTraceValues(_InteractionCache.InteractionsManager.SensitiveAttributeDataContext, "Returning=[", "]", results, ", "), _InstanceId);
            return results;
        }
    }
}
