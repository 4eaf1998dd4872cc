using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A cache of watched and read-only ICDataSourceConfiguration objects.
    /// </summary>
    internal class ICDataSourceConfigurationCache : ConfigurationWatchedObjectsCache<ICDataSourceConfiguration, ICDataSourceConfiguration.Property>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configurationManager">Parent ConfigurationManager object.</param>
        public ICDataSourceConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
        {
        }

        /// <summary>
        /// Handles an ObjectsFound message and returns the resulting objects.
        /// </summary>
        /// <param name="watcher">The watcher that contains these objects.</param>
        /// <param name="xmlString">The ObjectsFound message.</param>
        /// <returns>The resulting objects.</returns>
        internal override IEnumerable<ICDataSourceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ICDataSourceConfiguration, ICDataSourceConfiguration.Property> watcher, string xmlString)
        {
            // The type argument decides which property collection is used to read each object in
            // the message; the data-source properties come from
            // ICDataSourceConfigurationCacheData.
            return HandleObjectsFoundMessageReturnResultsImpl<ICDataSourceConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToCache message.
        /// </summary>
        /// <param name="cacher">The cacher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ICDataSourceConfiguration, ICDataSourceConfiguration.Property> cacher, string xmlString)
        {
            // Caching and watching both use the standard base handlers with the same data type.
            HandleObjectsToCacheImplStandard<ICDataSourceConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles an ObjectsToWatch message.
        /// </summary>
        /// <param name="watcher">The watcher object that needs to be updated.</param>
        /// <param name="xmlString">The message from the server.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ICDataSourceConfiguration, ICDataSourceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ICDataSourceConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handle an objects updated message.
        /// </summary>
        /// <param name="xmlString">The objects updated message.</param>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Updates carry no watcher and are applied across the cache.
            HandleObjectsUpdatedMessageImplStandard<ICDataSourceConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles an objects removed message.
        /// </summary>
        /// <param name="xmlString">The objects removed message.</param>
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removals also take only the message, so entries are dropped from the cache as a
            // whole.
            HandleObjectsRemovedMessageImplStandard<ICDataSourceConfigurationCacheData>(xmlString);
        }
    }
}
