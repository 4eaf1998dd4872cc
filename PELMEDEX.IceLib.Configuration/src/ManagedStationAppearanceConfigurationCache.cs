/*
 * Routes each configuration-watcher message about managed station appearance objects to the
 * generic handlers inherited from ConfigurationWatchedObjectsCache, supplying
 * ManagedStationAppearanceConfigurationCacheData as the concrete data type each time. None of the
 * five overrides parses XML or keeps state of its own. Each one only picks the type argument and
 * passes its arguments through unchanged.
 */
namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A cache of ManagedStationAppearanceConfiguration.
    /// </summary>
    internal class ManagedStationAppearanceConfigurationCache : ConfigurationWatchedObjectsCache<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Constructs a new instance of ManagedStationAppearanceConfigurationCache.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager.</param>
        public ManagedStationAppearanceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedStationAppearanceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
        {
            // The explicit type argument makes this call bind to the generic overload with the
            // same name rather than to this method, so removing it would turn the call into
            // recursion. The parent configuration id is passed through untouched.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedStationAppearanceConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }
        
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> cacher, string xmlString)
        {
            // Found, to-cache, to-watch, updated and removed messages all go to a handler bound to
            // the same data type, so a new property only has to be added to that data class.
            HandleObjectsToCacheImplStandard<ManagedStationAppearanceConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedStationAppearanceConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedStationAppearanceConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ManagedStationAppearanceConfigurationCacheData>(xmlString);
        }
    }
}
