/*
 * Binds the generic watched-objects cache to SIP bridge configurations. Every override forwards
 * its XML string, with the watcher where one is given, to the base helper of the same role, using
 * SipBridgeConfigurationCacheData as the type argument. The found handler returns the base
 * helper's result, while caching, watching, update and removal handling return nothing.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class SipBridgeConfigurationCache : ConfigurationWatchedObjectsCache<SipBridgeConfiguration, SipBridgeConfiguration.Property>
    {
        #region Constructors

        public SipBridgeConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Internal Methods

        internal override IEnumerable<SipBridgeConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SipBridgeConfiguration, SipBridgeConfiguration.Property> watcher, string xmlString)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<SipBridgeConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SipBridgeConfiguration, SipBridgeConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<SipBridgeConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SipBridgeConfiguration, SipBridgeConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<SipBridgeConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<SipBridgeConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal takes the Standard helper path, not the WithSubObject one used for
            // schedules.
            HandleObjectsRemovedMessageImplStandard<SipBridgeConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
