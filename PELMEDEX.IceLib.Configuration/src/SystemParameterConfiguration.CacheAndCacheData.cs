/*
 * Pairs the cache for SystemParameterConfiguration objects with the cache-data type that stores
 * their properties. Each Impl override in the cache forwards its watcher and XML string to a
 * generic base helper. It names SystemParameterConfigurationCacheData as the type argument so the
 * base works with this configuration's data type. The cache-data class defines four standard
 * properties and passes that map to its CacheData base. Clone and GetWrapperObject build a copy,
 * or a SystemParameterConfiguration over the data.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Takes the ConfigurationManager only to pass it to the base and keeps no state of its own;
    /// its overrides differ from UserConfigurationCache's only in the cache-data type argument.
    /// </summary>
    internal class SystemParameterConfigurationCache : ConfigurationWatchedObjectsCache<SystemParameterConfiguration, SystemParameterConfiguration.Property>
    {
        public SystemParameterConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Calls the generic overload of the same name, whose type argument selects
        /// SystemParameterConfigurationCacheData, and returns that sequence unchanged.
        /// </summary>
        internal override IEnumerable<SystemParameterConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<SystemParameterConfiguration, SystemParameterConfiguration.Property> watcher, string xmlString)
        {
            return HandleObjectsFoundMessageReturnResultsImpl<SystemParameterConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<SystemParameterConfiguration, SystemParameterConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<SystemParameterConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<SystemParameterConfiguration, SystemParameterConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<SystemParameterConfigurationCacheData>(watcher, xmlString);
        }

        /// <summary>
        /// Updated and removed messages come with only XML and no watcher, so these two overrides
        /// pass just the string on.
        /// </summary>
        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<SystemParameterConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<SystemParameterConfigurationCacheData>(xmlString);
        }
    }

    internal class SystemParameterConfigurationCacheData : CacheData<SystemParameterConfiguration, SystemParameterConfiguration.Property>
    {
        /// <summary>
        /// Returns a fresh dictionary on each call, with each key repeating its definition's name.
        /// Unlike the system configuration there are no language entries. DateCreated and
        /// DateLastModified are ReadOnly DateTime values, while Notes (a string) and custom (a
        /// string-to-string dictionary) have no restriction.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SystemParameterConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<SystemParameterConfiguration.Property>>
            {
				{"DateCreated", new ConfigurationPropertyDefinition<SystemParameterConfiguration.Property>
					(SystemParameterConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<SystemParameterConfiguration.Property, System.DateTime>(SystemParameterConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<SystemParameterConfiguration.Property>
					(SystemParameterConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<SystemParameterConfiguration.Property, System.DateTime>(SystemParameterConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<SystemParameterConfiguration.Property>
					(SystemParameterConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<SystemParameterConfiguration.Property, System.String>(SystemParameterConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<SystemParameterConfiguration.Property>
					(SystemParameterConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<SystemParameterConfiguration.Property, IDictionary<string, string>>(SystemParameterConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None)}            };
        }


        public SystemParameterConfigurationCacheData() :
            base(LazyInitializePropertyCollection())
        {
        }
        /// <summary>
        /// Gives the source to the base copy constructor; Clone uses this constructor so the copy
        /// keeps the derived type.
        /// </summary>
        public SystemParameterConfigurationCacheData(SystemParameterConfigurationCacheData copy) :
            base(copy)
        {
        }
        /// <summary>
        /// Passes this instance to a new SystemParameterConfiguration each time it is called.
        /// </summary>
        public override SystemParameterConfiguration GetWrapperObject()
        {
            return new SystemParameterConfiguration(this);
        }

        public override object Clone()
        {
            return new SystemParameterConfigurationCacheData(this);
        }
    }
}
