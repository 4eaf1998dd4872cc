/*
 * Ties the watched-objects cache to custom button configurations. Each override forwards its XML
 * string, plus the watcher or cacher where there is one, to a base-class helper, with
 * CustomButtonConfigurationCacheData as the type argument. The parsing and bookkeeping stay in the
 * base.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class CustomButtonConfigurationCache : ConfigurationWatchedObjectsCache<CustomButtonConfiguration, CustomButtonConfiguration.Property>
	{
		/// <summary>
		/// Only hands the configuration manager to the base constructor.
		/// </summary>
		public CustomButtonConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<CustomButtonConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<CustomButtonConfiguration, CustomButtonConfiguration.Property> watcher, string xmlString)
		{
			// The type argument binds this to the generic overload of the same name, so the
			// override does not call itself.
			return HandleObjectsFoundMessageReturnResultsImpl<CustomButtonConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<CustomButtonConfiguration, CustomButtonConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<CustomButtonConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<CustomButtonConfiguration, CustomButtonConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<CustomButtonConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<CustomButtonConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<CustomButtonConfigurationCacheData>(xmlString);
		}
	}
}
