/*
 * Binds the base watch and cache handling to license allocation configuration objects. Each
 * override is a one-line forward to a base helper. It passes
 * LicenseAllocationConfigurationCacheData as the type argument, together with the XML string and,
 * for handlers that have one, the watcher. Only the found-message handler returns anything: the
 * objects the base produces.
 */
using System.Collections.Generic;

using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.Configuration
{
	internal class LicenseAllocationConfigurationCache : ConfigurationWatchedObjectsCache<LicenseAllocationConfiguration, LicenseAllocationConfiguration.Property>
	{
		public LicenseAllocationConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}
		
		internal override IEnumerable<LicenseAllocationConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<LicenseAllocationConfiguration, LicenseAllocationConfiguration.Property> watcher, string xmlString)
		{
			// Calls the generic base overload of this name rather than recursing into this
			// override.
			return base.HandleObjectsFoundMessageReturnResultsImpl<LicenseAllocationConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<LicenseAllocationConfiguration, LicenseAllocationConfiguration.Property> cacher, string xmlString)
		{
			base.HandleObjectsToCacheImplStandard<LicenseAllocationConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<LicenseAllocationConfiguration, LicenseAllocationConfiguration.Property> watcher, string xmlString)
		{
			// The watch and cache requests differ only in which Standard helper they reach; both
			// take the same watcher type.
			base.HandleObjectsToWatchImplStandard<LicenseAllocationConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and removal messages reach their base helpers with the XML string alone.
			base.HandleObjectsUpdatedMessageImplStandard<LicenseAllocationConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<LicenseAllocationConfigurationCacheData>(xmlString);
		}
	}
}
