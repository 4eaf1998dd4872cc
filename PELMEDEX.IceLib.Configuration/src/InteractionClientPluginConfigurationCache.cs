/*
 * Connects interaction client plugin configurations to the generic watched-objects cache. All five
 * overrides forward their arguments unchanged to generic helpers of
 * ConfigurationWatchedObjectsCache, with InteractionClientPluginConfigurationCacheData as the type
 * argument. The cache, watch, update and remove handlers use the Standard helpers. The
 * found-objects handler returns the result of a generic overload that shares its name.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class InteractionClientPluginConfigurationCache : ConfigurationWatchedObjectsCache<InteractionClientPluginConfiguration, InteractionClientPluginConfiguration.Property>
    {
        //
        // Constructors
        //
        public InteractionClientPluginConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager) { }

        #region Method implementations

        // ConfigurationWatchedObjectsCache virtual function
        internal override IEnumerable<InteractionClientPluginConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<InteractionClientPluginConfiguration, InteractionClientPluginConfiguration.Property> watcher, string xmlString)
        {
            // Because the type argument is given explicitly, only the generic overload can match,
            // and this override is not re-entered.
            return HandleObjectsFoundMessageReturnResultsImpl<InteractionClientPluginConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<InteractionClientPluginConfiguration, InteractionClientPluginConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<InteractionClientPluginConfigurationCacheData>(cacher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<InteractionClientPluginConfiguration, InteractionClientPluginConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<InteractionClientPluginConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // The update and remove handlers receive only XML text and no watcher, and pass it
            // through unchanged.
            HandleObjectsUpdatedMessageImplStandard<InteractionClientPluginConfigurationCacheData>(xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<InteractionClientPluginConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
