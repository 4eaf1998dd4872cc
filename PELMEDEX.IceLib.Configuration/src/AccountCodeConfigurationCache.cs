/*
 * A cache for account code configurations that handles found, cache, watch, updated and removed
 * XML strings. Each override hands its input to a generic base helper, with
 * AccountCodeConfigurationCacheData as the type the helper works with.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class AccountCodeConfigurationCache : ConfigurationWatchedObjectsCache<AccountCodeConfiguration, AccountCodeConfiguration.Property>
	{
		public AccountCodeConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		/// <summary>
		/// This resolves to the generic base overload rather than calling itself, because the type
		/// argument selects a different method. The results are AccountCodeConfiguration objects
		/// produced through the data type named here.
		/// </summary>
		internal override IEnumerable<AccountCodeConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AccountCodeConfiguration, AccountCodeConfiguration.Property> watcher, string xmlString)
		{
			return HandleObjectsFoundMessageReturnResultsImpl<AccountCodeConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AccountCodeConfiguration, AccountCodeConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<AccountCodeConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AccountCodeConfiguration, AccountCodeConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<AccountCodeConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<AccountCodeConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<AccountCodeConfigurationCacheData>(xmlString);
		}
	}
}
