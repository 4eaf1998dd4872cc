/*
 * Asks the server to start watching the statistic catalog and brings the local catalog file cache
 * up to date from its reply. The session manager version picks the protocol. In the keyed protocol
 * the request carries the hash and name of each cached category. In the plain protocol the reply
 * carries the categories as XML. Only a stale cache is saved, which yields the change event
 * arguments; otherwise the result is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Statistics.Internal.Messages;

namespace PELMEDEX.IceLib.Statistics
{
    internal class StatisticCatalogProvider : IStatisticCatalogProvider
    {
        /// <summary>
        /// Supplies the session used for messaging and the catalog file cache that is compared and
        /// saved.
        /// </summary>
        private readonly StatisticCatalogWatcherCache _Watcher;

        #region Constructor

        internal StatisticCatalogProvider(StatisticCatalogWatcherCache watcher)
        {
            _Watcher = watcher;
        }

        #endregion

        #region Public Methods

        public StatisticCatalogChangedEventArgs LoadStatisticDefinitions()
        {
            StatisticCatalogChangedEventArgs retval;

            using (var scope = TraceTopics.Statistics.scope("StatisticCatalogProvider.LoadStatisticDefinitions"))
            {
                try
                {
                    _Watcher.StatisticsManager.Session.CheckSession();

                    var supportsKeyedCatalog = false;

                    if (_Watcher.StatisticsManager.Session.SessionManagerVersion >= _KeyedCatalogMin43Version)
                    {
                        supportsKeyedCatalog = _Watcher.StatisticsManager.Session.SessionManagerVersion >= _KeyedCatalogMin43VersionWithBuild;
                    }
                    else if (_Watcher.StatisticsManager.Session.SessionManagerVersion >= _KeyedCatalogMin42Version)
                    {
                        supportsKeyedCatalog = _Watcher.StatisticsManager.Session.SessionManagerVersion >= _KeyedCatalogMin42VersionWithBuild;
                    }

                    if (supportsKeyedCatalog)
                    {
                        var request = new StatisticCatalogStartWatchETagsRequest();

                        // Hashes are sent only when the cache already holds keyed entries;
                        // otherwise the request carries an empty key map.
                        if (_Watcher.CatalogFileCache.CachedCatalog.OfType<KeyedCachedCatalogCategory>().Any())
                        {
                            foreach (KeyedCachedCatalogCategory cachedCategory in _Watcher.CatalogFileCache.CachedCatalog)
                            {
                                request.ClientCacheKeys.Add(cachedCategory.Hash, cachedCategory.CategoryName);
                            }
                        }
                        else
                        {
                            request.ClientCacheKeys = new Dictionary<string, string>();
                        }

                        var response = _Watcher.StatisticsManager.Session.SendMessageAndThrowIfError<StatisticCatalogStartWatchETagsRequest, StatisticCatalogStartWatchETagsResponse>(request);

                        if (_Watcher.CatalogFileCache.IsCacheStale(response.StatisticCategoryChanges))
                        {
                            retval = _Watcher.CatalogFileCache.Save(response.StatisticCategoryChanges);
                        }
                        else
                        {
                            TraceTopics.Statistics.status("Statistic catalog synced with server - no changes.");
                            // Null tells the caller that the server reported no changes.
                            retval = null;
                        }
                    }
                    else
                    {
                        var response = _Watcher.StatisticsManager.Session.SendMessageAndThrowIfError<StatisticCatalogStartWatchRequest, StatisticCatalogStartWatchResponse>(new StatisticCatalogStartWatchRequest());

                        if (_Watcher.CatalogFileCache.IsCacheStale(response.StatisticCategoriesXml))
                        {
                            retval = _Watcher.CatalogFileCache.Save(response.StatisticCategoriesXml);
                        }
                        else
                        {
                            TraceTopics.Statistics.status("Statistic catalog synced with server - no changes.");
                            retval = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Statistics.exception(ex, "Unable to load statistic definitions.");
                    // Rethrown after tracing, so callers still see the original failure.
                    throw;
                }
            }

            return retval;
        }

        #endregion

        /// <summary>
        /// Minimum versions for the keyed protocol: the two-part values select the minor line, and
        /// the four-part values set the build required within it.
        /// </summary>
        private static readonly Version _KeyedCatalogMin42Version = new Version(4, 2);
        private static readonly Version _KeyedCatalogMin42VersionWithBuild = new Version(4, 2, 17, 1337);
        private static readonly Version _KeyedCatalogMin43Version = new Version(4, 3);
        private static readonly Version _KeyedCatalogMin43VersionWithBuild = new Version(4, 3, 17, 1603);
    }
}
