using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerSkillSetAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerSkillSetAclConfiguration, DialerSkillSetAclConfiguration.Property>
    {
        /// <summary>
        /// The ConfigurationManager is passed straight to the base class, and this class keeps no
        /// state of its own.
        /// </summary>
        public DialerSkillSetAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerSkillSetAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerSkillSetAclConfiguration, DialerSkillSetAclConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument resolves to the generic base overload with the same name,
            // so this does not recurse.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerSkillSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerSkillSetAclConfiguration, DialerSkillSetAclConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<DialerSkillSetAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerSkillSetAclConfiguration, DialerSkillSetAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerSkillSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<DialerSkillSetAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<DialerSkillSetAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerSkillSetAclConfigurationCacheData : CacheData<DialerSkillSetAclConfiguration, DialerSkillSetAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerSkillSetAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // No property definitions are listed, so the map handed to the base is empty.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerSkillSetAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerSkillSetAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerSkillSetAclConfigurationCacheData(DialerSkillSetAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerSkillSetAclConfiguration GetWrapperObject()
        {
            // Returns a new wrapper around this data each time it is called.
            return new DialerSkillSetAclConfiguration(this);
        }
        public override object Clone()
        {
            return new DialerSkillSetAclConfigurationCacheData(this);
        }
    }
}
