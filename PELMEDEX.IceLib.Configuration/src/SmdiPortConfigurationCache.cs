/*
 * Keeps SmdiPort configuration objects in the configuration cache. SmdiPortConfigurationCache
 * forwards each message's XML to the shared generic base routines with
 * SmdiPortConfigurationCacheData as the data type. That data class starts each instance from an
 * empty property table, wraps itself as an SmdiPortConfiguration and copies itself for Clone.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class SmdiPortConfigurationCache : ConfigurationWatchedObjectsCache<SmdiPortConfiguration, SmdiPortConfiguration.Property>
    {
        public SmdiPortConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region [ Configuration Cache Implementation ]
        internal override IEnumerable<SmdiPortConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SmdiPortConfiguration, SmdiPortConfiguration.Property> watcher, string xmlString)
        {
            // Same forward as the other caches, with the result type fixed to
            // SmdiPortConfiguration by the class's base type.
            return HandleObjectsFoundMessageReturnResultsImpl<SmdiPortConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SmdiPortConfiguration, SmdiPortConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<SmdiPortConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SmdiPortConfiguration, SmdiPortConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<SmdiPortConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Only the XML is passed, because update handling here takes no watcher.
            HandleObjectsUpdatedMessageImplStandard<SmdiPortConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<SmdiPortConfigurationCacheData>(xmlString);
        }
        #endregion
    }

    internal class SmdiPortConfigurationCacheData : CacheData<SmdiPortConfiguration, SmdiPortConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<SmdiPortConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The table is empty, so unlike the skill and SmsBroker data, this type registers no
            // definitions from here, not even DateCreated, DateLastModified, Notes or custom.
            return new Dictionary<string, ConfigurationPropertyDefinition<SmdiPortConfiguration.Property>>();
        }

        public SmdiPortConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public SmdiPortConfigurationCacheData(SmdiPortConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override SmdiPortConfiguration GetWrapperObject()
        {
            // Builds a new wrapper on each call, given this instance itself.
            return new SmdiPortConfiguration(this);
        }

        public override object Clone()
        {
            // Goes through the copy constructor, which leaves all copying to the base CacheData.
            return new SmdiPortConfigurationCacheData(this);
        }
    }
}
