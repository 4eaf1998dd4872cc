/*
 * Adapts the shared watched-objects cache to OCS status message configuration. All five handlers
 * (found, cache, watch, updated and removed) hand the watcher and XML string unchanged to the
 * corresponding base helper. The type argument
 * OfficeCommunicationServerStatusMessageConfigurationCacheData selects the cache data class each
 * helper is bound to. The class keeps no fields, so its only state lives in the base built from
 * the ConfigurationManager.
 */
namespace PELMEDEX.IceLib.Configuration.OCS
{
	internal class OfficeCommunicationServerStatusMessageConfigurationCache : ConfigurationWatchedObjectsCache<OfficeCommunicationServerStatusMessageConfiguration, OfficeCommunicationServerStatusMessageConfiguration.Property>
	{
		public OfficeCommunicationServerStatusMessageConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		/// <summary>
		/// Yields OfficeCommunicationServerStatusMessageConfiguration results straight from the
		/// base helper, with no filtering or transformation added here.
		/// </summary>
		internal override System.Collections.Generic.IEnumerable<OfficeCommunicationServerStatusMessageConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<OfficeCommunicationServerStatusMessageConfiguration, OfficeCommunicationServerStatusMessageConfiguration.Property> watcher, string xmlString)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<OfficeCommunicationServerStatusMessageConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<OfficeCommunicationServerStatusMessageConfiguration, OfficeCommunicationServerStatusMessageConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<OfficeCommunicationServerStatusMessageConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<OfficeCommunicationServerStatusMessageConfiguration, OfficeCommunicationServerStatusMessageConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<OfficeCommunicationServerStatusMessageConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<OfficeCommunicationServerStatusMessageConfigurationCacheData>(xmlString);
		}

		/// <summary>
		/// Removal uses the Standard helper, not the sub-object variant.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<OfficeCommunicationServerStatusMessageConfigurationCacheData>(xmlString);
		}
	}
}
