/*
 * Binds status message configurations to ConfigurationWatchedObjectsCache. Each override passes
 * its watcher or cacher and its XML string to a generic base helper, with
 * StatusMessageConfigurationCacheData as the type argument, so the base knows which cache data
 * class to use. The class has no state of its own beyond what the base constructor receives.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StatusMessageConfigurationCache : ConfigurationWatchedObjectsCache<StatusMessageConfiguration, StatusMessageConfiguration.Property>
    {
        public StatusMessageConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<StatusMessageConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<StatusMessageConfiguration, StatusMessageConfiguration.Property> watcher,
            string xmlString)
        {
            // The explicit type argument selects the base's generic overload. Removing it would
            // make this method call itself and recurse without end.
            return HandleObjectsFoundMessageReturnResultsImpl<StatusMessageConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<StatusMessageConfiguration, StatusMessageConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<StatusMessageConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<StatusMessageConfiguration, StatusMessageConfiguration.Property> watcher,
            string xmlString)
        {
            HandleObjectsToWatchImplStandard<StatusMessageConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // The update and remove handlers take only the XML string, with no watcher.
            HandleObjectsUpdatedMessageImplStandard<StatusMessageConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<StatusMessageConfigurationCacheData>(xmlString);
        }
    }
}
