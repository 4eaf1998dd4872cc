using System.Collections.Generic;
using PELMEDEX.IceLib.Reporting;

#pragma warning disable 1591

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class represents a configurationwatched objects cache for ManagedSharedStationTemplateAppearanceConfiguration.
    ///
    /// Supported Versions of Interaction Center:
    /// Interaction Center 4.1:  GA
    /// Interaction Center 5.0:  SU3
    /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
    /// Interaction Center 8.0:  Release
    /// Interaction Center 8.1:  Release
    /// Interaction Center 2015:  Release
    /// </summary>
    internal class ManagedSharedStationTemplateAppearanceConfigurationCache : ConfigurationWatchedObjectsCache<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>
    {
        /// <summary>
        /// This constructor is required for the framwork to create ConfigurationWatchedObjectsCache instances.
        ///
        /// Supported Versions of Interaction Center:
        /// Interaction Center 4.1:  GA
        /// Interaction Center 5.0:  SU3
        /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
        /// Interaction Center 8.0:  Release
        /// Interaction Center 8.1:  Release
        /// Interaction Center 2015:  Release
        /// </summary>
        /// <param name="configurationManager">The parent configuration manager for this watched object.</param>
        public ManagedSharedStationTemplateAppearanceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
        
        /// <summary>
        /// The template cache uses the template cache data type in every handler, so its messages
        /// never carry the Extension property that shared stations have. Keeping the type argument
        /// the same across all five handlers keeps their parsing consistent.
        /// </summary>
        internal override IEnumerable<ManagedSharedStationTemplateAppearanceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedSharedStationTemplateAppearanceConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }
        
        /// <summary>
        /// Caches the parsed objects without registering for change notifications, unlike
        /// HandleObjectsToWatchImpl.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ManagedSharedStationTemplateAppearanceConfigurationCacheData>(cacher, xmlString);
        }
        
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedSharedStationTemplateAppearanceConfigurationCacheData>(watcher, xmlString);
        }
    
        /// <summary>
        /// Removal and update handlers take no watcher because they work against entries that are
        /// already cached.
        /// </summary>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedSharedStationTemplateAppearanceConfigurationCacheData>(xmlString);
        }
        
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ManagedSharedStationTemplateAppearanceConfigurationCacheData>(xmlString);
        }
    }
}
#pragma warning restore 1591
