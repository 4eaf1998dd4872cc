using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class represents a properties cache for ManagedSharedStationTemplateAppearanceConfiguration, and is a required parameter when constructing a ManagedSharedStationTemplateAppearanceConfiguration.
    ///
    /// Supported Versions of Interaction Center:
    /// Interaction Center 4.1:  GA
    /// Interaction Center 5.0:  SU3
    /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
    /// Interaction Center 8.0:  Release
    /// Interaction Center 8.1:  Release
    /// Interaction Center 2015:  Release
    /// </summary>
    internal class ManagedSharedStationTemplateAppearanceConfigurationCacheData : CacheData<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Null until a parent id is supplied by the framework for child objects.
        /// </summary>
        internal string ParentConfigurationId { get; private set; }
    
        /// <summary>
        /// This static method returns a new instance of a collection of ConfigurationProperties that is backed by ManagedSharedStationTemplateAppearanceConfiguration, this method allows deferred creation of this collection.
        /// </summary>
        /// <returns>A collection of ConfigurationProperties that can be used to initialize a ManagedSharedStationTemplateAppearanceConfiguration.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The template has no Extension entry, and among its properties only the date stamps
            // are ReadOnly, so the template's RingSet, SharedStationId and line counts stay
            // editable. Each key has to equal the wire name given to its definition and property,
            // or lookups by name miss. A duplicate key throws when this initializer runs. A fresh
            // table is returned on every call, so each cache instance gets its own definitions.
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>>
            {
                { @"CallsPerLineKey", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.CallsPerLineKey, @"CallsPerLineKey", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.Int32>(ManagedSharedStationTemplateAppearanceConfiguration.Property.CallsPerLineKey, @"CallsPerLineKey"), PropertyModifyRestrictionType.None) },
                { @"LineKeys", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.LineKeys, @"LineKeys", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.Int32>(ManagedSharedStationTemplateAppearanceConfiguration.Property.LineKeys, @"LineKeys"), PropertyModifyRestrictionType.None) },
                { @"Order", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.Order, @"Order", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.Int32>(ManagedSharedStationTemplateAppearanceConfiguration.Property.Order, @"Order"), PropertyModifyRestrictionType.None) },
                { @"RingSet", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.RingSet, @"RingSet", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.ConfigurationId>(ManagedSharedStationTemplateAppearanceConfiguration.Property.RingSet, @"RingSet"), PropertyModifyRestrictionType.None) },
                { @"SharedStationId", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.SharedStationId, @"SharedStationId", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.ConfigurationId>(ManagedSharedStationTemplateAppearanceConfiguration.Property.SharedStationId, @"SharedStationId"), PropertyModifyRestrictionType.None) },
                { @"DateCreated", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateCreated, @"DateCreated", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.DateTime>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateCreated, @"DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
                { @"DateLastModified", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateLastModified, @"DateLastModified", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.DateTime>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_DateLastModified, @"DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
                { @"Notes", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_Notes, @"Notes", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.String>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_Notes, @"Notes"), PropertyModifyRestrictionType.None) },
                { @"custom", new ConfigurationPropertyDefinition<ManagedSharedStationTemplateAppearanceConfiguration.Property>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_CustomAttributes, @"custom", () => new GeneralConfigurationProperty<ManagedSharedStationTemplateAppearanceConfiguration.Property, System.Collections.Generic.IDictionary<System.String, System.String>>(ManagedSharedStationTemplateAppearanceConfiguration.Property.StandardProperties_CustomAttributes, @"custom"), PropertyModifyRestrictionType.None) }
            };
        }
    
        /// <summary>
        /// This constructor is required for the configuration framework to create any wrapper objects that a user may request through the GetConfigurationObject method.
        /// 
        /// Supported Versions of Interaction Center:
        /// Interaction Center 4.1:  GA
        /// Interaction Center 5.0:  SU3
        /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
        /// Interaction Center 8.0:  Release
        /// Interaction Center 8.1:  Release
        /// Interaction Center 2015:  Release
        /// </summary>
        public ManagedSharedStationTemplateAppearanceConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
    
        /// <summary>
        /// This constructor is required for the framwork to clone properties cache objects.
        /// 
        /// Supported Versions of Interaction Center:
        /// Interaction Center 4.1:  GA
        /// Interaction Center 5.0:  SU3
        /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
        /// Interaction Center 8.0:  Release
        /// Interaction Center 8.1:  Release
        /// Interaction Center 2015:  Release
        /// </summary>
        /// <param name="copy">The source instance from which properties cache will be copied from. This instance will not be modified in any way.</param>
        public ManagedSharedStationTemplateAppearanceConfigurationCacheData(ManagedSharedStationTemplateAppearanceConfigurationCacheData copy)
            : base(copy)
        {
            ParentConfigurationId = copy.ParentConfigurationId;
        }
        
        /// <summary>
        /// Returns a new wrapper sharing this cache data, not a copy of it.
        /// </summary>
        public override ManagedSharedStationTemplateAppearanceConfiguration GetWrapperObject()
        {
            return new ManagedSharedStationTemplateAppearanceConfiguration(this);
        }
        
        /// <summary>
        /// The copy constructor hands the source to the base class and does not modify the source.
        /// </summary>
        public override object Clone()
        {
            return new ManagedSharedStationTemplateAppearanceConfigurationCacheData(this);
        }
        
        /// <summary>
        /// Overwrites any earlier parent id, including with null.
        /// </summary>
        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            ParentConfigurationId = parentConfigurationId;
        }
    }
}
