/*
 * Specialises ConfigurationWatchedObjectsCache for ClientConfigurationTemplateConfiguration, using
 * ClientConfigurationTemplateConfigurationCacheData as the data type for every generic helper. The
 * five handlers forward their raw XML string, plus the watcher where one is given, to the matching
 * base method. The objects-found handler returns that method's result sequence to its caller.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ClientConfigurationTemplateConfigurationCache : ConfigurationWatchedObjectsCache<ClientConfigurationTemplateConfiguration, ClientConfigurationTemplateConfiguration.Property>
    {
        /// <summary>
        /// Only the manager is handed to the base class; this class adds no fields.
        /// </summary>
        public ClientConfigurationTemplateConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override IEnumerable<ClientConfigurationTemplateConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ClientConfigurationTemplateConfiguration, ClientConfigurationTemplateConfiguration.Property> watcher, string xmlString)
        {
            // Naming the type argument binds the call to the base class's generic overload, not to
            // this override of the same name.
            return HandleObjectsFoundMessageReturnResultsImpl<ClientConfigurationTemplateConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// cacher has the same IConfigurationWatcher type that the other handlers call watcher.
        /// </summary>
        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ClientConfigurationTemplateConfiguration, ClientConfigurationTemplateConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<ClientConfigurationTemplateConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ClientConfigurationTemplateConfiguration, ClientConfigurationTemplateConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ClientConfigurationTemplateConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ClientConfigurationTemplateConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<ClientConfigurationTemplateConfigurationCacheData>(xmlString);
        }
    }
}
