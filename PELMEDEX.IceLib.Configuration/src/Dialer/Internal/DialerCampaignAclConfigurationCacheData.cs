/*
 * Holds the cached data for one dialer campaign ACL configuration object. It gives the base class
 * an empty map of property definitions, can be duplicated through its copy constructor, and wraps
 * itself in a DialerCampaignAclConfiguration for callers.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerCampaignAclConfigurationCacheData : CacheData<DialerCampaignAclConfiguration, DialerCampaignAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerCampaignAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer is empty, so each call returns a new map with no property
            // definitions registered for this type.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerCampaignAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerCampaignAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerCampaignAclConfigurationCacheData(DialerCampaignAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerCampaignAclConfiguration GetWrapperObject()
        {
            return new DialerCampaignAclConfiguration(this);
        }
        public override object Clone()
        {
            return new DialerCampaignAclConfigurationCacheData(this);
        }
    }
}
