/*
 * Defines the four standard properties of an initialization function configuration, with no
 * type-specific entries, and creates wrapper and copy objects from that data.
 * LazyInitializePropertyCollection builds the name-to-definition table, and the default
 * constructor passes it to the CacheData base. The copy constructor passes an existing instance to
 * the base instead. GetWrapperObject and Clone each build a new object from the current instance
 * on every call.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    internal class InitializationFunctionConfigurationCacheData : CacheData<InitializationFunctionConfiguration, InitializationFunctionConfiguration.Property>
    {
        /// <summary>
        /// Builds a fresh dictionary per call, so each default-constructed instance owns its own
        /// table. A duplicate key in the initializer would throw ArgumentException from Add the
        /// first time an instance is created.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<InitializationFunctionConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // DateCreated and DateLastModified are ReadOnly; Notes and custom use None. The key
            // "custom" matches the second argument but not the enum member
            // StandardProperties_CustomAttributes, so name-based lookups must use "custom". Each
            // lambda creates a new typed holder only when invoked.
            return new Dictionary<string, ConfigurationPropertyDefinition<InitializationFunctionConfiguration.Property>>() 
            {
                { "DateCreated", 
                    new ConfigurationPropertyDefinition<InitializationFunctionConfiguration.Property>(
                        InitializationFunctionConfiguration.Property.StandardProperties_DateCreated,
                        "DateCreated", 
                        () => new GeneralConfigurationProperty<InitializationFunctionConfiguration.Property, DateTime>(InitializationFunctionConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", 
                    new ConfigurationPropertyDefinition<InitializationFunctionConfiguration.Property>(
                        InitializationFunctionConfiguration.Property.StandardProperties_DateLastModified,
                        "DateLastModified", 
                        () => new GeneralConfigurationProperty<InitializationFunctionConfiguration.Property, DateTime>(InitializationFunctionConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), 
                        PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", 
                    new ConfigurationPropertyDefinition<InitializationFunctionConfiguration.Property>(
                        InitializationFunctionConfiguration.Property.StandardProperties_Notes,
                        "Notes", 
                        () => new GeneralConfigurationProperty<InitializationFunctionConfiguration.Property, String>(InitializationFunctionConfiguration.Property.StandardProperties_Notes, "Notes"), 
                        PropertyModifyRestrictionType.None) },
                { "custom", 
                    new ConfigurationPropertyDefinition<InitializationFunctionConfiguration.Property>(
                        InitializationFunctionConfiguration.Property.StandardProperties_CustomAttributes,
                        "custom", 
                        () => new GeneralConfigurationProperty<InitializationFunctionConfiguration.Property, IDictionary<String, String>>(InitializationFunctionConfiguration.Property.StandardProperties_CustomAttributes, "custom"), 
                        PropertyModifyRestrictionType.None) },
            };
        }

        //
        // Constructors
        //
        public InitializationFunctionConfigurationCacheData()
            : base(LazyInitializePropertyCollection()) { }
        /// <summary>
        /// Passes the source to the base copy constructor, so no new property table is built for
        /// the copy.
        /// </summary>
        public InitializationFunctionConfigurationCacheData(InitializationFunctionConfigurationCacheData copy) : base(copy) { }

        /// <summary>
        /// Every call passes this instance to a new wrapper, so two calls yield two wrappers over
        /// the same cache data.
        /// </summary>
        public override InitializationFunctionConfiguration GetWrapperObject()
        {
            return new InitializationFunctionConfiguration(this);
        }

        /// <summary>
        /// Returns object by signature; the copy constructor makes the runtime type
        /// InitializationFunctionConfigurationCacheData.
        /// </summary>
        public override object Clone()
        {
            return new InitializationFunctionConfigurationCacheData(this);
        }
    }
}
