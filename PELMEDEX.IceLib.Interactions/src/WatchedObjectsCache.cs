using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Base class for caches of objects that several watchers share. The first watcher starts the
    /// server subscription and the last one stops it and clears the cache.
    /// </summary>
    /// <typeparam name="TObjectEntry">The type of entry handed to callers.</typeparam>
    /// <typeparam name="TObjectHelper">The type of the helper that holds and merges an entry.</typeparam>
    /// <typeparam name="TPropertyEnum">The type of property enum that the watched object uses.</typeparam>
    internal abstract class WatchedObjectsCache<TObjectEntry, TObjectHelper, TPropertyEnum>
        where TObjectEntry : class
        where TObjectHelper : class, IWatchedObjectHelper<TObjectEntry, TPropertyEnum>
    {
        /// <summary>
        /// Result of the UpdateObjectInCache method.
        /// </summary>
        protected enum UpdateDisposition
        {
            NoChange,
            Added,
            Changed
        }

        private readonly Session _Session;
        private readonly bool _WatchingAllObjectsHint;
        /// <summary>
        /// Each watcher with the names it watches; null names mean every object. This dictionary is
        /// also the lock for the cache.
        /// </summary>
        private readonly Dictionary<object, string[]> _Watchers = new Dictionary<object, string[]>();
        private readonly SortedList<string, TObjectHelper> _WatchedObjects = new SortedList<string, TObjectHelper>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// A unique instance id, written with every trace of this cache.
        /// </summary>
        internal readonly InstanceId InstanceId = new InstanceId();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">The session whose server is watched.</param>
        /// <param name="watchingAllObjectsHint">True if an update for an object not yet cached adds it.</param>
        protected WatchedObjectsCache(Session session, bool watchingAllObjectsHint)
        {
            _Session = session;
            _WatchingAllObjectsHint = watchingAllObjectsHint;
        }

        /// <summary>
        /// The watchers of this cache; lock it while reading.
        /// </summary>
        protected Dictionary<object, string[]> Watchers
        {
            get { return _Watchers; }
        }

        /// <summary>
        /// Gets the number of watchers.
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
        /// Checks whether the watcher is watching.
        /// </summary>
        public bool IsWatching(object watcher)
        {
            return IsWatching(watcher, null);
        }

        /// <summary>
        /// Checks whether the watcher is watching the named object; a null name asks only whether
        /// the watcher watches at all.
        /// </summary>
        public bool IsWatching(object watcher, string objectName)
        {
            lock (_Watchers)
            {
                string[] names;
                if (!_Watchers.TryGetValue(watcher, out names))
                {
                    return false;
                }
                return objectName == null || IsNameIn(names, objectName);
            }
        }

        /// <summary>
        /// Begins watching every object.
        /// </summary>
        public void StartWatching(object watcher)
        {
            StartWatching(watcher, null);
        }

        /// <summary>
        /// Begins watching the named objects, or every object if objectNames is null.
        /// </summary>
        public void StartWatching(object watcher, string[] objectNames)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            bool isFirstWatcher;
            lock (_Watchers)
            {
                if (_Watchers.ContainsKey(watcher))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                }
                _Session.CheckSession();

                // The watcher is registered before the subscription starts, so it receives the
                // initial contents; it is removed again below if starting fails.
                isFirstWatcher = (_Watchers.Count == 0);
                _Watchers[watcher] = objectNames;
            }

            try
            {
                // The server calls run outside the lock, so handlers they raise may use the cache.
                if (isFirstWatcher)
                {
                    StartWatchingImpl(objectNames);
                }
                else
                {
                    NotifyObjectsUpdatedImpl(watcher, new List<string>(GetWatchedObjectsList()));
                }
            }
            catch (Exception exception)
            {
                lock (_Watchers)
                {
                    _Watchers.Remove(watcher);
                }
                TraceTopics.Interactions.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Stops watching. When the last watcher leaves, the cache is cleared and the subscription stopped.
        /// </summary>
        public void StopWatching(object watcher)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            try
            {
                bool wasLastWatcher;
                lock (_Watchers)
                {
                    if (!_Watchers.Remove(watcher))
                    {
                        throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                    }
                    wasLastWatcher = (_Watchers.Count == 0);
                    if (wasLastWatcher)
                    {
                        // Cleared so that a later watcher does not see stale content.
                        _WatchedObjects.Clear();
                    }
                }

                if (wasLastWatcher)
                {
                    StopWatchingImpl();
                }
            }
            catch (Exception exception)
            {
                TraceTopics.Interactions.exception(exception, "InstanceId={}", InstanceId);
                throw;
            }
        }

        /// <summary>
        /// Returns the named object; throws NotCachedException if the watcher does not watch it or
        /// it is not in the cache.
        /// </summary>
        internal TObjectEntry GetWatchedObject(object watcher, string objectName)
        {
            TraceTopics.Interactions.note("objectName={}, InstanceId={}", objectName, InstanceId);
            lock (_Watchers)
            {
                string[] names;
                if (!_Watchers.TryGetValue(watcher, out names))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                TObjectHelper objectEntryHelper;
                if (!IsNameIn(names, objectName) || !_WatchedObjects.TryGetValue(objectName, out objectEntryHelper))
                {
                    throw new NotCachedException(objectName);
                }
                return objectEntryHelper.GetWrapperObject();
            }
        }

        /// <summary>
        /// Returns the cached objects that the watcher watches.
        /// </summary>
        internal List<TObjectEntry> GetAllWatchedObjects(object watcher)
        {
            lock (_Watchers)
            {
                string[] names;
                if (!_Watchers.TryGetValue(watcher, out names))
                {
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                }

                List<TObjectEntry> objectEntries = new List<TObjectEntry>(_WatchedObjects.Count);
                foreach (KeyValuePair<string, TObjectHelper> pair in _WatchedObjects)
                {
                    if (IsNameIn(names, pair.Key))
                    {
                        objectEntries.Add(pair.Value.GetWrapperObject());
                    }
                }
                return objectEntries;
            }
        }

        /// <summary>
        /// Returns a copy of the names of the objects in the cache.
        /// </summary>
        internal string[] GetWatchedObjectsList()
        {
            lock (_Watchers)
            {
                string[] objectNames = new string[_WatchedObjects.Count];
                _WatchedObjects.Keys.CopyTo(objectNames, 0);
                return objectNames;
            }
        }

        /// <summary>
        /// Adds the object to the cache, replacing any entry under the same name.
        /// </summary>
        protected void AddObjectToCache(string objectName, TObjectHelper objectEntry)
        {
            lock (_Watchers)
            {
                _WatchedObjects[objectName] = objectEntry;
            }
        }

        /// <summary>
        /// Removes the object from the cache.
        /// </summary>
        protected void RemoveObjectFromCache(string objectName)
        {
            lock (_Watchers)
            {
                _WatchedObjects.Remove(objectName);
            }
        }

        /// <summary>
        /// Merges newEntry into the cached entry of that name, or adds it when the cache watches
        /// every object, and tells what happened.
        /// </summary>
        /// <param name="changedProperties">The properties that changed, when the result is Changed.</param>
        protected UpdateDisposition UpdateObjectInCache(string objectName, TObjectHelper newEntry, ref Collection<TPropertyEnum> changedProperties)
        {
            lock (_Watchers)
            {
                TObjectHelper currentEntry;
                if (_WatchedObjects.TryGetValue(objectName, out currentEntry))
                {
                    changedProperties = currentEntry.HelperMergeDiff(newEntry);
                    return (changedProperties != null && changedProperties.Count > 0) ? UpdateDisposition.Changed : UpdateDisposition.NoChange;
                }
                if (_WatchingAllObjectsHint)
                {
                    _WatchedObjects[objectName] = newEntry;
                    return UpdateDisposition.Added;
                }
                return UpdateDisposition.NoChange;
            }
        }

        /// <summary>
        /// Subscribes to the objects on the server; called when the first watcher starts.
        /// </summary>
        protected abstract void StartWatchingImpl(string[] objectNames);

        /// <summary>
        /// Ends the subscription on the server; called when the last watcher stops.
        /// </summary>
        protected abstract void StopWatchingImpl();

        /// <summary>
        /// Tells a watcher that joins a running subscription about the objects already cached.
        /// Caches whose watchers read the cache on demand leave it as it is.
        /// </summary>
        protected virtual void NotifyObjectsUpdatedImpl(object watcher, List<string> objectNames)
        {
        }

        private static bool IsNameIn(string[] names, string objectName)
        {
            if (names == null)
            {
                return true;
            }
            foreach (string name in names)
            {
                if (StringComparer.CurrentCultureIgnoreCase.Equals(name, objectName))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
