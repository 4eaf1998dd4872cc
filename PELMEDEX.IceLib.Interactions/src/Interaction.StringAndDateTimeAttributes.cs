using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using InternalInteractions = PELMEDEX.IceLib.Interactions.Internal;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;
using PELMEDEX.ThinBridge;


namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides information and control over an interaction, such as %a phone call or %a chat.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The interaction class represents a Customer Interaction Center interaction.
    /// An interaction is an item that typically is a call and has a set of attributes that are
    /// the data points about that interaction.  There are attributes for a call that include the
    /// %a phone number dialed, the time the call arrived and the station the call is on.
    /// This allows a consumer of a call to be able to query the attributes of a call, such as when a call is alerting
    /// to determine where the call is terminating and if there are any Customer Interaction Center
    /// localizations that should be performed.
    /// In Customer Interaction Center an interaction is persistent between stations so if the call transfers between
    /// stations or between different groups the interaction still exists and can be queried via a Customer Interaction Center API
    /// to show where the call is currently located or where it was transferred to.
    /// </para>
    /// <para>
    /// Note that any method that takes an interaction object as a parameter will throw a
    /// <see cref="GenericException">GenericException</see> if the interaction id is
    /// valid but the interaction has already been deleted or if the interaction has not yet been received.
    /// </para>
    /// <para>
    /// Note that Interaction objects are kept in the <see cref="InteractionCache">InteractionCache</see>.  This
    /// allows the sharing of Interactions and their uses in <see cref="InteractionSubscription">InteractionSubscriptions</see>.  If this
    /// is done then the first to get the Interaction determines the values of its
    /// properties.
    /// For example, if <see cref="StringAttributeWatchAttribute">StringAttributeWatchAttribute</see> is different in
    /// several InteractionSubscriptions shared to the same Interaction then the first InteractionSubscription to recieve
    /// the interaction from the Manager will determine what the Watches<em>i</em>s on the Interaction.  If
    /// another is added at a later time then it will not have the opportunity to add more watches and will throw
    /// <see cref="AttributeNotWatchedException">AttributeNotWatchedException</see> when using GetWatchedStringAttribute.
    /// </para>
    /// </remarks>
    /// <example>
    /// <para>Gets the remote Telephone Number for an active call in a telephones station.  If
    /// the <paramref name="interactionId">interactionId</paramref> does not refer to a call on this station
    /// with a valid remote Telephone Number then an empty string is returned.
    /// </para>
    /// <code language="cs">
    /// public string GetRemoteNumber(InteractionsManager im, InteractionId interactionId)
    /// {
    ///     Interaction Id;
    ///     try
    ///     {
    ///         Id = im.CreateInteraction(interactionId);
    ///         string[] toGet = { InteractionAttributeName.RemoteTelephoneNumber };
    ///         IDictionary<string,string> attributes =  Id.GetStringAttributes(toGet);
    ///         string RemoteTelephoneNumber = attributes[InteractionAttributeName.RemoteTelephoneNumber];
    ///         return RemoteTelephoneNumber;
    ///     }
    ///     catch {}
    ///     return (new string (""));
    /// }
    /// </code>
    /// </example>
    public abstract partial class Interaction
    {
        #region Public Methods

        #region String Get Methods

        /// <summary>
        /// Gets the values of a set of string attributes for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeNames">
        /// A string array of the attributes to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <returns>
        /// Returns a dictionary of attributes and their values,
        /// <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </returns>
        /// <remarks>
        /// <note>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has not yet been received.
        /// </note>
        /// <para>
        /// Why has this method changed between previous releases?
        /// </para>
        /// <para>
        /// The most common complaint about attribute interfaces in the Interaction class was that they had too much
        /// overhead and extra complexity that was unnecessary to fetch a single attribute.  In addition
        /// many consumers of the IceLib API have their own abstractions around the model
        /// template that translates attributes into more strongly named properties.  For example, a
        /// common call might do <code>myCall.RemoteTelephoneNumber</code> to get a telephone number, where the
        /// myCall class is an object that abstracts the interaction IceLib object.
        /// Interaction subclasses arrived at creating some named methods where don't have to go through
        /// the attribute model, for example <code>GetRemoteTelephoneNumber</code> was added to
        /// Call class.
        /// </para>
        /// <para>
        /// Note that even methods such as the <see cref="GetStringAttributes">GetStringAttributes</see> suffer from performance problems if
        /// you only want one attribute.  While you can call it with an array that has a
        /// length of one, setting up and tearing down the array as well as going through the loop in the code
        /// to support the list of attributes is more computationally intensive than calling a method such as
        /// <see cref="GetStringAttribute">GetStringAttribute</see>.
        /// </para>
        /// <para>
        /// To factor the overhead, multiple overloads are provided to get attributes by different datatypes.
        /// That also cuts down on unneeded conversions to string by implementies that already have the response
        /// as a string.  For example, an implementor may call <see cref="GetStringAttribute">GetStringAttribute</see>
        /// to implement <see cref="GetBooleanAttribute">GetBooleanAttribute</see> by calling it with
        /// "1".EqualsIgnoreCase(retaval), where the previous implementation called GetStringAttributes(new string [ 1 ]{ attributeName })
        /// as well as initialing a bool and doing a TryParse.
        /// </para>
        /// <para>
        /// A final consideration is syntatic sugar.  We are beyond many complains about this syntax, but <see cref="GetStringAttributes">GetStringAttributes</see>
        /// is much harder to read than say <see cref="GetBooleanAttribute">GetBooleanAttribute</see>.
        /// </para>
        /// <para>
        /// The Watched and Fetch methods are separate because the caching layer is very different
        /// with watch.  The Fetch methods have no backing caches and require a separate way to store their
        /// attributes between reads.
        /// </para>
        /// </remarks>
        /// <example>
        /// <para>
        /// This example gets the remote Telephone Number for an active call in a Telephone's station.
        /// If the interactionId does not refer to a call on this station or if there is no
        /// remote Telephone Number, then an empty string is returned.
        /// </para>
        /// <code language="cs">
        /// public string GetRemoteNumber(InteractionsManager im, InteractionId interactionId)
        /// {
        ///     Interaction Id;
        ///
        ///     try
        ///     {
        ///         Id = im.CreateInteraction(interactionId);
        ///         string[] toGet = { InteractionAttributeName.RemoteTelephoneNumber };
        ///         IDictionary<string,string> attributes =  Id.GetStringAttributes(toGet);
        ///         string RemoteTelephoneNumber = attributes[InteractionAttributeName.RemoteTelephoneNumber];
        ///         return RemoteTelephoneNumber;
        ///     }
        ///     catch {}
        ///     return (new string (""));
        /// }
        /// </code>
        /// </example>
        /// <exception cref="ArgumentException">
        /// <paramref name="attributeNames"/> is an empty array.
        /// </exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttribute">GetStringAttribute</seealso>
        public IDictionary<string, string> GetStringAttributes(string[] attributeNames)
        {
            // The trace contexts are opened before the try block, so both the argument checks and
            // the exception trace carry the session and interaction id.
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeNames, "attributeNames");

                    // The null check comes first, so null gives ArgumentNullException and an empty
                    // array gives ArgumentException.
                    if (attributeNames.Length == 0)
                    {
                        throw new ArgumentException("attributeNames");
                    }

                    // The result is wrapped read-only, so callers cannot change the dictionary
                    // returned by the implementation.
                    return new PELMEDEX.IceLib.Internal.ReadOnlyDictionary<string, string>(GetStringAttributesImpl(InternalInteractions.AttributeKey.GetKeys(attributeNames)));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    // A bare throw keeps the original stack trace after logging.
                    throw;
                }
            }
        }

        /// <summary>
        /// Asynchronously gets the values of a set of string attributes for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeNames">
        /// A string array of the attributes to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <param name="completedCallback">The callback to call when this method completes.</param>
        /// <param name="userState">A custom object to pass to the completedCallback</param>
        /// <remarks>
        /// Any method that takes an interaction object as a parameter will throw a <see cref="GenericException">GenericException</see> if the
        /// interaction id is valid but the interaction has already been deleted or if the interaction has not yet been received.
        /// </remarks>
        /// <seealso cref="Interaction.GetStringAttributes">Interaction.GetStringAttributes</seealso>
        public void GetStringAttributesAsync(string[] attributeNames,
            EventHandler<GetStringAttributesCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created before the trace scopes, so every trace line for this
            // request, including argument failures, carries it.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                try
                {
                    Guard.ArgumentNotNull(attributeNames, "attributeNames");

                    // Arguments are checked here on the calling thread, so a bad argument throws
                    // at once and is not passed to the callback.
                    if (attributeNames.Length == 0)
                    {
                        throw new ArgumentException("attributeNames");
                    }

                    // The names are stored in the state object. The worker reads them from there
                    // and maps them to keys off the calling thread.
                    var state = new AsyncInteractionState(attributeNames, taskId,
                        completedCallback, userState);
                    // GetStringAttributesAsyncPerformTask does the work and
                    // GetStringAttributesAsyncCompleted raises the callback. The completion reads
                    // Exception and Cancelled from the state, so the returned dictionary may be
                    // null when those are set.
                    _AsyncTaskTracker.PerformTask(state, GetStringAttributesAsyncPerformTask,
                        GetStringAttributesAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        private void GetStringAttributesAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The result is stored on the state and only handed to the caller in the
                    // completion step.
                    asyncState._StringDictionaryReturn = GetStringAttributesImpl(
                        InternalInteractions.AttributeKey.GetKeys(asyncState._StringsValue));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    // The exception is rethrown so the task tracker can record it on the state for
                    // the completion step.
                    throw;
                }
            }
        }
        private void GetStringAttributesAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // The completion reads the result, the exception and the cancel flag from the same
                // state object the perform step wrote.
                var args = new GetStringAttributesCompletedEventArgs(
                    asyncState._StringDictionaryReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // The callback is raised through SafeRaise with this Interaction as sender and the
                // trace topic and instance id.
                EventHelper.SafeRaise(asyncState._GetStringAttributesCompletedCallback,
                    this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Gets the value of a named watched string attribute for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <returns>Returns the value of the specified attribute.</returns>
        /// <remarks>Only attributes specified in the call to <see cref="InteractionsManager.AddInteraction(InteractionId, AttributeWatchList)">AddInteraction</see> may be retrieved.
        /// </remarks>
        /// <example>
        /// <para>
        /// This example gets the remote Telephone Number for an active call in a Telephone's station.
        /// If the interactionId does not refer to a call on this station or if there is no
        /// remote Telephone Number then an empty string is returned.
        /// </para>
        /// <code language="cs">
        /// public string GetRemoteNumber(InteractionsManager im, InteractionId interactionId)
        /// {
        ///     Interaction Id;
        ///     try
        ///     {
        ///         Id = im.CreateInteraction(interactionId);
        ///         string RemoteTelephoneNumber = Id.GetWatchedStringAttribute(InteractionAttributeName.RemoteTelephoneNumber);
        ///         return RemoteTelephoneNumber;
        ///     }
        ///     catch {}
        ///     return (new string (""));
        /// }
        /// </code>
        /// </example>
        /// <exception cref="AttributeNotWatchedException">The specified attribute is not being watched.</exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <remarks>
        /// <note>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </note>
        /// </remarks>
        public string GetWatchedStringAttribute(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Only watched attributes are read. There is no server fallback, unlike
                    // GetDateTimeAttribute.
                    return GetWatchedStringAttributeImpl(InternalInteractions.AttributeKey.GetKey(attributeName));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets if the value of a named watched string attribute for an interaction, such as %a call, was avaliable in the cache.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <param name="value">
        /// The interaction attribute value that was in the cache.
        /// </param>
        /// <returns>
        /// Returns true when the attribute value was avaliable in the cache.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="attributeName"/> was null
        /// </exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <remarks>
        /// <para>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </para>
        /// </remarks>
        public bool TryGetWatchedStringAttribute(string attributeName, out string value)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Passing true here pairs with the NotCachedException catch below. A missing
                    // cache entry becomes a false return instead of an exception.
                    value = _InteractionCache.GetAttributeAsString(InternalInteractions.AttributeKey.GetKey(attributeName), true);
                    // A cached value returns true even when that value is empty.
                    return true;
                }
                catch (NotCachedException)
                {
                    // Not being watched is an expected outcome for this method, so it is traced at
                    // verbose level and value is set to null.
                    TraceTopics.Interactions.error_at_level(I3Trace.TraceLevel_VerboseNote, "The following attribute is not being watched:  {}, InstanceId={}.",
                        attributeName, _InstanceId);
                    value = null;
                }
                catch (Exception ex)
                {
                    // Any other failure is traced with the attribute name and rethrown, so the
                    // caller still sees it.
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
                return false;
            }
        }

        /// <summary>
        /// The name is mapped to an attribute key, then checked against the cache's watch list.
        /// Nothing is sent to the server.
        /// </summary>
        internal bool IsWatchedStringAttributeImpl(string attributeName)
        {
            Guard.ArgumentNotNull(attributeName, "attributeName");
            return _InteractionCache.IsAttributeWatched(InternalInteractions.AttributeKey.GetKey(attributeName));
        }

        internal string GetWatchedStringAttributeImpl(InternalInteractions.AttributeKey attributeKey)
        {
            Guard.ArgumentNotNull(attributeKey, "attributeKey");

            // The value is masked through the sensitive-data context before it is traced. The raw
            // value is only returned, never traced.
            var val = _InteractionCache.GetAttributeAsString(attributeKey);
            TraceTopics.Interactions.note("Attribute:{}, Returning: {}, InstanceId={}", attributeKey.Name,
                _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, val), _InstanceId);
            return val;
        }

        /// <summary>
        /// Gets the values of a named watched string attribute for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <returns>Returns the values of the specified attribute.</returns>
        /// <remarks>Only attributes specified in the call to <see cref="InteractionsManager.AddInteraction(InteractionId, AttributeWatchList)">AddInteraction</see> may be retrieved.
        /// </remarks>
        /// <exception cref="AttributeNotWatchedException">The specified attribute is not being watched.</exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <remarks>
        /// <note>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </note>
        /// </remarks>
        public ReadOnlyCollection<string> GetWatchedStringsAttribute(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Not-watched attributes are not caught here and go back to the caller after
                    // tracing.
                    return GetWatchedStringsAttributeImpl(InternalInteractions.AttributeKey.GetKey(attributeName));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets if the values of a named watched string attribute for an interaction, such as %a call, was avaliable in the cache.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <param name="values">
        /// The interaction attribute values that were in the cache.
        /// </param>
        /// <returns>
        /// Returns true when the attribute value was avaliable in the cache.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="attributeName"/> was null
        /// </exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <remarks>
        /// <para>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </para>
        /// </remarks>
        public bool TryGetWatchedStringsAttribute(string attributeName, out ReadOnlyCollection<string> values)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Multi-valued attributes are stored as one string split on '|'. The result is
                    // wrapped read-only so callers cannot change the array returned from the
                    // cache.
                    values = Array.AsReadOnly(_InteractionCache.GetAttributeAsStrings(InternalInteractions.AttributeKey.GetKey(attributeName), '|', true));
                    return true;
                }
                catch (NotCachedException)
                {
                    TraceTopics.Interactions.error_at_level(I3Trace.TraceLevel_VerboseNote, "The following attribute is not being watched:  {}, InstanceId={}.",
                        attributeName, _InstanceId);
                    // When the attribute is not cached, values is null, not an empty collection.
                    values = null;
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
                return false;
            }
        }
        private ReadOnlyCollection<string> GetWatchedStringsAttributeImpl(InternalInteractions.AttributeKey attributeKey)
        {
            Guard.ArgumentNotNull(attributeKey, "attributeKey");

            // Same '|' split as the Try method. Without the true argument, a not-watched attribute
            // goes back to the caller instead of being reported by a false return.
            var val = Array.AsReadOnly(_InteractionCache.GetAttributeAsStrings(attributeKey, '|'));
            // Turning the collection into text costs work, so it is done only when note-level
            // tracing is on.
            if (TraceTopics.Interactions.should_trace(I3Trace.TraceLevel_Note))
            {
                // The joined values are masked by the sensitive-data context before tracing.
                TraceTopics.Interactions.note("Attribute:{}, Returning: {}, InstanceId={}", attributeKey.Name,
                    this._InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey,
                        StreamHelpers.TraceCollection<string>(null, val, null)), this._InstanceId);
            }
            return val;
        }

        #endregion

        #region DateTime Get Methods

        private DateTime GetDateTimeAttributeImpl(InternalInteractions.AttributeKey attributeKey)
        {
            // Watched attributes are read from the cache, so the rules for empty and unparsable
            // dates match GetWatchedDateTimeAttribute.
            if (_InteractionCache.IsAttributeWatched(attributeKey))
            {
                return GetWatchedDateTimeAttributeImpl(attributeKey);
            }

            TraceTopics.Interactions.note("Fetching unwatched attribute.  Attribute={}, InstanceId={}", attributeKey, _InstanceId);

            // Send the query message.
            _InteractionCache.InteractionsManager.Session.CheckSession();

            Message msg = CreateQueryMessage(attributeKey);
            Message response = _InteractionCache.InteractionsManager.Session.SendMessage(msg);

            string returnValue = ReadAttribute(_InteractionCache.InteractionsManager.Session.CultureInfo, response);

            DateTime returnDate;
            // A null or empty value becomes new DateTime(), which is midnight on 1 January 0001.
            // Callers cannot tell "no value" apart from that date, and the watched path does the
            // same.
            if (String.IsNullOrEmpty(returnValue))
            {
                returnDate = new DateTime();
            }
            else
            {
                try
                {
                    // The server string is treated as UTC and converted to the session's local
                    // time.
                    returnDate = InteractionsManager.Session.UtcStringToLocalTime(returnValue);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex,
                        "Error converting {} attribute's date [{}] to DateTime, defaulting to new DateTime()", attributeKey,
                        returnValue);
                    returnDate = new DateTime();
                }
            }
            // returnDate is formatted with ToString() and passed through the sensitive-data
            // context before tracing.
            TraceTopics.Interactions.note("Attribute={}, Returning={}, InstanceId={}", attributeKey,
                _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, returnDate.ToString()),
                _InstanceId);
            return returnDate;
        }

        /// <summary>
        /// Gets the value of a dateTime attribute for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <returns>Returns the value of the specified attribute.</returns>
        /// <remarks>This method may be called even if the attribute was not specified in the call to <see cref="InteractionsManager.AddInteraction(InteractionId, AttributeWatchList)">AddInteraction</see>, but if it was not, there
        /// will be an overhead associated with this get call.  Also note that if the interaction is removed from the Interaction
        /// Server prior to getting this attribute then this method may throw an exception. The caller should take care in handling
        /// and logging this exception.
        /// <note>
        /// Remember to set the <see cref="InteractionsManager.EnableUnwatchedInteractions">EnableUnwatchedInteractions</see> flag in the <see cref="InteractionsManager">InteractionsManager</see> in
        /// order to enable support for getting unwatched calls.
        /// </note>
        /// </remarks>
        /// <example>
        /// <para>
        /// This example gets the call type for a call on a station.
        /// </para>
        /// <code language="cs">
        /// public string GetCallType(InteractionsManager im, InteractionId interactionId)
        /// {
        ///     Interaction Id;
        ///     try
        ///     {
        ///         Id = im.CreateInteraction(interactionId);
        ///         string CallType = Id.GetStringAttribute(InteractionAttributeName.CallType);
        ///         return CallType;
        ///     }
        ///     catch {}
        ///     return (new string (""));
        /// }
        /// </code>
        /// </example>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetBooleanAttribute">GetBooleanAttribute</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <seealso cref="GetDateTimeAttributeAsync">GetDateTimeAttributeAsync</seealso>
        /// <seealso cref="GetWatchedDateTimeAttribute">GetWatchedDateTimeAttribute</seealso>
        /// <remarks>
        /// <note>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </note>
        /// <para>
        /// Why has this method changed between previous releases?
        /// </para>
        /// <para>
        /// The most common complaint about attribute interfaces in the Interaction class was that they had too much
        /// overhead and extra complexity that was unnecessary to fetch a single attribute.  In addition
        /// many consumers of the IceLib API have their own abstractions around the model
        /// template that translates attributes into more strongly named properties.  For example, a
        /// common call might do <code>myCall.RemoteTelephoneNumber</code> to get a telephone number, where the
        /// myCall class is an object that abstracts the interaction IceLib object.
        /// Interaction subclasses arrived at creating some named methods where don't have to go through
        /// the attribute model, for example <code>GetRemoteTelephoneNumber</code> was added to
        /// Call class.
        /// </para>
        /// <para>
        /// Note that even methods such as the <see cref="GetStringAttributes">GetStringAttributes</see> suffer from performance problems if
        /// you only want one attribute.  While you can call it with an array that has a
        /// length of one, setting up and tearing down the array as well as going through the loop in the code
        /// to support the list of attributes is more computationally intensive than calling a method such as
        /// <see cref="GetStringAttribute">GetStringAttribute</see>.
        /// </para>
        /// <para>
        /// To factor the overhead, multiple overloads are provided to get attributes by different datatypes.
        /// That also cuts down on unneeded conversions to string by implementies that already have the response
        /// as a string.  For example, an implementor may call <see cref="GetStringAttribute">GetStringAttribute</see>
        /// to implement <see cref="GetBooleanAttribute">GetBooleanAttribute</see> by calling it with
        /// "1".EqualsIgnoreCase(retaval), where the previous implementation called
        /// <see cref="GetStringAttributes">GetStringAttributes</see> with an array of one element as well as initialing a bool and doing a TryParse.
        /// </para>
        /// <para>
        /// A final consideration is syntatic sugar.  We are beyond many complains about this syntax, but <see cref="GetStringAttributes">GetStringAttributes</see>
        /// is much harder to read than say <see cref="GetBooleanAttribute">GetBooleanAttribute</see>.
        /// </para>
        /// <para>
        /// The Watched and Fetch methods are separate because the caching layer is very different
        /// with watch.  The Fetch methods have no backing caches and require a separate way to store their
        /// attributes between reads.
        /// </para>
        /// </remarks>
        public DateTime GetDateTimeAttribute(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Falls back to a server query when the attribute is not watched.
                    return GetDateTimeAttributeImpl(InternalInteractions.AttributeKey.GetKey(attributeName));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the value of a date time attribute for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <param name="completedCallback">The callback to call when this method completes.</param>
        /// <param name="userState">A custom object to pass to the completedCallback</param>
        /// <seealso cref="Interaction.GetDateTimeAttribute">Interaction.GetDateTimeAttribute</seealso>
        public void GetDateTimeAttributeAsync(string attributeName,
            EventHandler<GetAttributeCompletedEventArgs<DateTime>> completedCallback, object userState)
        {
            // The task id is made before the trace scopes so the argument check is traced with it.
            var taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                try
                {
                    // Only null is rejected here. An unknown name fails later inside the task and
                    // reaches the callback.
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    var state = new AsyncInteractionState(attributeName, taskId,
                        completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(state, GetDateTimeAttributeAsyncPerformTask,
                        GetDateTimeAttributeAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        private void GetDateTimeAttributeAsyncPerformTask(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                TraceTopics.Interactions.status("InstanceId={}", _InstanceId);
                try
                {
                    // The key is taken from the stored name on the worker, so GetKey failures are
                    // also reported through the callback.
                    asyncState._DateTimeReturn = GetDateTimeAttributeImpl(
                        InternalInteractions.AttributeKey.GetKey(asyncState._StringValue));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        private void GetDateTimeAttributeAsyncCompleted(AsyncInteractionState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            {
                // The attribute name is passed back with the value so a shared callback can tell
                // its requests apart.
                var args = new GetAttributeCompletedEventArgs<DateTime>(
                    asyncState._StringValue,
                    asyncState._DateTimeReturn,
                    asyncState.Exception, asyncState.Cancelled, asyncState.UserState);

                // The DateTime callback is raised through the same SafeRaise call as the string
                // callback.
                EventHelper.SafeRaise(asyncState._GetDateTimeAttributeCompletedCallback,
                    this, args, TraceTopics.Interactions, _InstanceId);
            }
        }

        /// <summary>
        /// Gets the value of a watched date time attribute for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <returns>Returns the value of the specified attribute.</returns>
        /// <remarks>Only attributes specified in the call to <see cref="InteractionsManager.AddInteraction(InteractionId, AttributeWatchList)">AddInteraction</see> may be retrieved.
        /// </remarks>
        /// <example>
        /// <para>
        /// This example gets the call type for a call on a station.
        /// </para>
        /// <code language="cs">
        /// public string GetCallType(InteractionsManager im, InteractionId interactionId)
        /// {
        ///     Interaction Id;
        ///     try
        ///     {
        ///         Id = im.CreateInteraction(interactionId);
        ///         string CallType = Id.GetWatchedStringAttribute(InteractionAttributeName.CallType);
        ///         return CallType;
        ///     }
        ///     catch {}
        ///     return (new string (""));
        /// }
        /// </code>
        /// </example>
        /// <exception cref="AttributeNotWatchedException">The specified attribute is not being watched.</exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <seealso cref="GetDateTimeAttribute">GetDateTimeAttribute</seealso>
        /// <remarks>
        /// <note>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </note>
        /// </remarks>
        public DateTime GetWatchedDateTimeAttribute(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Cache only. Empty or bad dates come back as new DateTime() and do not throw.
                    return GetWatchedDateTimeAttributeImpl(InternalInteractions.AttributeKey.GetKey(attributeName));
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets if the value of a named watched date time attribute for an interaction, such as %a call, was avaliable in the cache.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <param name="value">
        /// The interaction attribute value that was in the cache.
        /// </param>
        /// <returns>
        /// Returns true when the attribute value was avaliable in the cache.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="attributeName"/> was null
        /// </exception>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <remarks>
        /// <para>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </para>
        /// </remarks>
        public bool TryGetWatchedDateTimeAttribute(string attributeName, out DateTime value)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    var attributeKey = InternalInteractions.AttributeKey.GetKey(attributeName);
                    var str = _InteractionCache.GetAttributeAsString(attributeKey, true);
                    // An empty or null cached value returns true with new DateTime(). The
                    // attribute is watched; it simply has no date.
                    if (String.IsNullOrEmpty(str))
                    {
                        value = new DateTime();
                        return true;
                    }

                    try
                    {
                        // Same UTC-to-local conversion as the fetch path.
                        value = InteractionsManager.Session.UtcStringToLocalTime(str);
                        return true;
                    }
                    catch
                    {
                        TraceTopics.Interactions.error_at_level(I3Trace.TraceLevel_VerboseNote, "Error converting date [{}] for attribute {} to DateTime, defaulting to new DateTime()", str, attributeKey);
                        value = new DateTime();
                    }
                }
                catch (NotCachedException)
                {
                    TraceTopics.Interactions.error_at_level(I3Trace.TraceLevel_VerboseNote, "The following attribute is not being watched:  {}, InstanceId={}.",
                        attributeName, _InstanceId);
                    value = new DateTime();
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Attribute={}, InstanceId={}", attributeName, _InstanceId);
                    throw;
                }
                return false;
            }
        }

        internal DateTime GetWatchedDateTimeAttributeImpl(InternalInteractions.AttributeKey attributeKey)
        {
            // This call has no second argument, unlike the Try methods. A not-watched attribute is
            // not caught here and goes back to the caller.
            var str = _InteractionCache.GetAttributeAsString(attributeKey);
            DateTime returnDate2;
            // Empty and unparsable values both give new DateTime(), the same as
            // GetDateTimeAttributeImpl.
            if (String.IsNullOrEmpty(str))
            {
                returnDate2 = new DateTime();
            }
            else
            {
                try
                {
                    returnDate2 = InteractionsManager.Session.UtcStringToLocalTime(str);
                }
                catch (Exception ex)
                {
                    TraceTopics.Interactions.exception(ex, "Error converting date [{}] for attribute {} to DateTime, defaulting to new DateTime()", str, attributeKey);
                    returnDate2 = new DateTime();
                }
            }
            TraceTopics.Interactions.note("Attribute:{}, Returning: {}, InstanceId={}", attributeKey,
                _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, returnDate2.ToString()), _InstanceId);

            return returnDate2;
        }

        #endregion

        #region Bool Get Methods

        private bool GetBooleanAttributeImpl(InternalInteractions.AttributeKey attributeKey)
        {
            // A watched attribute is answered from the local cache with no server round trip. Only
            // unwatched attributes reach the query message below.
            if (_InteractionCache.IsAttributeWatched(attributeKey))
            {
                return GetWatchedBooleanAttributeImpl(attributeKey);
            }

            TraceTopics.Interactions.note("Fetching unwatched attribute.  Attribute={}, InstanceId={}", attributeKey, _InstanceId);

            // Send the query message.
            _InteractionCache.InteractionsManager.Session.CheckSession();

            Message msg = CreateQueryMessage(attributeKey);
            Message response = _InteractionCache.InteractionsManager.Session.SendMessage(msg);

            // The reply is read with the session's culture, the same way the DateTime fetch reads
            // it, so both fetch paths turn the response into text alike.
            string returnValue = ReadAttribute(_InteractionCache.InteractionsManager.Session.CultureInfo, response);
            // The value goes through the sensitive-data context before it is traced, so the trace
            // holds its masked form, not the raw text.
            TraceTopics.Interactions.note("Attribute={}, Returning={}, InstanceId={}", attributeKey,
                _InteractionCache.InteractionsManager.SensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(attributeKey, returnValue), _InstanceId);

            // Only the exact text "1" counts as true. "0", "true", an empty string, null or any
            // other value all give false, so a value that is missing looks the same as a false
            // one. Watched attributes never reach this line; they are decided by
            // GetWatchedBooleanAttributeImpl.
            return returnValue == "1";
        }

        /// <summary>
        /// Gets the value of a boolean attribute for an interaction, such as %a call.
        /// </summary>
        /// <param name="attributeName">
        /// The name of the attribute to get, <see cref="InteractionAttributeName">InteractionAttributeName</see>.
        /// </param>
        /// <returns>Returns the value of the specified attribute.</returns>
        /// <remarks>This method may be called even if the attribute was not specified in the call to <see cref="InteractionsManager.AddInteraction(InteractionId, AttributeWatchList)">AddInteraction</see>, but if it was not, there
        /// will be an overhead associated with this get call.  Also note that if the interaction is removed from the Interaction
        /// Server prior to getting this attribute then this method may throw an exception. The caller should take care in handling
        /// and logging this exception.
        /// <note>
        /// Remember to set the <see cref="InteractionsManager.EnableUnwatchedInteractions">EnableUnwatchedInteractions</see> flag in the <see cref="InteractionsManager">InteractionsManager</see> in
        /// order to enable support for getting unwatched calls.
        /// </note>
        /// </remarks>
        /// <example>
        /// <para>
        /// Determines if the call is in queue, StandardAttributeName.IsQueued returns 1 queued or 0 not queued.
        /// </para>
        /// <code language="cs">
        ///    if (interaction.GetBooleanAttribute(StandardAttributeName.IsQueued))
        ///    {
        ///        _TextBlockInQueue.Text = "In Queue";
        ///    }
        /// </code>
        /// </example>
        /// <example cref="GetDateTimeAttribute">See GetDateTimeAttribute for further examples.</example>
        /// <seealso cref="InteractionAttributeName">InteractionAttributeName</seealso>
        /// <seealso cref="GetStringAttributes">GetStringAttributes</seealso>
        /// <seealso cref="GetDateTimeAttributeAsync">GetDateTimeAttributeAsync</seealso>
        /// <seealso cref="GetWatchedDateTimeAttribute">GetWatchedDateTimeAttribute</seealso>
        /// <remarks>
        /// <note>
        /// Any method that takes an interaction object as a parameter will throw a
        /// <see cref="GenericException">GenericException</see> if the interaction id is
        /// valid but the interaction has already been deleted or if the interaction has
        /// not yet been received.
        /// </note>
        /// <para>
        /// Why has this method changed between previous releases?
        /// </para>
        /// <para>
        /// The most common complaint about attribute interfaces in the Interaction class was that they had too much
        /// overhead and extra complexity that was unnecessary to fetch a single attribute.  In addition
        /// many consumers of the IceLib API have their own abstractions around the model
        /// template that translates attributes into more strongly named properties.  For example, a
        /// common call might do <code>myCall.RemoteTelephoneNumber</code> to get a telephone number, where the
        /// myCall class is an object that abstracts the interaction IceLib object.
        /// Interaction subclasses arrived at creating some named methods where don't have to go through
        /// the attribute model, for example <code>GetRemoteTelephoneNumber</code> was added to
        /// Call class.
        /// </para>
        /// <para>
        /// Note that even methods such as the <see cref="GetStringAttributes">GetStringAttributes</see> suffer from performance problems if
        /// you only want one attribute.  While you can call it with an array that has a
        /// length of one, setting up and tearing down the array as well as going through the loop in the code
        /// to support the list of attributes is more computationally intensive than calling a method such as
        /// <see cref="GetStringAttribute">GetStringAttribute</see>.
        /// </para>
        /// <para>
        /// To factor the overhead, multiple overloads are provided to get attributes by different datatypes.
        /// That also cuts down on unneeded conversions to string by implementies that already have the response
        /// as a string.
        /// For example, an implementor may call <see cref="GetStringAttribute">GetStringAttribute</see>
        /// to implement <see cref="GetBooleanAttribute">GetBooleanAttribute</see> by calling it with
        /// "1".EqualsIgnoreCase(retaval), where the previous implementation called GetStringAttributes(new string [ 1 ]{ attributeName })
        /// as well as initialing a bool and doing a TryParse.
        /// </para>
        /// <para>
        /// A final consideration is syntatic sugar.  We are beyond many complains about this syntax, but <see cref="GetStringAttributes">GetStringAttributes</see>
        /// is much harder to read than say <see cref="GetBooleanAttribute">GetBooleanAttribute</see>.
        /// </para>
        /// <para>
        /// The Watched and Fetch methods are separate because the caching layer is very different
        /// with watch.  The Fetch methods have no backing caches and require a separate way to store their
        /// attributes between reads.
        /// </para>
        /// </remarks>
        public bool GetBooleanAttribute(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_InteractionCache.InteractionsManager.Session))
            using (TraceContext.InteractionId.create(_InteractionCache.InteractionId.WireId))
            using (TraceTopics.Interactions.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    // Watched attributes come from the cache; unwatched ones are queried from the
                    // server and are true only for "1".
                    return GetBooleanAttributeImpl(InternalInteractions.AttributeKey.GetKey(attributeName));
                }
                catch (Exception ex)
                {
                    // Unlike the other getters, this trace does not include the attribute name.
                    TraceTopics.Interactions.exception(ex, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        #endregion

        #endregion
    }
}
