using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for this type's configuration objects.
    /// </summary>
    class AnalyzerKeywordSetConfigurationCache : ConfigurationWatchedObjectsCache<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property>
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AnalyzerKeywordSetConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region Implementation of IConfigurationCache<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property>

        /// <summary>
        /// Handles the object found message and returns the results.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override IEnumerable<AnalyzerKeywordSetConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
                                    IConfigurationWatcher<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> watcher,
                                    String xmlString)
        {
            // Found sets are turned into AnalyzerKeywordSetConfigurationCacheData through the
            // shared path.
            return HandleObjectsFoundMessageReturnResultsImpl<AnalyzerKeywordSetConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the caching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> cacher,
                                                               String xmlString)
        {
            // Caching follows the standard path.
            HandleObjectsToCacheImplStandard<AnalyzerKeywordSetConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles the watching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> watcher,
                                                               String xmlString)
        {
            // Watching follows the standard path so updates reach the watcher.
            HandleObjectsToWatchImplStandard<AnalyzerKeywordSetConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the object updated message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsUpdatedMessageImpl(String xmlString)
        {
            // Updates are applied through the standard path.
            HandleObjectsUpdatedMessageImplStandard<AnalyzerKeywordSetConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles removing and expiring the object from the cache.
        /// </summary>
        /// <param name="xmlString">The raw xml string containing the objects which should be removed/expired.</param>
        internal override void HandleObjectsRemovedMessageImpl(String xmlString)
        {
            // Sets own keyword sub objects, so removal uses the sub object path instead of the
            // standard one; switching to standard would skip the sub object path for removed sets.
            HandleObjectsRemovedMessageImplWithSubObject<AnalyzerKeywordSetConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
