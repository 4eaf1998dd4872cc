/*
 * Keeps station configuration objects in the configuration cache by handing each message's XML to
 * the shared generic routines of ConfigurationWatchedObjectsCache, with
 * StationConfigurationCacheData as the data type for every call. The class adds no state and no
 * parsing of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StationConfigurationCache : ConfigurationWatchedObjectsCache<StationConfiguration, StationConfiguration.Property>
    {
        public StationConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region [ Configuration Cache Implementation ]
        internal override IEnumerable<StationConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<StationConfiguration, StationConfiguration.Property> watcher, string xmlString)
        {
            // Returns the generic overload's result for this XML, typed as StationConfiguration
            // objects.
            return HandleObjectsFoundMessageReturnResultsImpl<StationConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<StationConfiguration, StationConfiguration.Property> cacher, string xmlString)
        {
            // cacher has the same watcher type as the watch handler's parameter and is passed on
            // unchanged.
            HandleObjectsToCacheImplStandard<StationConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<StationConfiguration, StationConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<StationConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update and removal handlers get only the XML, with no watcher.
            HandleObjectsUpdatedMessageImplStandard<StationConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<StationConfigurationCacheData>(xmlString);
        }
        #endregion
    }
}
