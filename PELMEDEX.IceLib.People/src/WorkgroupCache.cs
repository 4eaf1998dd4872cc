/*
 * Keeps local copies of workgroup attribute values and keeps them in step with the server through
 * a query-and-watch request. The static StartWatching, ChangeWatchedAttributes and StopWatching
 * batches update each workgroup cache's watch bookkeeping under one shared lock. They merge the
 * attribute names into one list and send a single query, or a watch-disable request when nothing
 * stays watched. QueryWorkgroupDetails turns names into a bitmask, sends it and stores each
 * returned workgroup's values in its cache. HandleWorkgroupDetailsChangedMessage does the same for
 * pushed changes and then tells WorkgroupDetails watchers which names changed.
 * ReadWorkgroupDetails picks one of three payload layouts from a leading metadata string: two
 * fixed-order layouts and one bit-tagged layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Each instance holds the values for one workgroup, found by name through PeopleManager. The
    /// instance Impl overrides act on that one workgroup, while the static members run batches
    /// across many workgroups and decode the server's replies.
    /// </summary>
    internal class WorkgroupCache : PeopleWatchedAttributeCache
    {
        /// <summary>
        /// Each of these is a single distinct bit, so any set of attributes fits in one long. The
        /// query mask is the OR of the wanted bits, and the version-three payload tags each value
        /// with one of them.
        /// </summary>
        private const long WORKGROUP_EXTENSION = 1;
        private const long WORKGROUP_HAS_QUEUE = 2;
        private const long WORKGROUP_HAS_MAILBOX = 4;
        private const long WORKGROUP_QUEUE_TYPE = 8;
        private const long WORKGROUP_HAS_ACTIVATION = 16;
        private const long WORKGROUP_IS_ACTIVE = 32;
        private const long WORKGROUP_IS_WRAP_UP_ACTIVE = 64;
        private const long WORKGROUP_SUPERVISORS = 128;
        private const long WORKGROUP_MEMBERS = 256;
        private const long WORKGROUP_ACTIVE_MEMBERS = 512;
        private const long WORKGROUP_WRAP_UP_CLIENT_TIMEOUT = 1024;
        private const long WORKGROUP_WRAP_UP_CODES = 2048;
        private const long WORKGROUP_RING_TONE_FOR_CALL = 4096;
        private const long WORKGROUP_RING_TONE_FOR_EMAIL = 8192;
        private const long WORKGROUP_RING_TONE_FOR_CHAT = 16384;
        private const long WORKGROUP_RING_TONE_FOR_OTHER_INTERACTION = 32768;
        private const long WORKGROUP_CAN_RECEIVE_WORK_ITEMS = 65536;
        private const long WORKGROUP_ACD_ROUTING_OUTBOUND_MAILBOXES = 131072;
        private const long WORKGROUP_MAXIMUM_CHAT_RESPONSE_TIME = 262144;
        /// <summary>
        /// Written twice into every request built by BuildWorkgroupDetailsWatchMessage, after the
        /// watch flag.
        /// </summary>
        private const int WORKGROUP_REPRESENTATION_TYPE = 3;

        /// <summary>
        /// Workgroup name this cache stands for; it is the only name the instance methods send.
        /// </summary>
        private readonly string _Name;
        /// <summary>
        /// QueryWorkgroupDetails sets this to true for each workgroup in its reply.
        /// StopWatchingImpl reads and clears it, and sends a watch-disable request only when it was
        /// true.
        /// </summary>
        private bool _WatchingNotifications;
        /// <summary>
        /// Maps attribute names to the bit values of the constants above. The mask sent is built
        /// from this map and the bits read back are matched against the constants.
        /// </summary>
        private static readonly IDictionary<string, long> _attributeDict;
        /// <summary>
        /// One static lock shared by every instance, so the three static batch operations run one
        /// at a time across all workgroups. The server round trip happens while the lock is held,
        /// so a second batch waits for the first reply. The instance Impl methods do not take this
        /// lock.
        /// </summary>
        private static readonly object _Lock = new object();
        private static long _WorkgroupDetailsAttributeBitmask = GetWorkgroupAttributes();

        internal WorkgroupCache(PeopleManager peopleManager, string name)
            : base(peopleManager)
        {
            _Name = name;
        }

        /// <summary>
        /// Static field initializers run before this body, and GetWorkgroupAttributes does not read
        /// this map. Dictionary.Add throws on a repeated key, so two attribute names with the same
        /// text would make the type fail to initialize.
        /// </summary>
        static WorkgroupCache()
        {
            _attributeDict = new Dictionary<string, long>();
            _attributeDict.Add(WorkgroupAttributes.Extension, WORKGROUP_EXTENSION);
            _attributeDict.Add(WorkgroupAttributes.HasQueue, WORKGROUP_HAS_QUEUE);
            _attributeDict.Add(WorkgroupAttributes.HasMailbox, WORKGROUP_HAS_MAILBOX);
            _attributeDict.Add(WorkgroupAttributes.QueueType, WORKGROUP_QUEUE_TYPE);
            _attributeDict.Add(WorkgroupAttributes.HasActivation, WORKGROUP_HAS_ACTIVATION);
            _attributeDict.Add(WorkgroupAttributes.IsActive, WORKGROUP_IS_ACTIVE);
            _attributeDict.Add(WorkgroupAttributes.IsWrapUpActive, WORKGROUP_IS_WRAP_UP_ACTIVE);
            _attributeDict.Add(WorkgroupAttributes.Supervisors, WORKGROUP_SUPERVISORS);
            _attributeDict.Add(WorkgroupAttributes.Members, WORKGROUP_MEMBERS);
            _attributeDict.Add(WorkgroupAttributes.ActiveMembers, WORKGROUP_ACTIVE_MEMBERS);
            _attributeDict.Add(WorkgroupAttributes.WrapUpClientTimeout, WORKGROUP_WRAP_UP_CLIENT_TIMEOUT);
            _attributeDict.Add(WorkgroupAttributes.WrapUpCodes, WORKGROUP_WRAP_UP_CODES);
            _attributeDict.Add(WorkgroupAttributes.RingToneForCalls, WORKGROUP_RING_TONE_FOR_CALL);
            _attributeDict.Add(WorkgroupAttributes.RingToneForEmails, WORKGROUP_RING_TONE_FOR_EMAIL);
            _attributeDict.Add(WorkgroupAttributes.RingToneForChats, WORKGROUP_RING_TONE_FOR_CHAT);
            _attributeDict.Add(WorkgroupAttributes.RingToneForOtherInteractions, WORKGROUP_RING_TONE_FOR_OTHER_INTERACTION);
            _attributeDict.Add(WorkgroupAttributes.CanReceiveWorkItems, WORKGROUP_CAN_RECEIVE_WORK_ITEMS);
            _attributeDict.Add(WorkgroupAttributes.AcdRoutingOutboundMailboxes, WORKGROUP_ACD_ROUTING_OUTBOUND_MAILBOXES);
            _attributeDict.Add(WorkgroupAttributes.MaximumChatResponseTime, WORKGROUP_MAXIMUM_CHAT_RESPONSE_TIME);
        }

        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Starts watching the given names on each workgroup. Each cache first decides whether
        /// anything must change, and only workgroups whose action is not NoChangeNeeded are
        /// queried, but each queried one gets the merged name list. Example: A needs a change and
        /// asks for Extension, and B needs none and asks for Members, so only A is queried, for
        /// both Extension and Members. Empty arrays are rejected, and failures are traced and
        /// rethrown.
        /// </summary>
        internal static void StartWatching(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNames)
        {
            try
            {
                Guard.ArgumentNotNull(peopleManager, "peopleManager");
                Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
                if (workgroupDetails.Length == 0) { throw new ArgumentException("Empty", "workgroupDetails"); }
                Guard.ArgumentNotNull(attributeNames, "attributeNames");
                if (attributeNames.Length == 0) { throw new ArgumentException("Empty", "attributeNames"); }

                // workgroupsToQuery collects only workgroups that need a change;
                // attributesForQuery collects the union of names every cache asked to fetch.
                List<String> workgroupsToQuery = new List<String>();
                List<String> attributesForQuery = new List<String>();
                lock (_Lock)
                {
                    foreach (WorkgroupDetails workgroup in workgroupDetails)
                    {
                        WorkgroupCache cache = peopleManager.GetWorkgroupCache(workgroup.Name);

                        WatchAction action;
                        string[] attributesToQuery;
                        cache.SetupWatchDetails(workgroup, attributeNames, out action, out attributesToQuery);
                        // Merges into one list without duplicates, keeping the order in which
                        // names were first seen.
                        foreach (string attribute in attributesToQuery)
                        {
                            if (!attributesForQuery.Contains(attribute))
                            {
                                attributesForQuery.Add(attribute);
                            }
                        }

                        TraceTopics.People.verbose("{} watch status: {}", workgroup.Name, action);
                        if (action != WatchAction.NoChangeNeeded) { workgroupsToQuery.Add(workgroup.Name); }
                    }

                    // When every workgroup already watches what was asked, nothing is sent and the
                    // method returns from inside the lock, which releases normally.
                    if (workgroupsToQuery.Count == 0)
                    {
                        TraceTopics.People.verbose("Skipping query, no updates required");
                        return;
                    }

                    // Sent while the lock is held, so the bookkeeping changes and the values
                    // stored from the reply happen as one step relative to other batches.
                    QueryWorkgroupDetails(peopleManager, workgroupsToQuery.ToArray(), attributesForQuery.ToArray());
                }
            }
            catch (Exception err)
            {
                TraceTopics.People.exception(err);
                throw;
            }
        }

        /// <summary>
        /// Single-workgroup start: queries only this cache's name with the given names. The query
        /// is built with the watch flag set, so it also turns on notifications.
        /// </summary>
        protected override void StartWatchingImpl(string[] attributeNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}, Name={}",
                        PeopleManager.PeopleId,
                        _Name);

                    QueryWorkgroupDetails(_Name, attributeNames);
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike StartWatching, every listed workgroup is queried, but only when the merged list
        /// of names to fetch is not empty. A change that only removes names can therefore send
        /// nothing. replaceExisting is passed unchanged to each cache.
        /// </summary>
        internal static void ChangeWatchedAttributes(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails, string[] attributeNamesToAdd, string[] attributeNamesToRemove, bool replaceExisting)
        {
            try
            {
                Guard.ArgumentNotNull(peopleManager, "peopleManager");
                Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
                if (workgroupDetails.Length == 0) { throw new ArgumentException("Empty", "workgroupDetails"); }

                List<String> workgroupsToQuery = new List<String>();
                List<String> attributesForQuery = new List<String>();
                lock (_Lock)
                {
                    foreach (WorkgroupDetails workgroup in workgroupDetails)
                    {
                        // Added before the cache call, so every workgroup is in the request
                        // whether or not its own list of names to fetch is empty.
                        workgroupsToQuery.Add(workgroup.Name);

                        WorkgroupCache cache = peopleManager.GetWorkgroupCacheIfExists(workgroup.Name);

                        WatchAction watchAction;
                        string[] attributesToQuery;
                        bool attributeRemoved;
                        string[] newWatchedAttributes;
                        cache.ModifyWatchDetails(workgroup, attributeNamesToAdd, attributeNamesToRemove, replaceExisting, out watchAction, out attributesToQuery, out attributeRemoved, out newWatchedAttributes);
                        foreach (string attribute in attributesToQuery)
                        {
                            if (!attributesForQuery.Contains(attribute))
                            {
                                attributesForQuery.Add(attribute);
                            }
                        }
                    }

                    // The list can be empty when there is nothing to add, and then no query is
                    // sent.
                    if (attributesForQuery.Count > 0)
                    {
                        QueryWorkgroupDetails(peopleManager, workgroupsToQuery.ToArray(), attributesForQuery.ToArray());
                    }
                }
            }
            catch (Exception err)
            {
                TraceTopics.People.exception(err);
                throw;
            }
        }

        /// <summary>
        /// Re-queries this workgroup for the given names. A removal-only change needs no new
        /// values, so it is skipped when the session is not Up. An addition still goes ahead and
        /// reaches the CheckSession call in QueryWorkgroupDetails.
        /// </summary>
        protected override void ChangeWatchedAttributesImpl(string[] attributeNames, bool removeOnly, string[] newWatchedAttributes)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}, Name={}",
                        PeopleManager.PeopleId,
                        _Name);

                    if (removeOnly && PeopleManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                        return;
                    }

                    QueryWorkgroupDetails(_Name, attributeNames);
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Tears down the watch for each workgroup and then tells the server. If the caches still
        /// report any attributes, the workgroups are re-queried with them, which keeps the server
        /// watch on with that list; otherwise a watch-disable request is sent.
        /// </summary>
        internal static void StopWatching(PeopleManager peopleManager, WorkgroupDetails[] workgroupDetails)
        {
            try
            {
                Guard.ArgumentNotNull(peopleManager, "peopleManager");
                Guard.ArgumentNotNull(workgroupDetails, "workgroupDetails");
                if (workgroupDetails.Length == 0) { throw new ArgumentException("Empty", "workgroupDetails"); }

                List<String> workgroupsToQuery = new List<String>();
                List<String> attributesForQuery = new List<String>();
                lock (_Lock)
                {
                    foreach (WorkgroupDetails workgroup in workgroupDetails)
                    {
                        workgroupsToQuery.Add(workgroup.Name);

                        WorkgroupCache cache = peopleManager.GetWorkgroupCacheIfExists(workgroup.Name);

                        WatchAction watchAction;
                        string[] watchedAttributes;
                        cache.TeardownWatchDetails(workgroup, out watchAction, out watchedAttributes);
                        // These are the names the cache reports after teardown, and their union
                        // decides between a re-query and a disable below.
                        foreach (string attribute in watchedAttributes)
                        {
                            if (!attributesForQuery.Contains(attribute))
                            {
                                attributesForQuery.Add(attribute);
                            }
                        }
                    }

                    // Checked after the loop, so the caches are already torn down when this early
                    // return is taken and local bookkeeping stays current while disconnected.
                    if (peopleManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up.  Session is in the disconnected state.");
                        return;
                    }

                    if (attributesForQuery.Count > 0)
                    {
                        QueryWorkgroupDetails(peopleManager, workgroupsToQuery.ToArray(), attributesForQuery.ToArray());
                    }
                    else
                    {
                        // The static request traces its own failures and returns false. Its result
                        // is not used here, so a failed disable does not throw.
                        RequestWorkgroupDetailsWatch(peopleManager, workgroupsToQuery.ToArray(), false);
                    }
                }
            }
            catch (Exception err)
            {
                TraceTopics.People.exception(err);
                throw;
            }
        }

        /// <summary>
        /// The flag is captured and cleared before the connection check. After this call the cache
        /// counts as not watching, even when it is disconnected and nothing was sent.
        /// </summary>
        protected override void StopWatchingImpl()
        {
            using (TraceTopics.People.scope())
            {
                bool watchingNotifications = _WatchingNotifications;
                _WatchingNotifications = false;

                if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return;
                }

                try
                {
                    TraceTopics.People.status("PeopleId={}, Name={}",
                        PeopleManager.PeopleId,
                        _Name);

                    // Sends the disable only when an earlier query had turned notifications on; a
                    // false return is only traced.
                    if (watchingNotifications && !RequestWorkgroupDetailsWatch(false))
                    {
                        TraceTopics.People.note("RequestWorkgroupDetailsWatch returned false");
                    }
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// ORs the bit of each known name. Unknown names are skipped, and an empty array gives 0.
        /// Example: Extension and Members give 1 | 256 = 257, and listing Members twice still gives
        /// 257.
        /// </summary>
        private static long GetAttributesBitfield(string[] attributeNames)
        {
            long bitfield = 0;
            long attributeBit;
            foreach (string name in attributeNames)
            {
                if (_attributeDict.TryGetValue(name, out attributeBit))
                {
                    bitfield = bitfield | attributeBit;
                }
            }

            return bitfield;
        }

        /// <summary>
        /// Instance shortcut that wraps this cache's name in a one-element array.
        /// </summary>
        private void QueryWorkgroupDetails(string workgroupName, string[] attributeNames)
        {
            QueryWorkgroupDetails(PeopleManager, new string[] { workgroupName }, attributeNames);
        }

        /// <summary>
        /// Sends one request for all names with the watch flag on and the attribute mask, throws on
        /// an error reply, and stores each workgroup in the reply into its cache. The trace runs
        /// before the name checks, so null or empty input is still logged before the guard throws.
        /// </summary>
        internal static void QueryWorkgroupDetails(PeopleManager peopleManager, string[] workgroupNames, string[] attributeNames)
        {
            Guard.ArgumentNotNull(peopleManager, "peopleManager");
            TraceTopics.People.status("SessionId={}, PeopleId={}, workgroupNames={}, attributeNames={}",
                peopleManager.Session.SessionId,
                peopleManager.PeopleId,
                I3Trace.format_collection(workgroupNames, "|"),
                I3Trace.format_collection(attributeNames, "|"));
            Guard.ArgumentCollectionNotNullOrEmpty(workgroupNames, "workgroupNames");
            Guard.ArgumentCollectionNotNullOrEmpty(attributeNames, "attributeNames");

            try
            {
                peopleManager.Session.CheckSession();

                // Names that map to no bit are dropped here, so a list of only unknown names sends
                // a mask of 0.
                long attributesBitfield = GetAttributesBitfield(attributeNames);
                Message queryMessage = BuildWorkgroupDetailsWatchMessage(peopleManager, workgroupNames, true, attributesBitfield);
                // Throws when the reply carries an error, before any value is read or stored.
                Message response = peopleManager.Session.SendMessageAndThrowIfError(queryMessage);
                NotifierReader reader = response.Payload.Reader;

                Dictionary<string, object> attributeDictionary = new Dictionary<string, object>();

                // The reply holds a workgroup count followed by that many records in the format
                // ReadWorkgroupDetails reads. All records come from one reader in order, so each
                // must be read in full before the next.
                uint workgroupsCount = reader.ReadUInt32();
                for (int i = 0; i < workgroupsCount; i++)
                {
                    string groupName;
                    attributeDictionary = ReadWorkgroupDetails(peopleManager, reader, out groupName);
                    // Workgroups are looked up by the name in the reply, not by the requested
                    // names. Each returned one is marked as watching, so StopWatchingImpl will
                    // later send a disable.
                    WorkgroupCache cache = peopleManager.GetWorkgroupCache(groupName);
                    cache._WatchingNotifications = true;
                    foreach (KeyValuePair<string, object> kvp in attributeDictionary)
                    {
                        // Values are stored here without notifying watchers; only the
                        // pushed-message path calls OnAttributeValuesChanged.
                        cache.SetAttributeInCacheAsObject(kvp.Key, kvp.Value);
                    }
                }
            }
            catch (Exception err)
            {
                TraceTopics.People.exception(err);
                throw;
            }
        }

        /// <summary>
        /// Handles a pushed change for one workgroup: stores the new values, then notifies each
        /// WorkgroupDetails watcher with just the changed names it watches. The message is dropped
        /// when no workgroups are watched or this group has no cache.
        /// </summary>
        internal static void HandleWorkgroupDetailsChangedMessage(PeopleManager peopleManager, Message message)
        {
            using (TraceTopics.People.scope())
            {
                if (!peopleManager.WatchingWorkgroups())
                {
                    TraceTopics.People.note("No watchers for workgroups, ignoring...");
                    return;
                }

                TraceTopics.People.status("PeopleId={}", peopleManager.PeopleId);

                try
                {
                    NotifierReader reader = message.Payload.Reader;

                    // A leading version number comes before the workgroup record and is only
                    // traced.
                    uint version = reader.ReadUInt32();
                    string groupName;
                    Dictionary<string, object> nameValueMap = ReadWorkgroupDetails(peopleManager, reader, out groupName);
                    TraceTopics.People.status("Version {} : Got workgroup {}", version, groupName);

                    WorkgroupCache cache = peopleManager.GetWorkgroupCacheIfExists(groupName);
                    if (cache != null)
                    {
                        foreach (KeyValuePair<string, object> kvp in nameValueMap)
                        {
                            cache.SetAttributeInCacheAsObject(kvp.Key, kvp.Value);
                        }

                        // The changed names are the keys of the decoded map; for the fixed
                        // layouts, watched values equal to the cached ones were already removed.
                        string[] attributeNames = new string[nameValueMap.Count];
                        nameValueMap.Keys.CopyTo(attributeNames, 0);
                        IDictionary<object, string[]> objectNames = cache.GetWatcherAttributes(attributeNames);
                        foreach (KeyValuePair<object, string[]> kvp in objectNames)
                        {
                            // Watchers of other types are skipped; only WorkgroupDetails receives
                            // OnAttributeValuesChanged, with the subset of changed names it
                            // registered for.
                            WorkgroupDetails details = kvp.Key as WorkgroupDetails;
                            if (details != null)
                            {
                                string[] attributesChanged = kvp.Value;
                                details.OnAttributeValuesChanged(attributesChanged);
                            }
                        }
                    }
                    else
                    {
                        TraceTopics.People.note("Skipping group {}, not being watched", groupName);
                    }
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads one workgroup record: a metadata string that chooses the layout, the group name,
        /// then the values in that layout. An unrecognized metadata string is traced as a warning,
        /// and the method returns an empty map without reading any values.
        /// </summary>
        internal static Dictionary<string, object> ReadWorkgroupDetails(PeopleManager peopleManager, NotifierReader reader, out string groupName)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    Dictionary<string, object> nameValueMap = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
                    string metadata = reader.ReadString();

                    int responseVersion = 0;
                    // Only these exact metadata strings are recognized; any other string leaves
                    // responseVersion at 0.
                    switch (metadata)
                    {
                        case "SSBBSBBBZZZ":
                            responseVersion = 1;
                            break;
                        case "SSBBSBBBZZZDX":
                            responseVersion = 2;
                            break;
                        case "Parameterized":
                            responseVersion = 3;
                            break;
                    }

                    // Read for every layout, including unrecognized metadata, so the caller still
                    // gets the name.
                    groupName = reader.ReadString();

                    if (responseVersion == 1 || responseVersion == 2)
                    {
                        nameValueMap = ReadVersionOneOrTwo(peopleManager, reader, groupName, responseVersion);
                    }
                    else if (responseVersion == 3)
                    {
                        nameValueMap = ReadVersionThree(reader);
                    }
                    else
                    {
                        TraceTopics.People.warning("Unrecognized workgroup details message metadata received: {}", metadata);
                    }

                    return nameValueMap;
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the fixed-order layouts: ten values each time, then for version 2 the wrap-up
        /// timeout and codes, then four ring tones only if the stream has bytes left. If the
        /// workgroup already has a cache, watched values equal to the cached ones are removed, so
        /// the map holds only changes.
        /// </summary>
        private static Dictionary<string, object> ReadVersionOneOrTwo(PeopleManager peopleManager, NotifierReader reader, string groupName, int responseVersion)
        {
            Dictionary<string, object> nameValueMap = new Dictionary<string, object>();

            // Fields must be read in exactly this order, because reading one out of place shifts
            // every later value.
            nameValueMap[WorkgroupAttributes.Extension] = reader.ReadString();
            nameValueMap[WorkgroupAttributes.HasQueue] = reader.ReadBoolean();
            nameValueMap[WorkgroupAttributes.HasMailbox] = reader.ReadBoolean();
            nameValueMap[WorkgroupAttributes.QueueType] = reader.ReadString();
            nameValueMap[WorkgroupAttributes.HasActivation] = reader.ReadBoolean();
            nameValueMap[WorkgroupAttributes.IsActive] = reader.ReadBoolean();
            nameValueMap[WorkgroupAttributes.IsWrapUpActive] = reader.ReadBoolean();
            nameValueMap[WorkgroupAttributes.Supervisors] = reader.ReadStrings();
            nameValueMap[WorkgroupAttributes.Members] = reader.ReadStrings();
            nameValueMap[WorkgroupAttributes.ActiveMembers] = reader.ReadStrings();

            // Wrapup attributes added in version 2
            if (responseVersion == 2)
            {
                nameValueMap[WorkgroupAttributes.WrapUpClientTimeout] = reader.ReadInt32();
                // Count-prefixed list in which each code is three strings, read as id, name and
                // description.
                int wrapUpCodeCount = reader.ReadInt32();
                WrapUpCode[] codes = new WrapUpCode[wrapUpCodeCount];
                for (int i = 0; i < wrapUpCodeCount; i++)
                {
                    string id = reader.ReadString();
                    string name = reader.ReadString();
                    string description = reader.ReadString();
                    codes[i] = new WrapUpCode(id, name, description);
                }

                nameValueMap[WorkgroupAttributes.WrapUpCodes] = codes;
            }

            // The ring tones are optional trailing data, detected by the reader not yet being at
            // the end of the stream. They are read in the order calls, chats, emails, other, which
            // differs from the bit order.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                string value = reader.ReadString();
                nameValueMap[WorkgroupAttributes.RingToneForCalls] = value;
                value = reader.ReadString();
                nameValueMap[WorkgroupAttributes.RingToneForChats] = value;
                value = reader.ReadString();
                nameValueMap[WorkgroupAttributes.RingToneForEmails] = value;
                value = reader.ReadString();
                nameValueMap[WorkgroupAttributes.RingToneForOtherInteractions] = value;
            }

            // Without a cache for the group nothing is filtered, and every value read is returned.
            WorkgroupCache cache = peopleManager.GetWorkgroupCacheIfExists(groupName);
            if (cache != null)
            {
                //Only process the values that have changed
                List<string> keys = new List<string>(nameValueMap.Keys);
                // Iterates a copy of the keys, because removing from the dictionary while
                // enumerating its Keys collection would throw.
                foreach (string key in keys)
                {
                    // Attributes this cache does not watch stay in the map whatever their value.
                    if (cache.IsAttributeWatched(key))
                    {
                        object cachedValue = cache.GetAttributeAsObject(key);
                        object newValue = nameValueMap[key];
                        // Equals on the boxed values compares booleans, numbers and strings by
                        // value, but compares arrays such as member lists and wrap-up codes by
                        // reference. Array values freshly read from the stream therefore stay in
                        // the map.
                        if (cachedValue.Equals(newValue))
                        {
                            nameValueMap.Remove(key);
                        }
                    }
                }
            }
            return nameValueMap;
        }

        /// <summary>
        /// Reads the bit-tagged layout: a mask of the bits present, then for each value its bit
        /// followed by the value, in whatever order the sender wrote them. Each tag is cleared from
        /// the remaining mask, and the loop ends when the mask reaches 0.
        /// </summary>
        private static Dictionary<String, Object> ReadVersionThree(NotifierReader reader)
        {
            using (TraceTopics.People.scope())
            {
                Dictionary<string, object> nameValueMap = new Dictionary<string, object>();
                long dataPresent = reader.ReadInt64();
                long data = dataPresent;
                // Example: the mask is 257 (Members | Extension). Tag 256 leaves 1 and reads a
                // string list; tag 1 leaves 0 and reads a string; the loop stops. Only names whose
                // tags appear are put in the map.
                while (data != 0)
                {
                    long bit = reader.ReadInt64();
                    long olddata = data;
                    data = data & ~bit;
                    // A tag that clears nothing would loop without progress, so reading stops and
                    // the map built so far is returned. Such a tag is 0, a bit not in the mask, or
                    // a bit already read.
                    if (olddata == data)
                    {
                        TraceTopics.People.error("Infinite loop avoided when reading workgroup details! This means the message received from SM was not in the correct format");
                        break;
                    }
                    // There is no default case: a tag that clears mask bits but matches no
                    // constant, such as a combined value like 3, is consumed with no value read.
                    switch (bit)
                    {
                        case WORKGROUP_EXTENSION:
                            nameValueMap[WorkgroupAttributes.Extension] = reader.ReadString();
                            break;
                        case WORKGROUP_HAS_QUEUE:
                            nameValueMap[WorkgroupAttributes.HasQueue] = reader.ReadBoolean();
                            break;
                        case WORKGROUP_HAS_MAILBOX:
                            nameValueMap[WorkgroupAttributes.HasMailbox] = reader.ReadBoolean();
                            break;
                        case WORKGROUP_QUEUE_TYPE:
                            nameValueMap[WorkgroupAttributes.QueueType] = reader.ReadString();
                            break;
                        case WORKGROUP_HAS_ACTIVATION:
                            nameValueMap[WorkgroupAttributes.HasActivation] = reader.ReadBoolean();
                            break;
                        case WORKGROUP_IS_ACTIVE:
                            nameValueMap[WorkgroupAttributes.IsActive] = reader.ReadBoolean();
                            break;
                        case WORKGROUP_IS_WRAP_UP_ACTIVE:
                            nameValueMap[WorkgroupAttributes.IsWrapUpActive] = reader.ReadBoolean();
                            break;
                        case WORKGROUP_SUPERVISORS:
                            nameValueMap[WorkgroupAttributes.Supervisors] = reader.ReadStrings();
                            break;
                        case WORKGROUP_MEMBERS:
                            nameValueMap[WorkgroupAttributes.Members] = reader.ReadStrings();
                            break;
                        case WORKGROUP_ACTIVE_MEMBERS:
                            nameValueMap[WorkgroupAttributes.ActiveMembers] = reader.ReadStrings();
                            break;
                        case WORKGROUP_WRAP_UP_CLIENT_TIMEOUT:
                            nameValueMap[WorkgroupAttributes.WrapUpClientTimeout] = reader.ReadInt32();
                            break;
                        case WORKGROUP_WRAP_UP_CODES:
                            // Same count-prefixed three-string layout as the version 2 fixed
                            // format.
                            int wrapUpCodeCount = reader.ReadInt32();
                            WrapUpCode[] codes = new WrapUpCode[wrapUpCodeCount];
                            for (int i = 0; i < wrapUpCodeCount; i++)
                            {
                                string id = reader.ReadString();
                                string name = reader.ReadString();
                                string description = reader.ReadString();
                                codes[i] = new WrapUpCode(id, name, description);
                            }

                            nameValueMap[WorkgroupAttributes.WrapUpCodes] = codes;
                            break;
                        case WORKGROUP_RING_TONE_FOR_CALL:
                            nameValueMap[WorkgroupAttributes.RingToneForCalls] = reader.ReadString();
                            break;
                        case WORKGROUP_RING_TONE_FOR_EMAIL:
                            nameValueMap[WorkgroupAttributes.RingToneForEmails] = reader.ReadString();
                            break;
                        case WORKGROUP_RING_TONE_FOR_CHAT:
                            nameValueMap[WorkgroupAttributes.RingToneForChats] = reader.ReadString();
                            break;
                        case WORKGROUP_RING_TONE_FOR_OTHER_INTERACTION:
                            nameValueMap[WorkgroupAttributes.RingToneForOtherInteractions] = reader.ReadString();
                            break;
                        case WORKGROUP_CAN_RECEIVE_WORK_ITEMS:
                            nameValueMap[WorkgroupAttributes.CanReceiveWorkItems] = reader.ReadBoolean();
                            break;
                        case WORKGROUP_ACD_ROUTING_OUTBOUND_MAILBOXES:
                            // Count-prefixed list in which each entry is three strings: mailbox
                            // id, rule name and label mappings.
                            int mailBoxCount = reader.ReadInt32();
                            ACDRoutingOutboundMailbox[] mailboxes = new ACDRoutingOutboundMailbox[mailBoxCount];
                            for (int i = 0; i < mailBoxCount; i++)
                            {
                                string mailboxId = reader.ReadString();
                                string ruleName = reader.ReadString();
                                string labelMappings = reader.ReadString();
                                mailboxes[i] = new ACDRoutingOutboundMailbox(mailboxId, ruleName, labelMappings);
                            }
                            nameValueMap[WorkgroupAttributes.AcdRoutingOutboundMailboxes] = mailboxes;
                            break;
                        case WORKGROUP_MAXIMUM_CHAT_RESPONSE_TIME:
                            nameValueMap[WorkgroupAttributes.MaximumChatResponseTime] = reader.ReadInt32();
                            break;
                    }
                }

                return nameValueMap;
            }
        }

        /// <summary>
        /// Turns notifications for this workgroup on or off without asking for values, since no
        /// mask is written. Failures, including an error in the reply, are traced and reported as
        /// false instead of being thrown.
        /// </summary>
        private bool RequestWorkgroupDetailsWatch(bool enableWatch)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("PeopleId={}, enableWatch={}",
                        PeopleManager.PeopleId,
                        enableWatch);

                    // Only this cache's workgroup is named in the request.
                    string[] workgroupNames = new string[] { _Name };
                    Message watchMessage = BuildWorkgroupDetailsWatchMessage(PeopleManager, workgroupNames, enableWatch);
                    // Uses SendMessage rather than SendMessageAndThrowIfError; the error block is
                    // read from the reply payload on the next lines instead.
                    Message response = PeopleManager.Session.SendMessage(watchMessage);
                    var responseReader = response.Payload.Reader;
                    StreamErrorInformation.ReadAndThrowIfError(PeopleManager.Session.CultureInfo, response.Payload.Reader);
                    return true;
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                }
                return false;
            }
        }

        /// <summary>
        /// Batch form of the request above, for several names at once, with the same
        /// trace-and-return-false handling of failures.
        /// </summary>
        private static bool RequestWorkgroupDetailsWatch(PeopleManager peopleManager, string[] workgroups, bool enableWatch)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("SessionId={}, PeopleId={}, enableWatch={}",
                        peopleManager.Session.SessionId,
                        peopleManager.PeopleId,
                        enableWatch);

                    Message watchMessage = BuildWorkgroupDetailsWatchMessage(peopleManager, workgroups, enableWatch);
                    Message response = peopleManager.Session.SendMessage(watchMessage);
                    var responseReader = response.Payload.Reader;
                    StreamErrorInformation.ReadAndThrowIfError(peopleManager.Session.CultureInfo, response.Payload.Reader);
                    return true;
                }
                catch (Exception err)
                {
                    TraceTopics.People.exception(err);
                }
                return false;
            }
        }

        /// <summary>
        /// ORs nine of the bits: 1 | 2 | 4 | 8 | 16 | 32 | 64 | 1024 | 2048 = 3199. This leaves out
        /// the supervisor and member lists, the ring tones and the bits from 65536 up.
        /// </summary>
        private static long GetWorkgroupAttributes()
        {
            long value = WORKGROUP_EXTENSION |
                    WORKGROUP_HAS_QUEUE |
                    WORKGROUP_HAS_MAILBOX |
                    WORKGROUP_QUEUE_TYPE |
                    WORKGROUP_HAS_ACTIVATION |
                    WORKGROUP_IS_ACTIVE |
                    WORKGROUP_IS_WRAP_UP_ACTIVE |
                    WORKGROUP_WRAP_UP_CLIENT_TIMEOUT |
                    WORKGROUP_WRAP_UP_CODES;

            return value;
        }

        /// <summary>
        /// Builds the request in a fixed field order that the server reads in sequence. The order
        /// is the workgroup names, the Details topic as an int, the watch flag, the representation
        /// constant twice, then the mask as a long only when one is given. Queries pass a mask;
        /// watch on/off requests leave it out.
        /// </summary>
        private static Message BuildWorkgroupDetailsWatchMessage(PeopleManager peopleManager, string[] workgroups, bool enableWatch, long? attributesBitfield = null)
        {
            Message message = peopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_QueryWorkgroupDetails);
            message.Payload.Writer.Write(workgroups)
                .Write((int)WorkgroupDetailsTopic.Details)
                .Write(enableWatch)
                .Write(WORKGROUP_REPRESENTATION_TYPE)
                .Write(WORKGROUP_REPRESENTATION_TYPE);

            if (attributesBitfield != null)
            {
                message.Payload.Writer.Write((long)attributesBitfield);
            }

            return message;
        }

        /// <summary>
        /// Gives the placeholder value for an attribute that has no entry yet. The six boolean
        /// attributes get false, the extension, queue type and four ring tones get an empty string,
        /// and the wrap-up timeout gets Int32.MinValue. The rest, such as member lists, wrap-up
        /// codes and the maximum chat response time, get AttributeEntry.EmptyValue.
        /// </summary>
        protected internal override AttributeEntry GetEmptyEntryForAttribute(string attributeName)
        {
            object emptyValue = AttributeEntry.EmptyValue;
            if (attributeName == WorkgroupAttributes.CanReceiveWorkItems
                || attributeName == WorkgroupAttributes.HasActivation
                || attributeName == WorkgroupAttributes.HasMailbox
                || attributeName == WorkgroupAttributes.HasQueue
                || attributeName == WorkgroupAttributes.IsActive
                || attributeName == WorkgroupAttributes.IsWrapUpActive)
            {
                emptyValue = default(Boolean);
            }
            if (attributeName == WorkgroupAttributes.Extension
                || attributeName == WorkgroupAttributes.QueueType
                || attributeName == WorkgroupAttributes.RingToneForCalls
                || attributeName == WorkgroupAttributes.RingToneForChats
                || attributeName == WorkgroupAttributes.RingToneForEmails
                || attributeName == WorkgroupAttributes.RingToneForOtherInteractions)
            {
                emptyValue = String.Empty;
            }
            if (attributeName == WorkgroupAttributes.WrapUpClientTimeout)
            {
                emptyValue = Int32.MinValue;
            }

            return new AttributeEntry(attributeName, emptyValue);
        }
    }
}
