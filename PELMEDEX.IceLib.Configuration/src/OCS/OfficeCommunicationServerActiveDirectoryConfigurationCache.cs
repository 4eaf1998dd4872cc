/*
 * Binds the shared watched-objects cache to OCS Active Directory configuration objects. Each of
 * the five handlers (objects found, objects to cache, objects to watch, updated and removed)
 * passes its arguments straight to the matching base-class helper. The helper's type argument,
 * OfficeCommunicationServerActiveDirectoryConfigurationCacheData, ties the parsed entries to this
 * configuration type. The class declares no fields, so any state is whatever the base keeps from
 * the ConfigurationManager given to the constructor.
 */
namespace PELMEDEX.IceLib.Configuration.OCS
{
	internal class OfficeCommunicationServerActiveDirectoryConfigurationCache : ConfigurationWatchedObjectsCache<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property>
	{
		public OfficeCommunicationServerActiveDirectoryConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		/// <summary>
		/// Returns the base helper's sequence unchanged. Its element type is the public
		/// configuration wrapper, not the cache data class used as the type argument.
		/// </summary>
		internal override System.Collections.Generic.IEnumerable<OfficeCommunicationServerActiveDirectoryConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property> watcher, string xmlString)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<OfficeCommunicationServerActiveDirectoryConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// The parameter is named cacher here, but it has the same watcher interface type that the
		/// other handlers receive.
		/// </summary>
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<OfficeCommunicationServerActiveDirectoryConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<OfficeCommunicationServerActiveDirectoryConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<OfficeCommunicationServerActiveDirectoryConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<OfficeCommunicationServerActiveDirectoryConfigurationCacheData>(xmlString);
		}
	}
}
