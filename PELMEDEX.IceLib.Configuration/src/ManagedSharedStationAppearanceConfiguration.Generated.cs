using System.Collections.Generic;
using PELMEDEX.IceLib.Reporting;

#pragma warning disable 1591

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class represents a configurationwatched objects cache for ManagedSharedStationAppearanceConfiguration.
    ///
    /// Supported Versions of Interaction Center:
    /// Interaction Center 4.0:  SR1, SR2, SR4, MR3, MR4, MR5, MR6, MR8
    /// Interaction Center 4.1:  GA
    /// Interaction Center 5.0:  SU3
    /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
    /// Interaction Center 8.0:  Release
    /// Interaction Center 8.1:  Release
    /// Interaction Center 2015:  Release
    /// </summary>
    internal class ManagedSharedStationAppearanceConfigurationCache : ConfigurationWatchedObjectsCache<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>
    {
        /// <summary>
        /// This constructor is required for the framwork to create ConfigurationWatchedObjectsCache instances.
        ///
        /// Supported Versions of Interaction Center:
        /// Interaction Center 4.0:  SR1, SR2, SR4, MR3, MR4, MR5, MR6, MR8
        /// Interaction Center 4.1:  GA
        /// Interaction Center 5.0:  SU3
        /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
        /// Interaction Center 8.0:  Release
        /// Interaction Center 8.1:  Release
        /// Interaction Center 2015:  Release
        /// </summary>
        /// <param name="configurationManager">The parent configuration manager for this watched object.</param>
        public ManagedSharedStationAppearanceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
        
        /// <summary>
        /// Every override passes ManagedSharedStationAppearanceConfigurationCacheData as the type
        /// argument, so each message kind parses into the same property table. A different data
        /// type here would make found, updated and removed messages disagree about the object's
        /// properties.
        /// </summary>
        internal override IEnumerable<ManagedSharedStationAppearanceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedSharedStationAppearanceConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }
        
        /// <summary>
        /// The cacher variant only stores parsed objects, while the watch variant below also
        /// registers them for change notifications.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ManagedSharedStationAppearanceConfigurationCacheData>(cacher, xmlString);
        }
        
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedSharedStationAppearanceConfigurationCacheData>(watcher, xmlString);
        }
    
        /// <summary>
        /// Updates and removals carry only the XML, with no watcher, because they act on objects
        /// that are already cached.
        /// </summary>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedSharedStationAppearanceConfigurationCacheData>(xmlString);
        }
        
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ManagedSharedStationAppearanceConfigurationCacheData>(xmlString);
        }
    }
}
#pragma warning restore 1591
