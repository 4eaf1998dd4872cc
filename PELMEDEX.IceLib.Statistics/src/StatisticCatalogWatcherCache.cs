namespace PELMEDEX.IceLib.Statistics
{
    using System;

    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Cache of the statistic definition catalog per connection.
    /// </summary>
    internal class StatisticCatalogWatcherCache
    {
        private readonly object _SyncRoot = new object();

        private readonly StatisticsManager _Manager;

        private readonly StatisticCatalogFileCache _CatalogFileCache;

        private readonly IStatisticCatalogProvider _Provider;

        private readonly SimpleWatcherOnlyCache<IStatisticCatalogWatcher> _Cache;

        private readonly StatisticDefinitionCache _DefinitionCache;

        internal StatisticCatalogWatcherCache(StatisticsManager manager)
        {
            _Manager = manager;
            _Cache = new SimpleWatcherOnlyCache<IStatisticCatalogWatcher>();
            _Provider = new StatisticCatalogProvider(this);
            _CatalogFileCache = new StatisticCatalogFileCache(this);
            _DefinitionCache = new StatisticDefinitionCache();
        }

        internal StatisticsManager StatisticsManager
        {
            get
            {
                return _Manager;
            }
        }

        internal bool IsWatching(IStatisticCatalogWatcher watcher)
        {
            return _Cache.ContainsWatcher(watcher);
        }

        internal IStatisticCatalogProvider Provider
        {
            get
            {
                return _Provider;
            }
        }

        internal StatisticDefinitionCache DefinitionCache
        {
            get
            {
                return _DefinitionCache;
            }
        }

        internal StatisticCatalogFileCache CatalogFileCache
        {
            get
            {
                return _CatalogFileCache;
            }
        }

        /// <summary>
        /// Determines if the cache is ready session end points.  The cache will be unavailable until caching of definitions has
        /// finished.
        /// </summary>
        /// <param name="watcher">Watcher that wants to know if definition caching is ready.</param>
        /// <returns>True if the definition catalog has been cached.</returns>
        internal bool IsReady(IStatisticCatalogWatcher watcher)
        {
            // A watcher only sees the cache as ready if it is itself registered and definitions
            // have finished loading.
            if (_Cache.ContainsWatcher(watcher) && _DefinitionCache.IsReady())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Start watching the statistic catalog.
        /// </summary>
        /// <param name="watcher">Statistic Catalog Watcher status</param>
        internal bool StartWatching(IStatisticCatalogWatcher watcher)
        {
            // Don't support multiple threads here to start caching.  Should cause problems with this class.
            lock (_SyncRoot)
            {
                // Loading runs only when the first watcher registers; later watchers reuse the
                // catalog already in memory.
                var firstWatcher = !_Cache.AnyBodyWatching();

                var returnValue = false;
                _Cache.StartWatching(watcher);
                if (firstWatcher && _Cache.AnyBodyWatching())
                {
                    try
                    {
                        // Definitions are cleared before reloading so a file load or server load
                        // starts from an empty cache.
                        _DefinitionCache.Clear();
                        if (!_CatalogFileCache.Load())
                        {
                            _Provider.LoadStatisticDefinitions();
                            // True tells the caller the catalog came from the server because the
                            // local cache could not be used.
                            returnValue = true;
                        }

                        // Reached only if loading did not throw; otherwise the cache stays not
                        // ready and the exception propagates.
                        _DefinitionCache.MarkReady();
                    }
                    catch (Exception exception)
                    {
                        TraceTopics.Statistics.exception(exception, "While loading catalog");
                        _Cache.StopWatching(watcher);
                        throw;
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Stop watching.
        /// </summary>
        /// <param name="watcher">Watcher that is no longer using the cache.</param>
        internal void StopWatching(IStatisticCatalogWatcher watcher)
        {
            // Don't support multiple threads here to start caching.  Should cause problems with this class.
            lock (_SyncRoot)
            {
                // Stopping does not clear the definition cache; the next first watcher clears and
                // reloads it.
                _Cache.StopWatching(watcher);
            }
        }

        /// <summary>
        /// Loads the definition catalog from the server.
        /// </summary>
        internal StatisticCatalogChangedEventArgs LoadStatisticCatalogFromServer()
        {
            // Don't support multiple threads here to start caching.  Should cause problems with this class.
            lock (_SyncRoot)
            {
                StatisticCatalogChangedEventArgs diff = null;
                try
                {
                    TraceTopics.Statistics.status("Sending request to server to sync the statistic catalog.");

                    // Load the statistic catalog.
                    diff = _Provider.LoadStatisticDefinitions();

                    // Marked ready even when no changes were found.
                    _DefinitionCache.MarkReady();
                }
                catch (Exception exception)
                {
                    TraceTopics.Statistics.exception(exception, "While loading catalog");
                    throw;
                }

                // May be null when the server catalog matched the cache.
                return diff;
            }
        }
    }
}
