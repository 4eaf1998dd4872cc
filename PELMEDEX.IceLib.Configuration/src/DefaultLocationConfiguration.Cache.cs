/*
 * Specialises the watched-objects cache for default location configurations. Every handler is a
 * single call into a standard base helper, with DefaultLocationConfigurationCacheData given as the
 * type argument. That argument is the only thing each handler adds to the call it forwards.
 */
namespace PELMEDEX.IceLib.Configuration
{
	internal class DefaultLocationConfigurationCache : ConfigurationWatchedObjectsCache<DefaultLocationConfiguration, DefaultLocationConfiguration.Property>
	{
		/// <summary>
		/// No state is kept here; the configuration manager goes to the base.
		/// </summary>
		public DefaultLocationConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<DefaultLocationConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
			IConfigurationWatcher<DefaultLocationConfiguration, DefaultLocationConfiguration.Property> watcher, string xmlString)
		{
			// Picks the generic base overload by its explicit type argument, which avoids
			// recursion into this override.
			return HandleObjectsFoundMessageReturnResultsImpl<DefaultLocationConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(
			IConfigurationWatcher<DefaultLocationConfiguration, DefaultLocationConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<DefaultLocationConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(
			IConfigurationWatcher<DefaultLocationConfiguration, DefaultLocationConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<DefaultLocationConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<DefaultLocationConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<DefaultLocationConfigurationCacheData>(xmlString);
		}
	}
}
