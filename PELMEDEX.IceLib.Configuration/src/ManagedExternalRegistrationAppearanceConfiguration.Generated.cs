using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class represents a properties cache for ManagedExternalRegistrationAppearanceConfiguration, and is a required parameter when constructing a ManagedExternalRegistrationAppearanceConfiguration.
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
    internal class ManagedExternalRegistrationAppearanceConfigurationCacheData : CacheData<ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>
    {
        /// <summary>
        /// Stays null until SetParentConfigurationIdForChildObject runs or the copy constructor
        /// copies it, so code reading it must allow for a cache entry that was never attached to
        /// a parent.
        /// </summary>
        internal string ParentConfigurationId { get; private set; }
    
        /// <summary>
        /// This static method returns a new instance of a collection of ConfigurationProperties that is backed by ManagedExternalRegistrationAppearanceConfiguration, this method allows deferred creation of this collection.
        /// </summary>
        /// <returns>A collection of ConfigurationProperties that can be used to initialize a ManagedExternalRegistrationAppearanceConfiguration.</returns>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // A new dictionary and new definitions are built on every call, so each cache instance
            // owns its own property table and no state is shared between instances. The keys are
            // the wire names and must match the name passed to each definition and property
            // exactly, because a lookup by a different spelling, including case, misses under the
            // default string comparer. Adding a second entry with an existing key throws when the
            // initializer runs. DateCreated and DateLastModified are ReadOnly because the server
            // stamps them, while every other entry here, including Notes and the custom attribute
            // map, is editable. The factory lambdas defer creating each property object until the
            // definition asks for it.
            return new Dictionary<string, ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>>
            {
                { @"CallsPerLineKey", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.CallsPerLineKey, @"CallsPerLineKey", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.Int32>(ManagedExternalRegistrationAppearanceConfiguration.Property.CallsPerLineKey, @"CallsPerLineKey"), PropertyModifyRestrictionType.None) },
                { @"IdentificationAddress", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.IdentificationAddress, @"IdentificationAddress", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.String>(ManagedExternalRegistrationAppearanceConfiguration.Property.IdentificationAddress, @"IdentificationAddress"), PropertyModifyRestrictionType.None) },
                { @"LineKeys", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.LineKeys, @"LineKeys", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.Int32>(ManagedExternalRegistrationAppearanceConfiguration.Property.LineKeys, @"LineKeys"), PropertyModifyRestrictionType.None) },
                { @"Order", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.Order, @"Order", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.Int32>(ManagedExternalRegistrationAppearanceConfiguration.Property.Order, @"Order"), PropertyModifyRestrictionType.None) },
                { @"RegistrationGroup", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.RegistrationGroup, @"RegistrationGroup", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, PELMEDEX.IceLib.Configuration.ConfigurationId>(ManagedExternalRegistrationAppearanceConfiguration.Property.RegistrationGroup, @"RegistrationGroup"), PropertyModifyRestrictionType.None) },
                { @"DateCreated", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_DateCreated, @"DateCreated", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.DateTime>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_DateCreated, @"DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
                { @"DateLastModified", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_DateLastModified, @"DateLastModified", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.DateTime>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_DateLastModified, @"DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
                { @"Notes", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_Notes, @"Notes", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.String>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_Notes, @"Notes"), PropertyModifyRestrictionType.None) },
                { @"custom", new ConfigurationPropertyDefinition<ManagedExternalRegistrationAppearanceConfiguration.Property>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_CustomAttributes, @"custom", () => new GeneralConfigurationProperty<ManagedExternalRegistrationAppearanceConfiguration.Property, System.Collections.Generic.IDictionary<System.String, System.String>>(ManagedExternalRegistrationAppearanceConfiguration.Property.StandardProperties_CustomAttributes, @"custom"), PropertyModifyRestrictionType.None) }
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
        public ManagedExternalRegistrationAppearanceConfigurationCacheData()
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
        public ManagedExternalRegistrationAppearanceConfigurationCacheData(ManagedExternalRegistrationAppearanceConfigurationCacheData copy)
            : base(copy)
        {
            ParentConfigurationId = copy.ParentConfigurationId;
        }
        
        /// <summary>
        /// Each call returns a new wrapper around this same cache data, so wrappers share its state
        /// rather than a snapshot, and callers should not compare wrappers by reference.
        /// </summary>
        public override ManagedExternalRegistrationAppearanceConfiguration GetWrapperObject()
        {
            return new ManagedExternalRegistrationAppearanceConfiguration(this);
        }
        
        /// <summary>
        /// Delegates to the copy constructor, so the base class decides how deep the copy goes.
        /// The copy constructor also copies ParentConfigurationId, so a clone keeps its parent.
        /// </summary>
        public override object Clone()
        {
            return new ManagedExternalRegistrationAppearanceConfigurationCacheData(this);
        }
        
        /// <summary>
        /// The framework calls this when the object is loaded as a child of another configuration
        /// object. A later call overwrites the earlier value, and null is stored as given.
        /// </summary>
        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            ParentConfigurationId = parentConfigurationId;
        }
    }
}
