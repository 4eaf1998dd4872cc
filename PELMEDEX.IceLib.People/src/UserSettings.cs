/*
 * Exposes one person's user settings as a thin front over a shared settings cache taken from the
 * people manager, offering reads, writes and attribute watching in both blocking and
 * callback-based forms. Every public entry point sets a session trace context, runs its argument
 * checks, then either calls the cache directly through a small Impl method or packs its arguments
 * into an AsyncUserSettingsState and hands it to the task tracker with a perform handler and a
 * completion handler. The perform handlers unpack the same state fields and call the same Impl
 * methods, so sync and async paths share one route into the cache. The completion handlers turn
 * the state's Exception, Cancelled and UserState into AsyncCompletedEventArgs for the caller's
 * callback. Change notifications come back through OnAttributeValuesChanged, which raises
 * WatchedAttributesChanged with this object as sender.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    #region class UserSettings

    /// <summary>
    /// Provides information for a user's settings.
    /// </summary>
    public class UserSettings
    {
        #region class AsyncUserSettingsState

        /// <summary>
        /// Carries the arguments of one async request from the public Async method to its perform
        /// and completion handlers, on top of the task id and user state kept by the base class.
        /// Each constructor fills only the fields its operation needs; the rest stay null or false,
        /// and each perform handler reads only the fields its matching constructor set.
        /// </summary>
        private class AsyncUserSettingsState : IceLib.Internal.AsyncTaskState
        {
            /// <summary>
            /// Caller's callback; the completion handlers pass it to SafeRaise together with this
            /// object and the built event args.
            /// </summary>
            public readonly AsyncCompletedEventHandler CompletedCallback;
            /// <summary>
            /// Attribute names to watch for StartWatching, names to add for
            /// ChangeWatchedAttributes, or the values to write for the SetAttribute forms,
            /// depending on which constructor built the state.
            /// </summary>
            public readonly string[] StringsValue;
            /// <summary>
            /// Names to remove; only set by the ChangeWatchedAttributes constructor.
            /// </summary>
            public readonly string[] StringsValue2;
            /// <summary>
            /// The single attribute name for the SetAttribute forms; null for all other operations.
            /// </summary>
            public readonly string StringValue;
            /// <summary>
            /// The replaceExisting flag for ChangeWatchedAttributes; false for every other
            /// operation because no other constructor sets it.
            /// </summary>
            public readonly bool BooleanValue;

            /// <summary>
            /// Used by StopWatchingAsync, which needs no arguments beyond the callback and user
            /// state.
            /// </summary>
            public AsyncUserSettingsState(long taskId, AsyncCompletedEventHandler completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by StartWatchingAsync; the names array is stored as the same reference the
            /// caller passed in.
            /// </summary>
            public AsyncUserSettingsState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback,
                                   object userState)
                : base(taskId, userState)
            {
                StringsValue = stringsValue;
                CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by ChangeWatchedAttributesAsync; either array may be null here, since the
            /// public method only rejects null elements, not null arrays.
            /// </summary>
            public AsyncUserSettingsState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId,
                                          AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                StringsValue = stringsValue;
                StringsValue2 = stringsValue2;
                BooleanValue = booleanValue;
                CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Shared by SetAttributeFromStringsAsync, SetAttributeFromStringAsync and
            /// SetAttributeFromBoolAsync, which all reduce their value to a string array before
            /// building the state.
            /// </summary>
            public AsyncUserSettingsState(string stringValue, string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback,
                                          object userState)
                : base(taskId, userState)
            {
                StringValue = stringValue;
                StringsValue = stringsValue;
                CompletedCallback = completedCallback;
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Instance id for debug tracing
        /// </summary>
        internal readonly IceLib.Internal.InstanceId _InstanceId = new IceLib.Internal.InstanceId();

        /// <summary>
        /// User settings cache
        /// </summary>
        internal UserSettingsCache _UserSettingsCache;

        /// <summary>
        /// Issues task ids and runs the perform/completed handler pairs; only assigned by the
        /// public constructor, together with the cache.
        /// </summary>
        private readonly IceLib.Internal.AsyncTaskTracker<AsyncUserSettingsState> _AsyncTaskTracker;


        #endregion

        #region Constructors

        /// <summary>
        /// Hide default constructor
        /// </summary>
        UserSettings()
        {
        }

        /// <summary>
        /// Constructor for UserSettings object
        /// </summary>
        /// <param name="peopleManager">People manager that this attribute is retrieved for</param>
        public UserSettings(PeopleManager peopleManager)
        {
            // Checked before the manager's Session and UserSettingsCache are read on the next
            // lines.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");

            // The tracker is bound to the manager's session, the same session every method later
            // reads back through the cache for its trace context.
            _AsyncTaskTracker = new IceLib.Internal.AsyncTaskTracker<AsyncUserSettingsState>(peopleManager.Session);
            // The cache is taken from the manager rather than created here, so all UserSettings
            // objects built on one manager share the same cache and its watch bookkeeping.
            _UserSettingsCache = peopleManager.UserSettingsCache;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Read through the cache, so it returns whatever manager the cache points to, not a
        /// reference kept by this object.
        /// </summary>
        internal PeopleManager PeopleManager
        {
            get { return _UserSettingsCache.PeopleManager; }
        }

        /// <summary>
        /// Gets the value for an attribute as a string.
        /// </summary>
        /// <param name="attributeName">The attribute id.</param>
        /// <returns>The attribute value as a string, or <b>null</b> if the attribute's value is <b>null</b>.</returns>
         public string GetAttributeAsString(string attributeName)
        {
            // Puts the session id into the trace context for the whole call; disposing it at the
            // end of the using block ends that context, even when an exception leaves the block.
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            {
                try
                {
                     // The read is answered by the cache; this method adds no conversion or
                     // defaulting of its own.
                     return _UserSettingsCache.GetAttributeAsString(attributeName);

                }
                catch (Exception e)
                {
                    // Logs the failure with this object's instance id, then rethrows with a bare
                    // throw so the caller sees the original exception and stack trace unchanged.
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the value for an attribute as a string array.
        /// </summary>
        /// <param name="attributeName">The attribute id.</param>
        /// <returns>The attribute value as a string array, or <b>null</b> if the attribute's values are <b>null</b>.</returns>
        public string[] GetAttributeAsStrings(string attributeName)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            {
                try
                {
                    return _UserSettingsCache.GetAttributeAsStrings(attributeName);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the value for an attribute as a boolean.
        /// </summary>
        /// <param name="attributeName">The attribute id.</param>
        /// <returns>The attribute value as a boolean.</returns>
        public bool GetAttributeAsBool(string attributeName)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            {
                try
                {
                    // Goes through the public string getter, which opens its own trace context and
                    // catch block, so a failure from the cache is logged by both catch blocks
                    // before it reaches the caller.
                    string attributeValue = GetAttributeAsString(attributeName);
                    // Only the exact, case-sensitive string "Yes" maps to true; null, "No", "yes"
                    // or any other text yields false. This matches the "Yes"/"No" strings that the
                    // bool setters write, so a value written by SetAttributeFromBool reads back
                    // unchanged.
                    return (attributeValue == "Yes");
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Occurs when the values for a watched attribute have changed.
        /// </summary>
        public event EventHandler<WatchedAttributesEventArgs> WatchedAttributesChanged;

        /// <summary>
        /// Notifies clients that the value for the specified attributes have changed.
        /// </summary>
        /// <param name="attributesThatChanged">The string array that contains the attribute ids of the attributes that changed.</param>
        internal void OnAttributeValuesChanged(string[] attributesThatChanged)
        {
            // The changed-names array is handed to the event args as received, without checks or
            // copying here.
            WatchedAttributesEventArgs args = new WatchedAttributesEventArgs(attributesThatChanged);

            // The event is raised with this UserSettings as sender; the people id and instance id
            // are passed along for SafeRaise's tracing.
            IceLib.Internal.EventHelper.SafeRaise(
                WatchedAttributesChanged,
                this,
                args,
                TraceTopics.People,
                _InstanceId,
                PeopleManager.PeopleId);
        }

        /// <summary>
        /// Determines whether this object is watching attributes.
        /// </summary>
        /// <returns>
        /// <b>true</b> if watching any attribute; otherwise, <b>false</b>.
        /// </returns>
        public bool IsWatching()
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            {
                try
                {
                    // A null attribute name asks the cache about any watched attribute for this
                    // object, which is how this overload differs from the named one below.
                    return _UserSettingsCache.IsWatching(this, null);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines whether this object is watching the specified attribute.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns>
        /// <b>true</b> if watching the specified attribute; otherwise, <b>false</b>.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="attributeName"/> is <b>null</b>.</exception>
        public bool IsWatching(string attributeName)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            {
                try
                {
                    // Rejecting null here keeps a missing name from reaching the cache as null,
                    // which the parameterless overload uses to mean any attribute.
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    return _UserSettingsCache.IsWatching(this, attributeName);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Shared by the blocking and async start paths, so both register this object with the
        /// cache in the same way.
        /// </summary>
        void StartWatchingImpl(string[] attributeNames)
        {
            // The cache is given this object, so it can record the watch against it and later
            // deliver changes through OnAttributeValuesChanged.
            _UserSettingsCache.StartWatching(this, attributeNames);
        }

        /// <summary>
        /// Starts watching the specified attribute names.
        /// </summary>
        /// <param name="attributeNames">The attribute names.</param>
         public void StartWatching(string[] attributeNames)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                // Logs the requested names before validation, so a call rejected by the guard
                // still shows its arguments in the trace.
                TraceTopics.People.status("Invoked. peopleId={} [{}], InstanceId={}", _UserSettingsCache.PeopleManager.PeopleId, IceLib.Internal.StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);

                try
                {
                    // Validated here, not in the Impl method, so the async perform handler relies
                    // on its public caller having run this guard first.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    StartWatchingImpl(attributeNames);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }    
        }

        /// <summary>
        /// Starts watching the specified attribute names asynchronously.
        /// </summary>
        /// <param name="attributeNames">The attribute names to start watching.</param>
        /// <param name="completedCallback">The method to call when the watch is completed.</param>
        /// <param name="userState">The state that is passed to the caller.</param>
        public void StartWatchingAsync(string[] attributeNames, AsyncCompletedEventHandler completedCallback,
                                       object userState)
        {
            // The task id is created before any trace scope opens, so the IceLibTaskId scope below
            // can tag every trace line of this call, including argument failures.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={} [{}], InstanceId={}", _UserSettingsCache.PeopleManager.PeopleId, IceLib.Internal.StreamHelpers.TraceArray("attributeNames=", attributeNames), _InstanceId);

                try
                {
                    // Runs on the calling thread before the task is handed over, so bad arguments
                    // throw straight to the caller and the completion callback is not raised for
                    // them.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    // Stores the caller's array reference, so changes the caller makes to that
                    // array before the perform handler reads it will be seen by the task.
                    AsyncUserSettingsState asyncState = new AsyncUserSettingsState(attributeNames, taskId, completedCallback, userState);
                    // The tracker receives the state plus the perform and completion handlers; the
                    // completion handler reads the outcome from the state's Exception and
                    // Cancelled properties.
                    _AsyncTaskTracker.PerformTask(asyncState, StartWatchingAsyncPerformTask, StartWatchingAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        /// <summary>
        /// Restores the session and task-id trace context from the state, so trace lines written
        /// while the task runs carry the same task id as the call that queued it.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    // Reads only StringsValue, the one field StartWatchingAsync's constructor
                    // filled.
                    StartWatchingImpl(asyncState.StringsValue);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the standard completed-event arguments from the state and raises the caller's
        /// callback through SafeRaise with this object as sender.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            { 
                // Exception and Cancelled come from the state rather than from a catch here, so a
                // failure in the perform handler reaches the callback through the state's
                // Exception, not as a throw from this method.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                IceLib.Internal.EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    args,
                    TraceTopics.People,
                    _InstanceId,
                    PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// Takes no names: the cache is asked to drop every watch recorded for this object.
        /// </summary>
        void StopWatchingImpl()
        {
            _UserSettingsCache.StopWatching(this);
        }

        /// <summary>
        /// Stops watching the attributes watched by this object.
        /// </summary>
        public void StopWatching()
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops watching the UserSetting attributes asynchronously and raises the completedCallback.
        /// </summary>
        /// <param name="completedCallback">The method to call when the watch is completed.</param>
        /// <param name="userState">The state that is passed to the caller.</param>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Created outside the trace scopes for the same reason as in StartWatchingAsync: the
            // task-id scope needs the id before it opens.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    // No argument checks precede this, so the only synchronous failures possible
                    // are those raised while creating the state or starting the task.
                    AsyncUserSettingsState asyncState = new AsyncUserSettingsState(taskId, completedCallback, userState);
                    // Same handler pairing as the start path, with the stop handlers in place of
                    // the start handlers.
                    _AsyncTaskTracker.PerformTask(asyncState, StopWatchingAsyncPerformTask, StopWatchingAsyncCompleted);
                }
                catch (Exception e)
                {

                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Calls the same Impl as the blocking StopWatching, so both forms stop watching in exactly
        /// the same way.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StopWatchingImpl();
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Identical in shape to the other completion handlers: the outcome is taken from the state
        /// and delivered through SafeRaise.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                IceLib.Internal.EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    args,
                    TraceTopics.People,
                    _InstanceId,
                    PeopleManager.PeopleId);
            }
        }
       
        /// <summary>
        /// Converts one name and its values into the cache's batch shape of parallel arrays.
        /// Example: name "A" with values {"x","y"} becomes names {"A"} and values {{"x","y"}}, so
        /// index 0 of each array belongs together.
        /// </summary>
        void SetAttributeFromStringsImpl(string attributeName, string[] attributeValues)
        {
            // Every set path in this class, sync or async, bool, single string or string array,
            // ends in this one cache call.
            _UserSettingsCache.SetAttribute(new[] { attributeName }, new[] { attributeValues });
        }

        /// <summary>
        /// Sets an attribute to the specified string values.
        /// </summary>
        /// <param name="attributeName">The attribute id.</param>
        /// <param name="attributeValues">The value of the attribute.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="attributeValues"/> is <b>null</b>.</exception>
         public void SetAttributeFromStrings(string attributeName, string[] attributeValues)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={} [attributeName={}], InstanceId={}", _UserSettingsCache.PeopleManager.PeopleId, attributeName, _InstanceId);

                try
                {
                    // The name must be neither null nor empty, a stricter check than the null-only
                    // check applied to the values.
                    Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");
                    // An empty values array passes this check and is written as an attribute with
                    // no values.
                    Guard.ArgumentNotNull(attributeValues, "attributeValues");

                    SetAttributeFromStringsImpl(attributeName, attributeValues);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }        
        }

        /// <summary>
        /// Sets the attribute from strings asynchronously.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValues">The attribute values.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// attributeName is null
        /// or
        /// attributeValues is null
        /// </exception>
        public void SetAttributeFromStringsAsync(string attributeName, string[] attributeValues, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Created before the trace scopes open, so the task-id scope can tag the whole call.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={} [attributeNames={}], InstanceId={}", _UserSettingsCache.PeopleManager.PeopleId, attributeName, _InstanceId);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");
                    Guard.ArgumentNotNull(attributeValues, "attributeValues");

                    // The name goes into StringValue and the values into StringsValue, the two
                    // fields SetAttributeFromStringsAsyncPerformTask reads.
                    AsyncUserSettingsState asyncState = new AsyncUserSettingsState(attributeName, attributeValues, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetAttributeFromStringsAsyncPerformTask, SetAttributeFromStringsAsyncCompleted);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }

        }

        /// <summary>
        /// Shared by all three async set methods, since each stores its value as a string array
        /// under the same two state fields.
        /// </summary>
        private void SetAttributeFromStringsAsyncPerformTask(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    // StringValue and StringsValue are set together only by the fourth state
                    // constructor, which every async set method uses.
                    SetAttributeFromStringsImpl(asyncState.StringValue, asyncState.StringsValue);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Also the completion handler for the single-string and bool async setters, so their
        /// callbacks are raised exactly like this one.
        /// </summary>
        private void SetAttributeFromStringsAsyncCompleted(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            { 
                   AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                   IceLib.Internal.EventHelper.SafeRaise(
                       asyncState.CompletedCallback,
                       this,
                       args,
                       TraceTopics.People,
                       _InstanceId,
                       PeopleManager.PeopleId);
            }
        }
              

        /// <summary>
        /// Sets an attribute to the specified string value.
        /// </summary>
        /// <param name="attributeName">The attribute id.</param>
        /// <param name="attributeValue">The attribute's value.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="attributeValue"/> is <b>null</b>.</exception>
         public void SetAttributeFromString(string attributeName, string attributeValue)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={} [attributeName={}], InstanceId={}", _UserSettingsCache.PeopleManager.PeopleId, attributeName, _InstanceId);

                try
                {
                    // Same checks as the array form: the name must be non-empty and the single
                    // value non-null.
                    Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");
                    Guard.ArgumentNotNull(attributeValue, "attributeValue");

                    // Wrapping the value in a one-element array lets it reuse the array path, so
                    // "v" is stored as values {"v"}.
                    SetAttributeFromStringsImpl(attributeName, new[] { attributeValue });
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
         }

        /// <summary>
        /// Sets the attribute from string asynchronously.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// attributeName is null
        /// or
        /// attributeValue is null
        /// </exception>
        public void SetAttributeFromStringAsync(string attributeName, string attributeValue, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Created before the trace scopes open, so the task-id scope covers validation as well
            // as the hand-off.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={} [{}], InstanceId=attributeName={}", _UserSettingsCache.PeopleManager.PeopleId, attributeName, _InstanceId);

            try
            {
                Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");
                Guard.ArgumentNotNull(attributeValue, "attributeValue");

                // Wraps the value in a one-element array so the state has the same shape the
                // shared string-array perform handler expects.
                AsyncUserSettingsState asyncState = new AsyncUserSettingsState(attributeName, new[] { attributeValue }, taskId, completedCallback, userState);
                // Reuses the string-array handlers, so this call behaves from here on exactly like
                // SetAttributeFromStringsAsync with a one-element array.
                _AsyncTaskTracker.PerformTask(asyncState, SetAttributeFromStringsAsyncPerformTask, SetAttributeFromStringsAsyncCompleted);
                   
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }

        }

        /// <summary>
        /// Sets the attribute from bool.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">if set to <b>true</b> [attribute value].</param>
        public void SetAttributeFromBool(string attributeName, bool attributeValue)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={} [attributeName={}], InstanceId={}", _UserSettingsCache.PeopleManager.PeopleId, attributeName, _InstanceId);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");

                    // true is written as "Yes" and false as "No", the strings GetAttributeAsBool
                    // compares against; only "Yes" reads back as true.
                    SetAttributeFromStringsImpl(attributeName, new[] { attributeValue ? "Yes" : "No" });
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }   
        }

        /// <summary>
        /// Sets the attribute from bool async.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">if set to <b>true</b> [attribute value].</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// attributeName is null
        /// </exception>
        public void SetAttributeFromBoolAsync(string attributeName, bool attributeValue, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))   
            {
                TraceTopics.People.status("Invoked. peopleId={} [{}], InstanceId=attributeName={}", _UserSettingsCache.PeopleManager.PeopleId, attributeName, _InstanceId);

                try
                {
                    Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");

                    // Converts the bool to "Yes" or "No" before the task is queued, so the perform
                    // handler only ever sees strings.
                    AsyncUserSettingsState asyncState = new AsyncUserSettingsState(attributeName, new[] { attributeValue ? "Yes" : "No" }, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, SetAttributeFromStringsAsyncPerformTask, SetAttributeFromStringsAsyncCompleted);

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }

            }
        }

        /// <summary>
        /// Passes both name lists and the replace flag through to the cache unchanged; any null
        /// array reaches the cache as null.
        /// </summary>
        void ChangeWatchedAttributesImpl(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            _UserSettingsCache.ChangeWatchedAttributes(this, attributeNamesToAdd, attributeNamesToRemove, replaceExisting);
        }

        /// <summary>
        /// Changes the watched attributes in a user's setting.
        /// </summary>
        /// <param name="attributeNamesToAdd">The attribute ids to add.</param>
        /// <param name="attributeNamesToRemove">The attribute ids to remove.</param>
        /// <param name="replaceExisting">Whether to replace existing watched attributes.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="attributeNamesToAdd"/> contains at least 1 <b>null</b> element. 
        ///  -or-
        /// The <paramref name="attributeNamesToRemove"/> contains at least 1 <b>null</b> element.
        /// </exception>
        public void ChangeWatchedAttributes(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}", _UserSettingsCache.PeopleManager.PeopleId, _InstanceId, IceLib.Internal.StreamHelpers.TraceArray("add=", attributeNamesToAdd), IceLib.Internal.StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting);

                try
                {
                    // Null arrays are allowed and skipped; only null elements inside a non-null
                    // array are rejected. Example: add = null, remove = {"A"} passes, but add =
                    // {"A", null} throws ArgumentNullException naming attributeNamesToAdd. Empty
                    // arrays also pass.
                    if (attributeNamesToAdd != null)
                        foreach (string attributeNameToAdd in attributeNamesToAdd)
                        {
                            if (attributeNameToAdd == null)
                                throw new ArgumentNullException("attributeNamesToAdd",
                                                                IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    if (attributeNamesToRemove != null)
                        foreach (string attributeNameToRemove in attributeNamesToRemove)
                        {
                            if (attributeNameToRemove == null)
                                throw new ArgumentNullException("attributeNamesToRemove",
                                                                IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                        }

                    // Reached only after both arrays have passed the element checks; nothing is
                    // sent to the cache if either check throws.
                    ChangeWatchedAttributesImpl(attributeNamesToAdd, attributeNamesToRemove, replaceExisting);

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        /// <summary>
        /// Changes watched attributes asynchronously.
        /// </summary>
        /// <param name="attributeNamesToAdd">The attribute ids to add.</param>
        /// <param name="attributeNamesToRemove">The attribute ids to remove.</param>
        /// <param name="replaceExisting">Whether to replace existing watched attributes.</param>
        /// <param name="completedCallback">The completed callback.</param>
        /// <param name="userState">State of the user.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// The <paramref name="attributeNamesToAdd"/> contains at least 1 <b>null</b> element. 
        ///  -or-
        /// The <paramref name="attributeNamesToRemove"/> contains at least 1 <b>null</b> element.
        /// </exception>
        public void ChangeWatchedAttributesAsync(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // Created before the trace scopes, as in the other async methods, so the task-id scope
            // can wrap the element checks too.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}", _UserSettingsCache.PeopleManager.PeopleId, _InstanceId, IceLib.Internal.StreamHelpers.TraceArray("add=", attributeNamesToAdd), IceLib.Internal.StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting);

                try 
                {
                    // These checks repeat the blocking method's on the calling thread, so a null
                    // element throws to the caller before any task is queued and no callback is
                    // raised for it.
                    if (attributeNamesToAdd != null)
                        foreach (string attributeNameToAdd in attributeNamesToAdd)
                        {
                            if (attributeNameToAdd == null)
                                throw new ArgumentNullException("attributeNamesToAdd",
                                                                IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    if (attributeNamesToRemove != null)
                        foreach (string attributeNameToRemove in attributeNamesToRemove)
                        {
                            if (attributeNameToRemove == null)
                                throw new ArgumentNullException("attributeNamesToRemove",
                                                                IceLib.Internal.CommonResourceStrings.InvalidArrayArgumentElement());
                        }

                    // The add list goes to StringsValue, the remove list to StringsValue2 and the
                    // flag to BooleanValue, the three fields the perform handler reads back.
                    AsyncUserSettingsState asyncState = new AsyncUserSettingsState(attributeNamesToAdd, attributeNamesToRemove, replaceExisting, taskId, completedCallback, userState);
                    _AsyncTaskTracker.PerformTask(asyncState, ChangeWatchedAttributesAsyncPerformTask, ChangeWatchedAttributesAsyncCompleted);

                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }
        
         /// <summary>
         /// Runs the change with the arguments kept in the state; the element checks were already
         /// done by ChangeWatchedAttributesAsync before the state was built.
         /// </summary>
         private void ChangeWatchedAttributesAsyncPerformTask(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", PeopleManager.PeopleId, _InstanceId);

                try
                {
                    // Unpacks the three fields in the same order as the blocking
                    // ChangeWatchedAttributes passes them: add list, remove list, replace flag.
                    ChangeWatchedAttributesImpl(asyncState.StringsValue, asyncState.StringsValue2, asyncState.BooleanValue);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same shape as the other completion handlers: the state's outcome becomes
        /// AsyncCompletedEventArgs and is raised on the caller's callback with this object as
        /// sender.
        /// </summary>
        private void ChangeWatchedAttributesAsyncCompleted(AsyncUserSettingsState asyncState)
        {
            using (IceLib.Internal.TraceContext.SessionIdFromSession(_UserSettingsCache.PeopleManager.Session))
            using (IceLib.Internal.TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                IceLib.Internal.EventHelper.SafeRaise(
                    asyncState.CompletedCallback,
                    this,
                    args,
                    TraceTopics.People,
                    _InstanceId,
                    PeopleManager.PeopleId);
            }
        }
       
        #endregion
    }

    #endregion
}
