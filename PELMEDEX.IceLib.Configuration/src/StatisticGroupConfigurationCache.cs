/*
 * Routes the configuration messages for statistic groups to the shared handlers of
 * ConfigurationWatchedObjectsCache. It passes StatisticGroupConfigurationCacheData as the record
 * type those generic handlers are closed over. Each override forwards its arguments unchanged and
 * adds no logic.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class StatisticGroupConfigurationCache : ConfigurationWatchedObjectsCache<StatisticGroupConfiguration, StatisticGroupConfiguration.Property>
	{
		/// <summary>
		/// Passes the manager straight to the base; this class keeps no state of its own.
		/// </summary>
		public StatisticGroupConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		/// <summary>
		/// This is the one override whose result is returned, and it gives back the generic
		/// helper's sequence as is.
		/// </summary>
		internal override IEnumerable<StatisticGroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<StatisticGroupConfiguration, StatisticGroupConfiguration.Property> watcher, string xmlString)
		{
			return HandleObjectsFoundMessageReturnResultsImpl<StatisticGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<StatisticGroupConfiguration, StatisticGroupConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter is forwarded in the same way as the watcher arguments of the
			// other overrides.
			HandleObjectsToCacheImplStandard<StatisticGroupConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<StatisticGroupConfiguration, StatisticGroupConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<StatisticGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<StatisticGroupConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<StatisticGroupConfigurationCacheData>(xmlString);
		}
	}
}
