/*
 * Routes each XML message for managed external registration appearance configurations to the
 * matching generic helper of the watched-objects cache. It passes
 * ManagedExternalRegistrationAppearanceConfigurationCacheData as the type argument. The class
 * declares no fields, so any cache state lives in the base.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ManagedExternalRegistrationAppearanceConfigurationCache :
        ConfigurationWatchedObjectsCache<ManagedExternalRegistrationAppearanceConfiguration, 
       ManagedExternalRegistrationAppearanceConfiguration.Property>
    {
        public ManagedExternalRegistrationAppearanceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedExternalRegistrationAppearanceConfiguration>
            HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> watcher,
            string xmlString, string parentConfigurationId)
        {
            // Unlike the other caches here, the found-message override also takes a
            // parentConfigurationId and passes it through to the helper unchanged. A caller must
            // supply it along with the XML.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedExternalRegistrationAppearanceConfigurationCacheData>(watcher, xmlString, parentConfigurationId);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> cacher, string xmlString)
        {
            // The watcher, named cacher here, is forwarded untouched with the raw XML.
            HandleObjectsToCacheImplStandard<ManagedExternalRegistrationAppearanceConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedExternalRegistrationAppearanceConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedExternalRegistrationAppearanceConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal uses the standard helper, not the sub-object variant that the managed phone
            // and phone template caches use.
            HandleObjectsRemovedMessageImplStandard<ManagedExternalRegistrationAppearanceConfigurationCacheData>(xmlString);
        }
    }
}
