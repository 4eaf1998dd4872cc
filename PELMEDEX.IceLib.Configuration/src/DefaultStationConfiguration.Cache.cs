/*
 * Binds the watched-objects cache to default station configurations. Each handler forwards its XML
 * string, and any watcher or cacher, to a standard base helper.
 * DefaultStationConfigurationCacheData is the type argument that tells the helper which cache-data
 * class to use.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class DefaultStationConfigurationCache : ConfigurationWatchedObjectsCache<DefaultStationConfiguration, DefaultStationConfiguration.Property>
	{
		/// <summary>
		/// Forwards the configuration manager to the base and keeps nothing locally.
		/// </summary>
		public DefaultStationConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<DefaultStationConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<DefaultStationConfiguration, DefaultStationConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument resolves to the generic base method of the same name
			// rather than to this override.
			return HandleObjectsFoundMessageReturnResultsImpl<DefaultStationConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<DefaultStationConfiguration, DefaultStationConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<DefaultStationConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<DefaultStationConfiguration, DefaultStationConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<DefaultStationConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<DefaultStationConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<DefaultStationConfigurationCacheData>(xmlString);
		}
	}
}
