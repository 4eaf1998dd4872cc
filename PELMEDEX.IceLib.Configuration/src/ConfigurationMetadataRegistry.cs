#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
#endregion

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Registry of per-type configuration metadata, keyed by the property enum type (or, for wire
    /// details and defaults, by the configuration object type). Only the defaults cache is locked;
    /// the other maps are written during registration and read without locks.
    /// </summary>
    internal static class ConfigurationMetadataRegistry
    {
        #region Private Members

        /// <summary>
        /// Age in seconds after which cached defaults are dropped: 600 seconds is ten minutes.
        /// </summary>
        private const int _DefaultsXmlRefreshTimeInSeconds = 600;

        /// <summary>
        /// Caches metadata by type.
        /// </summary>
        private static readonly Dictionary<Type, object> _Metadata = new Dictionary<Type, object>();

        /// <summary>
        /// Caches reverse mapping from Enum Type to Configuration Object Type
        /// </summary>
        private static readonly Dictionary<Type, Type> _EnumToObjectTypeMapping = new Dictionary<Type, Type>();

        /// <summary>
        /// Caches sub object relationships between configuration objects.
        /// </summary>
        private static readonly Dictionary<Type, List<ConfigurationSubObjectMap>> _SubObjectMapping =
            new Dictionary<Type, List<ConfigurationSubObjectMap>>();

        /// <summary>
        /// Caches well known properties.
        /// </summary>
        private static readonly Dictionary<Type, SpecialProperties> _SpecialPropertyMetadata = new Dictionary<Type, SpecialProperties>();

        /// <summary>
        /// Keyed by configuration object type; a second registration for the same type replaces the
        /// first.
        /// </summary>
        private static readonly Dictionary<Type, ConfigurationObjectWireDetails> _ConfigurationObjectWireDetailsMap =
            new Dictionary<Type, ConfigurationObjectWireDetails>();

        /// <summary>
        /// Guarded by locking on this dictionary itself; every access must take that lock.
        /// </summary>
        private static readonly Dictionary<Type, ConfigurationObjectDefaultInfo> _ConfigurationObjectsDefaultsCache =
            new Dictionary<Type, ConfigurationObjectDefaultInfo>();

        #endregion

        #region Constructor

        /// <summary>
        /// Running every registration here means any first use of the registry sees all objects
        /// already registered.
        /// </summary>
        static ConfigurationMetadataRegistry()
        {
            ConfigurationRegistry.RegisterObjects();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the cached defaults XML, or an empty string when none is cached or the entry is
        /// ten minutes old or older. An expired entry is removed, so the caller must fetch and call
        /// SetObjectDefaults again.
        /// </summary>
        internal static string TryGetObjectDefaults<TConfigurationObject>()
        {
            var defaultsXml = string.Empty;
            var type = typeof(TConfigurationObject);

            lock (_ConfigurationObjectsDefaultsCache)
            {
                ConfigurationObjectDefaultInfo defaultInfo;
                if (_ConfigurationObjectsDefaultsCache.TryGetValue(type, out defaultInfo))
                {
                    // Uses local time, so a clock change can make an entry expire early or live
                    // longer. Example: synced at 10:00:00, read at 10:10:00 gives 600 seconds,
                    // which counts as expired.
                    if (DateTime.Now.Subtract(defaultInfo.LastSynced).TotalSeconds >= _DefaultsXmlRefreshTimeInSeconds)
                    {
                        // If the defaults xml expired, remove it from the cache
                        _ConfigurationObjectsDefaultsCache.Remove(type);
                    }
                    else
                    {
                        defaultsXml = defaultInfo.DefaultsXml;
                    }
                }
            }

            return defaultsXml;
        }

        /// <summary>
        /// Overwrites any existing entry and restarts the ten-minute window from now.
        /// </summary>
        internal static void SetObjectDefaults<TConfigurationObject>(string defaultsXml)
        {
            var type = typeof(TConfigurationObject);

            lock (_ConfigurationObjectsDefaultsCache)
            {
                _ConfigurationObjectsDefaultsCache[type] = new ConfigurationObjectDefaultInfo(defaultsXml);
            }
        }

        internal static void ClearObjectDefaults()
        {
            lock (_ConfigurationObjectsDefaultsCache)
            {
                _ConfigurationObjectsDefaultsCache.Clear();
            }
        }

        /// <summary>
        /// Later lookup by admin object type returns the first match, so each admin object type
        /// should be registered to one configuration object type only.
        /// </summary>
        internal static void RegisterObjectDetails<TConfigurationObject>(
            InternalAdminObjectType adminObjectType, string objectTypeForWire, string objectTypeXPathForWire)
        {
            Type type = typeof(TConfigurationObject);
            _ConfigurationObjectWireDetailsMap[type] = new ConfigurationObjectWireDetails(
                adminObjectType, objectTypeForWire, objectTypeXPathForWire);
        }

        /// <summary>
        /// Linear scan of the map; returns null when no registered type has this admin object type.
        /// If several match, which one is returned follows dictionary order.
        /// </summary>
        internal static ConfigurationObjectWireDetails GetConfigurationObjectWireDetails(
            InternalAdminObjectType adminObjectType)
        {
            return _ConfigurationObjectWireDetailsMap.Values.FirstOrDefault(
                c => c.AdminObjectType == adminObjectType);
        }

        /// <summary>
        /// Returns null when the type was never registered.
        /// </summary>
        internal static ConfigurationObjectWireDetails GetConfigurationObjectWireDetails(Type objectType)
        {
            ConfigurationObjectWireDetails configurationObjectWireDetails = null;
            _ConfigurationObjectWireDetailsMap.TryGetValue(objectType, out configurationObjectWireDetails);
            return configurationObjectWireDetails;
        }

        internal static ConfigurationObjectWireDetails GetConfigurationObjectWireDetails<TConfigurationObject>()
        {
            Type type = typeof(TConfigurationObject);
            return GetConfigurationObjectWireDetails(type);
        }

        /// <summary>
        /// Matches by enum member name against the stored parent property name; returns null when
        /// the enum type or the property has no sub-object map.
        /// </summary>
        internal static ConfigurationSubObjectMap GetConfigurationSubObjectMap<TPropertyEnum>(
            TPropertyEnum subObjectPropertyNameOnParent)
        {
            ConfigurationSubObjectMap configurationSubObjectMap = null;
            List<ConfigurationSubObjectMap> configurationSubObjectMaps;
            if (_SubObjectMapping.TryGetValue(typeof(TPropertyEnum), out configurationSubObjectMaps))
            {
                configurationSubObjectMap =
                    configurationSubObjectMaps.FirstOrDefault(
                        c => c.ParentObjectProperty == subObjectPropertyNameOnParent.ToString());
            }
            return configurationSubObjectMap;
        }

        /// <summary>
        /// Registers a sub boject relationship.
        /// </summary>
        /// <typeparam name="TPropertyEnum"></typeparam>
        /// <param name="parentObjectProperty"></param>
        /// <param name="subObjectProperties"></param>
        internal static void RegisterSubObjectMap<TPropertyEnum>(
            TPropertyEnum parentObjectProperty,
            IEnumerable<string> subObjectProperties) where TPropertyEnum : struct
        {
            // Registers with no sub-object admin type and an empty XML type.
            RegisterSubObjectMap(
                parentObjectProperty,
                subObjectProperties,
                InternalAdminObjectType.None,
                string.Empty);
        }

        /// <summary>
        /// Registers a sub object relationship.
        /// </summary>
        /// <typeparam name="TPropertyEnum"></typeparam>
        /// <param name="parentObjectProperty"></param>
        /// <param name="subObjectProperties"></param>
        internal static void RegisterSubObjectMap<TPropertyEnum>(
            TPropertyEnum parentObjectProperty,
            IEnumerable<string> subObjectProperties,
            InternalAdminObjectType subObjectAdminObjectType,
            string subObjectXmlType) where TPropertyEnum : struct
        {
            RegisterSubObjectMap(
                parentObjectProperty,
                subObjectProperties,
                subObjectAdminObjectType,
                subObjectXmlType,
                false);
        }

        /// <summary>
        /// Registers a sub object relationship.
        /// </summary>
        /// <typeparam name="TPropertyEnum"></typeparam>
        /// <param name="parentObjectProperty"></param>
        /// <param name="subObjectProperties"></param>
        internal static void RegisterSubObjectMap<TPropertyEnum>(
            TPropertyEnum parentObjectProperty, 
            IEnumerable<string> subObjectProperties, 
            InternalAdminObjectType subObjectAdminObjectType, 
            string subObjectXmlType,
            bool requiresAllObjectsInUpdate) where TPropertyEnum : struct
        {
            // Maps accumulate per enum type; registering the same parent property twice adds a
            // second entry, and lookups return only the first.
            List<ConfigurationSubObjectMap> configurationSubObjectMaps;
            _SubObjectMapping.TryGetValue(typeof(TPropertyEnum), out configurationSubObjectMaps);
            if (configurationSubObjectMaps == null)
            {
                configurationSubObjectMaps = new List<ConfigurationSubObjectMap>();
            }
            // Stores the enum member name, not the value, so lookups compare by name. A value with
            // no named member gives a null name.
            configurationSubObjectMaps.Add(new ConfigurationSubObjectMap(
                Enum.GetName(typeof(TPropertyEnum), parentObjectProperty),
                subObjectProperties,
                subObjectAdminObjectType,
                subObjectXmlType,
                requiresAllObjectsInUpdate));
            _SubObjectMapping[typeof(TPropertyEnum)] = configurationSubObjectMaps;
        }

        /// <summary>
        ///     Registers a configuration object's metadata.
        /// </summary>
        /// <typeparam name="TConfigurationObject">
        ///     The type of configuration object. Must be discernible from <paramref name="metadata"/>
        ///     unless no special properties <paramref name="viewRight"/> or <paramref name="adminRight"/>
        ///     are specified.
        /// </typeparam>
        /// <typeparam name="TPropertyEnum">
        ///     The enum type for the <paramref name="metadata"/>.
        /// </typeparam>
        /// <param name="metadata">
        ///     The metadata consisting of the configuration property definitions for the configuration object.
        /// </param>
        /// <param name="idProperty">
        ///     The propertyEnum from the <paramref name="metadata"/> that corresponds
        ///     to the configuration object's ID.
        /// </param>
        /// <param name="displayNameProperty">
        ///     The propertyEnum from the <paramref name="metadata"/> that corresponds to the
        ///     configuration object's display name.
        /// </param>
        /// <param name="viewRight">
        ///     The query filter for rights required to view the configuration object.
        /// </param>
        /// <param name="adminRight">
        ///     The query filter for rights required to administer the configuration object.
        /// </param>
        /// <remarks>
        ///     NOTE: The <c>Register</c> overload that takes a
        ///     <see cref="Dictionary{TKey,TValue}"/>
        ///     for <paramref name="metadata"/> must be called prior to <c>Register</c> overloads
        ///     that take sort properties.
        ///  
        ///     NOTE: Only one <c>Register</c> overload that takes special properties (ex. id, displayName,
        ///     viewRight, etc.) can be called for a given type of configuration object. Calling
        ///     multiple variations of <c>Register</c> that take these special properties will result in runtime errors.
        /// </remarks>
        public static void Register<TConfigurationObject, TPropertyEnum>(
            Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> metadata,
            TPropertyEnum idProperty,
            TPropertyEnum displayNameProperty,
            RightsQueryFilter<TConfigurationObject> viewRight,
            RightsQueryFilter<TConfigurationObject> adminRight)
            where TPropertyEnum : struct
        {
            Register(
                metadata,
                idProperty,
                displayNameProperty,
                (TPropertyEnum[])null,
                viewRight,
                adminRight);
        }

        /// <summary>
        ///     Registers a configuration object's metadata.
        /// </summary>
        /// <typeparam name="TPropertyEnum">
        ///     The enum type for the <paramref name="metadata"/>.
        /// </typeparam>
        /// <typeparam name="TConfigurationObject">
        ///     The type of configuration object. Must be discernible from <paramref name="metadata"/>
        ///     unless no special properties <paramref name="viewRight"/> or <paramref name="adminRight"/>
        ///     are specified.
        /// </typeparam>
        /// <param name="metadata">
        ///     The metadata consisting of the configuration property definitions for the configuration object.
        /// </param>
        /// <param name="viewRight">
        ///     The query filter for rights required to view the configuration object.
        /// </param>
        /// <param name="adminRight">
        ///     The query filter for rights required to administer the configuration object.
        /// </param>
        /// <remarks>
        ///     This version of <c>Register</c> should be called for configuration objects that
        ///     do not need to specify the ID, DisplayName, or sort properties. Otherwise, use
        ///     one of the other register overloads.
        /// 
        ///     NOTE: Only one <c>Register</c> overload that takes special properties (ex. id, displayName,
        ///     viewRight, etc.) can be called for a given type of configuration object. Calling
        ///     multiple variations of <c>Register</c> that take these special properties will result in runtime errors.
        /// </remarks>
        public static void Register<TPropertyEnum, TConfigurationObject>(
            Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> metadata,
            RightsQueryFilter<TConfigurationObject> viewRight,
            RightsQueryFilter<TConfigurationObject> adminRight)
            where TPropertyEnum : struct
        {
            // Rejects a second registration for the same enum type. The enum is mapped to the
            // object type before the metadata is stored, so if a later check throws, that mapping
            // stays behind.
            Type typeOfKey = typeof(TPropertyEnum);
            if (_Metadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("Metadata already defined for this type.");
            }
            _EnumToObjectTypeMapping.Add(typeOfKey, typeof(TConfigurationObject));

            // Don't register the metadata without property ids. Instead, clone the contents of the
            // dictionary into a new dictionary, applying property ids in the process.
            var dictionaryWithPropertyIds = new Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>>();
            foreach (var propertyDefinition in metadata)
            {
                // Definitions without their own property ID take the dictionary key as their ID.
                // This changes the caller's definition objects in place.
                if (String.IsNullOrEmpty(propertyDefinition.Value.PropertyId))
                {
                    propertyDefinition.Value.SetPropertyId(propertyDefinition.Key); //The dictionary keys are the property Ids.
                }
                // Re-keyed by enum value; two definitions with the same PropertyEnum leave only
                // the last one.
                dictionaryWithPropertyIds[propertyDefinition.Value.PropertyEnum] = propertyDefinition.Value;
            }
            _Metadata[typeOfKey] = dictionaryWithPropertyIds;

            // The metadata check above already throws for a known enum type, so this only fires
            // when special properties were recorded without metadata.
            if (_SpecialPropertyMetadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("ID already defined for this type.");
            }
            // Empty ID and display name, so GetIdForProperty and the "id"/"display_name" fallbacks
            // fail for types registered this way. The sort properties are then two empty names.
            _SpecialPropertyMetadata[typeOfKey] = new SpecialProperties(
                string.Empty,
                string.Empty,
                viewRight,
                adminRight);
        }

        /// <summary>
        ///     Registers a configuration object's metadata.
        /// </summary>
        /// <typeparam name="TConfigurationObject">
        ///     The type of configuration object. Must be discernible from <paramref name="metadata"/>
        ///     unless no special properties <paramref name="viewRight"/> or <paramref name="adminRight"/>
        ///     are specified.
        /// </typeparam>
        /// <typeparam name="TPropertyEnum">
        ///     The enum type for the <paramref name="metadata"/>.
        /// </typeparam>
        /// <param name="metadata">
        ///     The metadata consisting of the configuration property definitions for the configuration object.
        /// </param>
        /// <param name="idProperty">
        ///     The propertyEnum from the <paramref name="metadata"/> that corresponds
        ///     to the configuration object's ID.
        /// </param>
        /// <param name="displayNameProperty">
        ///     The propertyEnum from the <paramref name="metadata"/> that corresponds to the
        ///     configuration object's display name.
        /// </param>
        /// <param name="viewRight">
        ///     The query filter for rights required to view the configuration object.
        /// </param>
        /// <param name="adminRight">
        ///     The query filter for rights required to administer the configuration object.
        /// </param>
        /// <remarks>
        ///     NOTE: The <c>Register</c> overload that takes a
        ///     <see cref="Dictionary{TKey,TValue}"/>
        ///     for <paramref name="metadata"/> must be called prior to <c>Register</c> overloads
        ///     that take sort properties.
        ///  
        ///     NOTE: Only one <c>Register</c> overload that takes special properties (ex. id, displayName,
        ///     viewRight, etc.) can be called for a given type of configuration object. Calling
        ///     multiple variations of <c>Register</c> that take these special properties will result in runtime errors.
        /// </remarks>
        public static void Register<TConfigurationObject, TPropertyEnum>(
            Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> metadata,
            TPropertyEnum idProperty,
            TPropertyEnum displayNameProperty,
            TPropertyEnum[] sortProperties,
            RightsQueryFilter<TConfigurationObject> viewRight,
            RightsQueryFilter<TConfigurationObject> adminRight)
            where TPropertyEnum : struct
        {
            // Same registration order as the overload without sort properties: duplicate check,
            // enum-to-object mapping, property IDs, then special properties.
            Type typeOfKey = typeof(TPropertyEnum);
            if (_Metadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("Metadata already defined for this type.");
            }
            _EnumToObjectTypeMapping.Add(typeOfKey, typeof(TConfigurationObject));

            // Don't register the metadata without property ids. Instead, clone the contents of the
            // dictionary into a new dictionary, applying property ids in the process.
            var dictionaryWithPropertyIds = new Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>>();
            foreach (var propertyDefinition in metadata)
            {
                if (String.IsNullOrEmpty(propertyDefinition.Value.PropertyId))
                {
                    propertyDefinition.Value.SetPropertyId(propertyDefinition.Key); //The dictionary keys are the property Ids.
                }
                dictionaryWithPropertyIds[propertyDefinition.Value.PropertyEnum] = propertyDefinition.Value;
            }
            _Metadata[typeOfKey] = dictionaryWithPropertyIds;

            if (_SpecialPropertyMetadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("ID already defined for this type.");
            }
            // ID and display name are stored as enum member names and parsed back with Enum.Parse
            // when read.
            var specialProperties = new SpecialProperties(
                    Enum.GetName(typeof(TPropertyEnum), idProperty),
                    Enum.GetName(typeof(TPropertyEnum), displayNameProperty),
                    viewRight,
                    adminRight);
            // A null array keeps the default sort order of ID then display name. An empty array
            // clears it.
            if (sortProperties != null)
            {
                specialProperties.SetSortProperties(sortProperties);
            }
            _SpecialPropertyMetadata[typeOfKey] = specialProperties;
        }

        [Obsolete("Use the Register() method that takes a Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> instead.")]
        public static void Register<TConfigurationObject, TPropertyEnum>(
            ConfigurationPropertyCollection<TPropertyEnum> metadata,
            TPropertyEnum idProperty,
            TPropertyEnum displayNameProperty,
            RightsQueryFilter<TConfigurationObject> viewRight,
            RightsQueryFilter<TConfigurationObject> adminRight) where TPropertyEnum : struct
        {
            Register(metadata, idProperty, displayNameProperty, (TPropertyEnum[])null, viewRight, adminRight);
        }

        [Obsolete("Use the Register() method that takes a Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> instead.")]
        public static void Register<TPropertyEnum, TConfigurationObject>(
            ConfigurationPropertyCollection<TPropertyEnum> metadata,
            RightsQueryFilter<TConfigurationObject> viewRight,
            RightsQueryFilter<TConfigurationObject> adminRight) where TPropertyEnum : struct
        {
            Type typeOfKey = typeof(TPropertyEnum);
            if (_Metadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("Metadata already defined for this type.");
            }
            _EnumToObjectTypeMapping.Add(typeOfKey, typeof(TConfigurationObject));
            // The legacy collection is stored as it is, so readers must handle both this type and
            // the dictionary form.
            _Metadata[typeOfKey] = metadata;
            if (_SpecialPropertyMetadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("ID already defined for this type.");
            }
            _SpecialPropertyMetadata[typeOfKey] = new SpecialProperties(
                string.Empty,
                string.Empty,
                viewRight,
                adminRight);
        }

        [Obsolete("Use the Register() method that takes a Dictionary<string, ConfigurationPropertyDefinition<TPropertyEnum>> instead.")]
        public static void Register<TConfigurationObject, TPropertyEnum>(
            ConfigurationPropertyCollection<TPropertyEnum> metadata,
            TPropertyEnum idProperty,
            TPropertyEnum displayNameProperty,
            TPropertyEnum[] sortProperties,
            RightsQueryFilter<TConfigurationObject> viewRight,
            RightsQueryFilter<TConfigurationObject> adminRight) where TPropertyEnum : struct
        {
            Type typeOfKey = typeof(TPropertyEnum);
            if (_Metadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("Metadata already defined for this type.");
            }
            _EnumToObjectTypeMapping.Add(typeOfKey, typeof(TConfigurationObject));
            _Metadata[typeOfKey] = metadata;
            if (_SpecialPropertyMetadata.ContainsKey(typeOfKey))
            {
                throw new InvalidOperationException("ID already defined for this type.");
            }
            SpecialProperties specialProperties = new SpecialProperties(
                    Enum.GetName(typeof(TPropertyEnum), idProperty),
                    Enum.GetName(typeof(TPropertyEnum), displayNameProperty),
                    viewRight,
                    adminRight);
            if (sortProperties != null)
            {
                specialProperties.SetSortProperties(sortProperties);
            }
            _SpecialPropertyMetadata[typeOfKey] = specialProperties;
        }

        /// <summary>
        /// Returns null when nothing is registered, or when the type was registered through a
        /// dictionary overload.
        /// </summary>
        [Obsolete("Use GetMetadataFieldsAsDictionary instead.")]
        internal static ConfigurationPropertyCollection<TPropertyEnum> GetMetadataFields<TPropertyEnum>() where TPropertyEnum : struct
        {
            object metadata;
            Type typeOfKey = typeof(TPropertyEnum);
            _Metadata.TryGetValue(typeOfKey, out metadata);
            if (metadata == null)
            {
                return null;
            }
            return metadata as ConfigurationPropertyCollection<TPropertyEnum>;
        }

        /// <summary>
        /// Returns null when nothing is registered, or when the type was registered through a
        /// legacy collection overload.
        /// </summary>
        internal static Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>> GetMetadataFieldsAsDictionary<TPropertyEnum>() where TPropertyEnum : struct
        {
            object metadata;
            Type typeOfKey = typeof(TPropertyEnum);
            _Metadata.TryGetValue(typeOfKey, out metadata);
            if (metadata == null)
            {
                return null;
            }
            return metadata as Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>>;
        }

        /// <summary>
        /// Returns null and logs a warning when the enum type was never registered.
        /// </summary>
        internal static Type GetConfigurationObjectType<TPropertyEnum>()
        {
            Type configurationObjectType;
            _EnumToObjectTypeMapping.TryGetValue(typeof(TPropertyEnum), out configurationObjectType);
            if (configurationObjectType == null)
            {
                TraceTopics.Configuration.warning(
                    "Could not find an object type mapped to enum type '{}'", typeof(TPropertyEnum));
            }
            return configurationObjectType;
        }

        /// <summary>
        /// Handles both storage forms. Returns an empty list when the enum type was never
        /// registered.
        /// </summary>
        internal static IEnumerable<string> GetPropertyIds<TPropertyEnum>() where TPropertyEnum: struct
        {
            var returnList = new List<string>();
            object metadata;
            if (_Metadata.TryGetValue(typeof(TPropertyEnum), out metadata))
            {
                // The lookup inside each loop looks the item back up in the same collection;
                // entries the collection does not hold are skipped.
                var propertyCollection = metadata as ConfigurationPropertyCollection<TPropertyEnum>;
                if (propertyCollection != null)
                {
                    foreach (var property in propertyCollection.ConfigurationPropertyDefinitions)
                    {
                        ConfigurationProperty<TPropertyEnum> configurationProperty;
                        if (propertyCollection.TryGetValue(property.Value.PropertyEnum, out configurationProperty))
                        {
                            returnList.Add(configurationProperty.PropertyID);
                        }
                    }
                }
                else
                {
                    var dictionaryCollection = metadata as Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>>;
                    if (dictionaryCollection != null)
                    {
                        foreach (var property in dictionaryCollection)
                        {
                            ConfigurationPropertyDefinition<TPropertyEnum> configurationProperty;
                            if (dictionaryCollection.TryGetValue(property.Value.PropertyEnum, out configurationProperty))
                            {
                                returnList.Add(configurationProperty.PropertyId);
                            }
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Throws KeyNotFoundException when no special properties exist. Enum.Parse throws when the
        /// stored name is empty, as it is for the overloads with no ID.
        /// </summary>
        public static void GetIdForProperty<TPropertyEnum>(
            out TPropertyEnum idProperty, out TPropertyEnum displayNameProperty)
            where TPropertyEnum : struct
        {
            SpecialProperties specialProperties = GetSpecialPropertiesOrThrow<TPropertyEnum>();
            idProperty = (TPropertyEnum)Enum.Parse(typeof(TPropertyEnum), specialProperties.Id);
            displayNameProperty = (TPropertyEnum)Enum.Parse(typeof(TPropertyEnum), specialProperties.DisplayName);
        }

        /// <summary>
        /// Resolves the wire property ID for an enum value. An enum value missing from the metadata
        /// falls back to "id" or "display_name"; any other miss throws KeyNotFoundException.
        /// </summary>
        public static string GetPropertyId<TPropertyEnum>(TPropertyEnum propertyKey) where TPropertyEnum : struct
        {
            Type typeOfPropertyKey = typeof(TPropertyEnum);
            object metadata;
            if (!_Metadata.TryGetValue(typeOfPropertyKey, out metadata))
            {
                throw new KeyNotFoundException("Metadata undefined for this type.");
            }

            // Feels a bit silly, but to preserve compatability with storing off resources, we have to have two variants
            // of this method, which requires jumping through some hoops to get both data types mapped correctly.
            // Additionally, we need to support combinations of one ConfigurationPropertyCollectionMetadata and one Dictionary,
            // so this means just a bunch of casts to try to determine why the metadata collection has been cast to.
            ConfigurationPropertyCollection<TPropertyEnum> propertyCollectionMetadata = metadata as ConfigurationPropertyCollection<TPropertyEnum>;
            ConfigurationProperty<TPropertyEnum> configurationProperty = null;
            bool foundMetadata = false;

            if (propertyCollectionMetadata != null)
            {
                foundMetadata = propertyCollectionMetadata.TryGetValue(propertyKey, out configurationProperty);

                // If we couldn't get an actual property way, try to get display_name or ID for this propertyKey.
                // Failing that, throw an exception.
                if (!foundMetadata)
                {
                    return GetIdOrDisplayNamePropertyId(propertyKey);
                }
            }
            else
            {
                var metadataDictionary = metadata as Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>>;
                if (metadataDictionary != null)
                {
                    ConfigurationPropertyDefinition<TPropertyEnum> configurationPropertyDefinition;
                    foundMetadata = metadataDictionary.TryGetValue(propertyKey, out configurationPropertyDefinition);

                    // If we couldn't get an actual property way, try to get display_name or ID for this propertyKey.
                    // Failing that, throw an exception.
                    if (!foundMetadata)
                    {
                        return GetIdOrDisplayNamePropertyId(propertyKey);
                    }

                    // Stored metadata in neither form leaves configurationProperty null, which
                    // throws below after the warning.
                    configurationProperty = configurationPropertyDefinition.ConfigurationProperty;
                }
                else
                {
                    TraceTopics.Configuration.warning("Metadata was null.");
                }
            }

            if (configurationProperty == null)
            {
                throw new KeyNotFoundException(String.Format(Localization.LoadStringWithThreadCulture("PROPERTY_NOT_FOUND"), propertyKey));
            }
            return configurationProperty.PropertyID;
        }

        /// <summary>
        /// Returns the fixed wire names "id" and "display_name" for the registered ID and display
        /// name properties.
        /// </summary>
        private static string GetIdOrDisplayNamePropertyId<TPropertyEnum>(TPropertyEnum propertyKey) where TPropertyEnum : struct
        {
            TPropertyEnum idProperty;
            TPropertyEnum displayNameProperty;
            GetIdForProperty(out idProperty, out displayNameProperty);
            if (Object.Equals(propertyKey, idProperty))
            {
                return "id";
            }
            if (Object.Equals(propertyKey, displayNameProperty))
            {
                return "display_name";
            }

            throw new KeyNotFoundException(String.Format(Localization.LoadStringWithThreadCulture("PROPERTY_NOT_FOUND"), propertyKey));
        }

        /// <summary>
        /// Sub-object property IDs are first mapped to their parent property name, and the search
        /// then runs on that name. For the dictionary form, a parent name matches only when it
        /// equals a property ID (case-insensitive). Only the first matching map is used.
        /// </summary>
        public static bool TryGetPropertyEnum<TPropertyEnum>(string propertyId, out TPropertyEnum propertyKey) where TPropertyEnum : struct
        {
            List<ConfigurationSubObjectMap> configurationObjectMap;
            if (_SubObjectMapping.TryGetValue(typeof(TPropertyEnum), out configurationObjectMap))
            {
                foreach (ConfigurationSubObjectMap configurationSubObjectMap in configurationObjectMap.Where(
                    configurationSubObjectMap => configurationSubObjectMap.SubObjectProperties.Contains(propertyId)))
                {
                    propertyId = configurationSubObjectMap.ParentObjectProperty;
                    break;
                }
            }

            bool found = false;
            propertyKey = default(TPropertyEnum);

            // "id" and "display_name" match ordinally and go straight to the special properties;
            // this throws when special properties are missing or hold empty names.
            if (String.CompareOrdinal(propertyId, "id") == 0)
            {
                TPropertyEnum idProperty;
                TPropertyEnum displayNameProperty;
                GetIdForProperty(
                    out idProperty, out displayNameProperty);
                propertyKey = idProperty;
                found = true;
            }
            else if (String.CompareOrdinal(propertyId, "display_name") == 0)
            {
                TPropertyEnum idProperty;
                TPropertyEnum displayNameProperty;
                GetIdForProperty(
                    out idProperty, out displayNameProperty);
                propertyKey = displayNameProperty;
                found = true;
            }
            else
            {
                Type typeOfPropertyKey = typeof(TPropertyEnum);
                object metadata;
                if (!_Metadata.TryGetValue(typeOfPropertyKey, out metadata))
                {
                    throw new KeyNotFoundException("Metadata undefined for this type.");
                }

                // Feels a bit silly, but to preserve compatability with storing off resources, we have to have two variants
                // of this method, which requires jumping through some hoops to get both data types mapped correctly.
                // Additionally, we need to support combinations of one ConfigurationPropertyCollectionMetadata and one Dictionary,
                // so this means just a bunch of casts to try to determine why the metadata collection has been cast to.
                ConfigurationPropertyCollection<TPropertyEnum> propertyCollectionMetadata = metadata as ConfigurationPropertyCollection<TPropertyEnum>;
                ConfigurationPropertyDefinition<TPropertyEnum> configurationPropertyDefinition = null;

                if (propertyCollectionMetadata != null)
                {
                    // In the legacy form the lookup is keyed by property ID string, with whatever
                    // comparison that collection uses.
                    found = propertyCollectionMetadata.ConfigurationPropertyDefinitions.TryGetValue(propertyId, out configurationPropertyDefinition);
                }
                else
                {
                    var metadataDictionary = metadata as Dictionary<TPropertyEnum, ConfigurationPropertyDefinition<TPropertyEnum>>;
                    if (metadataDictionary != null)
                    {
                        foreach (var definition in metadataDictionary)
                        {
                            // The dictionary form is scanned linearly and ignores case, so the
                            // first definition found in iteration order wins.
                            if (String.Compare(propertyId, definition.Value.PropertyId, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                configurationPropertyDefinition = definition.Value;
                                found = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        TraceTopics.Configuration.warning("Metadata was null.");
                    }
                }

                if (found)
                {
                    propertyKey = configurationPropertyDefinition.PropertyEnum;
                }
            }
            return found;
        }

        /// <summary>
        /// Compares enum member names ordinally against the stored sort names. Throws when no
        /// special properties are registered.
        /// </summary>
        public static bool IsSortProperty<TPropertyEnum>(TPropertyEnum property) where TPropertyEnum : struct
        {
            SpecialProperties specialProperties = GetSpecialPropertiesOrThrow<TPropertyEnum>();
            string propertyName = Enum.GetName(typeof(TPropertyEnum), property);
            foreach (string sortProperty in specialProperties.SortProperties)
            {
                if (propertyName.Equals(sortProperty, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the sort order as stored. By default this is ID then display name; Enum.Parse
        /// throws when those names are empty.
        /// </summary>
        public static ReadOnlyCollection<TPropertyEnum> GetSortProperties<TPropertyEnum>() where TPropertyEnum : struct
        {
            SpecialProperties specialProperties = GetSpecialPropertiesOrThrow<TPropertyEnum>();
            Collection<TPropertyEnum> returnValue = new Collection<TPropertyEnum>();
            foreach (string sortProperty in specialProperties.SortProperties)
            {
                TPropertyEnum propertyValue;
                propertyValue = (TPropertyEnum)Enum.Parse(typeof(TPropertyEnum), sortProperty);
                returnValue.Add(propertyValue);
            }
            return new ReadOnlyCollection<TPropertyEnum>(returnValue);
        }

        /// <summary>
        /// Returns null when the stored filter is for a different configuration object type.
        /// </summary>
        public static RightsQueryFilter<TConfigurationObject> GetAdminRight<TConfigurationObject, TPropertyEnum>() where TPropertyEnum : struct
        {
            return GetSpecialPropertiesOrThrow<TPropertyEnum>().AdminRight as RightsQueryFilter<TConfigurationObject>;
        }

        public static RightsQueryFilter<TConfigurationObject> GetViewRight<TConfigurationObject, TPropertyEnum>() where TPropertyEnum : struct
        {
            return GetSpecialPropertiesOrThrow<TPropertyEnum>().ViewRight as RightsQueryFilter<TConfigurationObject>;
        }

        #endregion

        #region Private Methods

        private static SpecialProperties GetSpecialPropertiesOrThrow<TPropertyEnum>()
        {
            Type typeOfKey = typeof(TPropertyEnum);
            SpecialProperties specialProperties;
            if (!_SpecialPropertyMetadata.TryGetValue(typeOfKey, out specialProperties))
            {
                throw new KeyNotFoundException("SpecialProperties undefined for this type.");
            }
            return specialProperties;
        }

        #endregion

        /// <summary>
        /// Defaults XML paired with the local time it was cached, used for the ten-minute expiry.
        /// </summary>
        private class ConfigurationObjectDefaultInfo
        {
            public DateTime LastSynced { get; private set; }

            public string DefaultsXml { get; private set; }

            public ConfigurationObjectDefaultInfo(string defaultsXml)
            {
                LastSynced = DateTime.Now;
                DefaultsXml = defaultsXml;
            }
        }

        /// <summary>
        /// Per-enum special property names and rights. The rights are stored as object so one map
        /// can hold filters for any configuration object type.
        /// </summary>
        private class SpecialProperties
        {
            private readonly string _Id;
            private readonly string _DisplayName;
            private readonly object _ViewRight;
            private readonly object _AdminRight;
            private readonly Collection<string> _SortProperties = new Collection<string>();

            public SpecialProperties(string id, string displayName, object viewRight, object adminRight)
            {
                _Id = id;
                _DisplayName = displayName;
                _ViewRight = viewRight;
                _AdminRight = adminRight;
                // The default sort order is ID, then display name. Both may be empty strings.
                _SortProperties.Add(_Id);
                _SortProperties.Add(_DisplayName);
            }

            public void SetSortProperties<TPropertyEnum>(params TPropertyEnum[]sortProperties) where TPropertyEnum : struct
            {
                if (sortProperties != null)
                {
                    // Replaces the default list entirely, so ID and display name remain only if
                    // they are passed in.
                    _SortProperties.Clear();
                    foreach (TPropertyEnum sortProperty in sortProperties)
                    {
                        _SortProperties.Add(Enum.GetName(typeof(TPropertyEnum), sortProperty));
                    }
                }
            }

            public string Id
            {
                get
                {
                    return _Id;
                }
            }

            public string DisplayName
            {
                get
                {
                    return _DisplayName;
                }
            }

            public ReadOnlyCollection<string> SortProperties
            {
                get
                {
                    // Each call wraps the live list in a new read-only view; later
                    // SetSortProperties calls show through it.
                    return new ReadOnlyCollection<string>(_SortProperties);
                }
            }

            public object ViewRight
            {
                get
                {
                    return _ViewRight;
                }
            }

            public object AdminRight
            {
                get
                {
                    return _AdminRight;
                }
            }
        }
    }
}
