/*
 * Keeps a cache of which status messages each watched user currently has, shared by any number of
 * FilteredStatusMessageList watchers that each follow their own set of user ids. Watchers register
 * through StartWatching, change their set with ChangeWatchedUsers and leave through StopWatching.
 * Each of these compares the union of all watchers' names before and after, so the server is only
 * asked to start or stop watching users whose presence in that union changed. Servers that support
 * version 1 of the UserStatusChangeListener feature get one GetStatusMessageIdsRequest that
 * returns id lists in bulk; older ones get the ModifyUserStatusMessagesWatchList message plus one
 * GetStatusMessages query per user. Ids become details through the session's
 * StatusMessageListCache, and server pushes arriving in HandleStatusMessageListChangedMessage
 * replace a cached entry and notify the watchers that follow the changed user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.People.Internal.Messages;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Two locks guard the state: _Watchers for the watcher-to-names map and _WatchedObjects for
    /// the cached lists. Where both are held, _Watchers is taken first, as in the StartWatching
    /// paths and ChangeWatchedUsers, while StopWatching and HandleStatusMessageListChangedMessage
    /// release one before taking the other. Some paths hold a lock across a server round trip, so a
    /// slow reply blocks other callers of that lock.
    /// </summary>
    internal class FilteredStatusMessageListCache
    {
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="peopleManager"></param>
        internal FilteredStatusMessageListCache(PeopleManager peopleManager)
        {
            // The StatusMessageListCache is read once here, and every later id-to-details lookup
            // and register or unregister call goes to this same instance.
            _PeopleManager = peopleManager;
            _StatusMessageListCache = _PeopleManager.StatusMessageListCache;
        }

        /// <summary>
        /// Gets the number of watchers
        /// </summary>
        public int WatchCount
        {
            get
            {
                // HandleStatusMessageListChangedMessage uses a zero count to drop pushes without
                // reading them.
                lock (_Watchers)
                {
                    return _Watchers.Count;
                }
            }
        }

        /// <summary>
        /// The manager whose Session carries every request this class sends and whose connection
        /// state and feature version pick the server path.
        /// </summary>
        internal PeopleManager PeopleManager
        {
            get { return _PeopleManager; }
        }

        /// <summary>
        /// Determines if the user is being watched and if the tuple includes the
        /// specified value.
        /// </summary>
        /// <param name="watcher"></param>
        /// <param name="objectName">The user id.</param>
        /// <param name="statusId">The status message id to search for.</param>
        /// <returns></returns>
        internal bool DoesWatchedObjectInclude(object watcher, string objectName, string statusId)
        {
            // There are three outcomes. An unknown watcher raises InvalidOperationException. A
            // name the watcher does not follow, or a user with no cache entry, raises
            // NotCachedException. Otherwise the result is whether any cached details has an Id
            // equal to statusId, using case-sensitive string equality, so a user cached with ids a
            // and b gives true for "a" and false for "A".
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("objectName={}, statusId={}, InstanceId={}", objectName, statusId, _InstanceId);
                try
                {
                    ObjectNames objectNames;
                    lock (_Watchers)
                    {
                        // The watcher's name set is read under _Watchers and that lock is released
                        // before _WatchedObjects is taken, so the two locks are never held
                        // together here.
                        if (!_Watchers.ContainsKey(watcher))
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                        objectNames = _Watchers[watcher];
                    }

                    // A null name set is handled the same as one that lacks the user.
                    if (objectNames == null || !objectNames.Contains(objectName))
                    {
                        TraceTopics.People.warning("Nothing being watched. InstanceId={}", _InstanceId);
                        throw new NotCachedException(objectName);
                    }

                    ReadOnlyCollection<StatusMessageDetails> statusMessageDetailsList;
                    lock (_WatchedObjects)
                    {
                        // TryGetValue leaves the list null when the user has no entry, and the
                        // check after the lock turns that null into NotCachedException. An entry
                        // that exists but has no matching Id falls through to false.
                        if (_WatchedObjects.TryGetValue(objectName, out statusMessageDetailsList))
                        {
                            statusMessageDetailsList = _WatchedObjects[objectName];

                            foreach (var statusMessageDetails in statusMessageDetailsList)
                            {
                                if (statusMessageDetails.Id == statusId)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    if (statusMessageDetailsList == null)
                    {
                        TraceTopics.People.warning("Watched object not found. InstanceId={}", _InstanceId);
                        throw new NotCachedException(objectName);
                    }

                    return false;
                }
                catch (Exception e)
                {
                    // Every failure, including the exceptions thrown above, is traced with the
                    // instance id and rethrown unchanged.
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the watched object.
        /// </summary>
        /// <param name="watcher"></param>
        /// <param name="objectName">The name of the object.</param>
        /// <returns>An object with a saved collection of objects.</returns>
        /// <exception cref="NotCachedException">Thrown when <paramref name="objectName"/> was not found to
        /// be watched.</exception>                
        internal ReadOnlyCollection<StatusMessageDetails> GetWatchedObject(object watcher, string objectName)
        {
            // Runs the same watcher and name checks, with the same exceptions, as
            // DoesWatchedObjectInclude. On success the caller gets a new ReadOnlyCollection over a
            // new list holding the cached elements, built while _WatchedObjects is held.
            using (TraceTopics.People.scope())
            {
                TraceTopics.People.status("objectName={}, InstanceId={}", objectName, _InstanceId);
                try
                {
                    ReadOnlyCollection<StatusMessageDetails> statusMessageDetailsList = null;
                    ObjectNames objectNames;
                    lock (_Watchers)
                    {
                        if (!_Watchers.ContainsKey(watcher))
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                        objectNames = _Watchers[watcher];
                    }

                    if (objectNames == null || !objectNames.Contains(objectName))
                    {
                        TraceTopics.People.warning("Nothing being watched. InstanceId={}", _InstanceId);
                        throw new NotCachedException(objectName);
                    }

                    ReadOnlyCollection<StatusMessageDetails> visiblePresenceDetails;
                    lock (_WatchedObjects)
                    {
                        if (_WatchedObjects.TryGetValue(objectName, out visiblePresenceDetails))
                        {
                            visiblePresenceDetails = _WatchedObjects[objectName];
                            // Copying element by element gives each caller a list it shares with
                            // neither the cache nor another caller.
                            Collection<StatusMessageDetails> clonedVisiblePresenceDetailsList = new Collection<StatusMessageDetails>();

                            foreach (StatusMessageDetails visiblePresenceDetail in visiblePresenceDetails)
                            {
                                clonedVisiblePresenceDetailsList.Add(visiblePresenceDetail);
                            }

                            statusMessageDetailsList = new ReadOnlyCollection<StatusMessageDetails>(clonedVisiblePresenceDetailsList);
                        }
                    }

                    // visiblePresenceDetails stays null only when TryGetValue found no entry, and
                    // that case becomes NotCachedException.
                    if (visiblePresenceDetails == null)
                    {
                        TraceTopics.People.warning("Watched object not found. InstanceId={}", _InstanceId);
                        throw new NotCachedException(objectName);
                    }

                    return statusMessageDetailsList;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets all the watched objects.
        /// </summary>
        /// <param name="watcher"></param>
        /// <returns>All the watched objects as a list.</returns>
        internal IDictionary<string, ReadOnlyCollection<StatusMessageDetails>> GetAllWatchedObjects(object watcher)
        {
            // Unlike the single-user lookups, a name the watcher follows but that has no cache
            // entry raises no error and is simply left out of the result. Only an unknown watcher
            // (InvalidOperationException) or a null name set (NotCachedException with no name)
            // fail.
            using (TraceTopics.People.scope())
            {
                try
                {
                    // Keys compare case-insensitively under the current culture, the same comparer
                    // as _WatchedObjects, so callers can look a user up in any casing.
                    var retList = new Dictionary<string, ReadOnlyCollection<StatusMessageDetails>>(StringComparer.CurrentCultureIgnoreCase);
                    ObjectNames objectNames;
                    lock (_Watchers)
                    {
                        if (!_Watchers.ContainsKey(watcher))
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                        objectNames = _Watchers[watcher];
                    }

                    if (objectNames == null)
                    {
                        TraceTopics.People.warning("Nothing being watched. InstanceId={}", _InstanceId);
                        throw new NotCachedException();
                    }

                    lock (_WatchedObjects)
                    {
                        // A watcher with WatchingAll receives a copy of every cached entry,
                        // including users cached only for other watchers or written by pushes.
                        if (objectNames.WatchingAll)
                        {
                            foreach (var keyValuePair in _WatchedObjects)
                            {
                                var clonedVisiblePresenceDetailsList = new Collection<StatusMessageDetails>();

                                foreach (var visiblePresenceDetail in keyValuePair.Value)
                                {
                                    clonedVisiblePresenceDetailsList.Add(visiblePresenceDetail);
                                }

                                retList.Add(keyValuePair.Key, new ReadOnlyCollection<StatusMessageDetails>(clonedVisiblePresenceDetailsList));
                            }
                        }
                        else
                        {
                            // Otherwise only the names listed in Names are looked up, and each
                            // found entry is copied into its own new list.
                            IList<string> watchedUserIDList = objectNames.Names;

                            foreach (string objectName in watchedUserIDList)
                            {
                                // A followed user with no cached entry is skipped, as is an
                                // entry that holds null.
                                ReadOnlyCollection<StatusMessageDetails> visiblePresenceDetails;
                                _WatchedObjects.TryGetValue(objectName, out visiblePresenceDetails);
                                var clonedVisiblePresenceDetailsList = new Collection<StatusMessageDetails>();
                                if (visiblePresenceDetails != null)
                                {
                                    foreach (StatusMessageDetails visiblePresenceDetail in visiblePresenceDetails)
                                    {
                                        clonedVisiblePresenceDetailsList.Add(visiblePresenceDetail);
                                    }
                                    retList.Add(objectName, new ReadOnlyCollection<StatusMessageDetails>(clonedVisiblePresenceDetailsList));
                                }
                            }
                        }
                    }

                    return retList;
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Replaces or edits the set of users that one registered watcher follows, then tells the
        /// server only the net change across all watchers. With replaceExisting the new set is
        /// userIDsToAdd alone (empty if null) and userIDsToRemove is ignored. Without it the
        /// current set is cloned, the additions are appended and the removals are subtracted. An
        /// unregistered watcher raises InvalidOperationException, and CheckSession runs before the
        /// map is changed.
        /// </summary>
        public void ChangeWatchedUsers(FilteredStatusMessageList watcher, string[] userIDsToAdd, string[] userIDsToRemove,
            bool replaceExisting)
        {
            using (TraceTopics.People.scope())
            {
                Guard.ArgumentNotNull(watcher, "watcher");

                try
                {
                    ObjectNames createdObjectNames, newCreatedObjectNames;
                    ObjectNames watchedObjectNames, newWatchedObjectNames;
                    string[] newWatchObjects, stopWatchObjects;
                    lock (_Watchers)
                    {
                        ObjectNames currentWatchedObjectNames;
                        if (!_Watchers.TryGetValue(watcher, out currentWatchedObjectNames))
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                        PeopleManager.Session.CheckSession();

                        // If replacing everything, new tuple list is just the add stuff.  Otherwise,
                        // clone the existing one and add/subtract the new/old ones.
                        if (replaceExisting)
                        {
                            newCreatedObjectNames = userIDsToAdd == null
                                                        ? new ObjectNames()
                                                        : new ObjectNames(userIDsToAdd);
                        }
                        else
                        {
                            // Append is used for its effect on the receiver, so cloning first
                            // keeps the stored set untouched until the old union has been taken
                            // below.
                            newCreatedObjectNames = currentWatchedObjectNames.Clone();

                            if (userIDsToAdd != null)
                            {
                                newCreatedObjectNames.Append(new ObjectNames(userIDsToAdd));
                            }

                            if (userIDsToRemove != null)
                            {
                                newCreatedObjectNames = newCreatedObjectNames.Subtract(new ObjectNames(userIDsToRemove));
                            }
                        }

                        // The union of all watchers is taken before and after the new set is
                        // stored. If Subtract removes the names found in its argument, a watcher A
                        // moving from {u1,u2} to {u3} while watcher B holds {u2} gives a before
                        // union of {u1,u2} and an after union of {u2,u3}. That yields
                        // newWatchObjects {u3} and stopWatchObjects {u1}, and u2 is untouched
                        // because B still needs it.
                        watchedObjectNames = GetCurrentlyWatchedObjects();
                        _Watchers[watcher] = newCreatedObjectNames;
                        newWatchedObjectNames = GetCurrentlyWatchedObjects();
                        newWatchObjects = newWatchedObjectNames.Subtract(watchedObjectNames).ObjectSpec;
                        stopWatchObjects = watchedObjectNames.Subtract(newWatchedObjectNames).ObjectSpec;

                        // Check the server version.
                        if (newWatchObjects.Length > 0 && !PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.SupportedServerFeature_UserStatusChangeListener, 1))
                        {
                            TraceTopics.People.verbose("Using legacy ChangeWatchedUsers because SM version is {}.",
                                PeopleManager.Session.SessionManagerVersion);

                            // Legacy servers return no ids with the watch change, so the new
                            // users' current status messages are queried here, still under
                            // _Watchers and before the watch request goes out. On the optimized
                            // path those ids come back from ChangeWatchingImpl instead.
                            InitializeNewAttributes(newWatchObjects);
                        }
                        else
                        {
                            TraceTopics.People.verbose("Using optimized ChangeWatchedUsers.");
                        }
                    }

                    // Only call down to SM changing the watch if we have objects to watch or
                    // objects to stop watching...
                    if (newWatchObjects.Length > 0 || stopWatchObjects.Length > 0)
                    {
                        // The server call runs after _Watchers is released. The new set is already
                        // stored, so if this call throws, the stored set is not rolled back.
                        ChangeWatchingImpl(newWatchObjects, stopWatchObjects);
                    }
                    else
                    {
                        TraceTopics.People.verbose("Nothing to do - all objects are being watched.");
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends one watch change to the server: the names to start watching and the names to stop.
        /// On optimized servers the reply carries, for each added user in request order, the keys
        /// of its status messages, which are resolved to details and cached. Legacy servers only
        /// get the watch-list message, because their initial values were already fetched by
        /// InitializeNewAttributes. newWatchedObjects may be null, as when StopWatching only
        /// removes users.
        /// </summary>
        private void ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects)
        {
            using (TraceContext.SessionIdFromSession(this.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("newWatchedObjects: {}\noldWatchedObjects: {}\nInstanceId={}",
                            string.Join(",", newWatchedObjects ?? new string[0]),
                            string.Join(",", oldWatchedObjects), 
                            _InstanceId);

                    // We don't have any objects to start watching.
                    if (newWatchedObjects == null || newWatchedObjects.Length == 0)
                    {
                        // On session disconnect, we will automatically clear the subscriptions on the
                        // server side. So, be sure that the session is still connected so that we
                        // can clear our subscriptions without getting an error from the server.
                        if (_PeopleManager.Session.ConnectionState != ConnectionState.Up)
                        {
                            TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                            // A pure removal on a disconnected session ends here with no request,
                            // but a call that also adds users goes on even when the session is not
                            // Up.
                            return;
                        }
                    }

                    if (!this.PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.SupportedServerFeature_UserStatusChangeListener, 1))
                    {
                        TraceTopics.People.verbose("Using legacy ChangeWatch because SM version '{}' is not supported.", this.PeopleManager.Session.SessionManagerVersion);
                        RequestStatusMessageWatch(newWatchedObjects, oldWatchedObjects);
                    }
                    else
                    {
                        TraceTopics.People.verbose("Using optimized ChangeWatch");
                        // Neither list is ever sent as null; a null array becomes an empty list.
                        var request = new GetStatusMessageIdsRequest()
                        {
                            UsersToAdd = newWatchedObjects != null ? newWatchedObjects.ToList<string>() : new List<string>(),
                            UsersToRemove = oldWatchedObjects != null ? oldWatchedObjects.ToList<string>() : new List<string>()
                        };

                        var response = _PeopleManager.Session.SendMessage<GetStatusMessageIdsRequest, GetStatusMessageIdsResponse>(request);
                        // With no users added the reply is not read, so a pure removal caches
                        // nothing.
                        if (newWatchedObjects != null && newWatchedObjects.Length > 0)
                        {
                            var idCount = response.StatusMessageDetails.Count;
                            var resultCount = newWatchedObjects.Count();
                            // Entries are matched to names by position, so the reply must hold
                            // exactly one entry per requested user. On a count mismatch nothing is
                            // cached and only a warning is traced: if two users are sent and one
                            // entry comes back, neither user gets a cache entry from this call.
                            if (idCount == resultCount)
                            {
                                for (var i = 0; i < response.StatusMessageDetails.Count; ++i)
                                {
                                    var vis = response.StatusMessageDetails[i];
                                    var objectName = newWatchedObjects[i];
                                    // used to cache the details
                                    var details = vis.StatusMessageKeys.Select(statusMessageKey => _StatusMessageListCache.GetStatusMessageDetailsAtAllCosts(statusMessageKey)).ToList();
                                    // Written under the _WatchedObjects lock, like the other
                                    // writers.
                                    lock (_WatchedObjects)
                                    {
                                        // The key lookups run before the lock is taken, and each
                                        // user's entry is then written under its own short lock.
                                        _WatchedObjects[objectName] = new ReadOnlyCollection<StatusMessageDetails>(details);
                                    }
                                }
                            }
                            else
                            {
                                TraceTopics.People.warning("Received status message list count of {} does not match the requested count of {}.", idCount, resultCount);
                            }
                        }
                    }

                    TraceTopics.People.note("Success");
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds a new ObjectNames holding the union of every watcher's set by appending each set
        /// in turn. Callers that already hold _Watchers, as ChangeWatchedUsers and the
        /// StartWatching paths do, can call it because a C# lock is re-entrant on the same thread.
        /// The result reflects the map at the moment of the call and does not follow later changes.
        /// </summary>
        private ObjectNames GetCurrentlyWatchedObjects()
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    lock (_Watchers)
                    {
                        // A fresh instance is needed because Append changes its receiver, and
                        // appending into a watcher's own set would alter that watcher's names.
                        var retNames = new ObjectNames();

                        foreach (var keyValuePair in _Watchers)
                        {
                            ObjectNames objectNames = keyValuePair.Value;
                            retNames.Append(objectNames);
                        }

                        return retNames;
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines if we currently watching the given object.
        /// </summary>
        /// <param name="watcher">The watcher to check.</param>
        /// <param name="objectName">The ID of the status message to check. If this is
        /// null, then the method returns true if the watcher itself is watching any object.</param>
        /// <returns>If we're watching that particular user(s) or user id.</returns>
        public bool IsWatching(object watcher, string objectName)
        {
            // An unregistered watcher gives false rather than the InvalidOperationException that
            // the lookup methods raise.
            lock (_Watchers)
            {
                ObjectNames objectNames;
                if (!_Watchers.TryGetValue(watcher, out objectNames))
                    return false;

                return objectName == null || objectNames.Contains(objectName);
            }
        }

        /// <summary>
        /// Registers a new watcher with its initial user ids, choosing the path by whether the
        /// server supports version 1 of the UserStatusChangeListener feature. Both paths reject a
        /// null watcher or name array through Guard and throw InvalidOperationException if the
        /// watcher is already registered.
        /// </summary>
        internal void StartWatching(FilteredStatusMessageList watcher, string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                // Check the server version.
                if (!this.PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.SupportedServerFeature_UserStatusChangeListener, 1))
                {
                    TraceTopics.People.verbose("Using legacy StartWatch because SM version '{}' is not supported.", _PeopleManager.Session.SessionManagerVersion);
                    StartWatchingStandardImpl(watcher, objectNames);
                }
                else
                {
                    TraceTopics.People.verbose("Using optimized StartWatch.");
                    StartWatchingOptimizedImpl(watcher, objectNames);
                }
            }
        }

        /// <summary>
        /// The whole registration, including the server round trip, runs under _Watchers. Another
        /// watcher therefore cannot register or change its names in the meantime and compute its
        /// difference against an outdated union.
        /// </summary>
        private void StartWatchingOptimizedImpl(FilteredStatusMessageList watcher, string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(watcher, "watcher");
                    Guard.ArgumentNotNull(objectNames, "objectNames");

                    var newObjectToWatch = new ObjectNames(objectNames);
                    lock (_Watchers)
                    {
                        // If we're already watching with that watcher, throw.
                        if (_Watchers.ContainsKey(watcher))
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        string[] newObjectsToStartWatching;

                        lock (_WatchedObjects)
                        {
                            // Only names that no existing watcher follows are requested. If A
                            // already follows {u1}, B starting with {u1,u2} sends only u2, and
                            // u1's cached entry is shared.
                            var watchedObjectNames = GetCurrentlyWatchedObjects();
                            var objectsToStartWatching = newObjectToWatch.Subtract(watchedObjectNames);
                            newObjectsToStartWatching = objectsToStartWatching.ObjectSpec;
                        }

                        // The watcher is stored before the request, so if the request throws, the
                        // watcher stays registered even though its new users were never cached.
                        _Watchers[watcher] = newObjectToWatch;

                        // When every name is already watched, no request is sent and CheckSession
                        // is not called.
                        if (newObjectsToStartWatching.Length > 0)
                        {
                            // On the v1_00 server and above we have a special StartWatching call which does a mass query.
                            _PeopleManager.Session.CheckSession();

                            // This instance registers with StatusMessageListCache before the keys
                            // in the reply are resolved through it.
                            if (!_StatusMessageListCache.IsWatching(this))
                                _StatusMessageListCache.StartWatching(this, null);

                            var request = new GetStatusMessageIdsRequest()
                            {
                                UsersToAdd = newObjectsToStartWatching.ToList<string>(),
                                UsersToRemove = new List<string>()
                            };
                            var response = _PeopleManager.Session.SendMessage<GetStatusMessageIdsRequest, GetStatusMessageIdsResponse>(request);
                            var idCount = response.StatusMessageDetails.Count;
                            var resultCount = newObjectsToStartWatching.Count();
                            // Matching is by position, as in ChangeWatchingImpl, and a count
                            // mismatch caches nothing for these users.
                            if (idCount == resultCount)
                            {
                                lock (_WatchedObjects)
                                {
                                    for (var i = 0; i < response.StatusMessageDetails.Count; ++i)
                                    {
                                        var vis = response.StatusMessageDetails[i];
                                        var objectName = newObjectsToStartWatching[i];
                                        // used to cache the details
                                        var details = vis.StatusMessageKeys.Select(statusMessageKey => _StatusMessageListCache.GetStatusMessageDetailsAtAllCosts(statusMessageKey)).ToList();
                                        _WatchedObjects[objectName] = new ReadOnlyCollection<StatusMessageDetails>(details);
                                    }
                                }
                            }
                            else
                            {
                                TraceTopics.People.warning("Received status message list count of {} does not match the requested count of {}.", idCount, resultCount);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles legacy registration. The new users' statuses are queried under _Watchers first,
        /// and the server watch is opened only after the lock is released. The first watcher opens
        /// the watch with StartWatchingImpl. Later watchers extend it with ChangeWatchingImpl, and
        /// only when they add users.
        /// </summary>
        private void StartWatchingStandardImpl(FilteredStatusMessageList watcher, string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    Guard.ArgumentNotNull(watcher, "watcher");
                    Guard.ArgumentNotNull(objectNames, "objectNames");

                    var newObjectToWatch = new ObjectNames(objectNames);
                    string[] newObjectsToStartWatching;
                    bool alreadyWatching;

                    lock (_Watchers)
                    {
                        // If we're already watching with that watcher, throw.
                        if (_Watchers.ContainsKey(watcher))
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

                        lock (_WatchedObjects)
                        {
                            var watchedObjectNames = GetCurrentlyWatchedObjects();
                            var objectsToStartWatching = newObjectToWatch.Subtract(watchedObjectNames);
                            newObjectsToStartWatching = objectsToStartWatching.ObjectSpec;
                        }

                        _PeopleManager.Session.CheckSession();

                        // This is read before this watcher is added, so it is true exactly when
                        // some other watcher is already registered.
                        alreadyWatching = _Watchers.Count > 0;

                        _Watchers[watcher] = newObjectToWatch;

                        if (newObjectsToStartWatching.Length > 0)
                        {
                            // Runs before the watch request is sent, so the cache already holds
                            // current values for these users by then.
                            InitializeNewAttributes(newObjectsToStartWatching);
                        }
                    }

                    // For the first watcher the watch request is sent even if its name list is
                    // empty, in which case both counts in the payload are zero.
                    if (alreadyWatching)
                    {
                        if (newObjectsToStartWatching.Length > 0)
                        {
                            ChangeWatchingImpl(newObjectsToStartWatching, new string[0]);
                        }
                    }
                    else
                    {
                        // Only call SM if we aren't already.
                        StartWatchingImpl(newObjectsToStartWatching);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unregisters a watcher and shrinks the cache and the server watch to what the remaining
        /// watchers still need. An unregistered watcher raises InvalidOperationException.
        /// </summary>
        internal void StopWatching(FilteredStatusMessageList watcher)
        {
            using (TraceTopics.People.scope())
            {
                Guard.ArgumentNotNull(watcher, "watcher");

                try
                {
                    ObjectNames objectNames;
                    var watchEnding = false;
                    string[] objectsToStopWatching = null;

                    lock (_Watchers)
                    {
                        if (_Watchers.ContainsKey(watcher))
                        {
                            objectNames = _Watchers[watcher];
                            _Watchers.Remove(watcher);
                        }
                        else
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        // The union is taken after removal. When no remaining watcher holds any
                        // name, the whole watch ends. Otherwise only the names this watcher
                        // followed that nobody else still follows are dropped: if A held {u1,u2}
                        // and B holds {u2}, stopping A drops u1 only.
                        var currentlyWatchedObjectNames = GetCurrentlyWatchedObjects();
                        var currentlyWatchedObjectNamesObjectSpec = currentlyWatchedObjectNames.ObjectSpec;
                        if (currentlyWatchedObjectNamesObjectSpec == null || currentlyWatchedObjectNamesObjectSpec.Length == 0)
                        {
                            watchEnding = true;
                        }
                        else
                        {
                            // If we're the last one, just throw away _WatchedObjects, otherwise, remove the objects from it that we
                            // aren't watching.
                            var newObjectsToStopWatching = objectNames.Subtract(currentlyWatchedObjectNames);
                            objectsToStopWatching = newObjectsToStopWatching.ObjectSpec;
                        }
                    }

                    // _WatchedObjects is taken only after _Watchers is released. When the watch
                    // ends the cache is cleared entirely, which also drops entries that pushes
                    // wrote for users nobody followed.
                    lock (_WatchedObjects)
                    {
                        if (watchEnding)
                        {
                            _WatchedObjects.Clear();
                        }
                        else
                        {
                            foreach (var objectToStopWatching in objectsToStopWatching)
                            {
                                _WatchedObjects.Remove(objectToStopWatching);
                            }
                        }
                    }

                    if (watchEnding)
                    {
                        // StopWatchingImpl ends the watch on the server and unregisters from
                        // StatusMessageListCache. The other branch sends only the removals, with
                        // no users added.
                        StopWatchingImpl();
                    }
                    else if (objectsToStopWatching != null && objectsToStopWatching.Length > 0)
                    {
                        ChangeWatchingImpl(null, objectsToStopWatching);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the legacy initial fetch: one GetStatusMessages request per user, with each
        /// reply read as an Int32 count followed by that many status message id strings, which are
        /// resolved to details and cached under the user's name. Nothing is queried when the
        /// session is not Up, so those users stay uncached and single-user lookups for them raise
        /// NotCachedException.
        /// </summary>
        private void QueryStatusMessages(string[] objectNames)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    if (_PeopleManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state. InstanceId={}", _InstanceId);
                        return;
                    }

                    // The lock is held across all the round trips, so every reader of the cache
                    // waits until the last reply is handled. A failure midway leaves the users
                    // before it cached and the rest not.
                    lock (_WatchedObjects)
                    {
                        foreach (string objectName in objectNames)
                        {
                            var request = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_GetStatusMessages);
                            // The request payload is a false flag followed by the user id.
                            request.Payload.Writer.Write(false);
                            request.Payload.Writer.Write(objectName);

                            Message response = _PeopleManager.Session.SendMessageAndThrowIfError(request);
                            var reader = response.Payload.Reader;

                            var presenceIdCount = reader.ReadInt32();
                            var visiblePresenceDetailsList = new Collection<StatusMessageDetails>();

                            for (int i = 0; i < presenceIdCount; i++)
                            {
                                var presenceId = reader.ReadString();
                                var visiblePresenceDetails = _StatusMessageListCache.GetStatusMessageDetailsAtAllCosts(presenceId);
                                visiblePresenceDetailsList.Add(visiblePresenceDetails);
                            }

                            _WatchedObjects[objectName] = new ReadOnlyCollection<StatusMessageDetails>(visiblePresenceDetailsList);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Initializes a new attribute, which includes starting watching if necessary, and
        /// querying the server right away.
        /// </summary>
        /// <param name="objectNames"></param>
        private void InitializeNewAttributes(string[] objectNames)
        {
            // Start watching – it's harmless to do it again.
            if (!_StatusMessageListCache.IsWatching(this))
                _StatusMessageListCache.StartWatching(this, null);

            // Request a first batch of visible presences.
            if (objectNames != null && objectNames.Length > 0)
            {
                // Both callers run this with _Watchers held, so these per-user queries also run
                // under that lock.
                QueryStatusMessages(objectNames);
            }
        }

        /// <summary>
        /// Opens the legacy server watch for the first watcher, sending its user ids as the start
        /// list and a zero count as the stop list.
        /// </summary>
        private void StartWatchingImpl(string[] objectNames)
        {
            using (TraceContext.SessionIdFromSession(this.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("newWatchedObjects: {}, InstanceId={}",
                        string.Join(",", objectNames ?? new string[0]), _InstanceId);

                    // No need to stop watching - that will be automatically done by the server
                    // upon disconnecting.
                    RequestStatusMessageWatch(objectNames, null);
                    TraceTopics.People.note("Success");
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Ends the server watch once no watcher needs any user, then unregisters this instance
        /// from StatusMessageListCache. The unregister step runs in every branch, including when
        /// the session is not Up and no request is sent.
        /// </summary>
        private void StopWatchingImpl()
        {
            using (TraceContext.SessionIdFromSession(this.PeopleManager.Session))
            using (TraceTopics.People.scope())
            {
                try
                {
                    TraceTopics.People.status("InstanceId={}", _InstanceId);

                    // On session disconnect, we will automatically clear the subscriptions on the
                    // server side.  So, be sure that the session is still connected so that we
                    // can clear our subscriptions without getting an error from the server.
                    if (_PeopleManager.Session.ConnectionState != ConnectionState.Up)
                    {
                        TraceTopics.People.status("Session.ConnectionState is not Up. Session is in the disconnected state");
                    }
                    else if (!this.PeopleManager.Session.FeatureVersionSettings.SupportsFeatureVersion(InternalSupportedServerFeature.SupportedServerFeature_UserStatusChangeListener, 1))
                    {
                        // Stop watching all on legacy servers.
                        TraceTopics.People.verbose("Using legacy StopWatch because SM version '{}' is not supported.", _PeopleManager.Session.SessionManagerVersion);
                        RequestStatusMessageWatch(null, null);
                    }
                    else
                    {
                        // Stop watching all on optimized servers.
                        TraceTopics.People.verbose("Using optimized StopWatch.");
                        // An optimized request with both lists empty is the stop-all form used
                        // here, and its reply is not read.
                        var request = new GetStatusMessageIdsRequest()
                        {
                            UsersToAdd = new List<string>(),
                            UsersToRemove = new List<string>()
                        };
                        _PeopleManager.Session.SendMessage<GetStatusMessageIdsRequest, GetStatusMessageIdsResponse>(request);
                    }

                    // The IsWatching check avoids calling StopWatching when this instance never
                    // registered, as with an optimized start that had nothing new to request.
                    if (_StatusMessageListCache.IsWatching(this))
                        _StatusMessageListCache.StopWatching(this);

                    TraceTopics.People.note("Success");
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the legacy ModifyUserStatusMessagesWatchList payload: an int count and that many
        /// user ids to start, then an int count and that many ids to stop, with a null array
        /// written as count 0. For example, (["u1","u2"], null) writes 2, "u1", "u2", 0, and (null,
        /// null) writes 0, 0. Server errors surface from SendMessageAndThrowIfError and are traced
        /// and rethrown.
        /// </summary>
        private void RequestStatusMessageWatch(string[] startWatchUserIds, string[] stopWatchUserIds)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    _PeopleManager.Session.CheckSession();

                    Message message = _PeopleManager.Session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_ModifyUserStatusMessagesWatchList);

                    if (startWatchUserIds == null)
                        message.Payload.Writer.Write(0);
                    else
                    {
                        message.Payload.Writer.Write(startWatchUserIds.Length);
                        foreach (string startWatchUserId in startWatchUserIds)
                        {
                            message.Payload.Writer.Write(startWatchUserId);
                        }
                    }

                    if (stopWatchUserIds == null)
                        message.Payload.Writer.Write(0);
                    else
                    {
                        message.Payload.Writer.Write(stopWatchUserIds.Length);
                        foreach (string stopWatchUserId in stopWatchUserIds)
                        {
                            message.Payload.Writer.Write(stopWatchUserId);
                        }
                    }

                    _PeopleManager.Session.SendMessageAndThrowIfError(message);
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies a server push that carries one user's full current list of status message ids:
        /// the list replaces that user's cache entry, and the watchers that follow the user are
        /// told. The payload is read as the user id string, a UInt32 count and that many id
        /// strings.
        /// </summary>
        internal void HandleStatusMessageListChangedMessage(Message message)
        {
            using (TraceTopics.People.scope())
            {
                try
                {
                    // Fire only if we're watching.
                    if (WatchCount == 0)
                    {
                        // With no watchers the payload is not read at all and the cache is left
                        // unchanged.
                        TraceTopics.People.note("No watchers for user status, ignoring... InstanceId={}", _InstanceId);
                        return;
                    }

                    TraceTopics.People.status("InstanceId={}", _InstanceId);

                    var reader = message.Payload.Reader;

                    string changedUserId = reader.ReadString();
                    // The id count comes from the server unchecked.
                    uint len = reader.ReadUInt32();
                    var objectNamesToDispatch = new List<string>();
                    var objectNamesToStatusChanges = new Dictionary<string, ReadOnlyCollection<StatusMessageDetails>>(StringComparer.CurrentCultureIgnoreCase);
                    var visiblePresenceDetailsList = new Collection<StatusMessageDetails>();
                    // Each id is resolved through StatusMessageListCache. For a push with ids a, b
                    // and c where b resolves to null, the cached and dispatched lists hold the
                    // details for a and c in that order.
                    for (int i = 0; i < len; i++)
                    {
                        string id = reader.ReadString();
                        var details = this._StatusMessageListCache.GetStatusMessageDetailsAtAllCosts(id);
                        // An id with no details is skipped in both the cached list and the list
                        // sent to watchers.
                        if (details != null)
                        {
                            objectNamesToDispatch.Add(changedUserId);
                            visiblePresenceDetailsList.Add(details);
                        }
                        TraceTopics.People.note("Got Details {}", details == null ? "null" : details.Id);
                    }

                    var readOnlyCollection = new ReadOnlyCollection<StatusMessageDetails>(visiblePresenceDetailsList);

                    lock (_WatchedObjects)
                    {
                        // The cached list replaces the user's entry, even if no current watcher
                        // follows that user.
                        _WatchedObjects[changedUserId] = readOnlyCollection;
                    }

                    // The dictionary sent to watchers has exactly one key, the changed user, and
                    // its collection wraps the same list as the cached entry.
                    objectNamesToStatusChanges[changedUserId] =
                        new ReadOnlyCollection<StatusMessageDetails>(visiblePresenceDetailsList);

                    // Get the list of objects to call...
                    var watchersToDispatch = new List<FilteredStatusMessageList>();
                    // A watcher is chosen when any name in its ObjectSpec equals the changed user
                    // under an ordinal, case-insensitive comparison.
                    lock (_Watchers)
                    {
                        foreach (var keyValuePair in _Watchers)
                        {
                            var watcher = keyValuePair.Key as FilteredStatusMessageList;
                            var names = keyValuePair.Value;
                            foreach (string watchedObject in names.ObjectSpec)
                            {
                                if (String.Compare(watchedObject, changedUserId, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    watchersToDispatch.Add(watcher);
                                }
                            }
                        }
                    }

                    // Watchers are called after _Watchers is released, so each handler runs
                    // without either lock held.
                    foreach (var watcher in watchersToDispatch)
                    {
                        watcher.OnObjectsChanged(objectNamesToStatusChanges);
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.People.exception(e, "InstanceId={}", _InstanceId);
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards the changed StatusMessageProperty collections to every registered watcher,
        /// whatever users it follows. The watcher list is copied under _Watchers and the callbacks
        /// run after release. Every key is a FilteredStatusMessageList, since entries are only
        /// added by methods that take that type, so the as-cast does not yield null.
        /// </summary>
        internal void OnStatusMessageObjectsChanged(IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed)
        {
            var watchersToDispatch = new List<FilteredStatusMessageList>();
            lock (_Watchers)
            {
                foreach (var keyValuePair in _Watchers)
                {
                    var watcher = keyValuePair.Key as FilteredStatusMessageList;
                    watchersToDispatch.Add(watcher);
                }
            }
            foreach (var watcher in watchersToDispatch)
            {
                watcher.OnStatusMessageObjectsChanged(changed);
            }
        }

        private readonly PeopleManager _PeopleManager;
        private readonly StatusMessageListCache _StatusMessageListCache;
        /// <summary>
        /// Holds the cached status message details per user id, shared by all watchers, with keys
        /// compared case-insensitively under the current culture. Entries are whole
        /// ReadOnlyCollections that are replaced, never edited in place, and an entry can exist for
        /// a user no watcher follows once a push has arrived for that user.
        /// </summary>
        private readonly Dictionary<string, ReadOnlyCollection<StatusMessageDetails>> _WatchedObjects = new Dictionary<string, ReadOnlyCollection<StatusMessageDetails>>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Maps each registered watcher to the ObjectNames it follows. Keys use the default object
        /// comparer, having a key is what counts as registered, and StopWatching is the only method
        /// that removes one.
        /// </summary>
        private readonly Dictionary<object, ObjectNames> _Watchers = new Dictionary<object, ObjectNames>();
        /// <summary>
        /// Used only to tag trace output from this instance.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
    }
}
