using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerPolicySetAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerPolicySetAclConfiguration, DialerPolicySetAclConfiguration.Property>
    {
        public DialerPolicySetAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerPolicySetAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerPolicySetAclConfiguration, DialerPolicySetAclConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument picks the generic base overload of the same name, so this
            // call does not recurse into this override.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerPolicySetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerPolicySetAclConfiguration, DialerPolicySetAclConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<DialerPolicySetAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerPolicySetAclConfiguration, DialerPolicySetAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerPolicySetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<DialerPolicySetAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<DialerPolicySetAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerPolicySetAclConfigurationCacheData : CacheData<DialerPolicySetAclConfiguration, DialerPolicySetAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerPolicySetAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer is empty, so each call gives a fresh map with no property
            // definitions.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerPolicySetAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerPolicySetAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerPolicySetAclConfigurationCacheData(DialerPolicySetAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerPolicySetAclConfiguration GetWrapperObject()
        {
            return new DialerPolicySetAclConfiguration(this);
        }
        /// <summary>
        /// Returns a new data object that the copy constructor builds from this one.
        /// </summary>
        public override object Clone()
        {
            return new DialerPolicySetAclConfigurationCacheData(this);
        }
    }
}
