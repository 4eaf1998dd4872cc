/*
 * Binds the generic watched-objects cache to server parameter configurations. Each override hands
 * its XML string, and the watcher where one is passed, to the base helper for that message kind,
 * supplying ServerParameterConfigurationCacheData as the type argument. The found handler returns
 * the base result, the other four return nothing, and no override keeps state of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ServerParameterConfigurationCache : ConfigurationWatchedObjectsCache<ServerParameterConfiguration, ServerParameterConfiguration.Property>
    {
        #region Constructors

        public ServerParameterConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #endregion

        #region Internal Methods

        internal override IEnumerable<ServerParameterConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ServerParameterConfiguration, ServerParameterConfiguration.Property> watcher, string xmlString)
        {
            // Returns whatever sequence the base helper produces, without filtering or copying it
            // here.
            return HandleObjectsFoundMessageReturnResultsImpl<ServerParameterConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ServerParameterConfiguration, ServerParameterConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ServerParameterConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ServerParameterConfiguration, ServerParameterConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ServerParameterConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ServerParameterConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Uses the Standard removal helper, as the selection rule and SIP bridge caches do;
            // only schedules use WithSubObject.
            HandleObjectsRemovedMessageImplStandard<ServerParameterConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
