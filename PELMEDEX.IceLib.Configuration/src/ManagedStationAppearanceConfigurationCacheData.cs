/*
 * Holds the property table for one managed station appearance and wraps itself in the public
 * ManagedStationAppearanceConfiguration. Each instance gets its own freshly built dictionary,
 * keyed by the property's serialized name, and hands it to the CacheData base. Each entry ties an
 * enum member to that name, to a factory for a typed GeneralConfigurationProperty, and to a modify
 * restriction. Copying, either through the copy constructor or through Clone, duplicates the base
 * state and then the parent configuration id. ManagedStationAppearanceConfigurationCache names
 * this type in every handler it overrides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache that holds information about a ManagedStationAppearanceConfiguration.
    /// </summary>  
    internal class ManagedStationAppearanceConfigurationCacheData : CacheData<ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Stays null until SetParentConfigurationIdForChildObject is called. The copy constructor
        /// copies it, so a clone keeps its parent.
        /// </summary>
        internal string ParentConfigurationId { get; private set; }

        /// <summary>
        /// Builds a new dictionary on every call and stores none of it, so no two CacheData
        /// instances share a table. The property objects are not built here: each definition holds
        /// a lambda that creates a GeneralConfigurationProperty only when something invokes it.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Within each entry, the dictionary key, the definition's name argument and the
            // property's name argument are the same string. The keys are compared case-sensitively
            // by the default comparer, which matters for the lowercase "custom". Several keys
            // differ from their enum member, for example "Sip_AllowRegistration" maps to
            // AllowRegistration, "ClassificationList" to PhoneNumberClassifications,
            // "BasicStation" to License_HasBasicStationLicense and "custom" to
            // StandardProperties_CustomAttributes. The second type argument fixes each value's
            // type, such as bool, int, string, ConfigurationId, Collection of ConfigurationId,
            // DateTime or IDictionary. Of the 23 entries, only DateCreated and DateLastModified
            // are ReadOnly, and the rest are None. A repeated key makes the initializer throw
            // ArgumentException, because a collection initializer calls Dictionary.Add.
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>>()
            {
                { "Sip_AllowRegistration", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.AllowRegistration, "Sip_AllowRegistration", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.AllowRegistration, "Sip_AllowRegistration"), PropertyModifyRestrictionType.None) },
                { "CallsPerLineKey", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.CallsPerLineKey, "CallsPerLineKey", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, int>(ManagedStationAppearanceConfiguration.Property.CallsPerLineKey, "CallsPerLineKey"), PropertyModifyRestrictionType.None) },
                { "Extension", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.Extension, "Extension", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, string>(ManagedStationAppearanceConfiguration.Property.Extension, "Extension"), PropertyModifyRestrictionType.None) },
                { "IdentificationAddress", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.IdentificationAddress, "IdentificationAddress", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, string>(ManagedStationAppearanceConfiguration.Property.IdentificationAddress, "IdentificationAddress"), PropertyModifyRestrictionType.None) },
                { "IsActive", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.IsActive, "IsActive", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.IsActive, "IsActive"), PropertyModifyRestrictionType.None) },
                { "IsShareable", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.IsShareable, "IsShareable", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.IsShareable, "IsShareable"), PropertyModifyRestrictionType.None) },
                { "LineKeys", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.LineKeys, "LineKeys", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, int>(ManagedStationAppearanceConfiguration.Property.LineKeys, "LineKeys"), PropertyModifyRestrictionType.None) },
                { "Order", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.Order, "Order", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, int>(ManagedStationAppearanceConfiguration.Property.Order, "Order"), PropertyModifyRestrictionType.None) },
                { "ClassificationList", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.PhoneNumberClassifications, "ClassificationList", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<ConfigurationId>>(ManagedStationAppearanceConfiguration.Property.PhoneNumberClassifications, "ClassificationList"), PropertyModifyRestrictionType.None) },
                { "RingSet", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.RingSet, "RingSet", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, ConfigurationId>(ManagedStationAppearanceConfiguration.Property.RingSet, "RingSet"), PropertyModifyRestrictionType.None) },
                { "AdditionalLicenses", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_AdditionalLicenses, "AdditionalLicenses", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<ConfigurationId>>(ManagedStationAppearanceConfiguration.Property.License_AdditionalLicenses, "AdditionalLicenses"), PropertyModifyRestrictionType.None) },
                { "BasicStation", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_HasBasicStationLicense, "BasicStation", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.License_HasBasicStationLicense, "BasicStation"), PropertyModifyRestrictionType.None) },
                { "LicenseClientAccess", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_HasClientAccess, "LicenseClientAccess", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.License_HasClientAccess, "LicenseClientAccess"), PropertyModifyRestrictionType.None) },
                { "RecorderAccess", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_HasRecorderAccess, "RecorderAccess", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.License_HasRecorderAccess, "RecorderAccess"), PropertyModifyRestrictionType.None) },
                { "IPALicense", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_InteractionProcessAutomationType, "IPALicense", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.DataTypes.InteractionProcessAutomationLicenseType>(ManagedStationAppearanceConfiguration.Property.License_InteractionProcessAutomationType, "IPALicense"), PropertyModifyRestrictionType.None) },
                { "LicenseActive", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_LicenseActive, "LicenseActive", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>(ManagedStationAppearanceConfiguration.Property.License_LicenseActive, "LicenseActive"), PropertyModifyRestrictionType.None) },
                { "MachineName", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_MachineName, "MachineName", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, string>(ManagedStationAppearanceConfiguration.Property.License_MachineName, "MachineName"), PropertyModifyRestrictionType.None) },
                { "LicenseMediaLevel", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_MediaLevel, "LicenseMediaLevel", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.DataTypes.MediaLevel>(ManagedStationAppearanceConfiguration.Property.License_MediaLevel, "LicenseMediaLevel"), PropertyModifyRestrictionType.None) },
                { "LicenseMediaTypes", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.License_MediaTypes, "LicenseMediaTypes", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<PELMEDEX.IceLib.Configuration.DataTypes.MediaType>>(ManagedStationAppearanceConfiguration.Property.License_MediaTypes, "LicenseMediaTypes"), PropertyModifyRestrictionType.None) },
                { "DateCreated", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, DateTime>(ManagedStationAppearanceConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, DateTime>(ManagedStationAppearanceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, string>(ManagedStationAppearanceConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
                { "custom", new ConfigurationPropertyDefinition<ManagedStationAppearanceConfiguration.Property>(ManagedStationAppearanceConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, IDictionary<string, string>>(ManagedStationAppearanceConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

        /// <summary>
        /// The default constructor gives each new instance its own table from
        /// LazyInitializePropertyCollection and leaves ParentConfigurationId null.
        /// </summary>
        public ManagedStationAppearanceConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copies through the base class, then copies ParentConfigurationId.
        /// </summary>
        public ManagedStationAppearanceConfigurationCacheData(ManagedStationAppearanceConfigurationCacheData copy)
            : base(copy)
        {
            // The parent id is assigned after the base copy has finished. Copying the reference is
            // enough because strings are immutable.
            ParentConfigurationId = copy.ParentConfigurationId;
        }

        public override ManagedStationAppearanceConfiguration GetWrapperObject()
        {
            // Passes this instance itself, not a clone, so every call builds a new wrapper object
            // around the same CacheData.
            return new ManagedStationAppearanceConfiguration(this);
        }

        /// <summary>
        /// Clone goes through the copy constructor, so it carries the base-class state and
        /// ParentConfigurationId.
        /// </summary>
        public override object Clone()
        {
            // The result is typed as object, so a caller has to cast it back to
            // ManagedStationAppearanceConfigurationCacheData before using its members.
            return new ManagedStationAppearanceConfigurationCacheData(this);
        }

        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            // The value is not checked, so null or empty strings are stored as given, and a later
            // call replaces the earlier value. Apart from the copy constructor, this is the only
            // code that writes the property after construction.
            ParentConfigurationId = parentConfigurationId;
        }
    }
}
