/*
 * Forwards workgroup configuration messages to the generic handlers of
 * ConfigurationWatchedObjectsCache, with WorkgroupConfigurationCacheData as the type argument on
 * each call. Found, cache, watch and update messages go to the same helpers as in the sibling
 * caches, and only removal differs.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Workgroup Configuration Cache basic implementation.
    /// </summary>
    internal class WorkgroupConfigurationCache : ConfigurationWatchedObjectsCache<WorkgroupConfiguration, WorkgroupConfiguration.Property>
    {
		/// <summary>
		/// Only passes the manager to the base constructor; no state is kept here.
		/// </summary>
		public WorkgroupConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{}
		
		internal override IEnumerable<WorkgroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<WorkgroupConfiguration, WorkgroupConfiguration.Property> watcher, string xmlString)
		{
            return HandleObjectsFoundMessageReturnResultsImpl<WorkgroupConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<WorkgroupConfiguration, WorkgroupConfiguration.Property> cacher, string xmlString)
		{
            HandleObjectsToCacheImplStandard<WorkgroupConfigurationCacheData>(cacher, xmlString);
		}
		
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<WorkgroupConfiguration, WorkgroupConfiguration.Property> watcher, string xmlString)
		{
            HandleObjectsToWatchImplStandard<WorkgroupConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
            HandleObjectsUpdatedMessageImplStandard<WorkgroupConfigurationCacheData>(xmlString);
		}

		/// <summary>
		/// Removal calls HandleObjectsRemovedMessageImplWithSubObject, where every other cache in
		/// these files calls HandleObjectsRemovedMessageImplStandard. A change here must keep that
		/// variant.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
            HandleObjectsRemovedMessageImplWithSubObject<WorkgroupConfigurationCacheData>(xmlString);
		}
   }
}
