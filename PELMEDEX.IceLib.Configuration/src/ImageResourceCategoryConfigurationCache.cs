using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A cache of watched and read-only ImageResourceCategoryConfiguration objects.
    /// </summary>
    internal class ImageResourceCategoryConfigurationCache : ConfigurationWatchedObjectsCache<ImageResourceCategoryConfiguration, ImageResourceCategoryConfiguration.Property>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configurationManager">Parent ConfigurationManager object.</param>
        public ImageResourceCategoryConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /// <summary>
        /// Handles an ObjectsFound message and returns the resulting objects.
        /// </summary>
        /// <param name="watcher">The watcher that contains these objects.</param>
        /// <param name="xmlString">The ObjectsFound message.</param>
        /// <returns>The resulting objects.</returns>
        internal override IEnumerable<ImageResourceCategoryConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ImageResourceCategoryConfiguration, ImageResourceCategoryConfiguration.Property> watcher, string xmlString)
        {
            // The type argument must be ImageResourceCategoryConfigurationCacheData so that the
            // wrappers built from each object match the cache's element type. That data class is
            // defined elsewhere in the library.
            return HandleObjectsFoundMessageReturnResultsImpl<ImageResourceCategoryConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToCache message.
        /// </summary>
        /// <param name="cacher">The cacher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ImageResourceCategoryConfiguration, ImageResourceCategoryConfiguration.Property> cacher, string xmlString)
        {
            // Like the other caches, this handler only forwards to the standard base routine with
            // its own data type.
            HandleObjectsToCacheImplStandard<ImageResourceCategoryConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToWatch message.
        /// </summary>
        /// <param name="watcher">The watcher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ImageResourceCategoryConfiguration, ImageResourceCategoryConfiguration.Property> watcher, string xmlString)
        {
            // A watch message is handled by the standard base routine, which is given the watcher
            // to update.
            HandleObjectsToWatchImplStandard<ImageResourceCategoryConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handle an objects updated message.
        /// </summary>
        /// <param name="xmlString">The objects updated message.</param>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Updates take no watcher, so they are applied to the cache as a whole.
            HandleObjectsUpdatedMessageImplStandard<ImageResourceCategoryConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles an objects removed message.
        /// </summary>
        /// <param name="xmlString">The objects removed message.</param>
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removals take no watcher either, so they act on the whole cache.
            HandleObjectsRemovedMessageImplStandard<ImageResourceCategoryConfigurationCacheData>(xmlString);
        }
    }
}
