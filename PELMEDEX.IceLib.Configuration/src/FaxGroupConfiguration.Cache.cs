/*
 * Specialises the watched-objects cache for fax group configurations. Each override hands its XML
 * string, and any watcher or cacher, to a standard base helper. FaxGroupConfigurationCacheData is
 * the type argument that tells the helper which cache-data class to use.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class FaxGroupConfigurationCache : ConfigurationWatchedObjectsCache<FaxGroupConfiguration, FaxGroupConfiguration.Property>
	{
		/// <summary>
		/// Only forwards the configuration manager to the base constructor.
		/// </summary>
		public FaxGroupConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<FaxGroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<FaxGroupConfiguration, FaxGroupConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument resolves this to the generic base overload, so the
			// override does not call itself.
			return HandleObjectsFoundMessageReturnResultsImpl<FaxGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<FaxGroupConfiguration, FaxGroupConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<FaxGroupConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<FaxGroupConfiguration, FaxGroupConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<FaxGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<FaxGroupConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<FaxGroupConfigurationCacheData>(xmlString);
		}
	}
}
