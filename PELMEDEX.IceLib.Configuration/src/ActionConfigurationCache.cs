using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for <see cref="ActionConfigurationCacheData"/> objects.
    /// </summary>
    class ActionConfigurationCache : ConfigurationWatchedObjectsCache<ActionConfiguration, ActionConfiguration.Property>
    {
        #region Constructor
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public ActionConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Implementation of IConfigurationCache<ActionConfiguration, ActionConfiguration.Property>

        /// <summary>
        /// Handles the object found message and returns the results.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override IEnumerable<ActionConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
                                    IConfigurationWatcher<ActionConfiguration, ActionConfiguration.Property> watcher,
                                    String xmlString)
        {
            // The type argument fixes which cache data type is created per record; a mismatch
            // would produce wrappers of the wrong kind.
            return HandleObjectsFoundMessageReturnResultsImpl<ActionConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the caching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ActionConfiguration, ActionConfiguration.Property> cacher,
                                                               String xmlString)
        {
            // Caching for the given cacher follows the shared standard path.
            HandleObjectsToCacheImplStandard<ActionConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles the watching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ActionConfiguration, ActionConfiguration.Property> watcher,
                                                               String xmlString)
        {
            // Watching follows the standard path so later updates reach this watcher.
            HandleObjectsToWatchImplStandard<ActionConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the object updated message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsUpdatedMessageImpl(String xmlString)
        {
            // Updated records are parsed into ActionConfigurationCacheData.
            HandleObjectsUpdatedMessageImplStandard<ActionConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles removing and expiring the object from the cache.
        /// </summary>
        /// <param name="xmlString">The raw xml string containing the objects which should be removed/expired.</param>
        internal override void HandleObjectsRemovedMessageImpl(String xmlString)
        {
            // Actions have no sub objects here, so the standard removal path is enough.
            HandleObjectsRemovedMessageImplStandard<ActionConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
