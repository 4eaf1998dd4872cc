/*
 * Fits the generic watched-objects cache to ClientTemplateConfiguration, with
 * ClientTemplateConfigurationCacheData as the data type for each base helper. Each handler passes
 * its XML string through unchanged. Only the found handler returns the resulting
 * ClientTemplateConfiguration sequence.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ClientTemplateConfigurationCache : ConfigurationWatchedObjectsCache<ClientTemplateConfiguration, ClientTemplateConfiguration.Property>
    {
        /// <summary>
        /// The base class receives the manager, and nothing else is stored here.
        /// </summary>
        public ClientTemplateConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<ClientTemplateConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ClientTemplateConfiguration, ClientTemplateConfiguration.Property> watcher, string xmlString)
        {
            // Because a type argument is given, this resolves to the generic base method rather
            // than re-entering this override.
            return HandleObjectsFoundMessageReturnResultsImpl<ClientTemplateConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// The watcher parameter is named cacher here, but its type is unchanged.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ClientTemplateConfiguration, ClientTemplateConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ClientTemplateConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ClientTemplateConfiguration, ClientTemplateConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ClientTemplateConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ClientTemplateConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ClientTemplateConfigurationCacheData>(xmlString);
        }
    }
}
