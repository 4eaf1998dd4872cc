/*
 * Binds structured parameter configurations to ConfigurationWatchedObjectsCache. The found, cache,
 * watch, update and remove handlers each pass their arguments to a generic base helper with
 * StructuredParameterConfigurationCacheData as the type argument. That type argument is how the
 * base knows which cache data class goes with these objects. All state lives in the base.
 */
using System.Collections.Generic;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StructuredParameterConfigurationCache : ConfigurationWatchedObjectsCache<StructuredParameterConfiguration, StructuredParameterConfiguration.Property>
    {
        /// <summary>
        /// Only passes the ConfigurationManager on to the base; this class adds no fields.
        /// </summary>
        public StructuredParameterConfigurationCache(ConfigurationManager configurationManager) : base (configurationManager)
        {
        }

        internal override IEnumerable<StructuredParameterConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<StructuredParameterConfiguration, StructuredParameterConfiguration.Property> watcher,
            string xmlString)
        {
            // The type argument selects the generic overload in the base. Without it, the call
            // would bind to this override and recurse without end.
            return HandleObjectsFoundMessageReturnResultsImpl<StructuredParameterConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<StructuredParameterConfiguration, StructuredParameterConfiguration.Property> cacher, string xmlString)
        {
            // The cache, watch, update and remove handlers use the "Standard" helpers; only the
            // found handler returns a result.
            HandleObjectsToCacheImplStandard<StructuredParameterConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<StructuredParameterConfiguration, StructuredParameterConfiguration.Property> watcher,
            string xmlString)
        {
            HandleObjectsToWatchImplStandard<StructuredParameterConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<StructuredParameterConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<StructuredParameterConfigurationCacheData>(xmlString);
        }
    }
}
