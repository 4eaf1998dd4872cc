/*
 * Keeps, for each watcher, the query it registered and the parameter set values currently matching
 * it, and keeps those lists current as change notifications come in. StartWatchingQuery gets the
 * first matches from the provider and stores them. StopWatchingQuery drops the entry and releases
 * the query with the provider. HandleQueryResultsChanged merges added, changed and removed paths
 * into the entries whose query matches the one in the notification. One lock guards the
 * dictionary, and watcher events are raised only after it is released.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Statistics
{
    internal class ParameterValuesDepotWatcherCache
    {
        private readonly StatisticsManager _Manager;
        /// <summary>
        /// Built in the constructor with this cache passed in; start and stop requests for queries
        /// are passed on to it.
        /// </summary>
        private IParameterValuesDepotProvider _Provider;
        /// <summary>
        /// One entry per watcher; StartWatchingQuery refuses a watcher that is already present, so
        /// each watcher holds at most one query.
        /// </summary>
        private readonly Dictionary<IParameterValuesDepotWatcher, QueryWatchCache>
            _QueryCache;
        private readonly object _SyncRoot = new object();

        internal ParameterValuesDepotWatcherCache(StatisticsManager manager)
        {
            _Manager = manager;
            _Provider = new ParameterValuesDepotProvider(this);
            _QueryCache = new Dictionary<IParameterValuesDepotWatcher, QueryWatchCache>();
        }

        internal StatisticsManager StatisticsManager
        {
            get
            {
                return _Manager;
            }
        }

        internal IParameterValuesDepotProvider Provider
        {
            get
            {
                return _Provider;
            }
        }

        internal bool IsWatching(IParameterValuesDepotWatcher watcher)
        {
            lock (_SyncRoot)
            {
                return _QueryCache.ContainsKey(watcher);
            }
        }

        /// <summary>
        /// Returns a read-only copy of the current list, taken under the lock.
        /// Throws if the watcher has no query.
        /// </summary>
        internal ReadOnlyCollection<AssociatedParameterSetValue> GetWatchedResults(
            IParameterValuesDepotWatcher watcher)
        {
            lock (_SyncRoot)
            {
                QueryWatchCache queryCache;
                if (!_QueryCache.TryGetValue(watcher, out queryCache))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                return new List<AssociatedParameterSetValue>(queryCache.MatchingValues).AsReadOnly();
            }
        }

        /// <summary>
        /// Registers the watcher's query, stores one value per path the provider returns, and then
        /// reports all of them to the watcher as Added.
        /// </summary>
        internal void StartWatchingQuery(IParameterValuesDepotWatcher watcher, AssociatedParameterSetQuery query)
        {
            var addedItems = new List<AssociatedParameterSetValue>();

            lock (_SyncRoot)
            {
                if (_QueryCache.ContainsKey(watcher))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectAlreadyWatched());

                // The provider is asked before the entry is stored, so if it throws, the watcher
                // stays unregistered and can be started again.
                var paths = _Provider.StartWatchingQuery(query);
                var cache = new QueryWatchCache { Query = query, MatchingValues = new List<AssociatedParameterSetValue>() };
                foreach (var path in paths)
                {
                    var value = new AssociatedParameterSetValue(query.QueryDefinition, path);
                    cache.MatchingValues.Add(value);
                    addedItems.Add(value);
                }
                _QueryCache.Add(watcher, cache);
            }

            // Raised after the lock is released, so handler code never runs while it is held;
            // Added is empty when the provider returned no paths.
            watcher.RaiseQueryResultsChanged(new AssociatedParameterSetQueryEventArgs { Added = addedItems.AsReadOnly() });
        }

        internal void StopWatchingQuery(IParameterValuesDepotWatcher watcher)
        {
            lock (_SyncRoot)
            {
                if (!_QueryCache.ContainsKey(watcher))
                    throw new InvalidOperationException(CommonResourceStrings.ObjectNotWatched());

                // The entry is removed before the provider is told, so a failing provider call
                // still leaves the watcher unregistered.
                var query = _QueryCache[watcher].Query;
                _QueryCache.Remove(watcher);
                _Provider.StopWatchingQuery(query);
            }
        }

        /// <summary>
        /// Converts one notification's path lists into values and rebuilds the query they belong to
        /// from the notification's parameter values. It then merges the changes into each matching
        /// cache entry and notifies those watchers.
        /// </summary>
        internal void HandleQueryResultsChanged(Internal.Messages.AssociatedParameterQuery query,
            List<Internal.Messages.AssociatedParameterValuePath> addedPaths,
            List<Internal.Messages.AssociatedParameterValuePath> changedPaths,
            List<Internal.Messages.AssociatedParameterValuePath> removedPaths)
        {
            using (var scope = TraceTopics.Statistics.scope("ParameterValuesDepotWatcherCache.HandleQueryResultsChanged"))
            {
                try
                {
                    var added = new List<AssociatedParameterSetValue>();
                    var updated = new List<AssociatedParameterSetValue>();
                    var removed = new List<AssociatedParameterSetValue>();
                    foreach (var path in addedPaths) added.Add(new AssociatedParameterSetValue(path));
                    foreach (var path in changedPaths) updated.Add(new AssociatedParameterSetValue(path));
                    foreach (var path in removedPaths) removed.Add(new AssociatedParameterSetValue(path));

                    var typeIds = new List<ParameterTypeId>();
                    foreach (var item in query.ParameterValues)
                        typeIds.Add(new ParameterTypeId(item.Type));

                    // The definition lists the parameter types in the notification's order and
                    // each type then gets its value, so the rebuilt query carries the message's
                    // types and values.
                    var queryObject = new AssociatedParameterSetQuery(new AssociatedParameterSetDefinition(typeIds));
                    foreach (var value in query.ParameterValues)
                        queryObject.SetValueForParameterType(new ParameterTypeId(value.Type), value.Value);

                    var toWake = new List<IParameterValuesDepotWatcher>();
                    lock (_SyncRoot)
                    {
                        foreach (var watcher in _QueryCache.Keys)
                        {
                            var cache = _QueryCache[watcher];
                            // Compared with the != operator of AssociatedParameterSetQuery;
                            // entries it reports as different are left untouched and their
                            // watchers are not notified.
                            if (cache.Query != queryObject) continue;

                            toWake.Add(watcher);

                            // add
                            foreach (var addedvalue in added)
                            {
                                cache.MatchingValues.RemoveAll(oldValue =>
                                    AssociatedParameterSetValue.HaveEquivalentIds(addedvalue, oldValue));

                                cache.MatchingValues.Add(addedvalue);
                            }
                            // remove
                            foreach (var removedValue in removed)
                            {
                                cache.MatchingValues.RemoveAll(oldValue =>
                                    AssociatedParameterSetValue.HaveEquivalentIds(removedValue, oldValue));
                            }
                            // update
                            foreach (var updatedValue in updated)
                            {
                                cache.MatchingValues.RemoveAll(oldValue =>
                                    AssociatedParameterSetValue.HaveEquivalentIds(updatedValue, oldValue));

                                cache.MatchingValues.Add(updatedValue);
                            }
                        }
                    }

                    // Every woken watcher gets the same three read-only lists, built from the
                    // notification rather than from its own cache.
                    foreach (var watcher in toWake)
                    {
                        if (watcher == null) continue;

                        watcher.RaiseQueryResultsChanged(new AssociatedParameterSetQueryEventArgs
                            {
                                Added = added.AsReadOnly(),
                                Updated = updated.AsReadOnly(),
                                Removed = removed.AsReadOnly()
                            });
                    }
                }
                catch (System.Exception exc)
                {
                    TraceTopics.Statistics.exception(exc);
                    throw;
                }
            }
        }

        internal class ValueItem
        {
            private readonly WatchedParameterValue _WatchedValue;

            internal ValueItem(DetailedParameterValue value)
            {
                _WatchedValue = new WatchedParameterValue(value);
            }

            internal WatchedParameterValue WatchedValue { get { return _WatchedValue; } }
        }

        /// <summary>
        /// Per-watcher entry whose MatchingValues list is changed in place, always under _SyncRoot.
        /// </summary>
        private class QueryWatchCache
        {
            public AssociatedParameterSetQuery Query { get; set; }
            public List<AssociatedParameterSetValue> MatchingValues { get; set; }
        }
    }
}
