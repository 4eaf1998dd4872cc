/*
 * Ties ConfigurationWatchedObjectsCache to AttendantOutboundProfileConfiguration, with
 * AttendantOutboundProfileConfigurationCacheData as the data type each helper works with. Every
 * handler forwards the incoming XML string, and a watcher where one is given, to the matching
 * generic base method. The objects-found handler returns that method's results; the other four
 * return nothing.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class AttendantOutboundProfileConfigurationCache : ConfigurationWatchedObjectsCache<AttendantOutboundProfileConfiguration, AttendantOutboundProfileConfiguration.Property>
    {
        /// <summary>
        /// The constructor only hands the manager to the base class; no fields are added.
        /// </summary>
        public AttendantOutboundProfileConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<AttendantOutboundProfileConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AttendantOutboundProfileConfiguration, AttendantOutboundProfileConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument makes the compiler pick the base class's generic method
            // of the same name instead of this override.
            return HandleObjectsFoundMessageReturnResultsImpl<AttendantOutboundProfileConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// cacher has the same IConfigurationWatcher type that the watch handler receives as
        /// watcher.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AttendantOutboundProfileConfiguration, AttendantOutboundProfileConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<AttendantOutboundProfileConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AttendantOutboundProfileConfiguration, AttendantOutboundProfileConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<AttendantOutboundProfileConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<AttendantOutboundProfileConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<AttendantOutboundProfileConfigurationCacheData>(xmlString);
        }
    }
}
