/*
 * Pairs the cache for location configurations with the cache data type it stores.
 * LocationConfigurationCache turns each kind of XML message (objects found, to cache, to watch,
 * updated and removed) into a call on a generic base helper. It names
 * LocationConfigurationCacheData as the type argument so the shared logic works on entries of this
 * type. LocationConfigurationCacheData supplies the property table those entries start from, a
 * copy path for Clone and a LocationConfiguration wrapper for callers.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class LocationConfigurationCache
        : ConfigurationWatchedObjectsCache<LocationConfiguration, LocationConfiguration.Property>
    {
        /// <summary>
        /// Only forwards the manager to the base; this class declares no fields of its own.
        /// </summary>
        public LocationConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        internal override System.Collections.Generic.IEnumerable<LocationConfiguration>
            HandleObjectsFoundMessageReturnResultsImpl(
            IConfigurationWatcher<LocationConfiguration, LocationConfiguration.Property> watcher,
            string xmlString)
        {
            // The found-message path is the only handler here that returns results; the others
            // return nothing.
            return HandleObjectsFoundMessageReturnResultsImpl<LocationConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(
            IConfigurationWatcher<LocationConfiguration, LocationConfiguration.Property> cacher, string xmlString)
        {
            // The watcher argument is named cacher here and is passed to the standard caching
            // helper unchanged, together with the raw XML.
            HandleObjectsToCacheImplStandard<LocationConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(
            IConfigurationWatcher<LocationConfiguration, LocationConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<LocationConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<LocationConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            // Removal uses the standard helper, unlike the managed phone and phone template
            // caches, which call the sub-object variant.
            HandleObjectsRemovedMessageImplStandard<LocationConfigurationCacheData>(xmlString);
        }
    }

    internal class LocationConfigurationCacheData : CacheData<LocationConfiguration, LocationConfiguration.Property>
    {
        /// <summary>
        /// Builds a new dictionary on every call. Besides the four standard entries it adds
        /// acg_assignment, whose value type is ConfigurationId. Only the two date entries are
        /// marked ReadOnly; the others pass no restriction. A repeated key would make the
        /// initializer throw ArgumentException.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<LocationConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<LocationConfiguration.Property>>
            {
                {
                    "acg_assignment",
                    new ConfigurationPropertyDefinition<LocationConfiguration.Property>(
                        LocationConfiguration.Property.AccessControlGroupAssignment, "acg_assignment",
                        () => new GeneralConfigurationProperty<LocationConfiguration.Property, ConfigurationId>(
                            LocationConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"))
                    },
                {
                    "DateCreated",
                    new ConfigurationPropertyDefinition<LocationConfiguration.Property>(
                        LocationConfiguration.Property.StandardProperties_DateCreated, "DateCreated",
                        () => new GeneralConfigurationProperty<LocationConfiguration.Property, System.DateTime>(
                            LocationConfiguration.Property.StandardProperties_DateCreated, "DateCreated"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "DateLastModified",
                    new ConfigurationPropertyDefinition<LocationConfiguration.Property>(
                        LocationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified",
                        () => new GeneralConfigurationProperty<LocationConfiguration.Property, System.DateTime>(
                            LocationConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"),
                        PropertyModifyRestrictionType.ReadOnly)
                    },
                {
                    "Notes",
                    new ConfigurationPropertyDefinition<LocationConfiguration.Property>(
                        LocationConfiguration.Property.StandardProperties_Notes, "Notes",
                        () => new GeneralConfigurationProperty<LocationConfiguration.Property, string>(
                            LocationConfiguration.Property.StandardProperties_Notes, "Notes"))
                    },
                {
                    "custom",
                    new ConfigurationPropertyDefinition<LocationConfiguration.Property>(
                        LocationConfiguration.Property.StandardProperties_CustomAttributes, "custom",
                        () =>
                            new GeneralConfigurationProperty<LocationConfiguration.Property,
                                                                System.Collections.Generic.IDictionary<string, string>>(
                                LocationConfiguration.Property.StandardProperties_CustomAttributes, "custom"))
                    }
            };
        }

        /// <summary>
        /// Each default-constructed instance receives its own freshly built property table.
        /// </summary>
        public LocationConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public LocationConfigurationCacheData(LocationConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override LocationConfiguration GetWrapperObject()
        {
            // Hands this instance itself to the LocationConfiguration constructor.
            return new LocationConfiguration(this);
        }

        public override object Clone()
        {
            // Goes through the copy constructor, so the base copy path builds the clone rather
            // than a new property table. The result is typed object and needs a cast.
            return new LocationConfigurationCacheData(this);
        }
    }
}
