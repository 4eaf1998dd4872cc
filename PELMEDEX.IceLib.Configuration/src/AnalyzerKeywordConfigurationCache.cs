using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache for this type's configuration objects.
    /// </summary>
    class AnalyzerKeywordConfigurationCache : ConfigurationWatchedObjectsCache<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public AnalyzerKeywordConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region Implementation of IConfigurationCache<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>

        /// <summary>
        /// Handles the object found message and returns the results.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        /// <param name="parentConfigurationId">An attribute of the parent object required for classification.</param>
        internal override IEnumerable<AnalyzerKeywordConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
                                    IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> watcher,
                                    String xmlString, String parentConfigurationId)
        {
            // Keywords are children of another object, so the parent id is passed through and
            // recorded on each created data item; without it the keyword cannot be tied to its
            // parent.
            return HandleObjectsFoundMessageReturnResultsImpl<AnalyzerKeywordConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }

        /// <summary>
        /// Handles the caching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> cacher,
                                                               String xmlString)
        {
            // Caching uses the standard path; no parent id is supplied here.
            HandleObjectsToCacheImplStandard<AnalyzerKeywordConfigurationCacheData>(cacher, xmlString);
        }

        /// <summary>
        /// Handles the watching objects message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property> watcher,
                                                               String xmlString)
        {
            // Watching uses the standard path; no parent id is supplied here.
            HandleObjectsToWatchImplStandard<AnalyzerKeywordConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Handles the object updated message for that coresponding type of object.
        /// </summary>
        /// <param name="xmlString">The raw string information about an object.</param>
        internal override void HandleObjectsUpdatedMessageImpl(String xmlString)
        {
            // Updates are applied without a parent id, so the id set when the object was found is
            // the one kept.
            HandleObjectsUpdatedMessageImplStandard<AnalyzerKeywordConfigurationCacheData>(xmlString);
        }

        /// <summary>
        /// Handles removing and expiring the object from the cache.
        /// </summary>
        /// <param name="xmlString">The raw xml string containing the objects which should be removed/expired.</param>
        internal override void HandleObjectsRemovedMessageImpl(String xmlString)
        {
            // Standard removal is used; removing a parent set is handled by the set cache's sub
            // object path.
            HandleObjectsRemovedMessageImplStandard<AnalyzerKeywordConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
