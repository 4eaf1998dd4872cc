using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A cache of watched and read-only FeatureLicenseConfiguration objects.
    /// </summary>
    internal class FeatureLicenseConfigurationCache : ConfigurationWatchedObjectsCache<FeatureLicenseConfiguration, FeatureLicenseConfiguration.Property>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configurationManager">Parent ConfigurationManager object.</param>
        public FeatureLicenseConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /// <summary>
        /// Handles an ObjectsFound message and returns the resulting objects.
        /// </summary>
        /// <param name="watcher">The watcher that contains these objects.</param>
        /// <param name="xmlString">The ObjectsFound message.</param>
        /// <returns>The resulting objects.</returns>
        internal override IEnumerable<FeatureLicenseConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<FeatureLicenseConfiguration, FeatureLicenseConfiguration.Property> watcher, string xmlString)
        {
            // The generic argument picks the data class that is created for each object in the
            // message. It must be FeatureLicenseConfigurationCacheData, or the data built will not
            // match the wrapper type.
            return HandleObjectsFoundMessageReturnResultsImpl<FeatureLicenseConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToCache message.
        /// </summary>
        /// <param name="cacher">The cacher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<FeatureLicenseConfiguration, FeatureLicenseConfiguration.Property> cacher, string xmlString)
        {
            // The cache, watch, update and remove handlers all delegate to the standard base
            // handlers with the same data type, so messages of every kind are parsed into the same
            // property set.
            HandleObjectsToCacheImplStandard<FeatureLicenseConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToWatch message.
        /// </summary>
        /// <param name="watcher">The watcher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<FeatureLicenseConfiguration, FeatureLicenseConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<FeatureLicenseConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handle an objects updated message.
        /// </summary>
        /// <param name="xmlString">The objects updated message.</param>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Updates and removals take no watcher argument, so they apply to the cache as a whole
            // rather than to one watcher.
            HandleObjectsUpdatedMessageImplStandard<FeatureLicenseConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles an objects removed message.
        /// </summary>
        /// <param name="xmlString">The objects removed message.</param>
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<FeatureLicenseConfigurationCacheData>(xmlString);
        }
    }
}
