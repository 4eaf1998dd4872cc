/*
 * Forwards each XML message for managed phone configurations to a generic helper of the
 * watched-objects cache. It uses ManagedPhoneConfigurationCacheData as the type argument so the
 * shared logic operates on that cache data type.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ManagedPhoneConfigurationCache : ConfigurationWatchedObjectsCache<ManagedPhoneConfiguration,
                                                        ManagedPhoneConfiguration.Property>
    {
        public ManagedPhoneConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedPhoneConfiguration> HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, string xmlString)
        {
            // Returns the helper's results directly, with no filtering here.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedPhoneConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ManagedPhoneConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<ManagedPhoneConfiguration, ManagedPhoneConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedPhoneConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedPhoneConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal goes through HandleObjectsRemovedMessageImplWithSubObject rather than the
            // standard removal helper. Only this cache and the phone template cache in this
            // document do so, so a change to either removal path should be checked against both.
            HandleObjectsRemovedMessageImplWithSubObject<ManagedPhoneConfigurationCacheData>(xmlString);
        }
    }
}
