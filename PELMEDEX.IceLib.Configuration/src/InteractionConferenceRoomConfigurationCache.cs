/*
 * Connects interaction conference room configurations to the generic watched-objects cache. Each
 * of the five overrides forwards its arguments unchanged to a generic helper of
 * ConfigurationWatchedObjectsCache and names InteractionConferenceRoomConfigurationCacheData as
 * the type argument. The cache, watch, update and remove handlers use the Standard helpers. The
 * found-objects handler returns what a generic overload with its own name produces.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class InteractionConferenceRoomConfigurationCache : ConfigurationWatchedObjectsCache<InteractionConferenceRoomConfiguration, InteractionConferenceRoomConfiguration.Property>
    {
        //
        // Constructors
        //
        public InteractionConferenceRoomConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager) { }

        #region Method implementations

        // ConfigurationWatchedObjectsCache virtual function
        internal override IEnumerable<InteractionConferenceRoomConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<InteractionConferenceRoomConfiguration, InteractionConferenceRoomConfiguration.Property> watcher, string xmlString)
        {
            // The explicit type argument makes this bind to the generic overload, not to this
            // override, so there is no recursion.
            return HandleObjectsFoundMessageReturnResultsImpl<InteractionConferenceRoomConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<InteractionConferenceRoomConfiguration, InteractionConferenceRoomConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<InteractionConferenceRoomConfigurationCacheData>(cacher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<InteractionConferenceRoomConfiguration, InteractionConferenceRoomConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<InteractionConferenceRoomConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update and remove handling takes only the XML string and no watcher, and passes it
            // to the helper as received.
            HandleObjectsUpdatedMessageImplStandard<InteractionConferenceRoomConfigurationCacheData>(xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<InteractionConferenceRoomConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
