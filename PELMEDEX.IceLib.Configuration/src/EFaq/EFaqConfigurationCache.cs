using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.EFaq
{
    class EFaqConfigurationCache : ConfigurationWatchedObjectsCache<EFaqConfiguration, EFaqConfiguration.Property>
    {
        public EFaqConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<EFaqConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<EFaqConfiguration, EFaqConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument resolves to the generic base overload of this name, so
            // this call is not recursive.
            return HandleObjectsFoundMessageReturnResultsImpl<EFaqConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<EFaqConfiguration, EFaqConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<EFaqConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<EFaqConfiguration, EFaqConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<EFaqConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<EFaqConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<EFaqConfigurationCacheData>(xmlString);
        }
    }

    class EFaqConfigurationCacheData : CacheData<EFaqConfiguration, EFaqConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<EFaqConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer is empty, so no property definitions are registered.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<EFaqConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public EFaqConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public EFaqConfigurationCacheData(EFaqConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override EFaqConfiguration GetWrapperObject()
        {
            // Creates a new wrapper around this data on every call.
            return new EFaqConfiguration(this);
        }
        public override object Clone()
        {
            return new EFaqConfigurationCacheData(this);
        }
    }
}
