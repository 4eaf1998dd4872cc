/*
 * Connects the shared watched-objects cache to AttendantInboundProfileConfiguration objects by
 * naming AttendantInboundProfileConfigurationCacheData as the per-object data type. Each of the
 * five message handlers passes its XML string, unchanged, to a generic helper in
 * ConfigurationWatchedObjectsCache. Only the found handler returns results; the to-cache,
 * to-watch, updated and removed handlers return nothing.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class AttendantInboundProfileConfigurationCache : ConfigurationWatchedObjectsCache<AttendantInboundProfileConfiguration, AttendantInboundProfileConfiguration.Property>
    {
        /// <summary>
        /// The manager goes straight to the base class, and this subclass keeps no state of its
        /// own.
        /// </summary>
        public AttendantInboundProfileConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<AttendantInboundProfileConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AttendantInboundProfileConfiguration, AttendantInboundProfileConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument binds this call to the base class's generic overload of
            // the same name, so it does not recurse into this override.
            return HandleObjectsFoundMessageReturnResultsImpl<AttendantInboundProfileConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// The parameter is called cacher, but it has the same watcher interface type as the other
        /// handlers.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AttendantInboundProfileConfiguration, AttendantInboundProfileConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<AttendantInboundProfileConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AttendantInboundProfileConfiguration, AttendantInboundProfileConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<AttendantInboundProfileConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<AttendantInboundProfileConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<AttendantInboundProfileConfigurationCacheData>(xmlString);
        }
    }
}
