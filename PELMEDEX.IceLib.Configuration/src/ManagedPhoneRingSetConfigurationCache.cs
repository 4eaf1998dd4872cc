/*
 * Pairs the cache for managed phone ring set configurations with its cache data type. Each message
 * handler forwards the watcher and raw XML to a generic base helper, giving
 * ManagedPhoneRingSetConfigurationCacheData as the type argument. The cache data class provides a
 * starting property table with the four standard entries only, a Clone built on the copy
 * constructor and a ManagedPhoneRingSetConfiguration wrapper.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ManagedPhoneRingSetConfigurationCache :
        ConfigurationWatchedObjectsCache<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property>
    {
        /// <summary>
        /// Stores nothing itself; the manager goes straight to the base.
        /// </summary>
        public ManagedPhoneRingSetConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedPhoneRingSetConfiguration>
                                            HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property> watcher, string xmlString)
        {
            // The only handler that returns a result; the helper's sequence is returned as is.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedPhoneRingSetConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property> cacher, string xmlString)
        {
            // Forwards the watcher, named cacher here, to the standard caching helper.
            HandleObjectsToCacheImplStandard<ManagedPhoneRingSetConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<ManagedPhoneRingSetConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Updates use the standard helper with the same type argument as the other paths, so
            // every handler works on one cache data type.
            HandleObjectsUpdatedMessageImplStandard<ManagedPhoneRingSetConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal takes the standard path, not the sub-object variant used by the managed
            // phone and phone template caches.
            HandleObjectsRemovedMessageImplStandard<ManagedPhoneRingSetConfigurationCacheData>(xmlString);
        }
    }

    internal class ManagedPhoneRingSetConfigurationCacheData : CacheData<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property>
    {
        /// <summary>
        /// Each call returns a new dictionary with exactly four entries: two DateTime dates marked
        /// ReadOnly, a string Notes entry and a custom entry holding a string-to-string dictionary.
        /// The last two pass no restriction. Keys equal the names in their definitions, and a
        /// repeated key would make the initializer throw ArgumentException.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneRingSetConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneRingSetConfiguration.Property>>
            {
                {
                    "DateCreated",
                    new ConfigurationPropertyDefinition<ManagedPhoneRingSetConfiguration.Property>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
                        () => new GeneralConfigurationProperty<ManagedPhoneRingSetConfiguration.Property, System.DateTime>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_DateCreated, "DateCreated"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "DateLastModified",
                    new ConfigurationPropertyDefinition<ManagedPhoneRingSetConfiguration.Property>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified",
                        () => new GeneralConfigurationProperty<ManagedPhoneRingSetConfiguration.Property, System.DateTime>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "Notes",
                    new ConfigurationPropertyDefinition<ManagedPhoneRingSetConfiguration.Property>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_Notes, "Notes",
                        () => new GeneralConfigurationProperty<ManagedPhoneRingSetConfiguration.Property, string>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_Notes, "Notes"))
                    },
                {
                    "custom",
                    new ConfigurationPropertyDefinition<ManagedPhoneRingSetConfiguration.Property>(ManagedPhoneRingSetConfiguration.Property.StandardProperties_CustomAttributes, "custom",
                        () =>
                        new GeneralConfigurationProperty<ManagedPhoneRingSetConfiguration.Property, System.Collections.Generic.IDictionary<string, string>>(
                            ManagedPhoneRingSetConfiguration.Property.StandardProperties_CustomAttributes, "custom"))
                    }
            };
        }

        /// <summary>
        /// Every default-constructed instance gets its own new property table.
        /// </summary>
        public ManagedPhoneRingSetConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// This is the path Clone uses; the base copy constructor decides what is copied.
        /// </summary>
        public ManagedPhoneRingSetConfigurationCacheData(ManagedPhoneRingSetConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override ManagedPhoneRingSetConfiguration GetWrapperObject()
        {
            // Hands this instance itself to the wrapper constructor.
            return new ManagedPhoneRingSetConfiguration(this);
        }

        public override object Clone()
        {
            // Typed as object, so callers cast the result back to the cache data type.
            return new ManagedPhoneRingSetConfigurationCacheData(this);
        }
    }
}
