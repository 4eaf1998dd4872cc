/*
 * Binds the generic watched-objects cache to schedule configurations. Each override passes the
 * incoming XML string, and the watcher where the signature has one, straight to a generic base
 * helper with ScheduleConfigurationCacheData as the type argument. None of the overrides holds
 * state or logic of its own, so the base helpers do the work.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ScheduleConfigurationCache : ConfigurationWatchedObjectsCache<ScheduleConfiguration, ScheduleConfiguration.Property>
    {
        #region Constructors

        public ScheduleConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Internal Methods

        internal override IEnumerable<ScheduleConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ScheduleConfiguration, ScheduleConfiguration.Property> watcher, string xmlString)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<ScheduleConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ScheduleConfiguration, ScheduleConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ScheduleConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ScheduleConfiguration, ScheduleConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ScheduleConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ScheduleConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal goes through the WithSubObject helper rather than the Standard one used for
            // updates here, with the same cache-data type. Switching it to the Standard helper
            // would change which base removal logic runs for schedules.
            HandleObjectsRemovedMessageImplWithSubObject<ScheduleConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
