/*
 * Routes the configuration messages for station groups to the shared handlers of
 * ConfigurationWatchedObjectsCache. It supplies StationGroupConfigurationCacheData as the record
 * type those generic handlers are closed over. Every override forwards its arguments unchanged and
 * adds no logic of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class StationGroupConfigurationCache : ConfigurationWatchedObjectsCache<StationGroupConfiguration, StationGroupConfiguration.Property>
	{
		/// <summary>
		/// Passes the manager straight to the base; this class keeps no state of its own.
		/// </summary>
		public StationGroupConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		/// <summary>
		/// Unlike the other four overrides, this one hands the generic helper's result back to its
		/// caller.
		/// </summary>
		internal override IEnumerable<StationGroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<StationGroupConfiguration, StationGroupConfiguration.Property> watcher, string xmlString)
		{
			return HandleObjectsFoundMessageReturnResultsImpl<StationGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<StationGroupConfiguration, StationGroupConfiguration.Property> cacher, string xmlString)
		{
			// The parameter is named cacher here but plays the same watcher role as in the other
			// overrides.
			HandleObjectsToCacheImplStandard<StationGroupConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<StationGroupConfiguration, StationGroupConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<StationGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<StationGroupConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<StationGroupConfigurationCacheData>(xmlString);
		}
	}
}
