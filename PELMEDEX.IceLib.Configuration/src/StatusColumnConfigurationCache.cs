/*
 * Connects status column configurations to the shared watched-objects cache. Each of the five
 * message handlers passes its watcher or cacher and the XML string to a generic helper in
 * ConfigurationWatchedObjectsCache. StatusColumnConfigurationCacheData is the type argument, which
 * tells the base which cache data class belongs to these objects.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StatusColumnConfigurationCache : ConfigurationWatchedObjectsCache<StatusColumnConfiguration, StatusColumnConfiguration.Property>
    {
        public StatusColumnConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<StatusColumnConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<StatusColumnConfiguration, StatusColumnConfiguration.Property> watcher,
            string xmlString)
        {
            // The explicit type argument selects the base's generic overload. Without it, this
            // call would bind to this same override and recurse without end.
            return HandleObjectsFoundMessageReturnResultsImpl<StatusColumnConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<StatusColumnConfiguration, StatusColumnConfiguration.Property> cacher, string xmlString)
        {
            // Uses the "Standard" helper, as do the watch, update and remove handlers.
            HandleObjectsToCacheImplStandard<StatusColumnConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<StatusColumnConfiguration, StatusColumnConfiguration.Property> watcher,
            string xmlString)
        {
            HandleObjectsToWatchImplStandard<StatusColumnConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<StatusColumnConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<StatusColumnConfigurationCacheData>(xmlString);
        }
    }
}
