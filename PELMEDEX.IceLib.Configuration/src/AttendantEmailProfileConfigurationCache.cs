using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for this type's configuration objects.
    /// </summary>
    class AttendantEmailProfileConfigurationCache : ConfigurationWatchedObjectsCache<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property>
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AttendantEmailProfileConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region Implementation of IConfigurationCache<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property>

        /// <summary>
        /// Handles the object found message and returns the results.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override IEnumerable<AttendantEmailProfileConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
                                    IConfigurationWatcher<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property> watcher,
                                    String xmlString)
        {
            // Found records become AttendantEmailProfileConfigurationCacheData through the shared
            // path.
            return HandleObjectsFoundMessageReturnResultsImpl<AttendantEmailProfileConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the caching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property> cacher,
                                                               String xmlString)
        {
            // Caching follows the standard path.
            HandleObjectsToCacheImplStandard<AttendantEmailProfileConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles the watching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AttendantEmailProfileConfiguration, AttendantEmailProfileConfiguration.Property> watcher,
                                                               String xmlString)
        {
            // Watching follows the standard path so updates reach the watcher.
            HandleObjectsToWatchImplStandard<AttendantEmailProfileConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the object updated message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsUpdatedMessageImpl(String xmlString)
        {
            // Updates are applied through the standard path.
            HandleObjectsUpdatedMessageImplStandard<AttendantEmailProfileConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles removing and expiring the object from the cache.
        /// </summary>
        /// <param name="xmlString">The raw xml string containing the objects which should be removed/expired.</param>
        internal override void HandleObjectsRemovedMessageImpl(String xmlString)
        {
            // The standard removal path is used since no sub objects are handled here.
            HandleObjectsRemovedMessageImplStandard<AttendantEmailProfileConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
