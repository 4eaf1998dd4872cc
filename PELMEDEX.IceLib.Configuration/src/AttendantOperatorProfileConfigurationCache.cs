/*
 * Specialises the generic watched-objects cache for AttendantOperatorProfileConfiguration. It does
 * this by supplying AttendantOperatorProfileConfigurationCacheData as the type argument to every
 * base helper. The found, to-cache, to-watch, updated and removed handlers all forward their raw
 * XML string without inspecting it. The found handler alone hands back a sequence of
 * AttendantOperatorProfileConfiguration results.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class AttendantOperatorProfileConfigurationCache : ConfigurationWatchedObjectsCache<AttendantOperatorProfileConfiguration, AttendantOperatorProfileConfiguration.Property>
    {
        /// <summary>
        /// There is nothing to initialise here; the configuration manager is only passed on to the
        /// base constructor.
        /// </summary>
        public AttendantOperatorProfileConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<AttendantOperatorProfileConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<AttendantOperatorProfileConfiguration, AttendantOperatorProfileConfiguration.Property> watcher, string xmlString)
        {
            // The type argument is what selects the base class's generic overload rather than this
            // non-generic override, so the call cannot loop back here.
            return HandleObjectsFoundMessageReturnResultsImpl<AttendantOperatorProfileConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// The watcher interface is named cacher here, but it is passed on exactly as the other
        /// handlers pass theirs.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<AttendantOperatorProfileConfiguration, AttendantOperatorProfileConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<AttendantOperatorProfileConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<AttendantOperatorProfileConfiguration, AttendantOperatorProfileConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<AttendantOperatorProfileConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<AttendantOperatorProfileConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<AttendantOperatorProfileConfigurationCacheData>(xmlString);
        }
    }
}
