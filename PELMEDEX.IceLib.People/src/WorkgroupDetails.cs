using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Holds no attribute values itself; everything except the name is read from _WorkgroupCache on
    /// each call, so nothing is kept on this object between reads.
    /// </summary>
    public class WorkgroupDetails
    {
        // Member data
        internal InstanceId _InstanceId = new InstanceId();
        /// <summary>
        /// Set only by the public constructor; the internal constructor leaves it null, and Name
        /// then returns null.
        /// </summary>
        private readonly String _Name;

        /// <summary>
        /// Supplies attribute values, watch bookkeeping and the PeopleManager; every member except
        /// Name and the constructors reads through it.
        /// </summary>
        private readonly WorkgroupCache _WorkgroupCache; // Cache and watch manager for this class
        /// <summary>
        /// Created from the people manager's session in the public constructor; it issues the task
        /// ids and receives the perform and completion methods of the three async operations.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncWorkgroupDetailsState> _AsyncTaskTracker = null;

        /// <summary>
        /// Carries one async call's arguments from the public method to its perform and completion
        /// methods, next to the task id and user state held by the base class; fields that a
        /// constructor does not set stay null or false.
        /// </summary>
        private class AsyncWorkgroupDetailsState : AsyncTaskState
        {
            /// <summary>
            /// The caller's completion handler, raised by each *AsyncCompleted method; no
            /// constructor checks it, so it holds whatever the caller passed.
            /// </summary>
            public readonly AsyncCompletedEventHandler _CompletedCallback;
            /// <summary>
            /// The attribute names for StartWatchingAsync, or the names to add for
            /// ChangeWatchedAttributesAsync; the caller's array is stored by reference, not copied.
            /// </summary>
            public readonly string[] _StringsValue;
            /// <summary>
            /// The names to remove; only the ChangeWatchedAttributesAsync constructor sets it.
            /// </summary>
            public readonly string[] _StringsValue2;
            /// <summary>
            /// The replaceExisting flag for ChangeWatchedAttributesAsync; false for the other two
            /// constructors.
            /// </summary>
            public readonly bool _BooleanValue;

            /// <summary>
            /// Used by StopWatchingAsync, which has no arguments beyond the callback and user
            /// state.
            /// </summary>
            public AsyncWorkgroupDetailsState(long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by StartWatchingAsync; _StringsValue2 stays null and _BooleanValue stays false.
            /// </summary>
            public AsyncWorkgroupDetailsState(string[] stringsValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _CompletedCallback = completedCallback;
            }

            /// <summary>
            /// Used by ChangeWatchedAttributesAsync; the parameter order matches
            /// ChangeWatchedAttributesImpl, so _StringsValue is the add list and _StringsValue2 is
            /// the remove list.
            /// </summary>
            public AsyncWorkgroupDetailsState(string[] stringsValue, string[] stringsValue2, bool booleanValue, long taskId, AsyncCompletedEventHandler completedCallback, object userState)
                : base(taskId, userState)
            {
                _StringsValue = stringsValue;
                _StringsValue2 = stringsValue2;
                _BooleanValue = booleanValue;
                _CompletedCallback = completedCallback;
            }
        }

        /// <summary>
        /// Sets nothing beyond the _InstanceId initializer and leaves _Name, _WorkgroupCache and
        /// _AsyncTaskTracker null.
        /// </summary>
        internal WorkgroupDetails()
        {
        }

        public WorkgroupDetails(PeopleManager peopleManager, string name)
        {
            // Checked before the trace scope opens, because the scope itself reads
            // peopleManager.Session.
            Guard.ArgumentNotNull(peopleManager, "peopleManager");

            // Built outside the try, so a failure here is not logged with the instance id.
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncWorkgroupDetailsState>(peopleManager.Session);

            using (TraceContext.SessionIdFromSession(peopleManager.Session))
            {
                try
                {
                    // The name check sits inside the try, so a rejected name is traced with the
                    // instance id before the exception propagates.
                    Guard.ArgumentNotNull(name, "name");
                    _Name = name;

                    // Looked up by name and kept for the object's lifetime; the people manager
                    // itself is not stored, so the cache is the only way back to it.
                    _WorkgroupCache = peopleManager.GetWorkgroupCache(_Name);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    // A bare throw rethrows with the original stack trace intact; most members
                    // below repeat this log-and-rethrow pattern.
                    throw;
                }
            }
        }

        /// <summary>
        /// Name of the workgroup. 
        /// </summary>
        public String Name
        {
            get
            {
                return _Name;
            }
        }

        /// <summary>
        /// Derived through the cache rather than stored, so it returns whatever PeopleManager the
        /// cache reports.
        /// </summary>
        internal PeopleManager PeopleManager
        {
            get
            {
                return _WorkgroupCache.PeopleManager;
            }
        }

        public event EventHandler<WatchedAttributesEventArgs> WatchedAttributesChanged;

        /// <summary>
        /// Wraps the changed attribute names in WatchedAttributesEventArgs and raises
        /// WatchedAttributesChanged through EventHelper.SafeRaise, which also receives the trace
        /// topic, instance id, people id and workgroup name.
        /// </summary>
        internal void OnAttributeValuesChanged(string[] attributesThatChanged)
        {
            WatchedAttributesEventArgs eventArgs = new WatchedAttributesEventArgs(attributesThatChanged);
            // PeopleManager here is this class's property, so this line also goes through
            // _WorkgroupCache.
            EventHelper.SafeRaise(WatchedAttributesChanged, this, eventArgs, TraceTopics.People,
                _InstanceId, PeopleManager.PeopleId, Name);
        }

        /// <summary>
        /// Reads a string attribute; a missing value and a value of the wrong type both come back
        /// as string.Empty, so callers cannot tell an empty string from an absent one.
        /// </summary>
        private string CacheString(string attributeName)
        {
            object resultValue = _WorkgroupCache.GetAttributeAsObject(attributeName);
            if (null == resultValue)
            {
                TraceTopics.People.warning(" - null value in cache!");
                return string.Empty;
            }
            // The 'as' cast yields null for any non-string, so the branches below inspect the
            // actual type only to choose the warning text.
            string result = resultValue as string;
            if (null == result)
            {
                // CacheStrings returns PeopleWatchedAttributeCache.AttributeEntry.EmptyValue as a
                // string[], so a string[] found here is logged as that empty placeholder rather
                // than as an unexpected type.
                if (resultValue is string[])
                {
                    TraceTopics.People.warning("Empty value returned. Has this been called out before the end watch?");
                }
                else
                {
                    // The unexpected value's ToString goes into the warning, and the caller still
                    // gets string.Empty.
                    TraceTopics.People.warning("Unexpected value returned: {}", resultValue.ToString());
                }
                return string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Reads a boolean attribute and returns false when it is missing, is the string[]
        /// placeholder, or holds another type, so false cannot be told apart from a real false
        /// value.
        /// </summary>
        private bool CacheBool(string attributeName)
        {
            object resultValue = _WorkgroupCache.GetAttributeAsObject(attributeName);
            if (null == resultValue)
            {
                TraceTopics.People.warning(" - null value in cache!");
                return false;
            }
            if (resultValue is string[]) 
            {
                TraceTopics.People.warning("Empty value returned. Has this been called out before the end watch?");
                return false;
            }

            // Starts as false so that the catch path below returns false.
            bool result = false;
            try
            {
                // Unboxing needs the exact boxed type. A boxed bool works, but a boxed int 1
                // throws InvalidCastException, lands in the catch, logs the value and returns
                // false rather than true.
                result = (bool)resultValue;
            }
            catch
            {
                // The bare catch takes any exception from the cast, so a badly typed value never
                // throws out of this helper.
                TraceTopics.People.warning("Unexpected value returned: {}", resultValue.ToString());
            }
            return result;
        }

        /// <summary>
        /// Reads a string-array attribute; on a missing or wrongly typed value it returns
        /// AttributeEntry.EmptyValue instead of allocating a new empty array.
        /// </summary>
        private String[] CacheStrings(string attributeName)
        {
            object resultValue = _WorkgroupCache.GetAttributeAsObject(attributeName);
            if (null == resultValue)
            {
                TraceTopics.People.warning(" - null value in cache!");
                return PeopleWatchedAttributeCache.AttributeEntry.EmptyValue;
            }

            // A string[] is the expected type, so unlike the other helpers there is no placeholder
            // branch: any string[] from the cache is returned as it is.
            string[] result = resultValue as string[];
            if (null == result)
            {
                TraceTopics.People.warning("Unexpected value returned: {}", resultValue.ToString());
                return PeopleWatchedAttributeCache.AttributeEntry.EmptyValue;
            }
            return result;
        }

        /// <summary>
        /// Reads an integer attribute and uses Int32.MinValue (-2147483648) as the sentinel for
        /// missing, placeholder or wrongly typed values; callers must compare against it, not
        /// against zero.
        /// </summary>
        private int CacheInt32(string attributeName)
        {
            object resultValue = _WorkgroupCache.GetAttributeAsObject(attributeName);
            if (null == resultValue)
            {
                TraceTopics.People.warning(" - null value in cache!");
                return Int32.MinValue;
            }
            if (resultValue is string[])
            {
                TraceTopics.People.warning("Empty value returned. Has this been called out before the end watch?");
                return Int32.MinValue;
            }

            Int32 result = Int32.MinValue;
            try
            {
                // As in CacheBool, the unbox requires a boxed Int32. A boxed long 30 or short 30
                // throws, is caught and logged, and leaves result at Int32.MinValue.
                result = (int)resultValue;
            }
            catch
            {
                TraceTopics.People.warning("Unexpected value returned: {}", resultValue.ToString());
            }
            return result;
        }

        /// <summary>
        /// Reads a WrapUpCode array; unlike CacheStrings it does not fall back to a shared
        /// instance, but allocates a new empty array whenever the value is missing or of another
        /// type.
        /// </summary>
        private WrapUpCode[] CacheWrapUpCodes(string attributeName)
        {
            WrapUpCode[] result = null;
            object resultValue = _WorkgroupCache.GetAttributeAsObject(attributeName);
            if (null == resultValue)
            {
                TraceTopics.People.warning(" - null value in cache!");
            }
            else
            {
                // result stays null after a failed cast, so the single null check below supplies
                // the empty array for both the missing case and the mismatched case.
                result = resultValue as WrapUpCode[];
                if (null == result)
                {
                    if (resultValue is string[])
                    {
                        TraceTopics.People.warning("Empty value returned. Has this been called out before the end watch?");
                    }
                    else
                    {
                        TraceTopics.People.warning("Unexpected value returned: {}", resultValue.ToString());
                    }
                }
            }
            // Catches the null from both the missing-value branch and the failed cast.
            if (null == result)
            {
                // A new zero-length array on each call, so no two callers share it.
                result = new WrapUpCode[0];
            }
            return result;
        }

        /// <summary>
        /// Same shape as CacheWrapUpCodes, but for outbound mailbox arrays: missing, placeholder or
        /// mismatched values all give a newly allocated zero-length array after a warning.
        /// </summary>
        private ACDRoutingOutboundMailbox[] CacheACDRoutingOutboundMailboxes(string attributeName)
        {
            ACDRoutingOutboundMailbox[] result = null;
            object resultValue = _WorkgroupCache.GetAttributeAsObject(attributeName);
            if (null == resultValue)
            {
                TraceTopics.People.warning(" - null value in cache!");
            }
            else
            {
                result = resultValue as ACDRoutingOutboundMailbox[];
                if (null == result)
                {
                    if (resultValue is string[])
                    {
                        TraceTopics.People.warning("Empty value returned. Has this been called out before the end watch?");
                    }
                    else
                    {
                        TraceTopics.People.warning("Unexpected value returned: {}", resultValue.ToString());
                    }
                }
            }
            if (null == result)
            {
                result = new ACDRoutingOutboundMailbox[0];
            }
            return result;
        }

        /// <summary>
        /// Internal, unlike the other attribute properties; returns false when the cache has no
        /// usable boolean.
        /// </summary>
        internal bool CanReceiveWorkItems
        {
            get
            {
                // Each attribute getter below has this shape: open a session trace context,
                // convert the cached value through one helper, and log with the instance id before
                // rethrowing anything that escapes.
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheBool(WorkgroupAttributes.CanReceiveWorkItems);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reads as string.Empty when the extension is missing or is not a string.
        /// </summary>
        public string Extension
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheString(WorkgroupAttributes.Extension);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false both for a workgroup without a queue and for a value the cache cannot
        /// supply as a bool.
        /// </summary>
        public bool HasQueue
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheBool(WorkgroupAttributes.HasQueue);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false both for a workgroup without a mailbox and for an attribute missing from
        /// the cache.
        /// </summary>
        public bool HasMailbox
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheBool(WorkgroupAttributes.HasMailbox);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// String-typed; a missing value reads as string.Empty, not null.
        /// </summary>
        public String QueueType
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheString(WorkgroupAttributes.QueueType);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Goes through CacheBool, so a mistyped value reads as false instead of throwing.
        /// </summary>
        public bool HasActivation
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheBool(WorkgroupAttributes.HasActivation);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Read from the cache on every call; this property keeps no copy between reads.
        /// </summary>
        public bool IsActive
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheBool(WorkgroupAttributes.IsActive);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the attribute is missing or has another type, the same as a real
        /// false.
        /// </summary>
        public bool IsWrapUpActive
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheBool(WorkgroupAttributes.IsWrapUpActive);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Array.AsReadOnly wraps the array without copying it, so the returned collection is a
        /// view of whatever array CacheStrings produced, which may be the shared EmptyValue.
        /// </summary>
        public ReadOnlyCollection<String> Supervisors
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return Array.AsReadOnly(CacheStrings(WorkgroupAttributes.Supervisors));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A missing or mistyped value yields the wrapped EmptyValue from CacheStrings.
        /// </summary>
        public ReadOnlyCollection<String> Members
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return Array.AsReadOnly(CacheStrings(WorkgroupAttributes.Members));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reads its own attribute; this getter does no filtering of Members.
        /// </summary>
        public ReadOnlyCollection<String> ActiveMembers
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return Array.AsReadOnly(CacheStrings(WorkgroupAttributes.ActiveMembers));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Int32.MinValue, not 0, signals a missing or mistyped value.
        /// </summary>
        public Int32 WrapUpClientTimeout
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheInt32(WorkgroupAttributes.WrapUpClientTimeout);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// CacheWrapUpCodes always returns an array, so Array.AsReadOnly always has one to wrap.
        /// </summary>
        public ReadOnlyCollection<WrapUpCode> WrapUpCodes
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return Array.AsReadOnly(CacheWrapUpCodes(WorkgroupAttributes.WrapUpCodes));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Each of the four ring-tone properties reads its own attribute through CacheString, so an
        /// unset tone reads as string.Empty.
        /// </summary>
        public String RingToneForCalls
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheString(WorkgroupAttributes.RingToneForCalls);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        public String RingToneForChats
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheString(WorkgroupAttributes.RingToneForChats);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        public String RingToneForEmails
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheString(WorkgroupAttributes.RingToneForEmails);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        public String RingToneForOtherInteractions
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheString(WorkgroupAttributes.RingToneForOtherInteractions);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// A missing value yields a read-only wrapper over a freshly allocated empty array.
        /// </summary>
        public ReadOnlyCollection<ACDRoutingOutboundMailbox> AcdRoutingOutboundMailboxes
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return Array.AsReadOnly(CacheACDRoutingOutboundMailboxes(WorkgroupAttributes.AcdRoutingOutboundMailboxes));
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Int32.MinValue marks a missing or mistyped value, as in WrapUpClientTimeout.
        /// </summary>
        public Int32 MaximumChatResponseTime
        {
            get
            {
                using (TraceContext.SessionIdFromSession(PeopleManager.Session))
                {
                    try
                    {
                        return CacheInt32(WorkgroupAttributes.MaximumChatResponseTime);
                    }
                    catch (Exception e)
                    {
                        TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Passes null as the attribute name; the single-attribute overload below rejects null, so
        /// only this overload sends null to the cache.
        /// </summary>
        public bool IsWatching()
        {
            // Uses _WorkgroupCache.PeopleManager directly, which is the same object the
            // PeopleManager property returns.
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            {
                try
                {
                    return _WorkgroupCache.IsWatching(this, null);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        public bool IsWatching(string attributeName)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            {
                try
                {
                    // Rejects null here so that a null name cannot reach the cache, where null is
                    // the value the parameterless overload sends.
                    Guard.ArgumentNotNull(attributeName, "attributeName");

                    return _WorkgroupCache.IsWatching(this, attributeName);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Both the direct path and the async path end here, so a change to how watching starts
        /// belongs in this one place.
        /// </summary>
        private void StartWatchingImpl(string[] attributeNames)
        {
            _WorkgroupCache.StartWatching(this, attributeNames);
        }

        /// <summary>
        /// Validation happens after the status trace, so even rejected calls are logged with their
        /// argument list.
        /// </summary>
        public void StartWatching(string[] attributeNames)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}]",
                    _WorkgroupCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("attributeNames=", attributeNames));

                try
                {
                    // Rejects a null or empty array and any null element before the cache sees it.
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

        public void StartWatchingAsync(string[] attributeNames, AsyncCompletedEventHandler completedCallback, object userState)
        {
            // The task id is created before the trace scope so that the scope can tag every line
            // of this call with it, including a validation failure.
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}]",
                    _WorkgroupCache.PeopleManager.PeopleId, _InstanceId, StreamHelpers.TraceArray("attributeNames=", attributeNames));

                try
                {
                    // Validated on the calling thread, so bad arguments throw from
                    // StartWatchingAsync itself and never reach the completion callback.
                    Guard.ArgumentCollectionNotEmptyAndMembersNotNull(attributeNames, "attributeNames");

                    // Stores the caller's array reference, so changes the caller makes to that
                    // array before the perform method runs are seen by StartWatchingImpl.
                    var asyncState = new AsyncWorkgroupDetailsState(attributeNames, taskId, completedCallback, userState);
                    // PerformTask gets both methods: the first does the work and the second
                    // reports to the caller.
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
        /// Reopens the session and task-id contexts from the state, so its trace output carries the
        /// same task id as the call that queued it; exceptions are logged and rethrown.
        /// </summary>
        private void StartWatchingAsyncPerformTask(AsyncWorkgroupDetailsState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", this.PeopleManager.PeopleId, _InstanceId);

                try
                {
                    StartWatchingImpl(asyncState._StringsValue);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds AsyncCompletedEventArgs from the exception, cancelled flag and user state held on
        /// the state object, and raises the caller's handler through SafeRaise with the instance
        /// and people ids.
        /// </summary>
        private void StartWatchingAsyncCompleted(AsyncWorkgroupDetailsState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // When done invoke the client's completion callback
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People,
                    _InstanceId, this.PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// StopWatching and its async perform method both come through here.
        /// </summary>
        private void StopWatchingImpl()
        {
            _WorkgroupCache.StopWatching(this);
        }

        /// <summary>
        /// Takes no arguments, so there is nothing to validate before handing this instance to the
        /// cache.
        /// </summary>
        public void StopWatching()
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", this.PeopleManager.PeopleId, _InstanceId);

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
        /// Same pattern as StartWatchingAsync, but the state carries only the callback and the user
        /// state.
        /// </summary>
        public void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", this.PeopleManager.PeopleId, _InstanceId);

                try
                {
                    // Uses the two-argument state constructor, so the string fields stay null; the
                    // stop path does not read them.
                    var asyncState = new AsyncWorkgroupDetailsState(taskId, completedCallback, userState);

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
        /// Mirrors StartWatchingAsyncPerformTask, but calls StopWatchingImpl.
        /// </summary>
        private void StopWatchingAsyncPerformTask(AsyncWorkgroupDetailsState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", this.PeopleManager.PeopleId, _InstanceId);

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
        /// Identical in form to StartWatchingAsyncCompleted; each operation keeps its own
        /// completion method.
        /// </summary>
        private void StopWatchingAsyncCompleted(AsyncWorkgroupDetailsState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // When done invoke the client's completion callback
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People,
                    _InstanceId, this.PeopleManager.PeopleId);
            }
        }

        /// <summary>
        /// Passes both lists and the flag through unchanged; how replaceExisting combines them is
        /// left to the cache.
        /// </summary>
        private void ChangeWatchedAttributesImpl(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            _WorkgroupCache.ChangeWatchedAttributes(this, attributeNamesToAdd, attributeNamesToRemove, replaceExisting);
        }

        /// <summary>
        /// Either list may be null or empty; only a null element inside a non-null list is
        /// rejected.
        /// </summary>
        public void ChangeWatchedAttributes(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}", _WorkgroupCache.PeopleManager.PeopleId, _InstanceId,
                    StreamHelpers.TraceArray("add=", attributeNamesToAdd), StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting);

                try
                {
                    // For example, add = {"A", null} throws ArgumentNullException naming
                    // attributeNamesToAdd before the remove list is checked or the cache is
                    // touched.
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string name in attributeNamesToAdd)
                        {
                            if (name == null)
                                throw new ArgumentNullException("attributeNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    // Checked only after the add list passes, so when both lists contain nulls the
                    // error names attributeNamesToAdd.
                    if (attributeNamesToRemove != null)
                    {
                        foreach (string name in attributeNamesToRemove)
                        {
                            if (name == null)
                                throw new ArgumentNullException("attributeNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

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
        /// Repeats the direct method's checks on the calling thread before queuing, so a null
        /// element throws here instead of arriving in the callback.
        /// </summary>
        public void ChangeWatchedAttributesAsync(string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting, AsyncCompletedEventHandler completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.People.status("Invoked. peopleId={}, InstanceId={} [{}] [{}] replace={}", _WorkgroupCache.PeopleManager.PeopleId, _InstanceId,
                    StreamHelpers.TraceArray("add=", attributeNamesToAdd), StreamHelpers.TraceArray("remove=", attributeNamesToRemove), replaceExisting);

                try
                {
                    if (attributeNamesToAdd != null)
                    {
                        foreach (string name in attributeNamesToAdd)
                        {
                            if (name == null)
                                throw new ArgumentNullException("attributeNamesToAdd", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    if (attributeNamesToRemove != null)
                    {
                        foreach (string name in attributeNamesToRemove)
                        {
                            if (name == null)
                                throw new ArgumentNullException("attributeNamesToRemove", CommonResourceStrings.InvalidArrayArgumentElement());
                        }
                    }

                    // The argument order maps add to _StringsValue, remove to _StringsValue2 and
                    // replaceExisting to _BooleanValue, and the perform method reads them back in
                    // that order.
                    var asyncState = new AsyncWorkgroupDetailsState(attributeNamesToAdd, attributeNamesToRemove, replaceExisting, taskId, completedCallback, userState);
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
        /// Unpacks the three values in the order the state constructor stored them.
        /// </summary>
        private void ChangeWatchedAttributesAsyncPerformTask(AsyncWorkgroupDetailsState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.note("Invoked. peopleId={}, InstanceId={}", this.PeopleManager.PeopleId, _InstanceId);

                try
                {
                    ChangeWatchedAttributesImpl(asyncState._StringsValue, asyncState._StringsValue2, asyncState._BooleanValue);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Like the other completion methods, it reports success, failure or cancellation only
        /// through the callback's arguments.
        /// </summary>
        private void ChangeWatchedAttributesAsyncCompleted(AsyncWorkgroupDetailsState asyncState)
        {
            using (TraceContext.SessionIdFromSession(_WorkgroupCache.PeopleManager.Session))
            using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // When done invoke the client's completion callback
                var args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.People,
                    _InstanceId, this.PeopleManager.PeopleId);
            }
        }
    }
}
