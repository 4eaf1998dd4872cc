/*
 * Keeps the client-side cache of status message definitions from the session's server and keeps it
 * in step with what the server pushes. When watching starts, one of two query paths loads the
 * whole list into the cache and sets up change notifications. The path is picked by the server's
 * status message feature version. Stopping turns those notifications off again, but only if they
 * were on. The four Handle methods decode pushed entries in the same layout that
 * ReadStatusMessageEntry reads, update the base cache, and pass the changed, added and removed
 * keys to SendNotifications, which hands them to the watching lists. _WatchingNotifications is the
 * state these paths share; GetStatusMessageDetailsAtAllCosts resolves a single key on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// The base type supplies the cache storage, the watcher bookkeeping (Watchers, WatchCount,
    /// SyncRoot, GetWatchedObjectsList) and the Impl hooks overridden below; this class adds the
    /// server requests and the decoding of the payloads.
    /// </summary>
    internal class StatusMessageListCache : PeopleWatchedObjectsCache<StatusMessageDetails, StatusMessageDetailsCache, StatusMessageProperty>
    {
        /// <summary>
        /// Key of the shared invalid entry. Every comparison against it is case-insensitive, so
        /// "invalid status" also selects the sentinel.
        /// </summary>
        private const string _InvalidStatus = "Invalid Status";

        /// <summary>
        /// True while the server is believed to be sending status list notifications. Both query
        /// paths set it after a successful start, and StopWatchingImpl clears it first. The legacy
        /// path reads it so it does not send a second watch request.
        /// </summary>
        private bool _WatchingNotifications;

        /// <summary>
        /// One shared invalid instance whose localized text is loaded once, at construction. It is
        /// returned for the invalid key and whenever the session is not connected.
        /// </summary>
        private readonly StatusMessageDetails _InvalidStatusMessageDetails;
        private readonly string _InvalidStatusKey;

        internal StatusMessageListCache(PeopleManager peopleManager) :
            base(peopleManager, true)
        {
            // The key must be assigned before CreateInvalid below, which stores it in the
            // sentinel.
            _InvalidStatusKey = _InvalidStatus;
            _InvalidStatusMessageDetails = StatusMessageDetails.CreateInvalid(_InvalidStatusKey,
                                                                              Localization.LoadString(peopleManager.Session, "INVALID_STATUS_MESSAGE"));
        }

        public StatusMessageDetails InvalidStatusMessageDetails
        {
            get
            {
                return _InvalidStatusMessageDetails;
            }
        }

        public string InvalidStatusKey
        {
            get
            {
                return _InvalidStatusKey;
            }
        }

        /// <summary>
        /// objectNames is only traced; the whole list is always fetched because the server watch
        /// covers every definition. Servers that support the PresenceSourceFeature version of the
        /// status messages feature take the combined list-and-watch request; others take the legacy
        /// list request followed by a separate watch request. No follow-up action is returned.
        /// Failures are traced and rethrown, and any rollback is done inside the query method.
        /// </summary>
        protected override Action StartWatchingImpl(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                if (objectNames != null)
                {
                    TraceTopics.People.status("objectNames: {}\nInstanceId={}", string.Join(",", objectNames), InstanceId);
                }
                else
                {
                    TraceTopics.People.status("objectNames: null\nInstanceId={}", InstanceId);
                }

                try
                {
                    // If the requested API version from prior SM releases is not supported, must use the legacy status message requests
                    if (!PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.SupportedServerFeature_StatusMessages, (int)StatusMessageFeatureFlags.PresenceSourceFeature))
                    {
                        TraceTopics.People.verbose("Using legacy StartWatch because SM version '{}' is not supported.", PeopleManager.Session.SessionManagerVersion);
                        QueryStatusMessages();
                    }
                    else
                    {
                        TraceTopics.People.verbose("Using optimized StartWatch.");
                        QueryStatusMessagesWithWatch();
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// The server watch always covers the full list, so a change in the set of watched names
        /// needs no new request.
        /// </summary>
        protected override Action ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects)
        {
            // No-op, watching remains the same.
            return null;
        }

        /// <summary>
        /// The flag is captured and cleared before the connection check. If the session is down,
        /// the next start therefore asks for notifications again instead of assuming they are still
        /// on. The server is told to stop only if notifications were on when this call began.
        /// </summary>
        protected override Action StopWatchingImpl()
        {
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("InstanceId={}", InstanceId);

                bool wasWatchingNotifications = _WatchingNotifications;
                _WatchingNotifications = false;

                // A down session sends nothing; the flag is already cleared above.
                if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
                {
                    TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    return null;
                    // No need to send anything to the server, the session is disconnected.
                }

                try
                {
                    if (wasWatchingNotifications)
                    {
                        TraceTopics.People.note("Stopping notifications...");
                        // RequestStatusMessageListWatch either returns true or throws, so any
                        // failure surfaces through the catch below.
                        if (!RequestStatusMessageListWatch(false))
                        {
                            TraceTopics.People.note("RequestStatusMessageListWatch returned false");
                        }
                    }

                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Status notifications are not sent per object; the Handle methods deliver them in bulk
        /// through SendNotifications.
        /// </summary>
        protected override void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
            // No-op, we always send everything in one event.
        }

        /// <summary>
        /// A case-insensitive match on the invalid key returns the shared localized sentinel. Any
        /// other name yields a new invalid entry that uses the name as both key and text; for
        /// example, "Lunch" becomes invalid details keyed and displayed as "Lunch".
        /// </summary>
        protected override StatusMessageDetails InvalidObjectImpl(string objectName)
        {
            if (objectName.Equals(_InvalidStatusKey, StringComparison.OrdinalIgnoreCase))
            {
                return _InvalidStatusMessageDetails;
            }

            return StatusMessageDetails.CreateInvalid(objectName, objectName);
        }

        /// <summary>
        /// Resolution order: a disconnected session gives the invalid sentinel; the waiting and
        /// empty keys give Empty; the invalid key gives the sentinel; then comes a cache hit; only
        /// after that is the server asked. Every path returns a details object, and a key the
        /// server does not know ends as a new invalid entry. Results fetched here are not added to
        /// the cache. statusKey is dereferenced once the session is up, so a null key throws from
        /// that point on.
        /// </summary>
        public StatusMessageDetails GetStatusMessageDetailsAtAllCosts(string statusKey)
        {
            if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
            {
                TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                return _InvalidStatusMessageDetails;
            }

            // The waiting-for-status key and the empty key both resolve to Empty, so callers show
            // no status rather than an error.
            if (statusKey.Equals(StatusMessageDetails.WaitingForStatusStatusKey, StringComparison.OrdinalIgnoreCase))
            {
                return StatusMessageDetails.Empty;
            }

            if (statusKey.Equals(StatusMessageDetails.EmptyStatusKey, StringComparison.OrdinalIgnoreCase))
            {
                return StatusMessageDetails.Empty;
            }

            if (statusKey.Equals(_InvalidStatusKey, StringComparison.OrdinalIgnoreCase))
            {
                return _InvalidStatusMessageDetails;
            }

            // Use cached entries if we can.
            StatusMessageDetails cachedStatusMessageDetails;
            // A cache hit avoids any server round trip; entries loaded by the query paths and the
            // Handle methods are found here.
            if (TryGetCachedObject(statusKey, out cachedStatusMessageDetails))
            {
                return cachedStatusMessageDetails;
            }

            StatusMessageDetails requestedStatusDetails = null;
            // Single-key path: the request carries just the key. The reply holds one entry,
            // optionally followed by its hash block.
            if (PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.SupportedServerFeature_SingleStatusMessageApi, (int)StatusMessageFeatureFlags.StatusMessageDetails))
            {
                Message messageStatusMessageList = PeopleManager.Session.CreateMessage((long)InternalMessageId.StatusMessageGetStatus);
                messageStatusMessageList.Payload.Writer.Write(statusKey);
                Message resultsMessage = PeopleManager.Session.SendMessageAndThrowIfError(messageStatusMessageList);
                NotifierReader reader = resultsMessage.Payload.Reader;

                StatusMessageDetailsCache resultStatusMessageDetailsCache = ReadStatusMessageEntry(reader);
                // This key check is ordinal and case-sensitive, unlike the sentinel checks above.
                // A reply for "away" therefore does not satisfy a request for "Away", and the
                // method falls through to the invalid result.
                if (resultStatusMessageDetailsCache != null && resultStatusMessageDetailsCache.Key == statusKey)
                {
                    TraceTopics.People.note("Got details: {}", resultStatusMessageDetailsCache.Key);
                    requestedStatusDetails = new StatusMessageDetails(statusKey, resultStatusMessageDetailsCache);
                }

                // Read Md5 hash if present.
                ReadMd5HashData(reader, resultStatusMessageDetailsCache);
            }
            else
            {
                // Fallback for servers without the single-key API: the whole list is fetched and
                // scanned, and every entry is kept only so the trailing hashes can be matched to
                // it.
                List<StatusMessageDetailsCache> resultingDetailsCaches = new List<StatusMessageDetailsCache>();

                Message message = PeopleManager.Session.CreateMessage((long)InternalMessageId.StatusMessageGetStatusList);
                message.Payload.Writer.Write(true);
                Message resultsMessage = PeopleManager.Session.SendMessageAndThrowIfError(message);
                NotifierReader reader = resultsMessage.Payload.Reader;

                // Every entry must be read even after a match, because the hash block follows all
                // entries and is assigned to them by position.
                uint numberOfResults = reader.ReadUInt32();
                for (int i = 0; i < numberOfResults; i++)
                {
                    StatusMessageDetailsCache resultStatusMessageDetailsCache = ReadStatusMessageEntry(reader);
                    resultingDetailsCaches.Add(resultStatusMessageDetailsCache);
                    if (resultStatusMessageDetailsCache != null && resultStatusMessageDetailsCache.Key == statusKey)
                    {
                        TraceTopics.People.note("Got details: {}", resultStatusMessageDetailsCache.Key);
                        requestedStatusDetails = new StatusMessageDetails(statusKey, resultStatusMessageDetailsCache);
                    }
                }

                // Read Md5 hash data if present (should come after all status message entries).
                ReadMd5HashData(reader, resultingDetailsCaches);
            }

            if (requestedStatusDetails != null)
            {
                return requestedStatusDetails;
            }

            // Reached when no entry carried the key; the invalid result uses the key as its
            // display text.
            TraceTopics.People.error("Error on status details for Status: {} error: No results returned.", statusKey);
            return StatusMessageDetails.CreateInvalid(statusKey, statusKey);
        }

        /// <summary>
        /// Legacy start: fetches the full list, caches each entry, then sends a separate watch
        /// request if notifications are not already on. tempResultsList records what this call
        /// added so that a failure at any step, including the watch request, removes those keys
        /// again. Removal is by key, so an entry with the same key that was cached before this call
        /// is removed too.
        /// </summary>
        private void QueryStatusMessages()
        {
            using (TraceTopics.People.scope())
            {
                // Used to remove status messages that we fail to get Notifications for.
                List<StatusMessageDetailsCache> tempResultsList = new List<StatusMessageDetailsCache>();
                try
                {
                    // Checks the session before any request is built.
                    PeopleManager.Session.CheckSession();

                    // The single boolean written here is the only argument of the legacy list
                    // request.
                    Message messageStatusMessageList = PeopleManager.Session.CreateMessage((long)InternalMessageId.StatusMessageGetStatusList);
                    messageStatusMessageList.Payload.Writer.Write(true);
                    Message resultsMessage = PeopleManager.Session.SendMessageAndThrowIfError(messageStatusMessageList);
                    NotifierReader reader = resultsMessage.Payload.Reader;

                    uint numberOfResults = reader.ReadUInt32();
                    for (int i = 0; i < numberOfResults; i++)
                    {
                        StatusMessageDetailsCache resultStatusMessageDetailsCache = ReadStatusMessageEntry(reader);
                        if (resultStatusMessageDetailsCache != null)
                        {
                            AddObjectToCache(resultStatusMessageDetailsCache.Key, resultStatusMessageDetailsCache);
                            tempResultsList.Add(resultStatusMessageDetailsCache);
                        }
                        TraceTopics.People.note("Got details: {}", resultStatusMessageDetailsCache == null ? "null" : resultStatusMessageDetailsCache.Key);
                    }

                    // Read Md5 hash if present.
                    ReadMd5HashData(reader, tempResultsList);

                    // If there is more than one watcher, the StopWatching causes StartWatching to get invoked.  We
                    // want to avoid starting and stopping notifications as this causes the Client users to get 2x notifications
                    // for each status message change.
                    if (!_WatchingNotifications)
                    {
                        TraceTopics.People.note("Requesting notifications...");
                        // The flag is set only after the watch request succeeds, so a failed
                        // request leaves a later start free to retry.
                        if (RequestStatusMessageListWatch(true))
                        {
                            _WatchingNotifications = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    foreach (StatusMessageDetailsCache tempResult in tempResultsList)
                    {
                        RemoveObjectFromCache(tempResult.Key);
                    }

                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Combined start: the list request carries extra arguments, and no separate watch request
        /// is sent. The flag is set once the reply has been read. The rollback through
        /// tempResultsList works as in QueryStatusMessages.
        /// </summary>
        private void QueryStatusMessagesWithWatch()
        {
            // Used to remove status messages that we fail to get Notifications for.
            List<StatusMessageDetailsCache> tempResultsList = new List<StatusMessageDetailsCache>();
            using (TraceTopics.People.scope())
            {
                try
                {
                    PeopleManager.Session.CheckSession();

                    Message messageStatusMessageList = PeopleManager.Session.CreateMessage((long)InternalMessageId.StatusMessageGetStatusList);
                    // The payload is a boolean, an empty string and a boolean, in that order; the
                    // legacy path writes only the first.
                    messageStatusMessageList.Payload.Writer.Write(true);
                    messageStatusMessageList.Payload.Writer.Write(string.Empty);
                    messageStatusMessageList.Payload.Writer.Write(true);
                    Message resultsMessage = PeopleManager.Session.SendMessageAndThrowIfError(messageStatusMessageList);
                    NotifierReader reader = resultsMessage.Payload.Reader;

                    uint numberOfResults = reader.ReadUInt32();
                    for (int i = 0; i < numberOfResults; i++)
                    {
                        StatusMessageDetailsCache resultStatusMessageDetailsCache = ReadStatusMessageEntry(reader);
                        if (resultStatusMessageDetailsCache != null)
                        {
                            AddObjectToCache(resultStatusMessageDetailsCache.Key, resultStatusMessageDetailsCache);
                            tempResultsList.Add(resultStatusMessageDetailsCache);
                        }
                        TraceTopics.People.note("Got details: {}", resultStatusMessageDetailsCache == null ? "null" : resultStatusMessageDetailsCache.Key);
                    }

                    // Read Md5 hash if present.
                    ReadMd5HashData(reader, tempResultsList);

                    _WatchingNotifications = true;
                }
                catch (Exception e)
                {
                    foreach (StatusMessageDetailsCache tempResult in tempResultsList)
                    {
                        RemoveObjectFromCache(tempResult.Key);
                    }

                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads one entry in a fixed order: four strings (key, text, icon file name, group tag),
        /// ten booleans, then an Int32 id. C# evaluates object initializer assignments in textual
        /// order, so this order is the wire layout shared by query replies and pushed messages.
        /// Reordering the lines would misread every later field. Every entry read here is marked
        /// valid. A short or malformed stream throws, and the exception is traced and rethrown to
        /// the caller.
        /// </summary>
        internal StatusMessageDetailsCache ReadStatusMessageEntry(NotifierReader reader)
        {
            using (TraceTopics.People.scope(I3Trace.TraceLevel_VerboseNote, string.Empty))
            {
                try
                {
                    StatusMessageDetailsCache details = new StatusMessageDetailsCache(PeopleManager, this)
                    {
                        IsValid = true,
                        Key = reader.ReadString(),
                        Text = reader.ReadString(),
                        IconFileName = reader.ReadString(),
                        GroupTag = reader.ReadString(),
                        CanHaveDate = reader.ReadBoolean(),
                        CanHaveTime = reader.ReadBoolean(),
                        IsDNDStatus = reader.ReadBoolean(),
                        IsSelectableStatus = reader.ReadBoolean(),
                        IsPersistentStatus = reader.ReadBoolean(),
                        IsForwardStatus = reader.ReadBoolean(),
                        IsACWStatus = reader.ReadBoolean(),
                        IsACDStatus = reader.ReadBoolean(),
                        IsAllowFollowUpStatus = reader.ReadBoolean(),
                        IsDeleted = reader.ReadBoolean(),
                        Id = reader.ReadInt32()
                    };

                    return details;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Hashes are optional. They are read only when bytes remain after the entries, and then
        /// one hash is expected for each entry, in enumeration order. Each hash is an Int32 length
        /// followed by that many bytes. For example, two entries with 16-byte hashes leave
        /// 4+16+4+16 = 40 trailing bytes.
        /// </summary>
        private void ReadMd5HashData(NotifierReader reader, IEnumerable<StatusMessageDetailsCache> statusMessageDetailsCaches)
        {
            // Read Md5 hash data if present (should come after all status message entries).
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                foreach (StatusMessageDetailsCache statusMessageDetailsCache in statusMessageDetailsCaches)
                {
                    int length = reader.ReadInt32();
                    byte[] md5Hash = new byte[length];
                    // Extract fills the buffer just sized from the length prefix, advancing the
                    // stream to the next hash.
                    reader.Extract(md5Hash, length);

                    statusMessageDetailsCache.IconMd5Hash = md5Hash;
                }
            }
        }

        /// <summary>
        /// Single-entry form of the hash block: at most one length-prefixed hash, read only if
        /// bytes remain.
        /// </summary>
        private void ReadMd5HashData(NotifierReader reader, StatusMessageDetailsCache statusMessageDetailsCache)
        {
            // Read Md5 hash data if present.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                int length = reader.ReadInt32();
                byte[] md5Hash = new byte[length];
                reader.Extract(md5Hash, length);

                statusMessageDetailsCache.IconMd5Hash = md5Hash;
            }
        }

        /// <summary>
        /// Sends the watch or unwatch request; the second boolean is always false here. It returns
        /// true when the send succeeds. Errors are traced and rethrown, so callers never receive
        /// false from a failed send.
        /// </summary>
        private bool RequestStatusMessageListWatch(bool enableWatch)
        {
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("Invoked. enableWatch={}", enableWatch);
                try
                {
                    PeopleManager.Session.CheckSession();
                    Message messageStatusMessageListWatch = PeopleManager.Session.CreateMessage((long)InternalMessageId.StatusMessageWatchStatusList);
                    messageStatusMessageListWatch.Payload.Writer.Write(enableWatch);
                    messageStatusMessageListWatch.Payload.Writer.Write(false);
                    PeopleManager.Session.SendMessageAndThrowIfError(messageStatusMessageListWatch);

                    return true;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles a full-list push, ignored when there are no watchers. Layout: a count, that many
        /// entries, and optionally one icon-changed boolean per entry. No hash block is read in
        /// this message. Changed and added keys come from the cache update. Removed keys are
        /// watched names that are missing from the message.
        /// </summary>
        internal void HandleStatusMessageListChangedMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for status message definition changes, ignoring...");
                        return;
                    }

                    NotifierReader reader = message.Payload.Reader;

                    uint count = reader.ReadUInt32();

                    // The array is sized to the count, and its slots line up with entry order; the
                    // icon flags below depend on that alignment.
                    StatusMessageDetailsCache[] detailsCache = new StatusMessageDetailsCache[count];

                    List<string> statusKeys = new List<string>();
                    for (int i = 0; i < count; i++)
                    {
                        StatusMessageDetailsCache details = ReadStatusMessageEntry(reader);
                        if (details != null)
                        {
                            detailsCache[i] = details;
                            statusKeys.Add(details.Key);
                        }
                        TraceTopics.People.note("Got Details {}", details == null ? "null" : details.Key);
                    }

                    // The icon flags exist only when bytes remain. When present, there is exactly
                    // one per entry, in entry order.
                    if (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            bool iconFileChanged = reader.ReadBoolean();
                            detailsCache[i].SetIconFileChanged(iconFileChanged);
                        }
                    }

                    // Keys are compared case-insensitively in the current culture. A key that
                    // appears twice in one message makes Add throw, and the exception is traced
                    // and rethrown.
                    Dictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed = new Dictionary<string, ReadOnlyCollection<StatusMessageProperty>>(StringComparer.CurrentCultureIgnoreCase);
                    Collection<string> added = new Collection<string>();
                    Collection<string> removed = new Collection<string>();

                    // Determine changed and added objects
                    foreach (StatusMessageDetailsCache details in detailsCache)
                    {
                        List<StatusMessageProperty> changedProperties = null;
                        // UpdateObjectInCache stores the entry and reports whether it changed an
                        // existing entry, added a new one or did neither. Only Changed and Added
                        // contribute to the notification, and Changed also fills
                        // changedProperties.
                        UpdateDisposition status = UpdateObjectInCache(details.Key, details, ref changedProperties);
                        switch (status)
                        {
                            case UpdateDisposition.Changed:
                                changed.Add(details.Key, new ReadOnlyCollection<StatusMessageProperty>(changedProperties));
                                break;
                            case UpdateDisposition.Added:
                                added.Add(details.Key);
                                break;
                        }
                    }

                    // Determine removed objects.
                    string[] watchedObjects = GetWatchedObjectsList();
                    foreach (string watchedObject in watchedObjects)
                    {
                        if (!statusKeys.Contains(watchedObject))
                        {
                            removed.Add(watchedObject);
                            RemoveObjectFromCache(watchedObject);
                        }
                    }

                    // Watchers are notified only when something actually differs.
                    if (changed.Count > 0 || added.Count > 0 || removed.Count > 0)
                    {
                        SendNotifications(changed, added, removed);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles a push of new definitions, ignored without watchers. Every entry is stored and
        /// reported as added whatever UpdateObjectInCache returns, and the list of changed
        /// properties is discarded.
        /// </summary>
        internal void HandleStatusMessageListAddStatusesMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for status message definition changes, ignoring...");
                        return;
                    }

                    NotifierReader reader = message.Payload.Reader;

                    uint count = reader.ReadUInt32();

                    StatusMessageDetailsCache[] detailsCache = new StatusMessageDetailsCache[count];

                    List<string> statusKeys = new List<string>();
                    for (int i = 0; i < count; i++)
                    {
                        StatusMessageDetailsCache details = ReadStatusMessageEntry(reader);
                        if (details != null)
                        {
                            detailsCache[i] = details;
                            statusKeys.Add(details.Key);
                        }
                        TraceTopics.People.note("Got Details {}", details == null ? "null" : details.Key);
                    }

                    // Determine added objects
                    Collection<string> added = new Collection<string>();
                    foreach (StatusMessageDetailsCache details in detailsCache)
                    {
                        List<StatusMessageProperty> unused = null;
                        UpdateObjectInCache(details.Key, details, ref unused);
                        added.Add(details.Key);
                    }

                    if (added.Count > 0)
                    {
                        SendNotifications(new Dictionary<string, ReadOnlyCollection<StatusMessageProperty>>(), added, new string[0]);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles a push of deleted definitions, ignored without watchers. Full entries are
        /// decoded only to advance the reader; just their keys are used, to drop them from the
        /// cache and report them as removed.
        /// </summary>
        internal void HandleStatusMessageListDeleteStatusesMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for status message definition changes, ignoring...");
                        return;
                    }

                    NotifierReader reader = message.Payload.Reader;

                    uint count = reader.ReadUInt32();

                    StatusMessageDetailsCache[] detailsCache = new StatusMessageDetailsCache[count];

                    List<string> statusKeys = new List<string>();
                    for (int i = 0; i < count; i++)
                    {
                        StatusMessageDetailsCache details = ReadStatusMessageEntry(reader);
                        if (details != null)
                        {
                            detailsCache[i] = details;
                            statusKeys.Add(details.Key);
                        }
                        TraceTopics.People.note("Got Details {}", details == null ? "null" : details.Key);
                    }

                    // Determine removed objects
                    Collection<string> removed = new Collection<string>();
                    foreach (StatusMessageDetailsCache details in detailsCache)
                    {
                        removed.Add(details.Key);
                        RemoveObjectFromCache(details.Key);
                    }

                    if (removed.Count > 0)
                    {
                        SendNotifications(new Dictionary<string, ReadOnlyCollection<StatusMessageProperty>>(), new string[0], removed);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles a push of modified definitions, ignored without watchers. Layout: a count, the
        /// entries, optional icon-changed booleans, then the optional hash block. Every entry is
        /// reported as changed, with the properties that UpdateObjectInCache found.
        /// </summary>
        internal void HandleStatusMessageListModifyStatusesMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for status message definition changes, ignoring...");
                        return;
                    }

                    NotifierReader reader = message.Payload.Reader;

                    uint count = reader.ReadUInt32();

                    StatusMessageDetailsCache[] detailsCache = new StatusMessageDetailsCache[count];

                    List<string> statusKeys = new List<string>();
                    for (int i = 0; i < count; i++)
                    {
                        StatusMessageDetailsCache details = ReadStatusMessageEntry(reader);
                        if (details != null)
                        {
                            detailsCache[i] = details;
                            statusKeys.Add(details.Key);
                        }
                        TraceTopics.People.note("Got Details {}", details == null ? "null" : details.Key);
                    }

                    if (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            bool iconFileChanged = reader.ReadBoolean();
                            detailsCache[i].SetIconFileChanged(iconFileChanged);
                        }
                    }

                    // This reads the hash block after the icon flags, because that is where the
                    // hashes sit in this message.
                    ReadMd5HashData(reader, detailsCache);

                    Dictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed = new Dictionary<string, ReadOnlyCollection<StatusMessageProperty>>(StringComparer.CurrentCultureIgnoreCase);

                    // Determine changed objects
                    foreach (StatusMessageDetailsCache details in detailsCache)
                    {
                        List<StatusMessageProperty> changedProperties = null;
                        UpdateObjectInCache(details.Key, details, ref changedProperties);
                        changed.Add(details.Key, new ReadOnlyCollection<StatusMessageProperty>(changedProperties));
                    }

                    if (changed.Count > 0)
                    {
                        SendNotifications(changed, new string[0], new string[0]);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reports a single changed entry keyed by the downloaded icon's Id. Because the change set
        /// is never empty, both plain and filtered watchers receive it.
        /// </summary>
        internal void NotifyChangedIcon(IconDownloadedInfo iconDownloadedInfo)
        {
            Dictionary<string, ReadOnlyCollection<StatusMessageProperty>> changes = new Dictionary<string, ReadOnlyCollection<StatusMessageProperty>>(StringComparer.CurrentCultureIgnoreCase)
                {
                    { iconDownloadedInfo.Id, iconDownloadedInfo.ChangedProperties }
                };

            SendNotifications(changes, new string[0], new string[0]);
        }

        /// <summary>
        /// Snapshots the watchers under SyncRoot, then calls them outside the lock. This keeps
        /// callbacks from running while the lock is held, and lets watchers change without
        /// disturbing the iteration. StatusMessageList watchers receive all three sets.
        /// FilteredStatusMessageListCache watchers receive only the changed set, and only when it
        /// is not empty. Watchers of any other type are skipped.
        /// </summary>
        private void SendNotifications(IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed,
                                       IList<string> added,
                                       IList<string> removed)
        {
            List<StatusMessageList> statusMessageLists = new List<StatusMessageList>();
            List<FilteredStatusMessageListCache> filteredStatusMessageListCaches = new List<FilteredStatusMessageListCache>();

            lock (SyncRoot)
            {
                foreach (KeyValuePair<object, ObjectNames> watcher in Watchers)
                {
                    StatusMessageList statusMessageList = watcher.Key as StatusMessageList;
                    if (statusMessageList != null)
                    {
                        statusMessageLists.Add(statusMessageList);
                    }
                    else
                    {
                        FilteredStatusMessageListCache filteredStatusMessageListCache = watcher.Key as FilteredStatusMessageListCache;
                        if (filteredStatusMessageListCache != null)
                        {
                            filteredStatusMessageListCaches.Add(filteredStatusMessageListCache);
                        }
                    }
                }
            }

            foreach (StatusMessageList statusMessage in statusMessageLists)
            {
                // Each list gets its own read-only wrappers over the same added and removed
                // collections.
                statusMessage.OnObjectsChanged(changed, new ReadOnlyCollection<string>(added), new ReadOnlyCollection<string>(removed));
            }

            if (changed.Count > 0)
            {
                foreach (FilteredStatusMessageListCache statusMessage in filteredStatusMessageListCaches)
                {
                    statusMessage.OnStatusMessageObjectsChanged(changed);
                }
            }
        }
    }
}
