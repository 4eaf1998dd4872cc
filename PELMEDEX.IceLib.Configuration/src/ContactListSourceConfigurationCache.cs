/*
 * Binds ConfigurationWatchedObjectsCache to ContactListSourceConfiguration by passing
 * ContactListSourceConfigurationCacheData as the type argument to every generic base helper. The
 * found, to-cache, to-watch, updated and removed handlers forward the raw XML string they receive.
 * The found handler returns the base method's results; the others return nothing.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ContactListSourceConfigurationCache : ConfigurationWatchedObjectsCache<ContactListSourceConfiguration, ContactListSourceConfiguration.Property>
    {
        /// <summary>
        /// The constructor hands the manager to the base class and adds no state.
        /// </summary>
        public ContactListSourceConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<ContactListSourceConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ContactListSourceConfiguration, ContactListSourceConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument selects the base class's generic overload of this name,
            // so the call does not recurse into this override.
            return HandleObjectsFoundMessageReturnResultsImpl<ContactListSourceConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// cacher is typed the same as the watcher parameter of the watch handler.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ContactListSourceConfiguration, ContactListSourceConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ContactListSourceConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ContactListSourceConfiguration, ContactListSourceConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ContactListSourceConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ContactListSourceConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ContactListSourceConfigurationCacheData>(xmlString);
        }
    }
}
