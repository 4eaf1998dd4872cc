/*
 * Describes the properties a SystemConfiguration holds and supplies the cache-data object behind
 * it. The static method maps each property name to a definition that carries its enum value, the
 * same name, a factory delegate creating a typed GeneralConfigurationProperty, and a modify
 * restriction. The default constructor hands that map to the CacheData base. The copy constructor
 * backs Clone, and GetWrapperObject gives callers a SystemConfiguration built over this instance.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Configuration
{
    internal class SystemConfigurationCacheData : CacheData<SystemConfiguration, SystemConfiguration.Property>
    {
        /// <summary>
        /// Builds a new dictionary on every call, keyed by the same string passed as each
        /// definition's name, so a lookup by key and the definition's own name agree. Value types
        /// differ per property: DefaultLanguage is a CultureInfo, Languages a Collection of
        /// CultureInfo, the two dates DateTime, Notes a string and custom a string-to-string
        /// dictionary.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SystemConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // DateCreated and DateLastModified are marked ReadOnly, while the other four entries
            // carry no modify restriction. The factories are lambdas, so no property object is
            // created until a definition's delegate is invoked.
            return new Dictionary<string, ConfigurationPropertyDefinition<SystemConfiguration.Property>>
            {
				{"DefaultLanguage", new ConfigurationPropertyDefinition<SystemConfiguration.Property>
					(SystemConfiguration.Property.DefaultLanguage, "DefaultLanguage", () => new GeneralConfigurationProperty<SystemConfiguration.Property, System.Globalization.CultureInfo>(SystemConfiguration.Property.DefaultLanguage, "DefaultLanguage"), PropertyModifyRestrictionType.None)},
{"Languages", new ConfigurationPropertyDefinition<SystemConfiguration.Property>
					(SystemConfiguration.Property.Languages, "Languages", () => new GeneralConfigurationProperty<SystemConfiguration.Property, Collection<System.Globalization.CultureInfo>>(SystemConfiguration.Property.Languages, "Languages"), PropertyModifyRestrictionType.None)},
{"DateCreated", new ConfigurationPropertyDefinition<SystemConfiguration.Property>
					(SystemConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<SystemConfiguration.Property, System.DateTime>(SystemConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly)},
{"DateLastModified", new ConfigurationPropertyDefinition<SystemConfiguration.Property>
					(SystemConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<SystemConfiguration.Property, System.DateTime>(SystemConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly)},
{"Notes", new ConfigurationPropertyDefinition<SystemConfiguration.Property>
					(SystemConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<SystemConfiguration.Property, System.String>(SystemConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None)},
{"custom", new ConfigurationPropertyDefinition<SystemConfiguration.Property>
					(SystemConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<SystemConfiguration.Property, IDictionary<string, string>>(SystemConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None)}            };
        }


        public SystemConfigurationCacheData() :
            base(LazyInitializePropertyCollection())
        {
        }
        /// <summary>
        /// Hands the source instance to the base copy constructor; Clone relies on this so its
        /// result keeps the derived type.
        /// </summary>
        public SystemConfigurationCacheData(SystemConfigurationCacheData copy) :
            base(copy)
        {
        }
        public override SystemConfiguration GetWrapperObject()
        {
            return new SystemConfiguration(this);
        }

        public override object Clone()
        {
            return new SystemConfigurationCacheData(this);
        }
    }
}
