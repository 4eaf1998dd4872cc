/*
 * Keeps a per-user cache of user statuses for watched names and keeps it current from server
 * messages. Starting or changing a watch puts placeholder entries into the cache and sends the
 * server the names to add and remove. Status-changed messages are parsed into fresh entries and
 * merged into the cache, and each UserStatusList watcher is told only about its own users whose
 * properties changed. A second index groups entries by presence server under its own lock, so a
 * server state change can be passed to the watchers whose users sit on that server. Status keys
 * are resolved through the status message cache, which this cache watches from start to stop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Contains a cache of user statuses.
    /// </summary>
    internal class UserStatusListCache : PeopleWatchedObjectsCache<UserStatus, UserStatusCache, UserStatusProperty>
    {
        /// <summary>
        /// In the per-server list of a status entry, the pair with this name (compared ignoring
        /// case) supplies the user's presence server from its second string.
        /// </summary>
        public const string AggregatorPresenceSystemName = "__AGGREGATOR__";
        /// <summary>
        /// Key in the extra-data "key|value" strings whose value is parsed as a boolean into
        /// CSLoggedIn.
        /// </summary>
        private const string _CsLoggedInKey = "LoggedIn";

        /// <summary>
        /// Resolves status keys into StatusMessageDetails; this cache registers itself as a watcher
        /// of it while it watches users.
        /// </summary>
        private readonly StatusMessageListCache _StatusMessageListCache;
        /// <summary>
        /// Entries grouped by presence server name; every use here locks on this object, which is a
        /// separate lock from SyncRoot.
        /// </summary>
        private readonly StatusesPerPresenceServers _StatusesPerPresenceServers = new StatusesPerPresenceServers();

        #region Create Empty Entries

        /// <summary>
        /// The status message cache is read from the people manager once here and kept, so later
        /// calls use that same instance.
        /// </summary>
        internal UserStatusListCache(PeopleManager peopleManager)
            : base(peopleManager, false)
        {
            _StatusMessageListCache = PeopleManager.StatusMessageListCache;
        }

        /// <summary>
        /// Always completes after creating some empty user status caches.
        /// </summary>
        protected override Action StartWatchingImpl(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("objectNames: {}\nInstanceId={}", string.Join(",", objectNames), InstanceId);

                    // The IsWatching check keeps a repeated start from registering this cache
                    // twice with the status message cache.
                    if (!_StatusMessageListCache.IsWatching(this))
                    {
                        _StatusMessageListCache.StartWatching(this, null);
                    }

                    // Placeholder entries go into the cache before the server request, so every
                    // requested name has an entry even before any status arrives.
                    QueryUserStatus(objectNames);
                    // All names are sent as additions and none as removals.
                    RequestUserStatusWatch(objectNames, null);
                    // No continuation action is returned because the request has already been sent
                    // and has completed or thrown.
                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        #endregion

        #region Overriding, for underlying PersonnelCacheBase members-related operations

        /// <summary>
        /// Always completes after watch list changes are processed.
        /// </summary>
        protected override Action ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("newWatchedObjects: {}\noldWatchedObjects: {}\nInstanceId={}",
                                              string.Join(",", newWatchedObjects ?? new string[0]), string.Join(",", oldWatchedObjects), InstanceId);

                    // Create empty objects for all of the new items.
                    QueryUserStatus(newWatchedObjects);

                    // Only when there are no new names and the session is not up does this return
                    // without contacting the server; otherwise the add and remove lists are sent,
                    // so removals still reach the server while connected.
                    if (newWatchedObjects == null || newWatchedObjects.Length == 0)
                    {
                        // if the connection state isn't up, don't reregister
                        if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
                        {
                            TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                            return null;
                        }
                    }

                    RequestUserStatusWatch(newWatchedObjects, oldWatchedObjects);
                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Always completes after watch list changes are processed.
        /// </summary>
        protected override Action StopWatchingImpl()
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("InstanceId={}", InstanceId);
                    // The server request is sent only while the session is up, but the status
                    // message watch is released in both cases.
                    if (PeopleManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    }
                    else
                    {
                        // With both lists null the request carries zero additions and zero
                        // removals.
                        RequestUserStatusWatch(null, null);
                    }

                    if (_StatusMessageListCache.IsWatching(this))
                    {
                        _StatusMessageListCache.StopWatching(this);
                    }

                    return null;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Provides notification to the UserStatusList that updates have occurred.
        /// </summary>
        protected override void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
            var list = watcher as UserStatusList;
            if (list != null)
            {
                // Every UserStatusProperty value is reported for every named object, so the
                // watcher sees each one as fully changed rather than getting a diff.
                var propertyValues = Enum.GetValues(typeof (UserStatusProperty)) as IList<UserStatusProperty>;
                var allProperties = new ReadOnlyCollection<UserStatusProperty>(propertyValues);
                var objectsChanged = new Dictionary<string, ReadOnlyCollection<UserStatusProperty>>(objectNames.Count);
                foreach (var objectName in objectNames)
                {
                    objectsChanged[objectName] = allProperties;
                }

                // The two empty collections report no added and no removed names.
                list.OnObjectsChanged(objectsChanged, new ReadOnlyCollection<string>(new Collection<string>()),
                                      new ReadOnlyCollection<string>(new Collection<string>()));
            }
        }

        #endregion

        #region Async users' statuses retrieval

        /// <summary>
        /// Gets the status of the specified user, from the cache when available and otherwise from the server.
        /// 
        /// NOTE: Operation is performed regardless of the watch status of either the referenced user or status messages.
        /// </summary>
        public UserStatus GetUserStatusAtAllCosts(string userId)
        {
            // The session is checked before either the cache or the server is used.
            PeopleManager.Session.CheckSession();

            UserStatus userStatus;
            // If we're watching the user and we already have the original information
            // we can return it without going to the session manager.
            if (TryGetCachedObject(userId, out userStatus))
            {
                return userStatus;
            }
            else
            {
                Message queryMsg = PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetCurrentStatus);
                // Request payload is a user count of 1 followed by the id.
                queryMsg.Payload.Writer.Write(1); // Write one user
                queryMsg.Payload.Writer.Write(userId);

                Message response = PeopleManager.Session.SendMessageAndThrowIfError(queryMsg);

                var reader = response.Payload.Reader;
                // Reply layout as read here: a success count, then for one success a failure
                // count, then either the status entry or an error string.
                uint numSucceded = reader.ReadUInt32();

                // Any success count other than 1, including 0, is logged and falls through to the
                // generic failure exception at the end.
                if (numSucceded == 1)
                {
                    uint numFailed = reader.ReadUInt32();
                    if (numFailed == 0)
                    {
                        var statusCache = ReadUserStatusEntry(userId, reader);
                        // Extra data is optional and is read only when bytes remain after the
                        // entry.
                        if (reader.BaseStream.Position != reader.BaseStream.Length)
                        {
                            var userStatuses = new Dictionary<string,UserStatusCache>{{userId, statusCache}};
                            ReadUserStatusExtraData(reader, userStatuses);
                        }

                        if (statusCache != null)
                        {
                            TraceTopics.People.note("User {} Got Status {}. InstanceId={}", userId, statusCache.StatusMessageDetails.Id, InstanceId);
                            // A fetched entry is returned wrapped in a new UserStatus and is not
                            // added to the cache.
                            return new UserStatus(statusCache);
                        }
                    }
                    else
                    {
                        string errorString = reader.ReadString();

                        TraceTopics.People.error("Error on status for User: {} error: {} - {}. InstanceId={}", userId, numFailed, errorString,
                            InstanceId);
                        // The server's error string is formatted into the localized detail
                        // message.
                        throw new IceLibException(string.Format(Localization.LoadString(PeopleManager.Session, "GET_STATUS_FAILED_DETAIL_ERROR"), errorString));
                    }
                }
                else
                {
                    TraceTopics.People.error("Error on status for User: {} error: No results returned. InstanceId={}", userId, InstanceId);
                }
            }

            // If we get here then we ran into some type of problem.
            throw new IceLibException(Localization.LoadString(PeopleManager.Session, "GET_STATUS_FAILED_ERROR"));
        }

        #endregion


        /// <summary>
        /// Sends nothing to the server; it puts one placeholder entry per name into the cache
        /// through InitObjectInCache, and a null sequence is ignored.
        /// </summary>
        private void QueryUserStatus(IEnumerable<string> objectNames)
        {
            if (objectNames != null)
            {
                try
                {
                    foreach (var objectName in objectNames)
                    {
                        var empty = new UserStatusCache();
                        empty.UserId = objectName;

                        // Added the following lines to avoid sending a phone changed event 
                        // when the server hasn't provided the data.
                        empty.OnPhoneChanged = DateTime.Now;
                        empty.StatusChanged = DateTime.Now;

                        InitObjectInCache(empty.UserId, empty);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// A waiting key and an empty key (both compared ignoring case) each give
        /// StatusMessageDetails.Empty, the cache's invalid key gives its invalid details, and any
        /// other key is looked up through the status message cache.
        /// </summary>
        StatusMessageDetails ConvertStatusKeyToDetails(string statusKey, string userId)
        {
            if (String.Compare(statusKey, StatusMessageDetails.WaitingForStatusStatusKey, StringComparison.OrdinalIgnoreCase) == 0)
            {
                TraceTopics.People.note("Waiting on status for {}.", userId);
                return StatusMessageDetails.Empty;
            }
            
            if (String.Compare(statusKey, StatusMessageDetails.EmptyStatusKey, StringComparison.OrdinalIgnoreCase) == 0)
            {
                TraceTopics.People.verbose("Server is getting status for {}.", userId);
                return StatusMessageDetails.Empty;
            }

            if (String.Compare(statusKey, _StatusMessageListCache.InvalidStatusKey, StringComparison.OrdinalIgnoreCase) == 0)
            {
                TraceTopics.People.verbose("Invalid status found for {}.", userId);
                return _StatusMessageListCache.InvalidStatusMessageDetails;
            }
            return _StatusMessageListCache.GetStatusMessageDetailsAtAllCosts(statusKey);
        }

        /// <summary>
        /// Reads one entry in stream order: status key, notes, until date and time, forward number,
        /// on-phone flag, two change times, stations, IC servers, server name and version pairs,
        /// and finally a bit mask. Notes, forward number and the until value are held in locals
        /// because only the mask, read last, says whether to keep them.
        /// </summary>
        UserStatusCache ReadUserStatusEntry(string userId, NotifierReader reader)
        {
            using (TraceTopics.People.scope(I3Trace.TraceLevel_VerboseNote, string.Empty))
            {
                try
                {
                    var entry = new UserStatusCache();

                    // Always set this to the new value do not look to see if it has already been set.
                    entry.UserId = userId;
                    var statusId = reader.ReadString();
                    entry.StatusMessageDetails = ConvertStatusKeyToDetails(statusId, userId);
                    var notes = reader.ReadString();
                    var untilDateTime = StreamDateTime.Read(PeopleManager.Session, reader, false);
                    var forwardNumber = reader.ReadString();
                    entry.OnPhone = reader.ReadBoolean();
                    entry.OnPhoneChanged = StreamDateTime.Read(PeopleManager.Session, reader, true);
                    entry.StatusChanged = StreamDateTime.Read(PeopleManager.Session, reader, true);
                    entry.Stations = reader.ReadStrings();
                    entry.ICServers = reader.ReadStrings();
                    // Each pair must be read to keep the reader aligned, but only the aggregator
                    // pair is kept; if several match, the last one wins, and if none match
                    // PresenceServer keeps its default.
                    var numServerStatus = reader.ReadInt32();
                    for (var i = 0; i < numServerStatus; ++i)
                    {
                        var name = reader.ReadString();
                        var version = reader.ReadString();

                        if (String.Compare(name, AggregatorPresenceSystemName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.PresenceServer = version;
                        }
                    }

                    // Mask bits: 1 keeps the until date, 2 the until time, 4 the notes, 8 the
                    // forward number, and 16 marks the entry stale. Example: 5 (1+4) keeps the
                    // date and notes, sets the time to null and the forward number to empty, and
                    // leaves IsStale false.
                    int setProperties = reader.ReadInt32();
                    // Initialize these values in UTC time since they are only storing time
                    // information.
                    if ((setProperties & 1) == 0)
                    {
                        entry.UntilDate = null;
                    }
                    else
                    {
                        entry.UntilDate = untilDateTime.Date;
                    }

                    if ((setProperties & 2) == 0)
                    {
                        entry.UntilTime = null;
                    }
                    else
                    {
                        // Only the time of day is kept: it is put on today's local date and
                        // shifted back by the session's additional UTC offset, so 17:00 with an
                        // offset of 2 hours becomes today at 15:00.
                        var untilTime = DateTime.Today.Add(untilDateTime.TimeOfDay);
                        untilTime = untilTime.Subtract(PeopleManager.Session.AdditionalUtcOffset);
                        entry.UntilTime = untilTime;
                    }

                    if ((setProperties & 4) == 0)
                    {
                        entry.Notes = string.Empty;
                    }
                    else
                    {
                        entry.Notes = notes;
                    }

                    if ((setProperties & 8) == 0)
                    {
                        entry.ForwardNumber = string.Empty;
                    }
                    else
                    {
                        entry.ForwardNumber = forwardNumber;
                    }

                    if ((setProperties & 16) == 0)
                    {
                        entry.IsStale = false;
                    }
                    else
                    {
                        entry.IsStale = true;
                    }

                    // Set only after every field has been read; a read failure is logged and
                    // rethrown, so no partly read entry is returned.
                    entry.IsInitialized = true;

                    entry.Trace();
                    return entry;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads a count, then for each item an id and a "key|value" string. A string that does not
        /// split into exactly two parts is skipped, as is an id missing from the dictionary; only
        /// the LoggedIn key is applied and other keys are logged as warnings.
        /// </summary>
        void ReadUserStatusExtraData(NotifierReader reader, Dictionary<string, UserStatusCache> userStatuses)
        {
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var id = reader.ReadString();
                var info = reader.ReadString().Split('|');
                if (info.Length == 2)
                {
                    UserStatusCache userStatusCache;
                    if (userStatuses.TryGetValue(id, out userStatusCache))
                    {
                        if (info[0].Equals(_CsLoggedInKey, StringComparison.OrdinalIgnoreCase))
                        {
                            bool val;
                            // When parsing fails, TryParse sets val to false, so CSLoggedIn
                            // becomes false.
                            bool.TryParse(info[1], out val);
                            userStatusCache.CSLoggedIn = val;
                        }
                        else
                        {
                            TraceTopics.Interactions.warning("Unrecognized additional property received key='{}', value='{}'", info[0], info[1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Payload is the add count and each added name, then the remove count and each removed
        /// name, with a null collection written as count 0. Example: adds {a, b} and removes null
        /// give 2, "a", "b", 0. A server error throws from SendMessageAndThrowIfError.
        /// </summary>
        private void RequestUserStatusWatch(ICollection<string> addItems, ICollection<string> removeItems)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("InstanceId={}", InstanceId);
                    PeopleManager.Session.CheckSession();

                    var msg = PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ModifyUserWatchList);

                    var writer = msg.Payload.Writer;

                    // Write number of adds
                    if (addItems == null)
                    {
                        writer.Write(0);
                    }
                    else
                    {
                        writer.Write(addItems.Count);
                        foreach (var user in addItems)
                        {
                            writer.Write(user);
                        }
                    }

                    if (removeItems == null)
                    {
                        writer.Write(0);
                    }
                    else
                    {
                        writer.Write(removeItems.Count);
                        foreach (var user in removeItems)
                        {
                            writer.Write(user);
                        }
                    }

                    PeopleManager.Session.SendMessageAndThrowIfError(msg);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                    throw;
                }
            }
        }


        /// <summary>
        /// Runs under SyncRoot. For a cached name it calls HelperMergeDiff on the cached entry with
        /// the new one, and a non-empty returned list gives Changed. An uncached name is added only
        /// when WatchingAllObjectsHint is set, and otherwise gives NoChange. For an uncached name
        /// changedProperties stays as passed in and previousPresenceServer stays empty.
        /// </summary>
        protected PeopleWatchedObjectsCache<UserStatus, UserStatusCache, UserStatusProperty>.UpdateDisposition UpdateUserStatusInCache(
            string objectName, UserStatusCache newEntry, out string previousPresenceServer, out string currentPresenceServer, ref List<UserStatusProperty> changedProperties)
        {
            try
            {
                previousPresenceServer = string.Empty;
                currentPresenceServer = newEntry.PresenceServer;
                lock (SyncRoot)
                {
                    var disposition = UpdateDisposition.NoChange;
                    UserStatusCache cacheObject;
                    if (WatchedObjects.TryGetValue(objectName, out cacheObject))
                    {
                        previousPresenceServer = cacheObject.PresenceServer;
                        changedProperties = cacheObject.HelperMergeDiff(newEntry);
                        if (changedProperties != null && changedProperties.Count > 0)
                        {
                            disposition = UpdateDisposition.Changed;
                        }
                    }
                    else if (WatchingAllObjectsHint)
                    {
                        AddObjectToCache(objectName, newEntry);
                        disposition = UpdateDisposition.Added;
                    }
                    else
                    {
                        disposition = UpdateDisposition.NoChange;
                    }

                    return disposition;
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Moves the user from the old server's group to the new one while holding the index lock,
        /// so HandlePresenceServerStateChanged sees either both steps or neither.
        /// </summary>
        void DoHousekeeping(string previousPresenceServer, string currentPresenceServer, UserStatusCache statusCache)
        {
            lock (_StatusesPerPresenceServers)
            {
                _StatusesPerPresenceServers.RemoveStatus(previousPresenceServer, statusCache.UserId);
                _StatusesPerPresenceServers.AddStatus(currentPresenceServer, statusCache);
            }
        }

        /// <summary>
        /// Parses every entry and any extra data first, then merges each entry into the cache, and
        /// finally notifies watchers once with all the users that changed. The message is dropped
        /// unread when nobody is watching.
        /// </summary>
        internal void HandleStatusChangedMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for user status, ignoring... InstanceId={}", InstanceId);
                        return;
                    }

                    TraceTopics.People.status("InstanceId={}", InstanceId);
                    var reader = message.Payload.Reader;
                    var numEntries = reader.ReadUInt32();

                    var statusCaches = new Dictionary<string, UserStatusCache>();
                    for (uint i = 0; i < numEntries; ++i)
                    {
                        var userid = reader.ReadString();
                        var statusCache = ReadUserStatusEntry(userid, reader);
                        if (statusCache != null)
                        {
                            // This dictionary compares ids with case, and a user id repeated
                            // within one message makes Add throw, which is logged and rethrown.
                            statusCaches.Add(statusCache.UserId, statusCache);
                        }

                        TraceTopics.People.note("Got User Status {}", statusCache == null ? "null" : statusCache.UserId);
                    }

                    // Extra data is optional and is read only when bytes remain after the entries.
                    if (reader.BaseStream.Position != reader.BaseStream.Length)
                    {
                        ReadUserStatusExtraData(reader, statusCaches);
                    }

                    // Keys ignore case, so lookups with watcher names match user ids that differ
                    // only in case.
                    var changed = new Dictionary<string, ReadOnlyCollection<UserStatusProperty>>(StringComparer.CurrentCultureIgnoreCase);
                    foreach (var statusCache in statusCaches.Values)
                    {
                        List<UserStatusProperty> changedProperties = null;
                        string previousPresenceServer;
                        string currentPresenceServer;
                        var disposition = UpdateUserStatusInCache(statusCache.UserId, statusCache, out previousPresenceServer, out currentPresenceServer, ref changedProperties);
                        // The list stays null when the user was not in the cache, so added or
                        // unwatched users cause neither a notification nor an index update.
                        if (changedProperties != null)
                        {
                            var serverChanged = changedProperties.Contains(UserStatusProperty.PresenceServer);
                            if (disposition == UpdateDisposition.Changed)
                            {
                                changed.Add(statusCache.UserId, new ReadOnlyCollection<UserStatusProperty>(changedProperties));
                            }

                            // The index is updated only when PresenceServer is among the changed
                            // properties, and the new entry's PresenceServer is used as the target
                            // group.
                            if (serverChanged)
                            {
                                DoHousekeeping(previousPresenceServer, statusCache.PresenceServer, statusCache);
                            }
                        }
                        else
                        {
                            TraceTopics.People.note("{}", "No status properties have changed or we are no longer watching this user's status, so no work to do here.");
                        }
                    }

                    if (changed.Count > 0)
                    {
                        NotifyWatchersOfStatusUpdate(changed);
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
        /// Reads a count of hostname and running-flag pairs, then for each server updates its
        /// group's state under the index lock and tells the affected watchers.
        /// </summary>
        internal void HandlePresenceServerStateChanged(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (WatchCount == 0)
                    {
                        TraceTopics.People.note("No watchers for user status, ignoring... InstanceId={}", InstanceId);
                        return;
                    }

                    TraceTopics.People.status("InstanceId={}", InstanceId);
                    var reader = message.Payload.Reader;
                    var numEntries = reader.ReadUInt32();

                    var changes = new List<PresenceServerState>();
                    for (uint i = 0; i < numEntries; ++i)
                    {
                        var hostname = reader.ReadString();
                        var running = reader.ReadBoolean();
                        changes.Add(new PresenceServerState(hostname, running));
                    }

                    foreach (var serverState in changes)
                    {
                        StatusesPerPresenceServer statuses;
                        lock (_StatusesPerPresenceServers)
                        {
                            statuses = _StatusesPerPresenceServers.GetStatusesPerServer(serverState.Name);
                            statuses.UpdatePresenceState(serverState.Up);
                        }
                        // Watchers are notified after the index lock is released.
                        NotifyWatchersOfPresenceServerStateUpdate(statuses);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e);
                    throw;
                }
            }
        }

        #region Events implementation

        /// <summary>
        /// Builds each watcher's subset under SyncRoot and calls OnObjectsChanged only after
        /// releasing it. Example: changed {alice, bob} with a watcher of {Bob, carol} gives that
        /// watcher only "Bob", matched ignoring case and keyed by the watcher's spelling. Watchers
        /// that are not UserStatusList are skipped.
        /// </summary>
        private void NotifyWatchersOfStatusUpdate(IDictionary<string, ReadOnlyCollection<UserStatusProperty>> changed)
        {
            // The UserStatusChanged event args includes the watcher.
            // Need to save a list of watchers for which there are changed users, then
            // notify each watcher with those users.
            var watcherList = new Dictionary<UserStatusList, Dictionary<string, ReadOnlyCollection<UserStatusProperty>>>();
            TraceTopics.People.verbose("Getting list of affected watchers");
            lock (SyncRoot)
            {
                foreach (var watcherEntry in Watchers)
                {
                    var watcher = watcherEntry.Key as UserStatusList;
                    if (watcher != null)
                    {
                        var watchedUsers = watcherEntry.Value.Names;
                        var affectedWatchedUsers = new Dictionary<string, ReadOnlyCollection<UserStatusProperty>>(StringComparer.CurrentCultureIgnoreCase);
                        foreach (var watchedUser in watchedUsers)
                        {
                            if (changed.ContainsKey(watchedUser))
                            {
                                affectedWatchedUsers.Add(watchedUser, changed[watchedUser]);
                            }
                        }

                        if (affectedWatchedUsers.Count > 0)
                        {
                            watcherList.Add(watcher, affectedWatchedUsers);
                        }
                    }
                }
            }

            TraceTopics.People.verbose("Notifying {} affected watchers", watcherList.Count);
            foreach (var watcherEntry in watcherList)
            {
                var watcher = watcherEntry.Key;
                var changedStatuses = watcherEntry.Value;
                watcher.OnObjectsChanged(changedStatuses, new ReadOnlyCollection<string>(new Collection<string>()),
                                          new ReadOnlyCollection<string>(new Collection<string>()));
            }
        }

        /// <summary>
        /// Uses the same collect-then-notify pattern: a watcher's user counts when the server's
        /// group contains it, and each watcher with at least one such user gets one
        /// OnServerPresenceStateChanged call after the lock is released.
        /// </summary>
        private void NotifyWatchersOfPresenceServerStateUpdate(StatusesPerPresenceServer statuses)
        {
            // The UserStatusChanged event args includes the watcher.
            // Need to save a list of watchers for which there are changed users, then
            // notify each watcher with those users.
            var watcherList = new Dictionary<UserStatusList, List<string>>();
            lock (SyncRoot)
            {
                foreach (var watcherEntry in Watchers)
                {
                    var watcher = watcherEntry.Key as UserStatusList;
                    if (watcher != null)
                    {
                        var watchedUsers = watcherEntry.Value.Names;
                        var affectedWatchedUsers = new List<string>(watchedUsers.Count);
                        foreach (var watchedUser in watchedUsers)
                        {
                            if (statuses.Contains(watchedUser))
                            {
                                affectedWatchedUsers.Add(watchedUser);
                            }
                        }

                        if (affectedWatchedUsers.Count > 0)
                        {
                            watcherList.Add(watcher, affectedWatchedUsers);
                        }
                    }
                }
            }

            foreach (var watcherEntry in watcherList)
            {
                var watcher = watcherEntry.Key;
                watcher.OnServerPresenceStateChanged(watcherEntry.Value);
            }
        }

        /// <summary>
        /// Manually updates a user status. Used during testing.
        /// </summary>
        public void UpdateUserStatusCache(UserStatusCache cache)
        {
            try
            {
                // This goes through the base UpdateObjectInCache rather than
                // UpdateUserStatusInCache, so the presence server index is not updated, and an
                // Added result is neither logged nor notified.
                if (WatchCount == 0)
                {
                    TraceTopics.People.note("No watchers for user status, ignoring...");
                    return;
                }

                TraceTopics.People.status("PeopleId={}", PeopleManager.PeopleId);

                List<UserStatusProperty> changedProperties = null;
                var disposition = UpdateObjectInCache(cache.UserId, cache, ref changedProperties);

                if (disposition == UpdateDisposition.Changed)
                {
                    TraceTopics.People.verbose("Updated user status cache, notifying any watchers with simulated event.");
                    var changedStatuses = new Dictionary<string, ReadOnlyCollection<UserStatusProperty>>(StringComparer.CurrentCultureIgnoreCase);
                    changedStatuses.Add(cache.UserId, new ReadOnlyCollection<UserStatusProperty>(changedProperties));
                    NotifyWatchersOfStatusUpdate(changedStatuses);
                }
                else if (disposition == UpdateDisposition.NoChange)
                {
                    TraceTopics.People.verbose("User status cache identical.");
                }
            }
            catch (Exception e)
            {
                TraceTopics.People.exception(e);
                throw;
            }
        }

        #endregion
    }
}
