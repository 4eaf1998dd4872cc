/*
 * Adapts the generic watched-objects cache to access control group configurations. Each of the
 * five message handlers passes the raw XML string, unchanged, to the matching generic helper of
 * the base class, with AccessControlGroupConfigurationCacheData as the type argument. The class
 * holds no state of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class AccessControlGroupConfigurationCache : ConfigurationWatchedObjectsCache<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property>
	{
		public AccessControlGroupConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		/// <summary>
		/// Only the objects-found handler returns the resulting objects. The other four handlers
		/// return nothing.
		/// </summary>
		internal override IEnumerable<AccessControlGroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property> watcher, string xmlString)
		{
			// This call binds to the base class's generic overload of the same name because of the
			// explicit type argument, so it does not call this method again.
			return this.HandleObjectsFoundMessageReturnResultsImpl<AccessControlGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<AccessControlGroupConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AccessControlGroupConfiguration, AccessControlGroupConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<AccessControlGroupConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<AccessControlGroupConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<AccessControlGroupConfigurationCacheData>(xmlString);
		}
	}
}
