/*
 * A cache for AccountCodesConfiguration objects. Each of its five handlers passes the raw XML
 * string, and the watcher where one is given, to a generic base helper with
 * AccountCodesConfigurationCacheData as the type argument. The wrapper and data types named here,
 * with the plural "Codes", are separate from the singular account code cache.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	internal class AccountCodesConfigurationCache : ConfigurationWatchedObjectsCache<AccountCodesConfiguration, AccountCodesConfiguration.Property>
	{
		public AccountCodesConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		/// <summary>
		/// This calls the generic base overload selected by its type argument and does not recurse
		/// into this override.
		/// </summary>
		internal override IEnumerable<AccountCodesConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AccountCodesConfiguration, AccountCodesConfiguration.Property> watcher, string xmlString)
		{
			return HandleObjectsFoundMessageReturnResultsImpl<AccountCodesConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AccountCodesConfiguration, AccountCodesConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<AccountCodesConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AccountCodesConfiguration, AccountCodesConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<AccountCodesConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<AccountCodesConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<AccountCodesConfigurationCacheData>(xmlString);
		}
	}
}
