/*
 * Binds UserConfiguration objects to a ConfigurationWatchedObjectsCache. The constructor only
 * passes the ConfigurationManager to the base. Each of the five Impl overrides forwards its
 * watcher and XML string, or the XML alone, to the matching generic base helper, with
 * UserConfigurationCacheData as the type argument. The cache declares no fields, so any state
 * lives in the base.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class UserConfigurationCache : ConfigurationWatchedObjectsCache<UserConfiguration, UserConfiguration.Property>
    {
        public UserConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Returns the sequence produced by the generic overload without filtering or wrapping it.
        /// </summary>
        internal override IEnumerable<UserConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<UserConfiguration, UserConfiguration.Property> watcher, string xmlString)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<UserConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<UserConfiguration, UserConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<UserConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<UserConfiguration, UserConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<UserConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<UserConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<UserConfigurationCacheData>(xmlString);
        }
    }
}
