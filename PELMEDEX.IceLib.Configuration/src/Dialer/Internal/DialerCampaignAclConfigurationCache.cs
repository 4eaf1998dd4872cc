/*
 * Forwards every configuration message about campaign ACL objects, still as an XML string, to the
 * matching shared routine of ConfigurationWatchedObjectsCache, with
 * DialerCampaignAclConfigurationCacheData as the type argument. Only found, cache and watch
 * messages are handed a watcher, while updates and removals are handled from the XML alone.
 */
using System.Collections.Generic;


namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
	/// <summary>
	/// A cache used for specifically caching or watching multiple campaign ACL objects.
	/// </summary>
	internal class DialerCampaignAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerCampaignAclConfiguration, DialerCampaignAclConfiguration.Property>
	{
		public DialerCampaignAclConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}


		internal override IEnumerable<DialerCampaignAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerCampaignAclConfiguration, DialerCampaignAclConfiguration.Property> watcher, string xmlString)
		{
			// The type argument picks the generic overload rather than this override, so the call
			// does not recurse.
			return HandleObjectsFoundMessageReturnResultsImpl<DialerCampaignAclConfigurationCacheData>(watcher, xmlString);
		}
		

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerCampaignAclConfiguration, DialerCampaignAclConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<DialerCampaignAclConfigurationCacheData>(cacher, xmlString);
		}


		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerCampaignAclConfiguration, DialerCampaignAclConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<DialerCampaignAclConfigurationCacheData>(watcher, xmlString);
		}


		/// <summary>
		/// No watcher is passed here, so the base routine gets nothing but the XML for an update.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<DialerCampaignAclConfigurationCacheData>(xmlString);
		}


		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<DialerCampaignAclConfigurationCacheData>(xmlString);
		}
	}
}
