/*
 * Binds the base watch and cache handling to layout configuration objects. It does this by
 * forwarding each message handler to the base's generic helpers with LayoutConfigurationCacheData
 * as the type argument. Found messages return the resulting objects to the caller, cache and watch
 * requests pass their watcher along, and update and removal messages carry only the XML string.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LayoutConfigurationCache : ConfigurationWatchedObjectsCache<LayoutConfiguration, LayoutConfiguration.Property>
	{
		public LayoutConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}
		
		internal override IEnumerable<LayoutConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<LayoutConfiguration, LayoutConfiguration.Property> watcher, string xmlString)
		{
			// Delegates to the generic base overload that has the same name, so it does not call
			// itself.
			return base.HandleObjectsFoundMessageReturnResultsImpl<LayoutConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<LayoutConfiguration, LayoutConfiguration.Property> cacher, string xmlString)
		{
			base.HandleObjectsToCacheImplStandard<LayoutConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<LayoutConfiguration, LayoutConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<LayoutConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// Update and removal handling need no watcher, only the XML text of the message.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			base.HandleObjectsUpdatedMessageImplStandard<LayoutConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<LayoutConfigurationCacheData>(xmlString);
		}
	}
}
