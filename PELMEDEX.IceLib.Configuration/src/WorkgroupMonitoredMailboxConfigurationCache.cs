/*
 * Routes messages for mailboxes monitored by workgroups to generic helpers in
 * ConfigurationWatchedObjectsCache, with WorkgroupMonitoredMailboxConfigurationCacheData as the
 * type argument. It differs from the sibling caches in one place: the found-objects handler takes
 * a parentConfigurationId alongside the watcher and XML string.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cache class for the cache data of type WorkgroupMonitoredMailbox.
	/// </summary>
	internal class WorkgroupMonitoredMailboxConfigurationCache : ConfigurationWatchedObjectsCache<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>
	{
		/// <summary>
		/// Keeps no state; the manager goes to the base constructor.
		/// </summary>
		public WorkgroupMonitoredMailboxConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{}
		
		/// <summary>
		/// The parentConfigurationId is handed straight to the base helper. Records of this cache
		/// keep such an id in ParentConfigurationId, which SetParentConfigurationIdForChildObject
		/// sets.
		/// </summary>
		internal override IEnumerable<WorkgroupMonitoredMailboxConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
		{			
			return HandleObjectsFoundMessageReturnResultsImpl<WorkgroupMonitoredMailboxConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<WorkgroupMonitoredMailboxConfigurationCacheData>(cacher, xmlString);
		}
		
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<WorkgroupMonitoredMailboxConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<WorkgroupMonitoredMailboxConfigurationCacheData>(xmlString);
		}
		
		/// <summary>
		/// Removal uses the Standard helper, not the WithSubObject variant that
		/// WorkgroupConfigurationCache uses.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<WorkgroupMonitoredMailboxConfigurationCacheData>(xmlString);
		}
	}
}
