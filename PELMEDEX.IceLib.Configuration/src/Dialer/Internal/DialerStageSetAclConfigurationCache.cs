using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerStageSetAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerStageSetAclConfiguration, DialerStageSetAclConfiguration.Property>
    {
        public DialerStageSetAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerStageSetAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerStageSetAclConfiguration, DialerStageSetAclConfiguration.Property> watcher, string xmlString)
        {
            // Supplying the type argument makes the compiler pick the generic base overload
            // instead of this override, so there is no recursion.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerStageSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerStageSetAclConfiguration, DialerStageSetAclConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<DialerStageSetAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerStageSetAclConfiguration, DialerStageSetAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerStageSetAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Only XML is forwarded here, because update messages have no watcher.
            HandleObjectsUpdatedMessageImplStandard<DialerStageSetAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<DialerStageSetAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerStageSetAclConfigurationCacheData : CacheData<DialerStageSetAclConfiguration, DialerStageSetAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerStageSetAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer is empty, so each call creates a separate map that holds no entries.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerStageSetAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerStageSetAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerStageSetAclConfigurationCacheData(DialerStageSetAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerStageSetAclConfiguration GetWrapperObject()
        {
            return new DialerStageSetAclConfiguration(this);
        }
        public override object Clone()
        {
            // Returns a new instance that the copy constructor builds from this one.
            return new DialerStageSetAclConfigurationCacheData(this);
        }
    }
}
