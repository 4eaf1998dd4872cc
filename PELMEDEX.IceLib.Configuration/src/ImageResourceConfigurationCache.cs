/*
 * Connects image resource configurations to the generic watched-objects cache. Each of the five
 * overrides forwards its arguments unchanged to a generic helper of
 * ConfigurationWatchedObjectsCache and supplies ImageResourceConfigurationCacheData as the type
 * argument. The cache, watch, update and remove handlers call the Standard helpers. The
 * found-objects handler calls a generic overload with its own name and returns that result to the
 * caller.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ImageResourceConfigurationCache : ConfigurationWatchedObjectsCache<ImageResourceConfiguration, ImageResourceConfiguration.Property>
    {
        //
        // Constructors
        //
        public ImageResourceConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager) { }

        #region Method implementations

        // ConfigurationWatchedObjectsCache virtual function
        internal override IEnumerable<ImageResourceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ImageResourceConfiguration, ImageResourceConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument can only bind to the generic overload, so this call does
            // not recurse into this non-generic override.
            return HandleObjectsFoundMessageReturnResultsImpl<ImageResourceConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ImageResourceConfiguration, ImageResourceConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ImageResourceConfigurationCacheData>(cacher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ImageResourceConfiguration, ImageResourceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ImageResourceConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update and remove messages take no watcher, only the XML text, which is passed
            // straight to the helper.
            HandleObjectsUpdatedMessageImplStandard<ImageResourceConfigurationCacheData>(xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ImageResourceConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
