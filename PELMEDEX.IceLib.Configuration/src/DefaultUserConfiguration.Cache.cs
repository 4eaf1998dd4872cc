/*
 * Connects the watched-objects cache to default user configurations. Each override is a single
 * call to a standard base helper, passing along its XML string and any watcher or cacher. The
 * overrides add only DefaultUserConfigurationCacheData as the type argument.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class DefaultUserConfigurationCache : ConfigurationWatchedObjectsCache<DefaultUserConfiguration, DefaultUserConfiguration.Property>
	{
		/// <summary>
		/// Only passes the configuration manager on to the base.
		/// </summary>
		public DefaultUserConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<DefaultUserConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<DefaultUserConfiguration, DefaultUserConfiguration.Property> watcher, string xmlString)
		{
			// Because the type argument is explicit, this binds to the generic base overload
			// instead of recursing.
			return HandleObjectsFoundMessageReturnResultsImpl<DefaultUserConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<DefaultUserConfiguration, DefaultUserConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<DefaultUserConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<DefaultUserConfiguration, DefaultUserConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<DefaultUserConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<DefaultUserConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<DefaultUserConfigurationCacheData>(xmlString);
		}
	}
}
