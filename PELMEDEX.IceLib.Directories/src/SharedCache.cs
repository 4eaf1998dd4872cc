using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// SharedCache: A way for a set of ISharedCacheConsumers to share a cache of data.
    /// We use this mainly for shared subscriptions. Each one in the cache is a
    /// hash with a string key.
    /// </summary>
    /// <typeparam name="TObjectEntry">The type of the entries that are being shared.</typeparam>
    /// <typeparam name="TObjectEntryHash">a class derived from KeyedCollection to store the entries in</typeparam>
    internal class SharedCache<TObjectEntry, TObjectEntryHash>
        where TObjectEntry : class
        where TObjectEntryHash : KeyedCollection<string, TObjectEntry>, new()
    {
        /// <summary>
        /// Used only in ToString to name the cache in traces.
        /// </summary>
        private readonly string _Key;

        // we keep a hash of objects that all our consumers can use
        private readonly TObjectEntryHash _SharedObjects = new TObjectEntryHash();

        // we keep a list of our views to make sure that we only clear objects that are expired an no longer in
        // use
        private readonly List<ISharedCacheConsumer<TObjectEntry, TObjectEntryHash>> _Consumers =
            new List<ISharedCacheConsumer<TObjectEntry, TObjectEntryHash>>();

        public SharedCache(string key)
        {
            // For example, key "General" gives "SharedCache: General".
            _Key = "SharedCache: " + key;
        }

        public override string ToString()
        {
            // Reads both counts without taking a lock, so the numbers may be stale.
            return string.Format("SharedCache c:{0},o:{1}: {2}", _Consumers.Count, _SharedObjects.Count, _Key);
        }

        // our consumers (views) call this to add additional consumers. Initially there will only be one which
        // holds
        // the subscription, but we can have as many as we like.
        public void AddConsumer(ISharedCacheConsumer<TObjectEntry, TObjectEntryHash> consumer)
        {
            try
            {
                lock (_Consumers)
                {
                    // The same consumer can be added twice; it then gets broadcasts twice and
                    // needs two removals.
                    _Consumers.Add(consumer);
                }
            }
            catch (Exception exception)
            {
                TraceTopics.Directories.exception(exception);
                throw;
            }
        }


        public int ConsumerCount
        {
            get
            {
                int count;
                lock (_Consumers)
                {
                    count = _Consumers.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// When shared objects are updated, the consumer informs the cache so that other consumers can be updated.
        /// </summary>
        public void BroadcastObjectChange(
            ISharedCacheConsumer<TObjectEntry, TObjectEntryHash> consumerBroadcasting, object objChangedItems)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Copies the consumer list under the lock and calls the consumers outside it,
                    // so a consumer can add or remove consumers from inside its callback without
                    // deadlock or a changed-collection error.
                    List<ISharedCacheConsumer<TObjectEntry, TObjectEntryHash>> consumerList =
                        new List<ISharedCacheConsumer<TObjectEntry, TObjectEntryHash>>();

                    lock (_Consumers)
                    {
                        consumerList.AddRange(_Consumers);
                    }

                    foreach (ISharedCacheConsumer<TObjectEntry, TObjectEntryHash> viewTemp in consumerList)
                    {
                        // If one consumer throws, the consumers after it get no update and the
                        // exception is logged and rethrown.
                        viewTemp.ConsumerUpdateChanges(objChangedItems);
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        // clear out the shared cache
        private void ClearSharedCache()
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // Callers may already hold the consumer lock, which gives the lock order
                    // consumers then objects; keep it to avoid deadlock.
                    lock (_SharedObjects)
                    {
                        TraceTopics.Directories.status("Clearing {} objects", _SharedObjects.Count);
                        _SharedObjects.Clear();
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the shared object from the cache if one exists
        /// </summary>
        public TObjectEntry GetSharedObjectEntry(string objectName)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    lock (_SharedObjects)
                    {
                        TObjectEntry sharedObject = null;
                        try
                        {
                            // A missing key is normal here: it is logged and returns null instead
                            // of throwing.
                            sharedObject = _SharedObjects[objectName];
                        }
                        catch (KeyNotFoundException)
                        {
                            TraceTopics.Directories.status(
                                "SCC: GetSharedObjectEntry: Object {} not in cache.", objectName);
                        }
                        return sharedObject;
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the contributed object or the one that exists
        /// </summary>
        /// <param name="objectEntry">Object to add</param>
        /// <param name="sharedObjectEntry">object we want to use. May not be the one we contributed.</param>
        public void ContributeObjectToCache(string objectName, TObjectEntry objectEntry,
            out TObjectEntry sharedObjectEntry)
        {
            using (TraceTopics.Directories.scope(I3Trace.TraceLevel_VerboseNote))
            {
                try
                {
                    // The check and the add happen under one lock, so two contributors of the same
                    // name both end up with the first entry.
                    lock (_SharedObjects)
                    {
                        // if it doesn't exist, add it
                        if (!_SharedObjects.Contains(objectName))
                        {
                            // The entry's own key, taken by the hash, should equal objectName; if
                            // not, Contains keeps missing and each call adds again.
                            _SharedObjects.Add(objectEntry);
                            sharedObjectEntry = objectEntry;
                        }
                        else
                        {
                            // the object is already there; use the one we have
                            sharedObjectEntry = _SharedObjects[objectName];
                        }
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        // remove the contribution of the object because it is no longer being watched
        public void RemoveObjectFromSharedCache(
            TObjectEntry removedEntry)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    TraceTopics.Directories.status("Removing {}...", removedEntry.ToString());

                    // look for a consumer still watching this object
                    int count = 0;
                    // The consumer lock is released before the object lock is taken, so a consumer
                    // can start watching the entry in between and still have it removed.
                    lock (_Consumers)
                    {
                        foreach (ISharedCacheConsumer<TObjectEntry, TObjectEntryHash> consumer in _Consumers)
                        {
                            if (consumer.ConsumerIsWatching(removedEntry))
                            {
                                ++count;
                                // One watching consumer is enough to keep the entry, so the count
                                // is only ever 0 or 1.
                                break;
                            }
                        }
                    }

                    // if we didn't find any consumer watching it, release the object from our shared cache.
                    if (count == 0)
                    {
                        lock (_SharedObjects)
                        {
                            // Removes nothing if the entry is not in the cache.
                            _SharedObjects.Remove(removedEntry);
                        }
                        TraceTopics.Directories.status("Removed object");
                    }
                    else
                    {
                        TraceTopics.Directories.status("Object is in use");
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }

        // removes a consumer from our list and updates the cache, leaving anything in our consumers list alone
        public void CleanUpConsumer(
            ISharedCacheConsumer<TObjectEntry, TObjectEntryHash> consumerToRemove, List<TObjectEntry> consumerList)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    // The consumer lock stays held through the whole clean-up, and the object lock
                    // is taken inside it when the cache is cleared.
                    lock (_Consumers)
                    {
                        // remove the one we are cleaning
                        _Consumers.Remove(consumerToRemove);

                        // if this is the last one, just clear the cache. Otherwise we need to look for every
                        // object that is only in the to-remove list.
                        if (_Consumers.Count == 0)
                        {
                            TraceTopics.Directories.status(
                                "Last consumer removed - clear the whole cache");
                            // With no consumers left, every object goes, whatever consumerList
                            // holds.
                            ClearSharedCache();
                        }
                        else
                        {
                            TraceTopics.Directories.status(
                                "Clearing only those objects that don't have a reference");

                            // we want a list of the objects that are still in the _Consumers list. These
                            // ones we want to preserve in the shared cache

                            TObjectEntryHash list = new TObjectEntryHash();
                            // Gathers every entry any remaining consumer still holds; these must
                            // survive the removal.
                            foreach (var consumer in _Consumers)
                            {
                                List<TObjectEntry> subList = consumer.ConsumerGetList();
                                foreach (TObjectEntry entry in subList)
                                {
                                    // Skips duplicates, because adding an existing key to a
                                    // KeyedCollection throws.
                                    if (!list.Contains(entry))
                                    {
                                        list.Add(entry);
                                    }
                                }
                            }

                            // the consumer list should contain the list to be cleared. We want to cleare out
                            // anything
                            // that is not in the list we just went through.

                            foreach (TObjectEntry entry in consumerList)
                            {
                                if (!list.Contains(entry))
                                {
                                    // This Remove is under the _SharedObjects lock that the
                                    // other cache methods take.
                                    lock (_SharedObjects)
                                    {
                                        _SharedObjects.Remove(entry);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Directories.exception(exception);
                    throw;
                }
            }
        }
    }
}
