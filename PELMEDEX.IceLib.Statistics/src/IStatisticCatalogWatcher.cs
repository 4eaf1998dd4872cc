namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Statistic catalog watcher interface. The statistic catalog watcher cache keys its watchers by it.
    /// </summary>
    internal interface IStatisticCatalogWatcher
    {
    }
}
