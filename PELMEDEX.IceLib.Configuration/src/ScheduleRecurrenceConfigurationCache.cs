/*
 * Binds the generic watched-objects cache to schedule recurrence configurations, forwarding each
 * XML message to a base helper generic over ScheduleRecurrenceConfigurationCacheData. Unlike the
 * other caches, its found-message override takes an extra parentConfigurationId, and the matching
 * cache-data type can hold such an id in ParentConfigurationId.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ScheduleRecurrenceConfigurationCache : ConfigurationWatchedObjectsCache<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>
    {
        #region Constructors

        public ScheduleRecurrenceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Internal Methods

        internal override IEnumerable<ScheduleRecurrenceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> watcher, string xmlString, string parentConfigurationId)
        {
            // Overrides the three-argument form of the found handler and passes
            // parentConfigurationId unchanged to the base helper, alongside the watcher and the
            // XML string.
            return HandleObjectsFoundMessageReturnResultsImpl<ScheduleRecurrenceConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ScheduleRecurrenceConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ScheduleRecurrenceConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ScheduleRecurrenceConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal uses the Standard helper, not the WithSubObject one that the schedule cache
            // uses.
            HandleObjectsRemovedMessageImplStandard<ScheduleRecurrenceConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
