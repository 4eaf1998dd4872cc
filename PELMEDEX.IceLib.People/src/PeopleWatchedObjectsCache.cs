using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// Base class for caches for objects subscribed to through PeopleManager
    /// </summary>
    /// <typeparam name="TObjectEntry">The type of entry saved in the cache</typeparam>
    /// <typeparam name="TObjectHelper">The type of the helper class for manipulating cache entries</typeparam>
    /// <typeparam name="TPropertyEnum">The type of property enum that this watchable object uses.</typeparam>
    internal class PeopleWatchedObjectsCache<TObjectEntry, TObjectHelper, TPropertyEnum>
        where TObjectEntry : class
        where TObjectHelper : class, IWatchedObjectHelper<TObjectEntry, TPropertyEnum>
    {
        /// <summary>
        /// Result of the UpdateObjectInCache method
        /// </summary>
        protected enum UpdateDisposition
        {
            /// <summary>
            /// No changes to the cache resulted
            /// </summary>
            NoChange,

            /// <summary>
            /// The object was added to the cache
            /// </summary>
            Added,

            /// <summary>
            /// The object was removed from the cache
            /// </summary>
            Removed,

            /// <summary>
            /// The object was changed
            /// </summary>
            Changed
        }

        private readonly PeopleManager _PeopleManager;
        private readonly Dictionary<object, ObjectNames> _Watchers = new Dictionary<object, ObjectNames>();
        protected bool WatchingAllObjectsHint;
        /// <summary>
        /// Keys compare ignoring case with the current culture, so names differing only in case
        /// share one entry.
        /// </summary>
        protected SortedList<string, TObjectHelper> WatchedObjects = new SortedList<string, TObjectHelper>(System.StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Lock object for accessing this object
        /// </summary>
        internal readonly object SyncRoot = new object();

        /// <summary>
        /// A unique instance id.
        /// </summary>
        /// <remarks>
        /// This is useful for debugging different instances of this class.
        /// </remarks>
        internal readonly InstanceId InstanceId = new InstanceId();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="peopleManager">People Manager that owns this cache</param>
        /// <param name="watchingAllObjectsHint">True if the client is going to be watching all objects</param>
        internal PeopleWatchedObjectsCache(PeopleManager peopleManager, bool watchingAllObjectsHint)
        {
            _PeopleManager = peopleManager;
            WatchingAllObjectsHint = watchingAllObjectsHint;
        }

        /// <summary>
        /// The People Manager that this object belongs to.
        /// </summary>
        internal PeopleManager PeopleManager
        {
            get { return _PeopleManager; }
        }

        /// <summary>
        /// Gets the number of watchers currently watching an object.
        /// </summary>
        public int WatchCount
        {
            get
            {
                int watchCount;
                lock (SyncRoot)
                {
                    watchCount = _Watchers.Count;
                }
                return watchCount;
            }
        }

        /// <summary>
        /// Checks to see if the watcher is watching the object.
        /// </summary>
        /// <param name="watcher">The object to check for.</param>
        public bool IsWatching(object watcher)
        {
            bool isWatching;

            lock (SyncRoot)
            {
                isWatching = _Watchers.ContainsKey(watcher);
            }

            return isWatching;
        }

        /// <summary>
        /// Returns false if any application is watching any specific object, in this case this application.
        /// </summary>
        public bool IsWatchingAllObjects()
        {
            return WatchingAllObjectsHint;
        }

        /// <summary>
        /// The watchers for this particular cache.
        /// </summary>
        protected Dictionary<object, ObjectNames> Watchers
        {
            get { return _Watchers; }
        }

        /// <summary>
        /// checks to see if an object is watched.
        /// </summary>
        /// <param name="watcher">The watcher is for.</param>
        /// <param name="objectName">The string of the object to check.</param>
        internal bool IsObjectWatched(object watcher, string objectName)
        {
            TraceTopics.People.status("objectName={}, InstanceId={}", objectName, InstanceId);
            try
            {
                ObjectNames objNames;
                lock (SyncRoot)
                {
                    if (!_Watchers.ContainsKey(watcher))
                    {
                        return false;
                    }
                    objNames = _Watchers[watcher];
                    // A watcher stored with a null list counts as watching nothing here, and the
                    // name must also be present in the cache to return true.
                    if (objNames == null || !objNames.Contains(objectName))
                    {
                        return false;
                    }
                    if (!WatchedObjects.ContainsKey(objectName))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Returns the watched object from the cache, throws a NotCachedException if the object is not in the cache.
        /// </summary>
        /// <param name="watcher">The client instance that is watching the object</param>
        /// <param name="objectName">Name of the object to get</param>
        internal TObjectEntry GetWatchedObject(object watcher, string objectName)
        {
            TraceTopics.People.note("objectName={}, InstanceId={}", objectName, InstanceId);
            try
            {
                // If the object is not in the cache and all objects are watched, an invalid object is returned.
                // Otherwise a NotCachedException is thrown.
                TObjectEntry objectEntry = default(TObjectEntry);

                lock (SyncRoot)
                {
                    if (!_Watchers.ContainsKey(watcher))
                    {
                        throw new System.InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    ObjectNames objNames = _Watchers[watcher];
                    // The name must be in this watcher's own list; an entry cached for another
                    // watcher is not returned.
                    if (objNames == null || !objNames.Contains(objectName))
                    {
                        TraceTopics.People.warning("Nothing being watched. InstanceId={}", InstanceId);
                        throw new NotCachedException(objectName);
                    }

                    TObjectHelper objectEntryHelper;
                    if (WatchedObjects.TryGetValue(objectName, out objectEntryHelper))
                    {
                        objectEntry = objectEntryHelper.GetWrapperObject();
                    }

                    // objectEntryHelper stays null when TryGetValue fails, which is how a missing
                    // cache entry is told apart.
                    if (objectEntryHelper == null)
                    {
                        TraceTopics.People.note("Watched object not found.");
                        // In watch-all mode a name missing from the cache yields the placeholder
                        // from InvalidObjectImpl; the base version returns null, which ends up as
                        // KeyNotFoundException.
                        if (WatchingAllObjectsHint)
                        {
                            objectEntry = InvalidObjectImpl(objectName);
                            if (objectEntry == null)
                            {
                                throw new System.Collections.Generic.KeyNotFoundException(objectName);
                            }
                        }
                        else
                        {
                            throw new NotCachedException(objectName);
                        }
                    }
                }

                return objectEntry;
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Gets the specified object from the cache if it is there, returns false otherwise.
        /// </summary>
        /// <param name="objectName">Name of the object</param>
        /// <param name="objectEntry">The object entry if it is in the cache</param>
        /// <returns>True if objectEntry contains the found entry, otherwise false</returns>
        internal bool TryGetCachedObject(string objectName, out TObjectEntry objectEntry)
        {
            TraceTopics.People.note("objectName={}, InstanceId={}", objectName, InstanceId);
            try
            {
                lock (SyncRoot)
                {
                    TObjectHelper objectEntryHelper;
                    // Unlike GetWatchedObject this ignores watchers entirely and only looks at the
                    // cache.
                    if (WatchedObjects.TryGetValue(objectName, out objectEntryHelper))
                    {
                        objectEntry = objectEntryHelper.GetWrapperObject();
                        return true;
                    }
                }

                objectEntry = default(TObjectEntry);
                return false;
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        // Fetches an invalid object.
        protected virtual TObjectEntry InvalidObjectImpl(string objectName)
        {
            return default(TObjectEntry);
        }

        /// <summary>
        /// Returns all the objects that are being watched.
        /// </summary>
        /// <returns>A copy of the object entries in the cache</returns>
        internal List<TObjectEntry> GetAllWatchedObjects(object watcher)
        {
            try
            {
                List<TObjectEntry> objectEntries;
                lock (SyncRoot)
                {
                    if (!_Watchers.ContainsKey(watcher))
                    {
                        throw new System.InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    ObjectNames objects = _Watchers[watcher];
                    if (objects == null)
                    {
                        TraceTopics.People.warning("Nothing being watched. InstanceId={}", InstanceId);
                        throw new NotCachedException();
                    }

                    // A watch-all watcher gets every cached entry, while a named watcher gets only
                    // its names that are cached; names without an entry are logged and skipped, so
                    // the list can be shorter than the watch list.
                    if (objects.WatchingAll)
                    {
                        objectEntries = new List<TObjectEntry>(WatchedObjects.Count);
                        foreach (var pair in WatchedObjects)
                        {
                            objectEntries.Add(pair.Value.GetWrapperObject());
                        }
                    }
                    else
                    {
                        IList<string> names = objects.Names;
                        objectEntries = new List<TObjectEntry>(names.Count);
                        foreach (string name in names)
                        {
                            TObjectHelper objectEntryHelper;
                            if (WatchedObjects.TryGetValue(name, out objectEntryHelper))
                            {
                                objectEntries.Add(objectEntryHelper.GetWrapperObject());
                            }
                            else
                            {
                                TraceTopics.People.warning("User {} is watched but no object is in the cache. InstanceId={}", name, InstanceId);
                            }
                        }
                    }
                }
                return objectEntries;
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Determines whether a watcher is watching a specified object that is associated with the cache.
        /// </summary>
        /// <param name="watcher">The object calling this method.</param>
        /// <param name="objectName">The name of the object to check. If you pass in null,
        /// the method returns true if you are watching any objects.</param>
        public bool IsWatching(object watcher, string objectName)
        {
            bool found;
            lock (SyncRoot)
            {
                ObjectNames objNames;
                if (!_Watchers.TryGetValue(watcher, out objNames))
                {
                    return false;
                }
                // A null name asks only whether the watcher is registered at all, whatever it
                // watches.
                if (objectName == null)
                {
                    return true;
                }
                found = objNames.Contains(objectName);
            }

            return found;
        }

        /// <summary>
        /// Begins watching one or more objects.
        /// </summary>
        /// <param name="watcher">The object calling this method.</param>
        /// <param name="objectNames">An array of object names to start watching. An argument can be null only if WatchingAllObjects is set.</param>
        public void StartWatching(object watcher, string[] objectNames)
        {
            PELMEDEX.Guard.ArgumentNotNull(watcher, "watcher");

            // In watch-all mode objectNames must be null, and in named mode it must hold at least
            // one name; mixing the two is rejected before any state changes.
            if (WatchingAllObjectsHint)
            {
                // Look, a lot of SDKs have this, the fact that Watch() can take a null or an array is just the way it is.
                if (objectNames != null)
                {
                    throw new System.ArgumentException(Localization.LoadString(_PeopleManager.Session, "SHOULD_BE_NULL_ERROR"),
                        "objectNames");
                }
            }
            else
            {
                Guard.ArgumentCollectionNotNullOrEmpty(objectNames, "objectNames");
            }

            bool isCalledFromCallback = false;
            try
            {
                if (this.WatchingAllObjectsHint)
                {
                    // A watch-all watcher is stored with an ObjectNames built from null, which is
                    // what GetAllWatchedObjects reads through WatchingAll.
                    ObjectNames watchArguments = new ObjectNames(null);
                    System.Action StartWatchingLater = null;

                    lock (SyncRoot)
                    {
                        if (_Watchers.ContainsKey(watcher))
                        {
                            // No need to do this inside a lock, it just makes controlflow slightly easier
                            isCalledFromCallback = true;
                            // Throwing inside the lock is released by the lock statement; the flag
                            // keeps the catch block from removing the existing registration.
                            throw new System.InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        _PeopleManager.Session.CheckSession();

                        // Only the first watcher triggers the server subscription; later watchers
                        // in watch-all mode share it and get nothing started.
                        bool isAlreadyWatching = _Watchers.Count > 0;
                        _Watchers[watcher] = watchArguments;

                        if (!isAlreadyWatching)
                        {
                            StartWatchingLater = StartWatchingImpl(null);
                        }
                    }
                    // The start action runs after the lock is released so that callbacks it raises
                    // may take SyncRoot again.
                    if (StartWatchingLater != null)
                    {
                        StartWatchingLater();
                    }
                }
                else
                {
                    ObjectNames newObjects = new ObjectNames(objectNames);

                    // make a list of things we want to happen later
                    List<System.Action> listOfThingsHappeningLater = new List<System.Action>();

                    lock (SyncRoot)
                    {
                        // a sorted list of the newly watched characters before we do anything
                        // not needed inside the lock but it makes processing the results more intuitive
                        ObjectNames oldWatched = this.GetCurrentlyWatchedObjects();
                        // Both subtractions run against the union taken before this watcher is
                        // registered, so a name already held by another watcher lands in the
                        // "already watched" set and is not subscribed again.
                        ObjectNames objectsNotAlreadyWatched = newObjects.Subtract(oldWatched);
                        string[] objectsNotAlreadyWatchedSpec = objectsNotAlreadyWatched.ObjectSpec;
                        // This is the intersection of the requested names with the existing union,
                        // e.g. request {a,b} against watched {b,c} gives not-yet {a} and already
                        // {b}.
                        ObjectNames objectsAlreadyWatched = newObjects.Subtract(objectsNotAlreadyWatched);
                        string[] alreadyWatchedObjects = objectsAlreadyWatched.ObjectSpec;
                        if (_Watchers.ContainsKey(watcher))
                        {
                            isCalledFromCallback = true;
                            throw new System.InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        _PeopleManager.Session.CheckSession();

                        bool isAlreadyWatching = _Watchers.Count > 0;
                        // The watcher is registered before any subscription work runs; if that
                        // work throws, the catch block removes it again so the count and the
                        // subscriptions stay consistent.
                        _Watchers[watcher] = newObjects;

                        // First kick-off the watch itself if needed.
                        if (isAlreadyWatching)
                        {
                            // Notify of changes to the watch list.  Some of these may have been cleared.
                            if (objectsNotAlreadyWatchedSpec.Length > 0)
                            {
                                // Subscribe only to names no other watcher already holds; names
                                // already covered are served from the cache through the notify
                                // step below, so no second server subscription is opened for them.
                                listOfThingsHappeningLater.Add(ChangeWatchingImpl(objectsNotAlreadyWatchedSpec, new string[0]));
                            }

                            // Now notify the watcher about the cache.
                            if (alreadyWatchedObjects.Length > 0)
                            {
                                // No need to do this inside the lock, it just makes the controlflow slightly easier
                                listOfThingsHappeningLater.Add(delegate
                                                               { this.NotifyObjectsUpdatedImpl(watcher, new List<string>(alreadyWatchedObjects)); });
                            }
                        }
                        else
                        {
                            // The first watcher starts the subscription with the full requested
                            // list, since nothing is cached yet.
                            listOfThingsHappeningLater.Add(StartWatchingImpl(objectNames));
                        }
                    }

                    // Do all the things we were dying to do before
                    foreach (System.Action del in listOfThingsHappeningLater)
                    {
                        // The virtual hooks return null by default, and a null entry is simply
                        // skipped.
                        if (del != null)
                        {
                            del();
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                // don't remove a watcher that was already watching!
                if (!isCalledFromCallback)
                {
                    lock (SyncRoot)
                    {
                        this._Watchers.Remove(watcher);

                    }
                }
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Adds and removes specified objects from a watch list.
        /// </summary>
        /// <param name="watcher">The object calling this method. Cannot be null.</param>
        /// <param name="objectNamesToAdd">An array of object names to add to the list of objects to watch. Cannot be null if replace is false</param>
        /// <param name="objectNamesToRemove">An array of object names to remove from the list of objects to watch. Cannot be null if replace is false</param>
        /// <param name="replaceExisting">A value that indicates whether or not to replace the current list. If false,
        /// the objectNamesToAdd will be added to the current watched object list and the objectNamesToRemove will be removed from the current watch list.
        /// If true, the current watch list will be completely replaced by the objectNamesToAdd list and the objectNamesToRemove is ignored.</param>
        public void ChangeWatchedObjects(object watcher, string[] objectNamesToAdd, string[] objectNamesToRemove, bool replaceExisting)
        {
            // Watch-all caches have no per-name list to change, so any change request is refused
            // before argument checks.
            if (this.WatchingAllObjectsHint)
            {
                throw new System.InvalidOperationException(Localization.LoadString(_PeopleManager.Session, "CANNOT_CHANGE_ALLWATCH_ERROR"));
            }

            PELMEDEX.Guard.ArgumentNotNull(watcher, "watcher");

            try
            {
                System.Action StopNowStartLater = null;

                lock (SyncRoot)
                {
                    ObjectNames watchArguments;
                    if (!_Watchers.TryGetValue(watcher, out watchArguments))
                    {
                        throw new System.InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    _PeopleManager.Session.CheckSession();

                    // Capture the current state so we can use what changes.
                    ObjectNames currObjNames = GetCurrentlyWatchedObjects();

                    // Change the WatchArguments.
                    if (replaceExisting)
                    {
                        // Replacing with a null list leaves the watcher registered but watching
                        // nothing, rather than removing it.
                        watchArguments = objectNamesToAdd == null ? new ObjectNames() : new ObjectNames(objectNamesToAdd);
                    }
                    else
                    {
                        if (objectNamesToAdd != null)
                        {
                            // Additions are applied before removals, so a name given in both
                            // arrays ends up removed.
                            watchArguments.Append(new ObjectNames(objectNamesToAdd));
                        }

                        if (objectNamesToRemove != null)
                        {
                            watchArguments = watchArguments.Subtract(new ObjectNames(objectNamesToRemove));
                        }
                    }

                    _Watchers[watcher] = watchArguments;

                    // Capture the new state and determine what changed... construct a new ChangeMask to use
                    ObjectNames watchedObjects = GetCurrentlyWatchedObjects();
                    // Differences are taken on the union of all watchers, so removing a name that
                    // another watcher still holds does not stop its subscription, e.g. old union
                    // {a,b}, new {b,c} gives start {c} and stop {a}.
                    ObjectNames objectsStartCached = watchedObjects.Subtract(currObjNames);
                    ObjectNames objectsStopCached = currObjNames.Subtract(watchedObjects);
                    string[] objectsStartCachedSpec = objectsStartCached.ObjectSpec;
                    string[] objectsStopCachedSpec = objectsStopCached.ObjectSpec;

                    // When the union is unchanged no server call is made, even though this
                    // watcher's own list changed.
                    if (objectsStartCachedSpec.Length > 0 || objectsStopCachedSpec.Length > 0)
                    {
                        StopNowStartLater = ChangeWatchingImpl(objectsStartCachedSpec, objectsStopCachedSpec);
                    }
                }
                if (StopNowStartLater != null)
                {
                    StopNowStartLater();
                }
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Stops watching for changes in object states on the server.
        /// </summary>
        /// <param name="watcher">The object calling this method.</param>
        public void StopWatching(object watcher)
        {
            PELMEDEX.Guard.ArgumentNotNull(watcher, "watcher");

            try
            {
                bool clearCache = false;
                string[] objectsToStopWatch = null;
                System.Action StopNowStartLater = null;
                lock (SyncRoot)
                {
                    ObjectNames objectsWatched;
                    if (this._Watchers.ContainsKey(watcher))
                    {
                        objectsWatched = this._Watchers[watcher];
                        this._Watchers.Remove(watcher);
                    }
                    else
                    {
                        throw new System.InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }

                    if (WatchingAllObjectsHint)
                    {
                        // In watch-all mode everything is kept until the last watcher leaves; only
                        // then is the cache cleared and the subscription stopped.
                        clearCache = (this._Watchers.Count == 0);
                    }
                    else
                    {
                        // The union is computed after this watcher has already been removed, so it
                        // reflects only the remaining watchers.
                        ObjectNames stillWatchingObjectsArgs = GetCurrentlyWatchedObjects();
                        string[] stillWatchedObjectsSpec = stillWatchingObjectsArgs.ObjectSpec;
                        // An empty union means this was the last named watcher, so the whole
                        // subscription is stopped rather than changed name by name.
                        if (stillWatchedObjectsSpec == null || stillWatchedObjectsSpec.Length == 0)
                        {
                            // If this is the last person sinking the view, it should be cleared so that we don't show stale content.
                            clearCache = true;
                        }
                        else
                        {
                            // Otherwise, just stop notifications for those missing objects, keeping the rest around (could be used by other sinks).
                            ObjectNames removeThese = objectsWatched.Subtract(stillWatchingObjectsArgs);
                            objectsToStopWatch = removeThese.ObjectSpec;
                        }
                    }

                    // Clear cache only if the last sink of this view resultset is being closed
                    if (clearCache)
                    {
                        WatchedObjects.Clear();
                    }
                    // Or else if there are no more particular objects being watched to update.
                    else if (!WatchingAllObjectsHint && objectsToStopWatch != null)
                    {
                        // Update the corresponding cache to what's being watched by any other sink.
                        foreach (string name in objectsToStopWatch)
                        {
                            WatchedObjects.Remove(name);
                        }
                    }

                    // if we are the last one watching stop watching the whole object
                    //  otherwise get what objects we need to stop watching
                    if (WatchingAllObjectsHint)
                    {
                        if (clearCache)
                        {
                            StopNowStartLater = StopWatchingImpl();
                        }
                    }
                    else
                    {
                        if (clearCache)
                        {
                            StopNowStartLater = StopWatchingImpl();
                        }
                        else if (objectsToStopWatch != null && objectsToStopWatch.Length > 0)
                        {
                            StopNowStartLater = ChangeWatchingImpl(null, objectsToStopWatch);
                        }
                    }
                }

                // The stop or change action runs outside the lock, after cache entries are already
                // gone, so a late update for a removed name finds no entry.
                if (StopNowStartLater != null)
                {
                    StopNowStartLater();
                }
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Gets the currently watched objects.
        /// </summary>
        protected ObjectNames GetCurrentlyWatchedObjects()
        {
            try
            {
                ObjectNames watchedObjects;
                lock (SyncRoot)
                {
                    // The union starts empty, so with no watchers the result has no names; Append
                    // merges each watcher's list into it.
                    watchedObjects = new ObjectNames();
                    // merge the lists into a single list of objects to start watching
                    foreach (var kvp in _Watchers)
                    {
                        ObjectNames objNames = kvp.Value;
                        watchedObjects.Append(objNames);
                    }
                }
                return watchedObjects;
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Returns the names of the objects in the cache.
        /// </summary>
        /// <returns>A copy of the object names in the cache</returns>
        internal string[] GetWatchedObjectsList()
        {
            try
            {
                string[] objectNames;
                lock (SyncRoot)
                {
                    objectNames = new string[WatchedObjects.Count];
                    WatchedObjects.Keys.CopyTo(objectNames, 0);
                }
                return objectNames;
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Adds the specified object to the cache.
        /// </summary>
        /// <param name="objectName">Name of the object</param>
        /// <param name="objectEntry">The object to add</param>
        protected void AddObjectToCache(string objectName, TObjectHelper objectEntry)
        {
            try
            {
                lock (SyncRoot)
                {
                    // The indexer replaces any existing entry under the same name without merging.
                    WatchedObjects[objectName] = objectEntry;
                }
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Initializes the specified object in the cache only if it did not already exist.
        /// </summary>
        /// <param name="objectName">Name of the object</param>
        /// <param name="objectEntry">Value to initialize to</param>
        protected void InitObjectInCache(string objectName, TObjectHelper objectEntry)
        {
            try
            {
                lock (SyncRoot)
                {
                    // An existing entry is left untouched, so an initial value never overwrites
                    // state already merged from updates.
                    if (!WatchedObjects.ContainsKey(objectName))
                    {
                        WatchedObjects[objectName] = objectEntry;
                    }
                }
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Removes the specified object from the cache.
        /// </summary>
        /// <param name="objectName">Name of the object to remove</param>
        protected void RemoveObjectFromCache(string objectName)
        {
            try
            {
                lock (SyncRoot)
                {
                    // The name is dropped from every watcher's list as well as the cache, so later
                    // unions no longer include it and no watcher keeps asking for it.
                    foreach (var kvp in _Watchers)
                    {
                        ObjectNames objNames = kvp.Value;
                        objNames.Remove(objectName);
                    }
                    WatchedObjects.Remove(objectName);
                }
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Updates the specified object in the cache and then determines if it changed.
        /// </summary>
        /// <param name="objectName">Name of the object to update</param>
        /// <param name="newEntry">The value to update the object to</param>
        /// <param name="changedProperties">The properties that changed after the update</param>
        /// <returns>An UpdateDisposition value</returns>
        protected UpdateDisposition UpdateObjectInCache(string objectName, TObjectHelper newEntry, ref List<TPropertyEnum> changedProperties)
        {
            return this.UpdateObjectInCache(objectName, newEntry, false, ref changedProperties);
        }

        /// <summary>
        /// Updates the specified object in the cache and then determines if it changed.
        /// </summary>
        /// <param name="objectName">Name of the object to update</param>
        /// <param name="newEntry">The value to update the object to</param>
        /// <param name="isDeleted">True if the object was deleted</param>
        /// <param name="changedProperties">The properties that changed after the update</param>
        /// <returns>An UpdateDisposition value</returns>
        protected UpdateDisposition UpdateObjectInCache(string objectName, TObjectHelper newEntry, bool isDeleted, ref List<TPropertyEnum> changedProperties)
        {
            try
            {
                lock (SyncRoot)
                {
                    UpdateDisposition disposition = UpdateDisposition.NoChange;
                    TObjectHelper currentEntryHelper;
                    if (this.WatchedObjects.TryGetValue(objectName, out currentEntryHelper))
                    {
                        // A null entry stored under a name is left as it is and reported as
                        // NoChange, even for a delete.
                        if (currentEntryHelper != null)
                        {
                            if (isDeleted == false)
                            {
                                // An existing entry is merged in place and only the changed
                                // properties are reported; an empty or null diff leaves the
                                // disposition at NoChange.
                                changedProperties = currentEntryHelper.HelperMergeDiff(newEntry);
                                if (changedProperties != null && changedProperties.Count > 0)
                                {
                                    disposition = UpdateDisposition.Changed;
                                }
                            }
                            else
                            {
                                disposition = UpdateDisposition.Removed;
                                this.WatchedObjects.Remove(objectName);
                            }
                        }
                    }
                    else if (isDeleted == false)
                    {
                        // Unknown names are added only in watch-all mode; in named mode an update
                        // for a name that is not cached is ignored.
                        if (this.WatchingAllObjectsHint == true)
                        {
                            // AddObjectToCache takes SyncRoot again, which is allowed because
                            // Monitor locks are re-entrant on the same thread.
                            this.AddObjectToCache(objectName, newEntry);
                            disposition = UpdateDisposition.Added;
                        }
                        else
                        {
                            disposition = UpdateDisposition.NoChange;
                        }
                    }
                    else
                    {
                        // A delete for a name that is not cached changes nothing and is only
                        // logged.
                        TraceTopics.People.warning("Received deleted notification for \"{}\", but object is not in cache.", objectName);
                    }

                    return disposition;
                }
            }
            catch (System.Exception exception)
            {
                TraceTopics.People.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Performs actions needed to subscribe to objects in the cache.
        /// </summary>
        protected virtual System.Action StartWatchingImpl(string[] objectNames)
        {
            return null;
        }

        /// <summary>
        /// Performs actions needed when the objects being watched changes.
        /// </summary>
        /// <param name="newWatchedObjects">The watched objects to add.</param>
        /// <param name="oldWatchedObjects">The watched objects to remove.</param>
        /// <returns>An action to run after releasing locks.</returns>
        protected virtual System.Action ChangeWatchingImpl(string[] newWatchedObjects, string[] oldWatchedObjects)
        {
            return null;
        }

        /// <summary>
        /// Stops subscribing to objects in this cache.
        /// Do not stop watching yet if we are being watched by more than one application, don't clear the cache.
        /// </summary>
        protected virtual System.Action StopWatchingImpl()
        {
            return null;
        }

        /// <summary>
        /// Notifies the clients of any updated objects.
        /// </summary>
        /// <remarks>
        /// For most caches, this should be left empty as the objects should already be notified of the results and cached objects.  This should only be overridden if more notifications are needed (for example, accumulated objects).
        /// </remarks>
        protected virtual void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
            return;
        }
    }
}
