using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for this type's configuration objects.
    /// </summary>
    class AccumulatorConfigurationCache : ConfigurationWatchedObjectsCache<AccumulatorConfiguration, AccumulatorConfiguration.Property>
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AccumulatorConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region Implementation of IConfigurationCache<AccumulatorConfiguration, AccumulatorConfiguration.Property>

        /// <summary>
        /// Handles the object found message and returns the results.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override IEnumerable<AccumulatorConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
                                    IConfigurationWatcher<AccumulatorConfiguration, AccumulatorConfiguration.Property> watcher,
                                    String xmlString)
        {
            // The generic argument picks which cache data type is built from each parsed record;
            // it must match this cache's configuration type or the wrappers come out wrong.
            return HandleObjectsFoundMessageReturnResultsImpl<AccumulatorConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the caching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AccumulatorConfiguration, AccumulatorConfiguration.Property> cacher,
                                                               String xmlString)
        {
            // Objects named in the message are stored for the given cacher through the shared
            // standard path.
            HandleObjectsToCacheImplStandard<AccumulatorConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles the watching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AccumulatorConfiguration, AccumulatorConfiguration.Property> watcher,
                                                               String xmlString)
        {
            // Watching uses the standard path, so server updates for these objects reach the
            // watcher.
            HandleObjectsToWatchImplStandard<AccumulatorConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the object updated message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsUpdatedMessageImpl(String xmlString)
        {
            // Updates are applied to cached copies as AccumulatorConfigurationCacheData.
            HandleObjectsUpdatedMessageImplStandard<AccumulatorConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles removing and expiring the object from the cache.
        /// </summary>
        /// <param name="xmlString">The raw xml string containing the objects which should be removed/expired.</param>
        internal override void HandleObjectsRemovedMessageImpl(String xmlString)
        {
            // The standard removal path is used because accumulators carry no sub objects that
            // need removing alongside them.
            HandleObjectsRemovedMessageImplStandard<AccumulatorConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
