/*
 * Adapts the shared watched-objects cache to CtiConfiguration objects. Each override forwards the
 * watcher and XML string to a base-class helper typed with CtiConfigurationCacheData. The found,
 * cache, watch and update messages go to the standard helpers.
 */
namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
	internal class CtiConfigurationCache : ConfigurationWatchedObjectsCache<CtiConfiguration, CtiConfiguration.Property>
	{
		public CtiConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		internal override System.Collections.Generic.IEnumerable<CtiConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<CtiConfiguration, CtiConfiguration.Property> watcher, string xmlString)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<CtiConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<CtiConfiguration, CtiConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<CtiConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<CtiConfiguration, CtiConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<CtiConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<CtiConfigurationCacheData>(xmlString);
		}

		/// <summary>
		/// Removal is the one path that uses the WithSubObject helper instead of the Standard one.
		/// Changing it would change how removal messages for CTI configurations are processed.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplWithSubObject<CtiConfigurationCacheData>(xmlString);
		}
	}
}
