/*
 * Connects initialization function configurations to the generic watched-objects cache. Each of
 * the five overrides passes its watcher and XML string, or only the XML string, to a generic
 * helper of ConfigurationWatchedObjectsCache, with InitializationFunctionConfigurationCacheData as
 * the type argument. Four handlers use the Standard helpers. The found-objects handler returns the
 * result of a generic overload with its own name.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class InitializationFunctionConfigurationCache : ConfigurationWatchedObjectsCache<InitializationFunctionConfiguration, InitializationFunctionConfiguration.Property>
    {
        //
        // Constructors
        //
        public InitializationFunctionConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager) { }

        #region Method implementations

        // ConfigurationWatchedObjectsCache virtual function
        internal override IEnumerable<InitializationFunctionConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<InitializationFunctionConfiguration, InitializationFunctionConfiguration.Property> watcher, string xmlString)
        {
            // Naming the type argument explicitly selects the generic overload, so this line does
            // not call back into this override.
            return HandleObjectsFoundMessageReturnResultsImpl<InitializationFunctionConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<InitializationFunctionConfiguration, InitializationFunctionConfiguration.Property> cacher, string xmlString)
        {
            // This parameter is named cacher rather than watcher, but it has the same interface
            // type and is forwarded unchanged.
            HandleObjectsToCacheImplStandard<InitializationFunctionConfigurationCacheData>(cacher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<InitializationFunctionConfiguration, InitializationFunctionConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<InitializationFunctionConfigurationCacheData>(watcher, xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<InitializationFunctionConfigurationCacheData>(xmlString);
        }

        // ConfigurationWatchedObjectsCache virtual function
        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<InitializationFunctionConfigurationCacheData>(xmlString);
        }

        #endregion
    }
}
