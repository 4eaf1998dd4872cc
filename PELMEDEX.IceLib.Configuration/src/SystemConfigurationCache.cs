/*
 * Binds system configurations to ConfigurationWatchedObjectsCache. Each of the five overrides
 * passes its watcher or cacher and its XML string to a generic base helper, with
 * SystemConfigurationCacheData as the type argument. That argument tells the base which cache data
 * class belongs to these objects.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class SystemConfigurationCache : ConfigurationWatchedObjectsCache<SystemConfiguration, SystemConfiguration.Property>
    {
        public SystemConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<SystemConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<SystemConfiguration, SystemConfiguration.Property> watcher,
            string xmlString)
        {
            // The explicit type argument selects the base's generic overload. Without it, this
            // method would call itself endlessly.
            return HandleObjectsFoundMessageReturnResultsImpl<SystemConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<SystemConfiguration, SystemConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<SystemConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<SystemConfiguration, SystemConfiguration.Property> watcher,
            string xmlString)
        {
            HandleObjectsToWatchImplStandard<SystemConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // The update and remove handlers take only the XML string, with no watcher.
            HandleObjectsUpdatedMessageImplStandard<SystemConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<SystemConfigurationCacheData>(xmlString);
        }
    }
}
