using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class represents a properties cache for ManagedSharedStationAppearanceConfiguration, and is a required parameter when constructing a ManagedSharedStationAppearanceConfiguration.
    ///
    /// Supported Versions of Interaction Center:
    /// Interaction Center 4.0:  SR1, SR2, SR4, MR3, MR4, MR5, MR6, MR8
    /// Interaction Center 4.1:  GA
    /// Interaction Center 5.0:  SU3
    /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
    /// Interaction Center 8.0:  Release
    /// Interaction Center 8.1:  Release
    /// Interaction Center 2015:  Release
    /// </summary>
    internal class ManagedSharedStationAppearanceConfigurationCacheData : CacheData<ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Remains null until the framework attaches this object to a parent through
        /// SetParentConfigurationIdForChildObject.
        /// </summary>
        internal string ParentConfigurationId { get; private set; }
    
        /// <summary>
        /// This static method returns a new instance of a collection of ConfigurationProperties that is backed by ManagedSharedStationAppearanceConfiguration, this method allows deferred creation of this collection.
        /// </summary>
        /// <returns>A collection of ConfigurationProperties that can be used to initialize a ManagedSharedStationAppearanceConfiguration.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Extension is ReadOnly here, unlike any property of the template or external
            // registration types, so edits to it through this wrapper are refused. The same goes
            // for the two date stamps. RingSet and SharedStationId hold ConfigurationId values,
            // while CallsPerLineKey, LineKeys and Order are integers. Each key must equal the name
            // given to its definition and its property, since the wire name is what the lookup
            // matches. A duplicate key throws when the initializer runs, and the table is rebuilt
            // on every call, so instances never share definitions.
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>>
            {
                { @"CallsPerLineKey", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.CallsPerLineKey, @"CallsPerLineKey", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.Int32>(ManagedSharedStationAppearanceConfiguration.Property.CallsPerLineKey, @"CallsPerLineKey"), PropertyModifyRestrictionType.None) },
                { @"Extension", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.Extension, @"Extension", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.String>(ManagedSharedStationAppearanceConfiguration.Property.Extension, @"Extension"), PropertyModifyRestrictionType.ReadOnly) },
                { @"LineKeys", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.LineKeys, @"LineKeys", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.Int32>(ManagedSharedStationAppearanceConfiguration.Property.LineKeys, @"LineKeys"), PropertyModifyRestrictionType.None) },
                { @"Order", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.Order, @"Order", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.Int32>(ManagedSharedStationAppearanceConfiguration.Property.Order, @"Order"), PropertyModifyRestrictionType.None) },
                { @"RingSet", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.RingSet, @"RingSet", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.ConfigurationId>(ManagedSharedStationAppearanceConfiguration.Property.RingSet, @"RingSet"), PropertyModifyRestrictionType.None) },
                { @"SharedStationId", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.SharedStationId, @"SharedStationId", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.ConfigurationId>(ManagedSharedStationAppearanceConfiguration.Property.SharedStationId, @"SharedStationId"), PropertyModifyRestrictionType.None) },
                { @"DateCreated", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_DateCreated, @"DateCreated", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.DateTime>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_DateCreated, @"DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
                { @"DateLastModified", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_DateLastModified, @"DateLastModified", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.DateTime>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_DateLastModified, @"DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
                { @"Notes", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_Notes, @"Notes", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.String>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_Notes, @"Notes"), PropertyModifyRestrictionType.None) },
                { @"custom", new ConfigurationPropertyDefinition<ManagedSharedStationAppearanceConfiguration.Property>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_CustomAttributes, @"custom", () => new GeneralConfigurationProperty<ManagedSharedStationAppearanceConfiguration.Property, System.Collections.Generic.IDictionary<System.String, System.String>>(ManagedSharedStationAppearanceConfiguration.Property.StandardProperties_CustomAttributes, @"custom"), PropertyModifyRestrictionType.None) }
            };
        }
    
        /// <summary>
        /// This constructor is required for the configuration framework to create any wrapper objects that a user may request through the GetConfigurationObject method.
        /// 
        /// Supported Versions of Interaction Center:
        /// Interaction Center 4.0:  SR1, SR2, SR4, MR3, MR4, MR5, MR6, MR8
        /// Interaction Center 4.1:  GA
        /// Interaction Center 5.0:  SU3
        /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
        /// Interaction Center 8.0:  Release
        /// Interaction Center 8.1:  Release
        /// Interaction Center 2015:  Release
        /// </summary>
        public ManagedSharedStationAppearanceConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
    
        /// <summary>
        /// This constructor is required for the framwork to clone properties cache objects.
        /// 
        /// Supported Versions of Interaction Center:
        /// Interaction Center 4.0:  SR1, SR2, SR4, MR3, MR4, MR5, MR6, MR8
        /// Interaction Center 4.1:  GA
        /// Interaction Center 5.0:  SU3
        /// Interaction Center 6.0:  SU1, SU2, SU3, SU4
        /// Interaction Center 8.0:  Release
        /// Interaction Center 8.1:  Release
        /// Interaction Center 2015:  Release
        /// </summary>
        /// <param name="copy">The source instance from which properties cache will be copied from. This instance will not be modified in any way.</param>
        public ManagedSharedStationAppearanceConfigurationCacheData(ManagedSharedStationAppearanceConfigurationCacheData copy)
            : base(copy)
        {
            ParentConfigurationId = copy.ParentConfigurationId;
        }
        
        /// <summary>
        /// Builds a new wrapper over this instance on every call, so all wrappers see later updates
        /// to the same cached properties.
        /// </summary>
        public override ManagedSharedStationAppearanceConfiguration GetWrapperObject()
        {
            return new ManagedSharedStationAppearanceConfiguration(this);
        }
        
        /// <summary>
        /// Goes through the copy constructor, which also copies ParentConfigurationId.
        /// </summary>
        public override object Clone()
        {
            return new ManagedSharedStationAppearanceConfigurationCacheData(this);
        }
        
        /// <summary>
        /// Last writer wins, and a null argument clears the stored parent id.
        /// </summary>
        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            ParentConfigurationId = parentConfigurationId;
        }
    }
}
