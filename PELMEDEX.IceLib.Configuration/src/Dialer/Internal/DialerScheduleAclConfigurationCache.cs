using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Dialer.Internal
{
    class DialerScheduleAclConfigurationCache : ConfigurationWatchedObjectsCache<DialerScheduleAclConfiguration, DialerScheduleAclConfiguration.Property>
    {
        public DialerScheduleAclConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<DialerScheduleAclConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<DialerScheduleAclConfiguration, DialerScheduleAclConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument selects the generic base overload of this name, which
            // keeps the call from looping back into this override.
            return HandleObjectsFoundMessageReturnResultsImpl<DialerScheduleAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<DialerScheduleAclConfiguration, DialerScheduleAclConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<DialerScheduleAclConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<DialerScheduleAclConfiguration, DialerScheduleAclConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<DialerScheduleAclConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update and remove messages carry no watcher, so only the XML goes to the base
            // helper.
            HandleObjectsUpdatedMessageImplStandard<DialerScheduleAclConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<DialerScheduleAclConfigurationCacheData>(xmlString);
        }
    }

    class DialerScheduleAclConfigurationCacheData : CacheData<DialerScheduleAclConfiguration, DialerScheduleAclConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<DialerScheduleAclConfiguration.Property>> LazyInitializePropertyCollection()
        {
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<DialerScheduleAclConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public DialerScheduleAclConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public DialerScheduleAclConfigurationCacheData(DialerScheduleAclConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override DialerScheduleAclConfiguration GetWrapperObject()
        {
            // A new wrapper is created on every call, and each one points to this data object.
            return new DialerScheduleAclConfiguration(this);
        }
        public override object Clone()
        {
            return new DialerScheduleAclConfigurationCacheData(this);
        }
    }
}
