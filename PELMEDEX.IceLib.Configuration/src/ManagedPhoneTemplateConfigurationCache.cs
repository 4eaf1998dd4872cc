/*
 * Forwards each XML message for managed phone template configurations to the matching generic
 * helper of the watched-objects cache. It uses ManagedPhoneTemplateConfigurationCacheData as the
 * type argument, and the class declares no fields.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ManagedPhoneTemplateConfigurationCache : ConfigurationWatchedObjectsCache<ManagedPhoneTemplateConfiguration,
                                                                ManagedPhoneTemplateConfiguration.Property>
    {
        public ManagedPhoneTemplateConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedPhoneTemplateConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher,
            string xmlString)
        {
            // Returns the helper's sequence without change.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedPhoneTemplateConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> cacher, string xmlString)
        {
            // The watcher, named cacher here, is forwarded untouched with the raw XML.
            HandleObjectsToCacheImplStandard<ManagedPhoneTemplateConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedPhoneTemplateConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedPhoneTemplateConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal goes through HandleObjectsRemovedMessageImplWithSubObject instead of the
            // standard removal helper. The managed phone cache is the only other cache in this
            // document that does this, so a change to either removal path should be checked
            // against both.
            HandleObjectsRemovedMessageImplWithSubObject<ManagedPhoneTemplateConfigurationCacheData>(xmlString);
        }
    }
}
