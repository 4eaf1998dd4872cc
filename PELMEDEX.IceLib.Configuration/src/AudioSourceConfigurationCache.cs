/*
 * Adapts the generic watched-objects cache to AudioSourceConfiguration, naming
 * AudioSourceConfigurationCacheData as the data type for each generic base helper. All five
 * handlers forward the XML string they receive. Only the objects-found handler returns a sequence
 * of results.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class AudioSourceConfigurationCache : ConfigurationWatchedObjectsCache<AudioSourceConfiguration, AudioSourceConfiguration.Property>
    {
        /// <summary>
        /// The manager is passed to the base class, and this subclass holds no state.
        /// </summary>
        public AudioSourceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<AudioSourceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AudioSourceConfiguration, AudioSourceConfiguration.Property> watcher, string xmlString)
        {
            // Supplying the type argument resolves this call to the generic base overload, which
            // avoids calling this same override again.
            return HandleObjectsFoundMessageReturnResultsImpl<AudioSourceConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// The argument is named cacher but is the same watcher interface used by the watch
        /// handler.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AudioSourceConfiguration, AudioSourceConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<AudioSourceConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AudioSourceConfiguration, AudioSourceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<AudioSourceConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<AudioSourceConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<AudioSourceConfigurationCacheData>(xmlString);
        }
    }
}
