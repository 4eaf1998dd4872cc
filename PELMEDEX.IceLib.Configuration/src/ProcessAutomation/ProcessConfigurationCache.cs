/*
 * Adapts the shared watched-objects cache to process automation configuration. Each of the five
 * handlers forwards the watcher and XML string directly to its base helper, using
 * ProcessConfigurationCacheData as the type argument. No fields or extra logic live here.
 */
namespace PELMEDEX.IceLib.Configuration.ProcessAutomation
{
	internal class ProcessConfigurationCache : ConfigurationWatchedObjectsCache<ProcessConfiguration, ProcessConfiguration.Property>
	{
		public ProcessConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<ProcessConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ProcessConfiguration, ProcessConfiguration.Property> watcher, string xmlString)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<ProcessConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ProcessConfiguration, ProcessConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<ProcessConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ProcessConfiguration, ProcessConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<ProcessConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<ProcessConfigurationCacheData>(xmlString);
		}

		/// <summary>
		/// Removal uses the Standard helper, as do the other handlers in this class.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<ProcessConfigurationCacheData>(xmlString);
		}
	}
}
