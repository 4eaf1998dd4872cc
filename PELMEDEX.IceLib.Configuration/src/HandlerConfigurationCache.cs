using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A cache of watched HandlerConfiguration objects. Every message handler forwards to the
    /// standard base implementation, using HandlerConfigurationCacheData as the data type.
    /// </summary>
    internal class HandlerConfigurationCache : ConfigurationWatchedObjectsCache<HandlerConfiguration, HandlerConfiguration.Property>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configurationManager">Parent ConfigurationManager object.</param>
        public HandlerConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /// <summary>
        /// Handles an ObjectsFound message and returns the resulting objects.
        /// </summary>
        /// <param name="watcher">The watcher that contains these objects.</param>
        /// <param name="xmlString">The ObjectsFound message.</param>
        /// <returns>The resulting objects.</returns>
        internal override IEnumerable<HandlerConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<HandlerConfiguration, HandlerConfiguration.Property> watcher, string xmlString)
        {
            // The type argument must stay HandlerConfigurationCacheData, because its
            // GetWrapperObject is what produces the HandlerConfiguration results returned here.
            return HandleObjectsFoundMessageReturnResultsImpl<HandlerConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToCache message.
        /// </summary>
        /// <param name="cacher">The cacher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<HandlerConfiguration, HandlerConfiguration.Property> cacher, string xmlString)
        {
            // The cache and watch messages are handled by the same standard path, differing only
            // in which base routine receives the watcher.
            HandleObjectsToCacheImplStandard<HandlerConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToWatch message.
        /// </summary>
        /// <param name="watcher">The watcher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<HandlerConfiguration, HandlerConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<HandlerConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handle an objects updated message.
        /// </summary>
        /// <param name="xmlString">The objects updated message.</param>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Updates and removals name no watcher, so they act on the whole cache.
            HandleObjectsUpdatedMessageImplStandard<HandlerConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles an objects removed message.
        /// </summary>
        /// <param name="xmlString">The objects removed message.</param>
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<HandlerConfigurationCacheData>(xmlString);
        }
    }
}
