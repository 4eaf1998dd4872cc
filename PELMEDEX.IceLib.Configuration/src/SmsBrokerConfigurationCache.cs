/*
 * Keeps SmsBroker configuration objects in the configuration cache. SmsBrokerConfigurationCache
 * hands the XML of each found, cache, watch, updated or removed message to the matching generic
 * base routine, naming SmsBrokerConfigurationCacheData as the data type. That data class defines
 * only four standard properties: two read-only dates, writable notes and a writable custom string
 * map. It also produces the SmsBrokerConfiguration wrapper and copies of itself.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Holds no state of its own; the manager goes to the base class and all work is forwarded.
    /// </summary>
    internal class SmsBrokerConfigurationCache : ConfigurationWatchedObjectsCache<SmsBrokerConfiguration, SmsBrokerConfiguration.Property>
    {
        public SmsBrokerConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        #region [ Configuration Cache Implementation ]
        internal override IEnumerable<SmsBrokerConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SmsBrokerConfiguration, SmsBrokerConfiguration.Property> watcher, string xmlString)
        {
            // Returns the base overload's result directly, without filtering or copying it here.
            return HandleObjectsFoundMessageReturnResultsImpl<SmsBrokerConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SmsBrokerConfiguration, SmsBrokerConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<SmsBrokerConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SmsBrokerConfiguration, SmsBrokerConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<SmsBrokerConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Receives only the XML, since no watcher takes part in update or removal handling at
            // this level.
            HandleObjectsUpdatedMessageImplStandard<SmsBrokerConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<SmsBrokerConfigurationCacheData>(xmlString);
        }
        #endregion
    }

    internal class SmsBrokerConfigurationCacheData : CacheData<SmsBrokerConfiguration, SmsBrokerConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<SmsBrokerConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Four entries, each keyed by its wire name. DateCreated and DateLastModified map to
            // the StandardProperties_ date members and are ReadOnly, while Notes (string) and
            // custom (IDictionary<string, string>) use PropertyModifyRestrictionType.None. Each
            // lambda runs only when invoked, so no property object exists until then. A duplicate
            // key would make every call throw ArgumentException.
            return new Dictionary<string, ConfigurationPropertyDefinition<SmsBrokerConfiguration.Property>>
            {
                { "DateCreated", new ConfigurationPropertyDefinition<SmsBrokerConfiguration.Property>(SmsBrokerConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<SmsBrokerConfiguration.Property, System.DateTime>(SmsBrokerConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) }, 
                { "DateLastModified", new ConfigurationPropertyDefinition<SmsBrokerConfiguration.Property>(SmsBrokerConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<SmsBrokerConfiguration.Property, System.DateTime>(SmsBrokerConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) }, 
                { "Notes", new ConfigurationPropertyDefinition<SmsBrokerConfiguration.Property>(SmsBrokerConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<SmsBrokerConfiguration.Property, string>(SmsBrokerConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) }, 
                { "custom", new ConfigurationPropertyDefinition<SmsBrokerConfiguration.Property>(SmsBrokerConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<SmsBrokerConfiguration.Property, IDictionary<string, string>>(SmsBrokerConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) }
            };
        }

        /// <summary>
        /// Builds a separate table for each instance, so two instances never share one dictionary
        /// object.
        /// </summary>
        public SmsBrokerConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copy constructor behind Clone; the copying rules live in the base CacheData.
        /// </summary>
        public SmsBrokerConfigurationCacheData(SmsBrokerConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override SmsBrokerConfiguration GetWrapperObject()
        {
            // Builds a new wrapper on each call around this instance.
            return new SmsBrokerConfiguration(this);
        }

        public override object Clone()
        {
            // Returned as object, so it must be cast back to SmsBrokerConfigurationCacheData
            // before use.
            return new SmsBrokerConfigurationCacheData(this);
        }
    }
}
