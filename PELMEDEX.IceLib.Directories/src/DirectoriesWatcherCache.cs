using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Generic implementation of a watchable object cache. Typically used by 
    /// actual watchable object implementation classes as a base class or by
    /// wrapping the cache class.
    /// </summary>
    /// <typeparam name="TObjectEntry">The type of entry being cached.</typeparam>
    /// <typeparam name="TObjectEntryHash">The type of the container holding entry type.</typeparam>
    /// <typeparam name="TObjectHelper">The type of the helper class.</typeparam>
    internal class DirectoriesWatcherCache<TObjectEntry, TObjectEntryHash, TObjectHelper> 
        where TObjectEntry : class
        where TObjectEntryHash : KeyedCollection<string, TObjectEntry>, new()
        where TObjectHelper : class, IWatchedObjectHelper<TObjectEntry>, new()
    {
        private SharedCache<TObjectEntry,TObjectEntryHash> _SharedCache;
        private readonly Dictionary<object, object> _Watchers = new Dictionary<object, object>();
        private readonly TObjectEntryHash _WatchedObjects = new TObjectEntryHash();
        private readonly TObjectHelper _ObjectHelper = new TObjectHelper();

        /// <summary>
        /// Constructor.
        /// </summary>
        internal DirectoriesWatcherCache()
        {
        }
        
        /// <summary>
        /// The cache location shared by all watchers.
        /// </summary>
        protected SharedCache<TObjectEntry, TObjectEntryHash> SharedCache
        {
            get
            {
                return _SharedCache;
            }
            set
            {
                _SharedCache = value;
            }
        }

        /// <summary>
        /// Gets the current count of watchers.
        /// </summary>
        public int WatchCount
        {
            get
            {
                lock (_Watchers)
                {
                    return _Watchers.Count;
                }
            }
        }

        /// <summary>
        /// Checks to see if watcher is watching.
        /// </summary>
        /// <param name="watcher">The watcher to check.</param>
        public bool IsWatching(object watcher)
        {
            lock (_Watchers)
            {
                return _Watchers.ContainsKey(watcher);
            }            
        }


        /// <summary>
        /// Gets a list of the current watchers.
        /// </summary>
        /// <returns>A list of the current watchers.</returns>
        protected List<object> GetSafeObjectWatchersList()
        {
            List<object> returnList = new List<object>();
            lock (_Watchers)
            {
                foreach (KeyValuePair<object, object> kvp in _Watchers)
                {
                    returnList.Add(kvp.Key);
                }    
            }
            
            return returnList;
        }

        /// <summary>
        /// Removes the watcher from the object watcher cache and clears the unneeded cached objects
        /// for that item.
        /// </summary>
        /// <param name="watcher">The watcher to remove from the cache.</param>
        internal void ClearWatcherCache(object watcher)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // The count is read whether or not the watcher was registered: StopWatching
                    // removes the watcher itself before calling here, and a paged view, which is
                    // not registered, calls here when it stops. The caches are cleaned up only
                    // when no watcher is left.
                    int remainingWatchers = 0;

                    lock (_Watchers)
                    {
                        if (_Watchers.ContainsKey(watcher))
                        {
                            _Watchers.Remove(watcher);
                        }
                        // Read inside the lock; a watcher added after the lock is released can
                        // still see the caches emptied below.
                        remainingWatchers = _Watchers.Count;
                    }

                    // Is this the last one?
                    if (remainingWatchers == 0)
                    {
                        // It is, so clean up the private cache and the shared cache.
                        List<TObjectEntry> objectsToCleanUp;
                        lock (_WatchedObjects)
                        {
                            TraceTopics.Directories.status("Watch count is zero - cleaning up caches: Watcher Count: {}", _WatchedObjects.Count);

                            // Remove the entries from the shared cache.
                            objectsToCleanUp = GetAllWatchedObjects();
                            _WatchedObjects.Clear();
                        }

                        // Shared-cache cleanup only happens when the concrete type also implements
                        // ISharedCacheConsumer; otherwise the private cache is cleared but the
                        // shared cache keeps its entries.
                        ISharedCacheConsumer<TObjectEntry, TObjectEntryHash> cacheConsumer = this as ISharedCacheConsumer<TObjectEntry, TObjectEntryHash>;
                        if (cacheConsumer != null)
                        {
                            // Called outside the _WatchedObjects lock and with the list copied
                            // before Clear, so the shared cache receives every entry that was held
                            // privately.
                            SharedCache.CleanUpConsumer(cacheConsumer, objectsToCleanUp);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a watched object.
        /// </summary>
        /// <param name="watcher">The watcher of interest.</param>
        /// <param name="objectName">The name of the object of interest.</param>
        /// <returns>Returns the watched object, or null if it is not found.</returns>
        internal TObjectEntry GetWatchedObject(object watcher, string objectName)
        {
            using(TraceTopics.Directories.scope())
            { 
                try
                {
                    TraceTopics.Directories.status("objectName={}", objectName);
                    lock (_Watchers)
                    {
                        if (!_Watchers.ContainsKey(watcher))
                        {
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }
                    }

                    return TryFindObject(objectName);
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the total count of a type of watched objects.
        /// </summary>
        /// <param name="watcher">The watcher of interest.</param>
        /// <returns>Returns an integer representing the number of watched objects.</returns>
        internal int GetTotalCount(object watcher)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    int returnValue=0;

                    // A null watcher returns 0 instead of throwing, unlike GetWatchedObject, which
                    // has no null check.
                    if (watcher != null)
                    {
                        lock (_Watchers)
                        {
                            // Insist that the passed in watcher be known to us.
                            if (!_Watchers.ContainsKey(watcher))
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                            }
                        }

                        lock (_WatchedObjects)
                        {
                            returnValue = _WatchedObjects.Count;
                        }
                    }

                    return returnValue;
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a list of the watched objects of the given type.
        /// </summary>
        /// <param name="watcher">The watcher of interest.</param>
        /// <returns>Returns a list of watched objects.</returns>
        internal List<TObjectEntry> GetAllWatchedObjects(object watcher)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    List<TObjectEntry> returnList = new List<TObjectEntry>();
                    
                    // A null watcher yields an empty list without the registration check.
                    if (watcher != null)
                    {
                        lock (_Watchers)
                        {
                            // Insist that the passed in watcher be known to us.
                            if (!_Watchers.ContainsKey(watcher))
                            {
                                throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                            }
                        }
                        
                        lock(_WatchedObjects)
                        {
                            // Copies the entries under the lock so callers can enumerate the
                            // result while the cache changes.
                            returnList.AddRange(_WatchedObjects);
                        }
                    }

                    return returnList;
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }            
        }

        /// <summary>
        /// Gets a list of the watched objects of the given type.
        /// </summary>
        /// <returns>Returns a list of watched objects</returns>
        internal List<TObjectEntry> GetAllWatchedObjects()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    List<TObjectEntry> returnList = new List<TObjectEntry>();
                    lock (_WatchedObjects)
                    {
                        returnList.AddRange(_WatchedObjects);
                    }

                    return returnList;
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        

        /// <summary>
        /// Adds the watcher to the watchers collection and allows for any additonal logic to
        /// be executed.
        /// </summary>
        /// <param name="watcher">The watcher to start watching.</param>
        /// <param name="taskState">An async task state to use, or null for a synchronous request.</param>
        public void StartWatching(object watcher, AsyncTaskState taskState)
        {
            using (TraceTopics.Directories.scope())
            {
                PELMEDEX.Guard.ArgumentNotNull(watcher, "watcher");

                bool existingWatch = false;

                try
                {
                    bool notifyWatchers = false;
                    bool firstWatcher = false;
                    lock (_Watchers)
                    {
                        if (_Watchers.ContainsKey(watcher))
                        {
                            // Set before the throw so the catch block below leaves the existing
                            // registration in place instead of removing a watcher that was already
                            // valid.
                            existingWatch = true;
                            throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                        }

                        // The name reads inverted: this is true when other watchers already exist,
                        // so the block below runs only for the very first watcher, and only that
                        // one starts the underlying watch.
                        firstWatcher = (_Watchers.Count > 0);
                        // The dictionary is used as a set; only the key matters and the value is
                        // always null. The watcher is added before the start call so that a
                        // cancelled start can find and remove it through ClearWatcherCache.
                        _Watchers[watcher] = null;

                        // This is the first watcher, so let's watch.
                        if (!firstWatcher)
                        {
                            if (taskState == null)
                            {
                                StartWatchingImpl();
                            }
                            else
                            {
                                bool cancelled = false;
                                // The base implementation always reports cancelled, so a type that
                                // does not override this overload removes the watcher again right
                                // after adding it when a task state is given.
                                StartWatchingImpl(taskState, out cancelled);

                                if (cancelled)
                                {
                                    notifyWatchers = true;
                                }
                            }
                        }

                        // This runs under the _Watchers lock, as StopWatching's cleanup does, so a
                        // watcher waiting to start does not count the cancelled one as another
                        // watcher and skip the start.
                        if (notifyWatchers)
                        {
                            // The start was cancelled, so remove the watcher and clean up the caches.
                            ClearWatcherCache(watcher);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Give this watcher back if there is an exception.
                    if (!existingWatch)
                    {
                        // Runs for any failure after registration, including an exception from
                        // StartWatchingImpl, so a failed first start leaves the watcher count at
                        // zero. Removing an absent key is harmless.
                        lock (_Watchers)
                        {
                            _Watchers.Remove(watcher);
                        }
                    }

                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the watcher to the watchers collection and allows for any additional logic to be
        /// executed. This overload runs synchronously.
        /// </summary>
        /// <param name="watcher">The watcher to start watching.</param>
        public void StartWatching(object watcher)
        {
            StartWatching(watcher, null);
        }


        /// <summary>
        /// Removes the watcher from the watchers collection and allows for any additional logic to
        /// be executed.
        /// </summary>
        /// <param name="watcher">The watcher to stop watching</param>
        public void StopWatching(object watcher)
        {
            using (TraceTopics.Directories.scope())
            {
                PELMEDEX.Guard.ArgumentNotNull(watcher, "watcher");

                try
                {
                    bool shouldRemoveWatch = false;
                    lock (_Watchers)
                    {
                        if (_Watchers.ContainsKey(watcher))
                        {
                            _Watchers.Remove(watcher);
                        }
                        else
                        {
                            // Stopping a watcher that is not registered is an error rather than a
                            // no-op.
                            throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                        }

                        if (_Watchers.Count == 0)
                        {
                            shouldRemoveWatch = true;
                        }

                        // StopWatchingImpl runs before the caches are cleared. Only the last watcher
                        // to leave triggers it; earlier watchers just drop out of the set. Both run
                        // under the _Watchers lock, as the start does, so a watcher that starts
                        // meanwhile waits and then starts the watch anew.
                        if (shouldRemoveWatch == true)
                        {   
                            StopWatchingImpl();
                            ClearWatcherCache(watcher);
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Merges a list of objects into the cache of watched items.
        /// </summary>
        /// <param name="objectList">A list of the objects to merge.</param>
        protected void MergeObjectsIntoCache(List<TObjectEntry> objectList)
        {
            using (TraceTopics.Directories.scope())
            {
                TObjectEntry changedObject;
                try
                {
                    foreach (TObjectEntry item in objectList)
                    {
                        changedObject = item;
                      
                        // The helper's key must match the key the TObjectEntryHash collection
                        // uses, because the Contains check below looks the entry up by this
                        // string.
                        string key = _ObjectHelper.ObjectKey(item);
                        // The shared cache may hand back a different instance for the same key;
                        // that returned object, not the incoming item, is what goes into the
                        // private cache.
                        _SharedCache.ContributeObjectToCache(key, item, out changedObject);

                        lock (_WatchedObjects)
                        {
                            // Err on the side of caution at this point and make sure that it isn't in the 
                            // private watch cache before we add it.  
                            if (!_WatchedObjects.Contains(key))
                            {
                                _WatchedObjects.Add(changedObject);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Will attempt to locate the object and return it.
        /// </summary>
        /// <param name="objectName">The name of the object to find.</param>
        /// <returns>Either the object or null if it is not found.</returns>        
        protected TObjectEntry TryFindObject(string objectName)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("objectName={}", objectName);
                    lock (_WatchedObjects)
                    {
                        // The KeyedCollection indexer throws KeyNotFoundException for a missing
                        // key, and the catch below turns that into a null return. A null
                        // objectName throws ArgumentNullException instead, which is rethrown.
                        return _WatchedObjects[objectName];
                    }
                }
                catch (KeyNotFoundException)
                {
                    TraceTopics.Directories.status("Object not found in watchers cache");
                    return default(TObjectEntry);
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the object from the cache.
        /// </summary>
        /// <param name="objectName">The name of the object to remove.</param>
        /// <returns>The object removed.</returns>
        protected TObjectEntry RemoveObjectFromCache(string objectName)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TObjectEntry removedItem = default(TObjectEntry);
                    TraceTopics.Directories.status("Removing {}...", objectName);
                    // The lookup and the removal take the lock separately, so another thread can
                    // remove the same entry in between; KeyedCollection.Remove then just returns
                    // false.
                    removedItem = TryFindObject(objectName);

                    if (removedItem != null)
                    {   
                        // Remove all evidence of the object from the watchers cache.
                        lock (_WatchedObjects)
                        {
                            // The entry is removed from the private cache before the shared cache,
                            // so lookups through this watcher stop seeing it first.
                            _WatchedObjects.Remove(removedItem);
                        }

                        // Remove all evidence of the object from the shared cache.
                        _SharedCache.RemoveObjectFromSharedCache(removedItem);
                    }

                    return removedItem;
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates an object in the cache and returns a disposition for the item.
        /// </summary>
        /// <param name="objectName">The name of the object.</param>
        /// <param name="newEntry">The object's new value.</param>
        /// <param name="changedObject">The item that changed.</param>
        /// <param name="changedProperties">The property aspects that changed.</param>
        /// <returns>The disposition of the item after the update.</returns>
        protected UpdateDisposition UpdateObjectInCache(string objectName, TObjectEntry newEntry, out TObjectEntry changedObject, out List<Enum> changedProperties)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    changedObject = default(TObjectEntry);
                    changedProperties = null;
                    UpdateDisposition disposition = UpdateDisposition.NoChange;

                    TObjectEntry itemInCache = TryFindObject(objectName);
                    if (itemInCache != null)
                    {
                        // A null result from HelperMergeDiff means nothing changed and the
                        // disposition stays NoChange; any non-null list, even an empty one, counts
                        // as Changed. The merge updates the cached instance in place.
                        changedProperties = _ObjectHelper.HelperMergeDiff(itemInCache, newEntry);
                        if (changedProperties != null)
                        {
                            changedObject = itemInCache;
                            disposition = UpdateDisposition.Changed;
                        }
                    }
                    else
                    {
                        // This wasn't there, so this is an add.  Contribute it to the shared cache
                        // first and add the combined item to the private cache.
                        TObjectEntry combinedItem = newEntry;
                        // objectName is used as the shared-cache key here, so it is expected to
                        // equal the helper's key for newEntry.
                        _SharedCache.ContributeObjectToCache(objectName, newEntry, out combinedItem);

                        lock (_WatchedObjects)
                        {
                            // Add throws if another thread added the same key after TryFindObject
                            // returned null, since the check and the add do not share one lock.
                            _WatchedObjects.Add(combinedItem);
                        }

                        changedObject = combinedItem;
                        disposition = UpdateDisposition.Added;
                    }

                    return disposition;
                }
                catch (Exception e)
                {
                    TraceTopics.Directories.exception(e);
                    throw;
                }
            }
        }


        /// <summary>
        /// An enumeration of the kinds of updates we might have.
        /// </summary>
        protected enum UpdateDisposition
        {
            /// <summary>
            /// The item was unchanged.
            /// </summary>
            NoChange,

            /// <summary>
            /// The item was added.
            /// </summary>
            Added,

            /// <summary>
            /// The item was removed.
            /// </summary>
            Removed,

            /// <summary>
            /// The item was changed.
            /// </summary>
            Changed
        }

        /// <summary>
        /// Starts the watching.
        /// </summary>
        protected virtual void StartWatchingImpl()
        {                       
        }

        /// <summary>
        /// Starts the watching with an async task state.
        /// </summary>
        /// <param name="asyncState">The async task state.</param>
        /// <param name="cancelled">Set to true if the start was cancelled.</param>
        protected virtual void StartWatchingImpl(AsyncTaskState asyncState, out bool cancelled)
        {
            // Defaults to cancelled so that subclasses that do not support asynchronous starts
            // never leave a watcher registered without a running watch.
            cancelled = true;
        }

        /// <summary>
        /// Stops the watching.
        /// </summary>
        protected virtual void StopWatchingImpl()
        {            
        }
    }
}
