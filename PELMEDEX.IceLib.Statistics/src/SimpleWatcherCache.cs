/*
 * Tracks which keys each watcher needs and keeps one shared value per key, created through a
 * supplied function when a key is first needed and given back when no watcher needs it any more.
 * SimpleKeySet is the key set behind each watcher and supplies the set difference used to decide
 * what to create and what to destroy. SimpleWatcherCacheStore keeps the per-watcher sets and the
 * shared values under one lock, and calls the create function and the start, change and stop
 * callbacks while still holding it. SimpleWatcherOnlyCache only records which watchers are
 * present, guarded by a reader-writer lock.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// HashSet wrapper; Add and the single-key Remove ignore null keys, and the collection methods
    /// ignore a null collection.
    /// </summary>
    internal class SimpleKeySet<T> : IEnumerable<T>
    {
        private readonly HashSet<T> _KeysWatched = new HashSet<T>();

        internal SimpleKeySet()
        {
        }

        /// <summary>
        /// UnionWith drops duplicates, so repeated keys in the input count once.
        /// </summary>
        internal SimpleKeySet(IEnumerable<T> keys)
        {
            _KeysWatched.UnionWith(keys);
        }

        internal bool Contains(T keyToFind)
        {
            return _KeysWatched.Contains(keyToFind);
        }

        internal void Remove(T keyToRemove)
        {
            if (keyToRemove != null)
                _KeysWatched.Remove(keyToRemove);
        }

        internal void Remove(IEnumerable<T> keysToRemove)
        {
            if (keysToRemove != null)
            {
                foreach (var key in keysToRemove)
                    _KeysWatched.Remove(key);
            }
        }

        /// <summary>
        /// Clears first, so a null argument leaves the set empty.
        /// </summary>
        internal void Replace(IEnumerable<T> keysToAdd)
        {
            _KeysWatched.Clear();

            if (keysToAdd != null)
                Append(keysToAdd);
        }

        internal void Append(IEnumerable<T> keysToAppend)
        {
            if (keysToAppend != null)
                _KeysWatched.UnionWith(keysToAppend);
        }

        internal void Add(T key)
        {
            if (key != null && !_KeysWatched.Contains(key))
                _KeysWatched.Add(key);
        }

        internal int Count
        {
            get
            {
                return _KeysWatched.Count;
            }
        }

        /// <summary>
        /// Returns the keys of setB that this set lacks, that is setB minus this, not this minus
        /// setB. Example: {a, b}.Difference({b, c}) gives {c}. Callers depend on this order, so
        /// keysWatching.Difference(keysWillWatch) yields the keys wanted but not yet cached.
        /// </summary>
        internal SimpleKeySet<T> Difference(SimpleKeySet<T> setB)
        {
            var self = this;
            var resultSet = new SimpleKeySet<T>();

            foreach (var item in setB)
            {
                if (!self.Contains(item))
                    resultSet._KeysWatched.Add(item);
            }

            return resultSet;
        }

        #region IEnumerable<KeyType> Members

        public IEnumerator<T> GetEnumerator()
        {
            return _KeysWatched.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// _WatchedValues holds one value per key, however many watchers list it, and _Watchers holds
    /// each watcher's key set. A key can sit in a watcher's set without a value when the create
    /// function returned null for it.
    /// </summary>
    internal class SimpleWatcherCacheStore<TKey, TValue, TWatcher> where TKey : class where TValue : class where TWatcher : class
    {
        /// <summary>
        /// Used here only to get the localized message for an empty key array.
        /// </summary>
        private readonly Session _Session;
        private readonly object _SyncRoot = new object();
        private readonly Dictionary<TKey, TValue> _WatchedValues = new Dictionary<TKey, TValue>();
        private readonly Dictionary<TWatcher, SimpleKeySet<TKey>> _Watchers = new Dictionary<TWatcher, SimpleKeySet<TKey>>();

        public SimpleWatcherCacheStore(Session session)
        {
            _Session = session;
        }

        public bool ContainsWatcher(TWatcher watcher)
        {
            lock (_SyncRoot)
            {
                return _Watchers.ContainsKey(watcher);
            }
        }

        /// <summary>
        /// Registers the watcher with an empty key set and returns true, or returns false if it is
        /// already registered. StartWatchingValues then rejects a reserved watcher, so its keys are
        /// set through ChangedWatchedValues.
        /// </summary>
        internal bool ReserveForWatching(TWatcher watcher)
        {
            lock (_SyncRoot)
            {
                if (!_Watchers.ContainsKey(watcher))
                {
                    TraceTopics.Statistics.status("Reserving watcher: {}", watcher);
                    _Watchers[watcher] = new SimpleKeySet<TKey>();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Registers a new watcher with its keys and creates values only for keys not yet cached;
        /// startAction receives just those new values, not the ones already shared. An empty key
        /// array or an already registered watcher throws.
        /// </summary>
        public void StartWatchingValues(TWatcher watcher, TKey[] keysToAddIn, Func<TKey, TValue> createFunc, Action<List<TValue>> startAction)
        {
            Guard.ArgumentNotNull(watcher, "watcher");
            Guard.ArgumentNotNull(keysToAddIn, "keysToAddIn");
            if (keysToAddIn.Length == 0)
                throw new ArgumentException(LocalResourceStrings.EmptyValueError(_Session), "keysToAddIn");

            lock (_SyncRoot)
            {
                //
                // allocate a list to be used for collecting initial values
                var newValues = new List<TValue>();

                //
                // create required keyset for provided watcher
                if (_Watchers.ContainsKey(watcher))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());
                var keysWillWatch = new SimpleKeySet<TKey>(keysToAddIn);
                _Watchers[watcher] = keysWillWatch;

                //
                // see if we need to grab anything new for all watcher's required key sets
                var keysWatching = new SimpleKeySet<TKey>(_WatchedValues.Keys);
                // Example: cached keys {a, b} and a new watcher wanting {b, c}; only c is created,
                // and b is shared as it is.
                var keysToGrab = keysWatching.Difference(keysWillWatch);
                foreach (var keyToGrab in keysToGrab)
                {
                    // if the creator func returns something, we add the value to the
                    // newly allocated list for the startAction and the cache of watched values
                    var newValue = createFunc.Invoke(keyToGrab);
                    // A null result is not cached, yet the key stays in the watcher's set, so a
                    // later call that needs the key tries to create it again.
                    if (newValue != null)
                    {
                        _WatchedValues.Add(keyToGrab, newValue);
                        newValues.Add(newValue);
                    }
                }

                //
                // now call the startAction if we have any new values added
                if (newValues.Count > 0)
                {
                    // Runs under the lock, so no other call can change the store until the
                    // callback returns.
                    startAction.Invoke(newValues);
                }
                else
                {
                    TraceTopics.Statistics.note("SimpleWatcherCacheStore.StartWatchingValues: no action required for start watching");
                }
            }
        }

        /// <summary>
        /// Updates a registered watcher's key set, creates values for keys now needed but not
        /// cached, and destroys values no watcher needs any more, passing both to changeAction in
        /// one call. With replaceExisting the set becomes exactly keysToAdd and keysToRemove is
        /// ignored; otherwise adds are applied before removes, so a key in both lists ends up
        /// removed.
        /// </summary>
        public void ChangedWatchedValues(TWatcher watcher, TKey[] keysToAdd, TKey[] keysToRemove, bool replaceExisting, Func<TKey, TValue> createFunc, Action<List<TValue>, List<TValue>> changeAction, Action<List<TValue>> simulateUpdate)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            lock (_SyncRoot)
            {
                //
                // see if we have a watcher required key set
                SimpleKeySet<TKey> keysWillWatch;
                if (!_Watchers.TryGetValue(watcher, out keysWillWatch))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                //
                // create the new watch list for this watcher
                if (replaceExisting)
                    keysWillWatch.Replace(keysToAdd);
                else
                {
                    keysWillWatch.Append(keysToAdd);
                    keysWillWatch.Remove(keysToRemove);
                }

                // Example: cached {a, b}, this watcher holds {a} and another holds {b}; adding {c}
                // and removing {a} leaves {c}, so c is created, keysNotRequired is {a, b}, b is
                // still held elsewhere, and only a is destroyed.
                var keysWatching = new SimpleKeySet<TKey>(_WatchedValues.Keys);
                var keysToGrab = keysWatching.Difference(keysWillWatch); // what is needed and not yet watched (will be created)
                var dontForwardKeys = new SimpleKeySet<TKey>(keysToAdd ?? new TKey[0]); // keys that this watcher is adding
                var partialKeysToFire = keysToGrab.Difference(dontForwardKeys); // added keys that are already watched
                var keysNotRequired = keysWillWatch.Difference(keysWatching); // what is watched but not required by this watcher
                // This watcher is left out because keysNotRequired already excludes every key it
                // still wants.
                var keysStillRequired = GetKeysInOtherWatches(watcher);
                var keysToDestroy = keysStillRequired.Difference(keysNotRequired); // what no watcher requires (will be destroyed)

                var newValues = new List<TValue>();
                var destroyableValues = new List<TValue>();

                foreach (var keyToCreate in keysToGrab)
                {
                    var newValue = createFunc.Invoke(keyToCreate);
                    if (newValue != null)
                    {
                        newValues.Add(newValue);
                        _WatchedValues.Add(keyToCreate, newValue);
                    }
                }

                foreach (var keyToDestroy in keysToDestroy)
                {
                    TValue destroyedValue;
                    if (_WatchedValues.TryGetValue(keyToDestroy, out destroyedValue))
                    {
                        destroyableValues.Add(destroyedValue);
                        _WatchedValues.Remove(keyToDestroy);
                    }
                }

                //
                // now call the changeAction if we have any changes
                if (newValues.Count > 0 || destroyableValues.Count > 0)
                {
                    // Called under the lock with both lists; either may be empty, but not both.
                    changeAction.Invoke(newValues, destroyableValues);
                }
                else
                {
                    TraceTopics.Statistics.note("SimpleWatcherCacheStore.ChangedWatchedValues: no action required for change watched");
                }

                // partialKeysToFire holds the added keys that already had a value. One that this
                // call also removed may have been destroyed above, so only kept keys are read.
                if (simulateUpdate != null && partialKeysToFire.Count > 0)
                {
                    var valuesToUpdate = (from key in partialKeysToFire where keysWillWatch.Contains(key) select _WatchedValues[key]).ToList();
                    if (valuesToUpdate.Count > 0)
                        simulateUpdate.Invoke(valuesToUpdate);
                }
            }
        }

        /// <summary>
        /// Unregisters the watcher and destroys every value that only it needed. stopAction gets
        /// those values and is not called when all of them are still used by other watchers.
        /// </summary>
        internal void StopWatching(TWatcher watcher, Action<List<TValue>> stopAction)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            lock (_SyncRoot)
            {
                var destroyableValues = new List<TValue>();

                //
                // see if we have a watcher required key set
                SimpleKeySet<TKey> keysRequiredToRemove;
                if (!_Watchers.TryGetValue(watcher, out keysRequiredToRemove))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());
                // Removing the watcher first means the key union below covers only the remaining
                // watchers.
                _Watchers.Remove(watcher);

                var keysStillRequired = GetKeysInOtherWatches(watcher);
                // Example: this watcher had {a, b} and another holds {b}; only a's value is
                // destroyed and passed to stopAction.
                var keysToDestroy = keysStillRequired.Difference(keysRequiredToRemove);

                foreach (var keyToDestroy in keysToDestroy)
                {
                    TValue destroyedValue;
                    if (_WatchedValues.TryGetValue(keyToDestroy, out destroyedValue))
                    {
                        destroyableValues.Add(destroyedValue);
                        _WatchedValues.Remove(keyToDestroy);
                    }
                }

                //
                // now call the stopAction if we have any destroyable values
                if (destroyableValues.Count > 0)
                {
                    stopAction.Invoke(destroyableValues);
                }
                else
                {
                    TraceTopics.Statistics.note("SimpleWatcherCacheStore.ChangedWatchedValues: no action required for change watched");
                }
            }
        }

        /// <summary>
        /// Union of every other watcher's keys; watchers are compared by reference because TWatcher
        /// is only constrained to class. The callers in this class already hold the lock, and
        /// taking it again on the same thread does not block.
        /// </summary>
        private SimpleKeySet<TKey> GetKeysInOtherWatches(TWatcher watcherToExclude)
        {
            lock (_SyncRoot)
            {
                var keys = new SimpleKeySet<TKey>();

                foreach (var kvp in _Watchers)
                {
                    if (watcherToExclude != kvp.Key)
                        keys.Append(kvp.Value);
                }

                return keys;
            }
        }

        /// <summary>
        /// Watchers whose key set contains the key, whether or not a value is cached for it.
        /// </summary>
        internal List<TWatcher> GetWatchers(TKey key)
        {
            lock (_SyncRoot)
            {
                var watchers = new List<TWatcher>();
                foreach (var kvp in _Watchers)
                {
                    if (kvp.Value.Contains(key))
                        watchers.Add(kvp.Key);
                }
                return watchers;
            }
        }

        /// <summary>
        /// Adds each watcher at most once, as soon as one of its keys has a cached value that the
        /// predicate accepts; keys without a value are skipped.
        /// </summary>
        internal List<TWatcher> GetWatchersByValue(Predicate<TValue> predicate)
        {
            lock (_SyncRoot)
            {
                var watchers = new List<TWatcher>();
                foreach (var kvp in _Watchers)
                {
                    foreach (var key in kvp.Value)
                    {
                        TValue value;
                        if (!_WatchedValues.TryGetValue(key, out value))
                            continue;

                        if (!predicate(value))
                            continue;

                        watchers.Add(kvp.Key);
                        break;
                    }
                }
                return watchers;
            }
        }

        internal bool ContainsWatcherKey(TWatcher watcher, TKey key)
        {
            lock (_SyncRoot)
            {
                SimpleKeySet<TKey> keySet;
                if (_Watchers.TryGetValue(watcher, out keySet) && keySet.Contains(key))
                    return true;
                return false;
            }
        }

        internal List<TKey> GetWatchedKeys(TWatcher watcher)
        {
            lock (_SyncRoot)
            {
                var keys = new List<TKey>();
                SimpleKeySet<TKey> keySet;
                if (_Watchers.TryGetValue(watcher, out keySet))
                    keys.AddRange(keySet);

                return keys;
            }
        }

        internal List<TKey> GetAllKeys()
        {
            lock (_SyncRoot)
            {
                var keys = new List<TKey>();

                keys.AddRange(_WatchedValues.Keys);

                return keys;
            }
        }

        /// <summary>
        /// Returns null unless this watcher lists the key, even when a value for that key is cached
        /// for other watchers.
        /// </summary>
        internal TValue GetWatchedValue(TWatcher watcher, TKey key)
        {
            lock (_SyncRoot)
            {
                TValue destroyedValue = null;
                SimpleKeySet<TKey> keySet;
                if (_Watchers.TryGetValue(watcher, out keySet) && keySet.Contains(key))
                    _WatchedValues.TryGetValue(key, out destroyedValue);

                return destroyedValue;
            }
        }

        /// <summary>
        /// First match in the dictionary's enumeration order, or null when none matches; the
        /// predicate runs under the lock.
        /// </summary>
        internal TValue FindValue(Predicate<TValue> predicate)
        {
            lock (_SyncRoot)
            {
                return _WatchedValues.Values.FirstOrDefault(val => predicate(val));
            }
        }

        internal TValue GetValue(TKey key)
        {
            lock (_SyncRoot)
            {
                TValue value;
                _WatchedValues.TryGetValue(key, out value);

                return value;
            }
        }

        /// <summary>
        /// Only keys with a cached value contribute, so the list can be shorter than the watcher's
        /// key set; an unknown watcher gives an empty list.
        /// </summary>
        internal List<TValue> GetValues(TWatcher watcher)
        {
            lock (_SyncRoot)
            {
                var values = new List<TValue>();

                SimpleKeySet<TKey> keySet;
                if (_Watchers.TryGetValue(watcher, out keySet))
                {
                    foreach (var key in keySet)
                    {
                        TValue currentValue;
                        if (_WatchedValues.TryGetValue(key, out currentValue))
                            values.Add(currentValue);
                    }
                }

                return values;
            }
        }

        internal bool AnyWatchersActive()
        {
            return _Watchers.Count > 0;
        }
    }

    /// <summary>
    /// Watcher only cache as it is now, doing nothing fancy
    /// </summary>
    internal class SimpleWatcherOnlyCache<TWatcher>
    {
        /// <summary>
        /// Static, so one lock is shared by every instance with the same TWatcher type argument,
        /// even though each instance has its own set.
        /// </summary>
        static readonly ReaderWriterLock _Lock = new ReaderWriterLock();
        private readonly SimpleKeySet<TWatcher> _Watchers;

        internal SimpleWatcherOnlyCache()
        {
            _Watchers = new SimpleKeySet<TWatcher>();
        }

        /// <summary>
        /// Skips the reader lock when this thread already holds the writer lock, and releases only
        /// a reader lock it took itself; -1 waits without a timeout.
        /// </summary>
        internal bool ContainsWatcher(TWatcher watcher)
        {
            var readerLockHeld = false;
            try
            {
                if (!_Lock.IsWriterLockHeld)
                {
                    _Lock.AcquireReaderLock(-1);
                    readerLockHeld = true;
                }

                return _Watchers.Contains(watcher);
            }
            finally
            {
                if (readerLockHeld && _Lock.IsReaderLockHeld)
                    _Lock.ReleaseReaderLock();
            }
        }

        internal bool AnyBodyWatching()
        {
            var readerLockHeld = false;
            try
            {
                if (!_Lock.IsWriterLockHeld)
                {
                    _Lock.AcquireReaderLock(-1);
                    readerLockHeld = true;
                }

                return _Watchers.Count > 0;
            }
            finally
            {
                if (readerLockHeld && _Lock.IsReaderLockHeld)
                    _Lock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Throws if the watcher is already present. The writer lock is released in finally only
        /// when it is held, so a failed acquire releases nothing.
        /// </summary>
        internal void StartWatching(TWatcher watcher)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            try
            {
                _Lock.AcquireWriterLock(-1);

                if (_Watchers.Contains(watcher))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

                _Watchers.Add(watcher);
            }
            finally
            {
                if (_Lock.IsWriterLockHeld)
                    _Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Throws if the watcher is not present, leaving the set unchanged.
        /// </summary>
        internal void StopWatching(TWatcher watcher)
        {
            Guard.ArgumentNotNull(watcher, "watcher");

            try
            {
                _Lock.AcquireWriterLock(-1);

                if (!_Watchers.Contains(watcher))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                _Watchers.Remove(watcher);
            }
            finally
            {
                if (_Lock.IsWriterLockHeld)
                    _Lock.ReleaseWriterLock();
            }
        }
    }
}
