/*
 * Holds the property table for one managed station template appearance and wraps itself in the
 * public ManagedStationTemplateAppearanceConfiguration. The default constructor gives each
 * instance a freshly built dictionary, keyed by serialized name. Each entry pairs an enum member,
 * a factory for a typed GeneralConfigurationProperty and a modify restriction. Copies made by the
 * copy constructor or by Clone carry the base state plus the parent configuration id.
 * ManagedStationTemplateAppearanceConfigurationCache uses this type in each of its handlers.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The cache that holds information about a ManagedStationTemplateAppearanceConfiguration.
    /// </summary>  
    internal class ManagedStationTemplateAppearanceConfigurationCacheData : CacheData<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Null until SetParentConfigurationIdForChildObject is called. It is copied by the copy
        /// constructor, so clones keep it.
        /// </summary>
        internal string ParentConfigurationId { get; private set; }

        /// <summary>
        /// Returns a new dictionary on each call, so instances never share a table. Each lambda
        /// builds its property object only when it is invoked.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The table has nine entries, with no Extension, IsActive, IdentificationAddress,
            // classification or license entries. In each entry the key, the definition name and
            // the property name must be the same string, and keys are compared case-sensitively.
            // Only "custom" differs from its enum member, StandardProperties_CustomAttributes.
            // DateCreated and DateLastModified are the only ReadOnly entries. A duplicate key
            // throws ArgumentException when the dictionary is built.
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>>()
            {
                { "CallsPerLineKey", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.CallsPerLineKey, "CallsPerLineKey", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, int>(ManagedStationTemplateAppearanceConfiguration.Property.CallsPerLineKey, "CallsPerLineKey"), PropertyModifyRestrictionType.None) },
                { "IsShareable", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.IsShareable, "IsShareable", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, bool>(ManagedStationTemplateAppearanceConfiguration.Property.IsShareable, "IsShareable"), PropertyModifyRestrictionType.None) },
                { "LineKeys", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.LineKeys, "LineKeys", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, int>(ManagedStationTemplateAppearanceConfiguration.Property.LineKeys, "LineKeys"), PropertyModifyRestrictionType.None) },
                { "Order", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.Order, "Order", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, int>(ManagedStationTemplateAppearanceConfiguration.Property.Order, "Order"), PropertyModifyRestrictionType.None) },
                { "RingSet", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.RingSet, "RingSet", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, ConfigurationId>(ManagedStationTemplateAppearanceConfiguration.Property.RingSet, "RingSet"), PropertyModifyRestrictionType.None) },
                { "DateCreated", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, DateTime>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, DateTime>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_Notes, "Notes", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, string>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
                { "custom", new ConfigurationPropertyDefinition<ManagedStationTemplateAppearanceConfiguration.Property>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => new GeneralConfigurationProperty<ManagedStationTemplateAppearanceConfiguration.Property, IDictionary<string, string>>(ManagedStationTemplateAppearanceConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

        /// <summary>
        /// Each new instance gets its own table, and ParentConfigurationId starts out null.
        /// </summary>
        public ManagedStationTemplateAppearanceConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Copies the base state and ParentConfigurationId.
        /// </summary>
        public ManagedStationTemplateAppearanceConfigurationCacheData(ManagedStationTemplateAppearanceConfigurationCacheData copy)
            : base(copy)
        {
            // The parent id is copied after the base copy. Sharing the immutable string reference
            // is enough.
            ParentConfigurationId = copy.ParentConfigurationId;
        }

        public override ManagedStationTemplateAppearanceConfiguration GetWrapperObject()
        {
            // Wraps this instance rather than a clone, and creates a new wrapper on every call.
            return new ManagedStationTemplateAppearanceConfiguration(this);
        }

        public override object Clone()
        {
            // Returns object, so callers cast back to
            // ManagedStationTemplateAppearanceConfigurationCacheData.
            return new ManagedStationTemplateAppearanceConfigurationCacheData(this);
        }

        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            // The value is stored unchecked, null included, and each call replaces the previous
            // value.
            ParentConfigurationId = parentConfigurationId;
        }
    }
}
