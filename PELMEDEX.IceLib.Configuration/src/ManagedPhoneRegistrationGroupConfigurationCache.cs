/*
 * Pairs the cache for managed phone registration group configurations with the cache data type it
 * stores. The cache class turns each XML message kind into a call on a generic base helper, naming
 * ManagedPhoneRegistrationGroupConfigurationCacheData as the type argument, and declares no fields
 * of its own. The cache data class supplies the starting property table, a copy path used by Clone
 * and a ManagedPhoneRegistrationGroupConfiguration wrapper for callers. Its table adds a GroupType
 * entry to the four standard ones.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ManagedPhoneRegistrationGroupConfigurationCache :
         ConfigurationWatchedObjectsCache<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property>
    {
        /// <summary>
        /// Only hands the manager to the base constructor.
        /// </summary>
        public ManagedPhoneRegistrationGroupConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<ManagedPhoneRegistrationGroupConfiguration>
            HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property> watcher, string xmlString)
        {
            // Returns whatever the helper yields; the watcher and XML pass through unchanged.
            return HandleObjectsFoundMessageReturnResultsImpl<ManagedPhoneRegistrationGroupConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property> cacher, string xmlString)
        {
            // The watcher parameter is named cacher in this override and is forwarded as is.
            HandleObjectsToCacheImplStandard<ManagedPhoneRegistrationGroupConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property> watcher, string xmlString)
        {
            // Same forwarding as the caching path, but to the watch helper.
            HandleObjectsToWatchImplStandard<ManagedPhoneRegistrationGroupConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<ManagedPhoneRegistrationGroupConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal uses the standard helper, not the sub-object variant that the managed phone
            // and phone template caches call.
            HandleObjectsRemovedMessageImplStandard<ManagedPhoneRegistrationGroupConfigurationCacheData>(xmlString);
        }
    }

    internal class ManagedPhoneRegistrationGroupConfigurationCacheData : CacheData<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property>
    {
        /// <summary>
        /// Each call allocates a new dictionary, so no definition object is shared between
        /// instances built by the default constructor. Every key equals the name passed to its
        /// definition, and a repeated key would make the collection initializer throw
        /// ArgumentException. GroupType stores a ManagedPhoneRegistrationGroupType value, the two
        /// dates store DateTime, Notes a string and custom a string-to-string dictionary. Only the
        /// dates are passed ReadOnly; GroupType, Notes and custom omit the restriction argument.
        /// Each lambda is a factory, so no property object exists until it is called.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>>
            {
                {
                    "GroupType",
                    new ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>(ManagedPhoneRegistrationGroupConfiguration.Property.GroupType, "GroupType",
                        () => new GeneralConfigurationProperty<ManagedPhoneRegistrationGroupConfiguration.Property, ManagedPhoneRegistrationGroupType>(ManagedPhoneRegistrationGroupConfiguration.Property.GroupType, "GroupType"))
                    },
                {
                    "DateCreated",
                    new ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>(
                        ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
                        () => new GeneralConfigurationProperty<ManagedPhoneRegistrationGroupConfiguration.Property, System.DateTime>(
                            ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "DateLastModified",
                    new ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>(
                        ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified",
                        () => new GeneralConfigurationProperty<ManagedPhoneRegistrationGroupConfiguration.Property, System.DateTime>(
                            ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "Notes",
                    new ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>(
                        ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_Notes, "Notes",
                        () => new GeneralConfigurationProperty<ManagedPhoneRegistrationGroupConfiguration.Property, string>(
                            ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_Notes, "Notes"))
                    },
                {
                    "custom",
                    new ConfigurationPropertyDefinition<ManagedPhoneRegistrationGroupConfiguration.Property>(
                        ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom",
                        () =>
                            new GeneralConfigurationProperty<ManagedPhoneRegistrationGroupConfiguration.Property,
                                                                System.Collections.Generic.IDictionary<string, string>>(
                                ManagedPhoneRegistrationGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom"))
                    }
            };
        }

        /// <summary>
        /// Builds a fresh table for each new instance through the method above.
        /// </summary>
        public ManagedPhoneRegistrationGroupConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Used by Clone; the base copy constructor decides what is copied.
        /// </summary>
        public ManagedPhoneRegistrationGroupConfigurationCacheData(ManagedPhoneRegistrationGroupConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override ManagedPhoneRegistrationGroupConfiguration GetWrapperObject()
        {
            // Passes this instance itself, not a clone, to the wrapper's constructor.
            return new ManagedPhoneRegistrationGroupConfiguration(this);
        }

        public override object Clone()
        {
            // Returns object, so callers cast it back. The copy comes from the constructor above
            // rather than from a new property table.
            return new ManagedPhoneRegistrationGroupConfigurationCacheData(this);
        }
    }
}
