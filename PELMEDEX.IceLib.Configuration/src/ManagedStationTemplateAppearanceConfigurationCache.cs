/*
 * Routes each configuration-watcher message about managed station template appearance objects to
 * the generic handlers inherited from ConfigurationWatchedObjectsCache, with
 * ManagedStationTemplateAppearanceConfigurationCacheData as the type argument every time. The
 * overrides hold no state and do no parsing. Each one only chooses the data type and passes its
 * arguments through.
 */
namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A cache of ManagedStationTemplateAppearanceConfiguration.
    /// </summary>
    internal class ManagedStationTemplateAppearanceConfigurationCache : ConfigurationWatchedObjectsCache<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Constructs a new instance of ManagedStationTemplateAppearanceConfigurationCache.
        /// </summary>
        /// <param name="configurationManager">The ConfigurationManager.</param>
        public ManagedStationTemplateAppearanceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedStationTemplateAppearanceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
        {
            // Giving an explicit type argument is what sends this call to the generic overload of
            // the same name instead of back into this method. Without it, the call would recurse.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedStationTemplateAppearanceConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> cacher, string xmlString)
        {
            // The cache, watch, updated and removed handlers are all bound to the same data type,
            // so the property set these objects support is decided entirely by that data class.
            HandleObjectsToCacheImplStandard<ManagedStationTemplateAppearanceConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedStationTemplateAppearanceConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedStationTemplateAppearanceConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ManagedStationTemplateAppearanceConfigurationCacheData>(xmlString);
        }
    }
}
