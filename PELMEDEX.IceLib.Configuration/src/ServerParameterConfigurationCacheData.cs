/*
 * Cache-data type for server parameter configurations: the standard properties plus a single Value
 * string. The default constructor hands the base a fresh definition dictionary. The copy
 * constructor, used by Clone, leaves all copying to the base, and GetWrapperObject wraps this
 * instance in a ServerParameterConfiguration.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ServerParameterConfigurationCacheData : CacheData<ServerParameterConfiguration, ServerParameterConfiguration.Property>
    {
        #region Constructors

        public ServerParameterConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Passes straight to the base copy, because this type has no derived fields to carry over.
        /// </summary>
        public ServerParameterConfigurationCacheData(ServerParameterConfigurationCacheData copy)
            : base(copy)
        {
        }

        #endregion

        #region Public methods

        public override ServerParameterConfiguration GetWrapperObject()
        {
            return new ServerParameterConfiguration(this);
        }

        public override object Clone()
        {
            // Builds the copy through the copy constructor and returns it typed as object.
            return new ServerParameterConfigurationCacheData(this);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Builds five definitions on each call. Value and Notes hold String and are unrestricted,
        /// DateCreated and DateLastModified hold DateTime and are ReadOnly, and custom holds an
        /// IDictionary&lt;String, String&gt;. Value is the only entry beyond the four standard ones
        /// that selection rules also define. Each lambda runs only when invoked, so this method
        /// creates no property objects itself. A new property needs an entry whose key, name and
        /// enum member agree.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>>()
            {
                { "Value", new ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>(ServerParameterConfiguration.Property.Value, "Value", () => { return new GeneralConfigurationProperty<ServerParameterConfiguration.Property, String>(ServerParameterConfiguration.Property.Value, "Value"); }, PropertyModifyRestrictionType.None) },
                { "DateCreated", new ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>(ServerParameterConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<ServerParameterConfiguration.Property, DateTime>(ServerParameterConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>(ServerParameterConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<ServerParameterConfiguration.Property, DateTime>(ServerParameterConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>(ServerParameterConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<ServerParameterConfiguration.Property, String>(ServerParameterConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) },
                { "custom", new ConfigurationPropertyDefinition<ServerParameterConfiguration.Property>(ServerParameterConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<ServerParameterConfiguration.Property, IDictionary<String, String>>(ServerParameterConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) }
            };
        }

        #endregion
    }
}
