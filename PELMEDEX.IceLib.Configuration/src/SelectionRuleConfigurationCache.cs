/*
 * Binds the generic watched-objects cache to selection rule configurations. Every override
 * forwards its XML string, plus the watcher where the signature has one, to the base helper of the
 * same role, with SelectionRuleConfigurationCacheData as the type argument. The found handler
 * returns the base helper's result unchanged, while the to-cache, to-watch, updated and removed
 * handlers return nothing.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class SelectionRuleConfigurationCache : ConfigurationWatchedObjectsCache<SelectionRuleConfiguration, SelectionRuleConfiguration.Property>
    {
        #region Constructors

        public SelectionRuleConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Internal Methods

        internal override IEnumerable<SelectionRuleConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SelectionRuleConfiguration, SelectionRuleConfiguration.Property> watcher, string xmlString)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<SelectionRuleConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SelectionRuleConfiguration, SelectionRuleConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<SelectionRuleConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SelectionRuleConfiguration, SelectionRuleConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<SelectionRuleConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<SelectionRuleConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Uses the Standard removal helper; the schedule cache is the one that goes through
            // the WithSubObject variant instead.
            HandleObjectsRemovedMessageImplStandard<SelectionRuleConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
