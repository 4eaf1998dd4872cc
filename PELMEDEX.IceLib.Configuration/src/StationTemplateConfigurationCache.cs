/*
 * Routes the configuration messages for station templates to the shared handlers of
 * ConfigurationWatchedObjectsCache. It supplies StationTemplateConfigurationCacheData as the
 * record type those generic handlers are closed over. Each override forwards its arguments
 * unchanged and adds no logic.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class StationTemplateConfigurationCache : ConfigurationWatchedObjectsCache<StationTemplateConfiguration, StationTemplateConfiguration.Property>
	{
		/// <summary>
		/// Passes the manager straight to the base; this class holds no state of its own.
		/// </summary>
		public StationTemplateConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		/// <summary>
		/// The only override whose result is returned: the generic helper's sequence goes back to
		/// the caller as is.
		/// </summary>
		internal override IEnumerable<StationTemplateConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<StationTemplateConfiguration, StationTemplateConfiguration.Property> watcher, string xmlString)
		{
			return HandleObjectsFoundMessageReturnResultsImpl<StationTemplateConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<StationTemplateConfiguration, StationTemplateConfiguration.Property> cacher, string xmlString)
		{
			// Named cacher here, but it is passed through exactly like the watcher argument of the
			// other overrides.
			HandleObjectsToCacheImplStandard<StationTemplateConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<StationTemplateConfiguration, StationTemplateConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<StationTemplateConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<StationTemplateConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<StationTemplateConfigurationCacheData>(xmlString);
		}
	}
}
