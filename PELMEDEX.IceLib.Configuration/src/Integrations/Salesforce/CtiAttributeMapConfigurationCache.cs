/*
 * Adapts the shared watched-objects cache to CTI attribute map configuration objects. Each message
 * handler passes its arguments unchanged to the matching base-class helper, with
 * CtiAttributeMapConfigurationCacheData as the type argument, so the helper works with this type's
 * cache data. The class holds no fields of its own.
 */
namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
	internal class CtiAttributeMapConfigurationCache : ConfigurationWatchedObjectsCache<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>
	{
		public CtiAttributeMapConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		/// <summary>
		/// Unlike the other handlers, this one also receives parentConfigurationId and passes it
		/// through to the base helper with the watcher and XML string.
		/// CtiAttributeMapConfigurationCacheData stores a matching ParentConfigurationId.
		/// </summary>
		internal override System.Collections.Generic.IEnumerable<CtiAttributeMapConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<CtiAttributeMapConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<CtiAttributeMapConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<CtiAttributeMapConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<CtiAttributeMapConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<CtiAttributeMapConfigurationCacheData>(xmlString);
		}
	}
}
