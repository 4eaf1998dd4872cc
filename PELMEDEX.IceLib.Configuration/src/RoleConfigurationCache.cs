using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Role Specific cache that extends the ConfigurationWatchedObjectsCache to handle CacheDataWithWatchers.
    /// </summary>
    internal class RoleConfigurationCache : ConfigurationWatchedObjectsCache<RoleConfiguration, RoleConfiguration.Property>
    {
        #region Constructors
        /// <summary>
        /// Instantiates a new instance of the RoleConfigurationCache class.
        /// </summary>
        public RoleConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager) { }
        #endregion

        #region Functions
        /// <summary>
        /// Calls the base class HandleObjectsFoundMessageReturnResultsImpl.
        /// </summary>
        internal override IEnumerable<RoleConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<RoleConfiguration, RoleConfiguration.Property> watcher, string xmlString)
        {
            // The generic argument picks RoleConfigurationCacheData as the type that parsed role
            // objects are stored as. Every handler in this class passes the same type, so role
            // entries in the cache are built consistently whichever message created them.
            return HandleObjectsFoundMessageReturnResultsImpl<RoleConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Public wrapper of the virtual HandleObjectsToCacheImpl, handles objectToCache messages.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<RoleConfiguration, RoleConfiguration.Property> cacher, string xmlString)
        {
            // Messages that only add objects to the cache for this cacher go to the standard base
            // routine with the role cache data type.
            HandleObjectsToCacheImplStandard<RoleConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Public wrapper of the virtual HandleObjectsToWatchImpl, handles objectToWatch messages.
        /// </summary>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<RoleConfiguration, RoleConfiguration.Property> watcher, string xmlString)
        {
            // Watch requests use the same standard routine and type, so watched and cached roles
            // share one storage form.
            HandleObjectsToWatchImplStandard<RoleConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Public wrapper of the virtual HandleObjectsUpdatedImpl, handles objectsUpdated messages.
        /// </summary>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update messages carry no watcher and are applied to the entries already held in the
            // cache.
            HandleObjectsUpdatedMessageImplStandard<RoleConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Public wrapper of the virtual HandleObjectsRemovedImpl, handles objectsRemoved messages.
        /// </summary>
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal messages likewise have no watcher and go straight to the standard removal
            // routine.
            HandleObjectsRemovedMessageImplStandard<RoleConfigurationCacheData>(xmlString);
        }
        #endregion
    }
}
