/*
 * Caches one statistic value per watched key for a session and tracks which watchers hold which
 * keys, with a SimpleWatcherCacheStore holding the shared state. StartWatching and
 * ChangeWatchedKeys give the store a factory and a send callback. The factory resolves each key's
 * definition through a lazily started StatisticCatalog and builds a value object for it. The send
 * callback passes watch and unwatch requests to the server through the provider. Server updates
 * arrive through UpdateWatch, UpdateWatchWithNullValue or BulkUpdateWatch, which parse into the
 * shared values and then call StatisticUpdated on the affected watchers. When StopWatching leaves
 * no active watcher, the catalog and the status-message reference are released, and a later watch
 * creates them again.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using Guard = PELMEDEX.Guard;
using PELMEDEX.Ion.Serialization;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

#endregion

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// This class caches information about the statistics being listened to by this session and is controlled
    /// by the session statistics manager.
    /// </summary>
    internal class StatisticListenerWatcherCache
    {
        #region Members

        /// <summary>
        /// Serialises creation, lookup and release of _StatisticCatalog so two threads never build
        /// and start two catalogs; the cache store itself is called outside this lock.
        /// </summary>
        private readonly object _SyncRoot = new object();
        /// <summary>
        /// Supplies the session for the cache store, and each new StatisticCatalog is built from
        /// it.
        /// </summary>
        private readonly StatisticsManager _Manager;
        /// <summary>
        /// Created once in the constructor with a reference back to this cache; every watch, change
        /// and stop request goes to the server through it.
        /// </summary>
        private IStatisticListenerProvider _Provider = null;
        /// <summary>
        /// Null until the first reservation or watch, and set back to null by StopWatching when no
        /// watcher remains, so it can be created and started several times over the cache's life.
        /// </summary>
        private StatisticCatalog _StatisticCatalog = null;
        /// <summary>
        /// Keyed by StatisticKey with one ValueItem per key, while also recording each watcher's
        /// keys; update paths fetch the single item with GetValue and then fan it out to
        /// GetWatchers for that key.
        /// </summary>
        private readonly SimpleWatcherCacheStore<StatisticKey, ValueItem, IStatisticListenerWatcher> _Cache;
        /// <summary>
        /// Set by the first status-message statistic to be watched and cleared when the last watcher
        /// stops, so the shared list is referenced at most once per cache.
        /// </summary>
        private bool _WatchingStatusMessages = false;

        #endregion

        #region Private ValueItem Class

        /// <summary>
        /// This class defines a statistic id and the associated <see cref="PELMEDEX.IceLib.Statistics.StatisticValue"/>.
        /// </summary>
        internal class ValueItem
        {
            #region Members

            /// <summary>
            /// Identifies the item; its InternalUriId is what Id returns.
            /// </summary>
            private readonly StatisticKey _Key;
            private readonly StatisticValue _Value;

            #endregion

            /// <summary>
            /// Keeps the item from being created inside this class without a key and a value.
            /// </summary>
            private ValueItem()
            {
            }

            /// <summary>
            /// Constructor to create a new <see cref="PELMEDEX.IceLib.Statistics.StatisticListenerWatcherCache.ValueItem"/>.
            /// </summary>
            /// <param name="key">The <see cref="PELMEDEX.IceLib.Statistics.StatisticKey"/>.</param>
            /// <param name="value">The <see cref="PELMEDEX.IceLib.Statistics.StatisticValue"/> associated to the id.</param>
            internal ValueItem(StatisticKey key, StatisticValue value)
            {
                _Key = key;
                _Value = value;
            }

            #region Public Properties

            /// <summary>
            /// This property is for convenience to get the URI id from the <see cref="Key"/>.
            /// </summary>
            internal string Id
            {
                get
                {
                    return _Key.InternalUriId;
                }
            }

            /// <summary>
            /// Gets the <see cref="Key"/>.
            /// </summary>
            internal StatisticKey Key
            {
                get
                {
                    return this._Key;
                }
            }

            /// <summary>
            /// Gets the <see cref="PELMEDEX.IceLib.Statistics.StatisticValue"/>
            /// </summary>
            internal StatisticValue Value
            {
                get
                {
                    return _Value;
                }
            }

            #endregion

            /// <summary>
            /// Overrides the ToString() method to give better output to the trace.
            /// </summary>
            /// <returns>A string representation of this object.</returns>
            public override string ToString()
            {
                // Invariant culture keeps the trace text identical whatever the machine's locale.
                return string.Format(CultureInfo.InvariantCulture, "ValueItem: ID='{0}', StatisticKey='{1}', StatisticValue='{2}'", Id, Key, Value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to create a new <see cref="PELMEDEX.IceLib.Statistics.StatisticListenerWatcherCache"/>.
        /// </summary>
        /// <param name="manager">The <see cref="PELMEDEX.IceLib.Statistics.StatisticsManager"/> to use.</param>
        internal StatisticListenerWatcherCache(StatisticsManager manager)
        {
            _Manager = manager;
            // The store is tied to the same session the manager uses.
            _Cache = new SimpleWatcherCacheStore<StatisticKey, ValueItem, IStatisticListenerWatcher>(_Manager.Session);

            // Create interface
            _Provider = new StatisticListenerProvider(this);
        }

        #endregion


        #region Properties

        internal StatisticsManager StatisticsManager
        {
            get
            {
                return _Manager;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks only whether the store knows the watcher at all, regardless of which keys it holds.
        /// </summary>
        internal bool IsWatching(IStatisticListenerWatcher watcher)
        {
            return _Cache.ContainsWatcher(watcher);
        }

        /// <summary>
        /// Makes sure a catalog exists and is watching before the store reserves the watcher, so
        /// the key factories used later can resolve definitions; the return value is the store's
        /// own answer.
        /// </summary>
        internal bool ReserveForWatching(IStatisticListenerWatcher watcher)
        {
            // The null check and the creation happen as one step under the lock, so concurrent
            // callers share a single catalog.
            lock (_SyncRoot)
            {
                // Check for statistics catalog
                if (_StatisticCatalog == null)
                {
                    _StatisticCatalog = new StatisticCatalog(_Manager);
                    _StatisticCatalog.StartWatching();
                }
            }

            return _Cache.ReserveForWatching(watcher);
        }

        /// <summary>
        /// Unlike the one-argument overload, this checks that this particular watcher holds this
        /// particular key.
        /// </summary>
        internal bool IsWatching(IStatisticListenerWatcher watcher, StatisticKey key)
        {
            return _Cache.ContainsWatcherKey(watcher, key);
        }

        internal ValueItem GetValueItem(IStatisticListenerWatcher watcher, StatisticKey key)
        {
            return _Cache.GetWatchedValue(watcher, key);
        }

        internal StatisticValue GetWatchedValue(IStatisticListenerWatcher watcher, StatisticKey key)
        {
            ValueItem item = GetValueItem(watcher, key);

            // A key that this watcher does not hold gives null here instead of an exception.
            return (item != null) ? item.Value : null;
        }

        public ReadOnlyCollection<StatisticKey> GetWatchedKeys(IStatisticListenerWatcher watcher)
        {
            List<StatisticKey> list = _Cache.GetWatchedKeys(watcher);

            // AsReadOnly wraps the store's list in a view, so callers cannot add or remove keys
            // through it.
            return list.AsReadOnly();
        }

        internal IStatisticListenerProvider Provider
        {
            get
            {
                return _Provider;
            }
        }

        public void StartWatching(IStatisticListenerWatcher watcher, StatisticKey[] keysToAddIn)
        {
            using (var watcherCacheScope = TraceTopics.Statistics.scope("StatisticListenerWatcherCache.StartWatching"))
            {
                try
                {
                    // Repeats the lazy catalog start from ReserveForWatching so watching also
                    // works when no reservation was made first.
                    lock (_SyncRoot)
                    {
                        // Check for statistics catalog
                        if (_StatisticCatalog == null)
                        {
                            _StatisticCatalog = new StatisticCatalog(_Manager);
                            _StatisticCatalog.StartWatching();
                        }
                    }

                    // Get the statistic keys and create the statistic values.
                    Func<StatisticKey, ValueItem> createObjectFunction = k =>
                    {
                        // Runs once for each key the store needs a new item for, and turns the key
                        // into a ValueItem holding a fresh value.
                        StatisticDefinition definition;

                        // Only the catalog lookup is locked, because StopWatching may release and
                        // null the catalog on another thread.
                        lock (_SyncRoot)
                        {
                            definition = _StatisticCatalog.GetStatisticDefinition(k.Identifier);
                        }

                        if (definition == null)
                        {
                            // An identifier the catalog does not know produces no ValueItem for
                            // that key.
                            return null;
                        }

                        // The session may be watching the status messages.  We will only watch them the first time, however
                        StartStatusWatch(definition);

                        // The value type named in the definition picks which StatisticValue
                        // subclass the factory builds; it starts in its default, unparsed state.
                        return new ValueItem(k, StatisticValueFactory.CreateValue(definition.ValueType, definition));
                    };

                    // Send request to server
                    Action<List<ValueItem>> sendToListenerFunction =
                            itemsToWatch => _Provider.SendStatWatchRequest(itemsToWatch, null, false);

                    // The send callback passes null for items to stop watching and false for the
                    // final flag, the opposite of the stop path.
                    _Cache.StartWatchingValues(watcher, keysToAddIn, createObjectFunction, sendToListenerFunction);
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    // A bare throw keeps the original stack trace after the exception has been
                    // traced.
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds and removes keys for one watcher in one store call; replaceExisting is passed
        /// through unchanged for the store to apply.
        /// </summary>
        internal void ChangeWatchedKeys(IStatisticListenerWatcher watcher, StatisticKey[] keysToAdd,
                                        StatisticKey[] keysToRemove, bool replaceExisting)
        {
            using (var watcherCacheScope = TraceTopics.Statistics.scope("StatisticListenerWatcherCache.ChangeWatchedKeys"))
            {
                try
                {
                    // Get the statistic keys and create the statistic values.
                    Func<StatisticKey, ValueItem> createObjectFunction = k =>
                                                                             {
                                                                                 // A null key in keysToAdd is traced and yields no
                                                                                 // item instead of throwing on k.Identifier.
                                                                                 if (k == null)
                                                                                 {
                                                                                     TraceTopics.Statistics.error("StatisticKey is null");
                                                                                     return null;
                                                                                 }

                                                                                 StatisticDefinition definition;

                                                                                 // Unlike StartWatching, this path creates the
                                                                                 // catalog lazily inside the factory, so a change
                                                                                 // call on a cache with no catalog still resolves
                                                                                 // definitions.
                                                                                 lock (_SyncRoot)
                                                                                 {
                                                                                     // Check for statistics catalog
                                                                                     if (_StatisticCatalog == null)
                                                                                     {
                                                                                         _StatisticCatalog = new StatisticCatalog(_Manager);
                                                                                         _StatisticCatalog.StartWatching();
                                                                                     }

                                                                                     definition = _StatisticCatalog.GetStatisticDefinition(k.Identifier);
                                                                                 }

                                                                                 if (definition == null)
                                                                                 {
                                                                                     return null;
                                                                                 }

                                                                                 // The session may be watching the status messages.  We will only watch them the first time, however
                                                                                 StartStatusWatch(definition);

                                                                                 return new ValueItem(k, StatisticValueFactory.CreateValue(definition.ValueType, definition));
                                                                             };

                    // Send request to server
                    Action<List<ValueItem>, List<ValueItem>> sendToListenerFunction =
                            (itemsToWatch, itemsToNotWatch) => _Provider.SendStatWatchRequest(itemsToWatch, itemsToNotWatch, false);

                    // Hands the given items straight to this watcher in one StatisticUpdated call,
                    // with two parallel arrays so that keys[i] belongs to values[i].
                    var updateNowFunction = new Action<List<ValueItem>>(items =>
                                            watcher.StatisticUpdated(
                                                items.Select(obj => obj.Key).ToArray(),
                                                items.Select(obj => obj.Value).ToArray()
                                            ));

                    // The send callback here carries both lists, so one server request can add and
                    // remove keys together.
                    _Cache.ChangedWatchedValues(watcher, keysToAdd, keysToRemove, replaceExisting,
                        createObjectFunction, sendToListenerFunction, updateNowFunction);
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Stops the status-message reference, with the catalog, only once no other watcher is
        /// active, since other watchers may still need status messages.
        /// </summary>
        internal void StopWatching(IStatisticListenerWatcher watcher)
        {
            using (var watcherCacheScope = TraceTopics.Statistics.scope("StatisticListenerWatcherCache.StopWatching"))
            {
                try
                {
                    // Send request to server
                    Action<List<ValueItem>> sendToListenerFunction =
                        itemsToNotWatch => _Provider.SendStatWatchRequest(null, itemsToNotWatch, true);

                    // The store drops the watcher first, so the AnyWatchersActive check below
                    // already excludes it; the stop request passes null for items to watch and
                    // true for the final flag.
                    _Cache.StopWatching(watcher, sendToListenerFunction);

                    // Teardown runs under the same lock used to create the catalog, so the check
                    // and the release happen as one step.
                    lock (_SyncRoot)
                    {
                        // Close catalog if not needed anymore
                        if (!_Cache.AnyWatchersActive())
                        {
                            // C# monitors are re-entrant, so taking the same lock again on this
                            // thread does not block.
                            lock (_SyncRoot)
                            {
                                // Releases the shared status-message list only if this cache took
                                // a reference to it.
                                StopStatusWatch();

                                if (_StatisticCatalog != null)
                                {
                                    // The catalog is stopped and then dropped, so the next watch
                                    // or reservation builds and starts a fresh one.
                                    _StatisticCatalog.StopWatching();

                                    // Release it
                                    _StatisticCatalog = null;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Looks up a stored item by a search key built from the bare id and returns the stored
        /// item's own key instance, not the search key; an id that no watcher holds gives false and
        /// a null key.
        /// </summary>
        internal bool TryGetKeyById(string id, out StatisticKey curKey)
        {
            StatisticKey lookupKey = StatisticKey.CreateSearchKey(id);
            ValueItem curItem = _Cache.GetValue(lookupKey);

            if (curItem != null)
            {
                curKey = curItem.Key;
                return true;
            }
            curKey = null;
            return false;
        }

        /// <summary>
        /// Parses one key's new value from the reader into the shared ValueItem and records it
        /// under each watcher that holds the key; nothing is sent here, so callers can collect
        /// several updates and then deliver them with NotifyWatchers.
        /// </summary>
        internal void UpdateWatch(StatisticKey updateKey, BinaryReader reader,
                                Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>> notificationData)
        {   
            using (var watcherCacheScope = TraceTopics.Statistics.scope("StatisticListenerWatcherCache.UpdateWatch"))
            {
                try
                {
                    // For a key nobody watches, nothing is read from the reader, so the caller
                    // must skip those bytes if more data follows.
                    ValueItem valueItem = _Cache.GetValue(updateKey);

                    if (valueItem != null)
                    {
                        List<IStatisticListenerWatcher> watchers = _Cache.GetWatchers(updateKey);

                        if (valueItem.Value != null)
                        {
                            // Set the value field from the parsed data
                            valueItem.Value.SetValue(reader);

                            foreach (var watcher in watchers)
                            {
                                // Each watcher's inner dictionary is created on first use; for
                                // example, if watchers A and B both hold key K, both dictionaries
                                // end up pointing at the same value object for K.
                                if (!notificationData.ContainsKey(watcher))
                                {
                                    notificationData[watcher] = new Dictionary<StatisticKey, StatisticValue>();
                                }

                                // The indexer overwrites any earlier entry for this key, so if a
                                // key is updated twice in one batch, only the last value is kept.
                                notificationData[watcher][updateKey] = valueItem.Value;
                            }
                        }
                        else
                        {
                            TraceTopics.Statistics.warning("StatisticListenerWatcherCache: StatisticValue for '{}' was null.", valueItem.ToString());
                        }
                    }
                    else
                    {
                        TraceTopics.Statistics.status("StatisticListenerWatcherCache: IGNORING UPDATE since this key is not being watched {}", updateKey.ToString());
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same fan-out as UpdateWatch, but the shared value is reset to its type's default instead
        /// of being read from a stream, and no reader is involved.
        /// </summary>
        internal void UpdateWatchWithNullValue(StatisticKey updateKey,
                                                Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>> notificationData)
        {
            using (var watcherCacheScope = TraceTopics.Statistics.scope("StatisticListenerWatcherCache.UpdateWatchWithNullValue"))
            {
                try
                {
                    ValueItem valueItem = _Cache.GetValue(updateKey);

                    if (valueItem != null)
                    {
                        List<IStatisticListenerWatcher> watchers = _Cache.GetWatchers(updateKey);

                        // The value object is reset in place, so every watcher holding this key
                        // sees the default through the same reference.
                        if (valueItem.Value != null)
                        {
                            // Set the value field from the existing value
                            valueItem.Value.SetValueToDefault();

                            foreach (var watcher in watchers)
                            {
                                if (!notificationData.ContainsKey(watcher))
                                {
                                    notificationData[watcher] = new Dictionary<StatisticKey, StatisticValue>();
                                }

                                notificationData[watcher][updateKey] = valueItem.Value;
                            }
                        }
                        else
                        {
                            TraceTopics.Statistics.warning("StatisticListenerWatcherCache: StatisticValue for '{}' was null.", valueItem.ToString());
                        }
                    }
                    else
                    {
                        TraceTopics.Statistics.status("StatisticListenerWatcherCache: IGNORING UPDATE since this key is not being watched {}", updateKey.ToString());
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Makes one StatisticUpdated call per watcher in the batch; both arrays are filled from a
        /// single pass over that watcher's dictionary, so their indexes line up.
        /// </summary>
        internal void NotifyWatchers(Dictionary<IStatisticListenerWatcher, Dictionary<StatisticKey, StatisticValue>> notificationData)
        {
            foreach (var entry in notificationData)
            {
                // Filter keys and values
                var updatedStatKeys = new List<StatisticKey>();
                var updatedStatValues = new List<StatisticValue>();

                foreach (var key in entry.Value)
                {
                    updatedStatKeys.Add(key.Key);
                    updatedStatValues.Add(key.Value);
                }

                // Notify watcher of updated statistics
                entry.Key.StatisticUpdated(updatedStatKeys.ToArray(), updatedStatValues.ToArray());
            }
        }

        /// <summary>
        /// The stream carries a uint count followed by that many entries, each one a start marker,
        /// an id string, the value bytes and an end marker; after reading, every watcher is told
        /// about the values it holds.
        /// </summary>
        internal void BulkUpdateWatch(BinaryReader reader)
        {
            uint count = reader.ReadUInt32();

            // Collects each parsed key and value in stream order; they are delivered only after
            // the whole loop ends.
            var statsToNotify = new List<KeyValuePair<StatisticKey, StatisticValue>>();

            try
            {
                for (int i = 0; i < count; i++)
                {
                    reader.ReadMarkerStart();

                    string sentId = reader.ReadString();

                    TraceTopics.Statistics.note("Got stat update: key={}", sentId);

                    try
                    {
                        // Search keys for the id
                        StatisticKey key;

                        // Ids with no stored item still have their value bytes skipped, so the
                        // reader stays aligned on the next entry's start marker.
                        if (TryGetKeyById(sentId, out key))
                        {
                            try
                            {
                                ValueItem item = _Cache.GetValue(key);

                                // A stored item whose value is null is treated as unwatched, and
                                // its bytes are skipped the same way.
                                if (item != null && item.Value != null) // Only update keys that we are listening to
                                {
                                    item.Value.SetValue(reader);

                                    statsToNotify.Add(new KeyValuePair<StatisticKey, StatisticValue>(key, item.Value));
                                }
                                else
                                {
                                    // We still must read the bytes for this statistic value.  If we don't, we will
                                    // have trouble reading the other stats back in this update.
                                    StatisticValue.ReadUnknownStatisticValue(reader);

                                    TraceTopics.Statistics.verbose("StatisticListenerWatcherCache: IGNORING UPDATE since this key is not being watched {}", key.ToString());
                                }
                            }
                            catch (Exception ex)
                            {
                                TraceTopics.Statistics.exception(ex);
                                // The exception is rethrown up to the outer handler, which ends
                                // the whole loop.
                                throw;
                            }
                        }
                        else
                        {
                            // We still must read the bytes for this statistic value.  If we don't, we will
                            // have trouble reading the other stats back in this update.
                            StatisticValue.ReadUnknownStatisticValue(reader);

                            TraceTopics.Statistics.status("Key {} was not found.", sentId);
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceTopics.Statistics.error("Exception occurred updating key: {}", sentId);
                        TraceTopics.Statistics.exception(ex);
                        // Rethrowing here ends the loop, so the entries after the failing one are
                        // never read.
                        throw;
                    }

                    // Closes each entry; it is reached only when the id and value were consumed
                    // without an exception.
                    reader.ReadMarkerEnd();
                }
            }
            catch (Exception e)
            {
                // Traced but not rethrown, so the values parsed before a failure are still
                // delivered; for example, with a count of 5 and a failure on the third entry, the
                // first two entries are sent to their watchers.
                TraceTopics.Statistics.exception(e);
            }

            // The always-true predicate selects every watcher in the store; each one receives only
            // the keys it holds, and a watcher holding none of the updated keys is still called
            // with two empty arrays.
            foreach (var watcher in _Cache.GetWatchersByValue(value => true))
            {
                var statsToNotifyByWatcher = statsToNotify.Where(key => _Cache.ContainsWatcherKey(watcher, key.Key));

                watcher.StatisticUpdated(statsToNotifyByWatcher.Select(obj => obj.Key).ToArray(),
                    statsToNotifyByWatcher.Select(obj => obj.Value).ToArray());
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called from StopWatching under the lock; it does nothing when no reference was taken.
        /// </summary>
        private void StopStatusWatch()
        {
            if (_WatchingStatusMessages)
            {
                StatisticDefinition.DereferenceStatusMessageList();
                _WatchingStatusMessages = false;
            }
        }

        /// <summary>
        /// Only a StatusMessageKey definition takes the reference, and the flag limits it to one
        /// per cache; for example, starting to watch three such statistics calls
        /// ReferenceStatusMessageList once.
        /// </summary>
        private void StartStatusWatch(StatisticDefinition definition)
        {
            if (definition.ValueType == StatisticValueType.StatusMessageKey && !_WatchingStatusMessages)
            {
                StatisticDefinition.ReferenceStatusMessageList(definition.Session);
                _WatchingStatusMessages = true;
            }
        }

        #endregion
    }
}
