using System.ComponentModel;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Statistic catalog watcher interface. The statistic catalog watcher cache keys its watchers by it.
    /// </summary>
    internal interface IStatisticCatalogWatcher
    {
        /// <summary>
        /// Determines whether this watcher is currently registered with the catalog cache.
        /// </summary>
        bool IsWatching();

        /// <summary>
        /// Determines whether this watcher is registered and the catalog definitions have been loaded.
        /// </summary>
        bool IsReady();

        /// <summary>
        /// Starts watching the statistic catalog.
        /// </summary>
        void StartWatching();

        /// <summary>
        /// Starts watching the statistic catalog asynchronously.
        /// </summary>
        void StartWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState);

        /// <summary>
        /// Stops watching the statistic catalog.
        /// </summary>
        void StopWatching();

        /// <summary>
        /// Stops watching the statistic catalog asynchronously.
        /// </summary>
        void StopWatchingAsync(AsyncCompletedEventHandler completedCallback, object userState);
    }
}
