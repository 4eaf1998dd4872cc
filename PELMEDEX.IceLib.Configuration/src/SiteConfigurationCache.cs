/*
 * Binds the generic watched-objects cache to site configurations by routing every message
 * handler's XML string, and the watcher where one exists, to the base class's standard helper with
 * SiteConfigurationCacheData as the type argument. This class holds no state of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Site Configuration Cache class.
	/// </summary>
	internal class SiteConfigurationCache : ConfigurationWatchedObjectsCache<SiteConfiguration, SiteConfiguration.Property>
	{
        public SiteConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
		{
		}

        internal override IEnumerable<SiteConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SiteConfiguration, SiteConfiguration.Property> watcher, string xmlString)
		{
            // The explicit type argument picks the generic base overload, so this does not call
            // itself.
            return HandleObjectsFoundMessageReturnResultsImpl<SiteConfigurationCacheData>(watcher, xmlString);
		}

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SiteConfiguration, SiteConfiguration.Property> cacher, string xmlString)
		{
            HandleObjectsToCacheImplStandard<SiteConfigurationCacheData>(cacher, xmlString);
		}

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SiteConfiguration, SiteConfiguration.Property> watcher, string xmlString)
		{
            HandleObjectsToWatchImplStandard<SiteConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
            HandleObjectsUpdatedMessageImplStandard<SiteConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
            // Removal needs only the XML string and the data type; no watcher is passed.
            HandleObjectsRemovedMessageImplStandard<SiteConfigurationCacheData>(xmlString);
		}
	}
}
