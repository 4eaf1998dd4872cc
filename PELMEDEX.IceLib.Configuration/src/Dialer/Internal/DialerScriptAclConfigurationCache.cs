using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerScriptAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerScriptAclConfiguration, DialerScriptAclConfiguration.Property>
    {
        public DialerScriptAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerScriptAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerScriptAclConfiguration, DialerScriptAclConfiguration.Property> watcher, string xmlString)
        {
            // Because the type argument is explicit, this binds to the base's generic overload and
            // not recursively to this method.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerScriptAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerScriptAclConfiguration, DialerScriptAclConfiguration.Property> cacher, string xmlString)
        {
            // The parameter is named cacher but has the same watcher interface type as in the
            // other handlers.
            HandleObjectsToCacheImplStandard<DialerScriptAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerScriptAclConfiguration, DialerScriptAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerScriptAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<DialerScriptAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<DialerScriptAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerScriptAclConfigurationCacheData : CacheData<DialerScriptAclConfiguration, DialerScriptAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerScriptAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer has no entries, so the base gets an empty map on every construction.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerScriptAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerScriptAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerScriptAclConfigurationCacheData(DialerScriptAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerScriptAclConfiguration GetWrapperObject()
        {
            return new DialerScriptAclConfiguration(this);
        }
        public override object Clone()
        {
            // Clone goes through the copy constructor, which hands this instance to the base copy
            // constructor.
            return new DialerScriptAclConfigurationCacheData(this);
        }
    }
}
