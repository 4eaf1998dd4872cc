using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerZoneSetAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerZoneSetAclConfiguration, DialerZoneSetAclConfiguration.Property>
    {
        public DialerZoneSetAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerZoneSetAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerZoneSetAclConfiguration, DialerZoneSetAclConfiguration.Property> watcher, string xmlString)
        {
            // The explicit generic argument binds this call to the base's generic overload, not
            // back to this override.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerZoneSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerZoneSetAclConfiguration, DialerZoneSetAclConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<DialerZoneSetAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerZoneSetAclConfiguration, DialerZoneSetAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerZoneSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<DialerZoneSetAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Remove messages carry only XML, and the handler passes it on unchanged.
            HandleObjectsRemovedMessageImplStandard<DialerZoneSetAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerZoneSetAclConfigurationCacheData : CacheData<DialerZoneSetAclConfiguration, DialerZoneSetAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerZoneSetAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer has no entries, so the base gets an empty definition map.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerZoneSetAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerZoneSetAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerZoneSetAclConfigurationCacheData(DialerZoneSetAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerZoneSetAclConfiguration GetWrapperObject()
        {
            // Each call wraps this data in a new DialerZoneSetAclConfiguration.
            return new DialerZoneSetAclConfiguration(this);
        }
        public override object Clone()
        {
            return new DialerZoneSetAclConfigurationCacheData(this);
        }
    }
}
