/*
 * Sends wrap-up category messages through the generic handlers that
 * ConfigurationWatchedObjectsCache provides, naming WrapUpCategoryConfigurationCacheData as the
 * data class in every call. Found messages return the resulting WrapUpCategoryConfiguration
 * objects. Cache, watch, update and removal messages return nothing, and removal uses the Standard
 * helper.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cache class for the cache data of type WrapUpCategory.
	/// </summary>
	internal class WrapUpCategoryConfigurationCache : ConfigurationWatchedObjectsCache<WrapUpCategoryConfiguration, WrapUpCategoryConfiguration.Property>
	{
		/// <summary>
		/// Holds no fields; everything it needs comes from the manager passed to the base
		/// constructor.
		/// </summary>
		public WrapUpCategoryConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{}
		
		internal override IEnumerable<WrapUpCategoryConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<WrapUpCategoryConfiguration, WrapUpCategoryConfiguration.Property> watcher, string xmlString)
		{			
			return HandleObjectsFoundMessageReturnResultsImpl<WrapUpCategoryConfigurationCacheData>(watcher, xmlString);
		}
		
		/// <summary>
		/// The parameter is named cacher here but has the same watcher interface type as the watch
		/// handler below, and both go to Standard helpers.
		/// </summary>
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<WrapUpCategoryConfiguration, WrapUpCategoryConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<WrapUpCategoryConfigurationCacheData>(cacher, xmlString);
		}
		
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<WrapUpCategoryConfiguration, WrapUpCategoryConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<WrapUpCategoryConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<WrapUpCategoryConfigurationCacheData>(xmlString);
		}
		
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<WrapUpCategoryConfigurationCacheData>(xmlString);
		}
	}
}
