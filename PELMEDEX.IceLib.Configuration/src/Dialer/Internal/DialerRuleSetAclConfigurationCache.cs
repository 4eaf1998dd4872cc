using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerRuleSetAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerRuleSetAclConfiguration, DialerRuleSetAclConfiguration.Property>
    {
        public DialerRuleSetAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerRuleSetAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerRuleSetAclConfiguration, DialerRuleSetAclConfiguration.Property> watcher, string xmlString)
        {
            // The generic type argument makes this resolve to the base's generic overload rather
            // than to this method, and its results are returned unchanged.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerRuleSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerRuleSetAclConfiguration, DialerRuleSetAclConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<DialerRuleSetAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerRuleSetAclConfiguration, DialerRuleSetAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerRuleSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<DialerRuleSetAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<DialerRuleSetAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerRuleSetAclConfigurationCacheData : CacheData<DialerRuleSetAclConfiguration, DialerRuleSetAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerRuleSetAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // No entries are added, so the base receives an empty definition map for this type.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerRuleSetAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerRuleSetAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerRuleSetAclConfigurationCacheData(DialerRuleSetAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        /// <summary>
        /// Each call makes a new wrapper around this data, so two calls give two distinct wrapper
        /// instances.
        /// </summary>
        public override DialerRuleSetAclConfiguration GetWrapperObject()
        {
            return new DialerRuleSetAclConfiguration(this);
        }
        public override object Clone()
        {
            return new DialerRuleSetAclConfigurationCacheData(this);
        }
    }
}
