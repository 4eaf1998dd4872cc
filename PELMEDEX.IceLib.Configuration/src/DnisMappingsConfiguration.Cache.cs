/*
 * Fits the watched-objects cache to DnisMappings configurations. Every handler passes its XML
 * string, with any watcher or cacher, to a standard base helper.
 * DnisMappingsConfigurationCacheData is supplied as the type argument so the helper works with
 * that cache-data class.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class DnisMappingsConfigurationCache : ConfigurationWatchedObjectsCache<DnisMappingsConfiguration, DnisMappingsConfiguration.Property>
	{
		/// <summary>
		/// Hands the configuration manager to the base and holds no state here.
		/// </summary>
		public DnisMappingsConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<DnisMappingsConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<DnisMappingsConfiguration, DnisMappingsConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument makes this call go to the generic base overload, not back
			// into this override.
			return HandleObjectsFoundMessageReturnResultsImpl<DnisMappingsConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<DnisMappingsConfiguration, DnisMappingsConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<DnisMappingsConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<DnisMappingsConfiguration, DnisMappingsConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<DnisMappingsConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<DnisMappingsConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<DnisMappingsConfigurationCacheData>(xmlString);
		}
	}
}
