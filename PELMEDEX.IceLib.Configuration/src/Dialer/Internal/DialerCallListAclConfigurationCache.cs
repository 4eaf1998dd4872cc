/*
 * Handles configuration messages for call list ACL objects by forwarding each one, as its raw XML
 * string, to a shared routine of ConfigurationWatchedObjectsCache with
 * DialerCallListAclConfigurationCacheData as the type argument. Found, cache and watch messages
 * carry the watcher that asked for them, while update and removal messages carry only the XML.
 */
using System.Collections.Generic;


namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
	/// <summary>
	/// A cache used for specifically caching or watching multiple call list ACL objects.
	/// </summary>
	internal class DialerCallListAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerCallListAclConfiguration, DialerCallListAclConfiguration.Property>
	{
		/// <summary>
		/// Only hands the manager to the base cache; the class keeps no fields of its own.
		/// </summary>
		public DialerCallListAclConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}
		

		internal override IEnumerable<DialerCallListAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerCallListAclConfiguration, DialerCallListAclConfiguration.Property> watcher, string xmlString)
		{
			// Calls the generic overload of the same name, not this override, so it does not
			// recurse, and its result is returned as is.
			return HandleObjectsFoundMessageReturnResultsImpl<DialerCallListAclConfigurationCacheData>(watcher, xmlString);
		}
		

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerCallListAclConfiguration, DialerCallListAclConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<DialerCallListAclConfigurationCacheData>(cacher, xmlString);
		}


		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerCallListAclConfiguration, DialerCallListAclConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<DialerCallListAclConfigurationCacheData>(watcher, xmlString);
		}


		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<DialerCallListAclConfigurationCacheData>(xmlString);
		}


		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<DialerCallListAclConfigurationCacheData>(xmlString);
		}
	}
}
