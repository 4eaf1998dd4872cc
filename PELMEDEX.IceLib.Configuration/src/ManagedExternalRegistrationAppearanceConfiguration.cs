using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Validators;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class is used to get the configuration of a managed appearance.
    /// </summary>
    internal class ManagedExternalRegistrationAppearanceConfiguration : EditableListConfigurationObject<ManagedExternalRegistrationAppearanceConfiguration.Property>
    {
        #region Constructor

        /// <summary>
        /// ManagedExternalRegistrationAppearanceConfiguration constructor
        /// </summary>
        /// <param name="cacheData">Configuration data used to create the object</param>
        internal ManagedExternalRegistrationAppearanceConfiguration(ManagedExternalRegistrationAppearanceConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data is assigned before the StandardProperties wrapper is created, because
            // the wrapper reads through this object.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<ManagedExternalRegistrationAppearanceConfiguration, Property>(this);
        }

        #endregion

        private ManagedExternalRegistrationAppearanceConfigurationCacheData _CacheData;
        private readonly StandardProperties<ManagedExternalRegistrationAppearanceConfiguration, Property> _StandardProperties;

        /// <summary>
        /// Gets the typed cache data.
        /// </summary>
        internal ManagedExternalRegistrationAppearanceConfigurationCacheData ManagedExternalRegistrationAppearanceConfigurationCacheData
        {
            get
            {
                return _CacheData;
            }
        }

        #region Overrides of ConfigurationObject

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is on the previous cache object, so the getter and the typed accessor
                // read without synchronizing.
                lock (_CacheData)
                {
                    _CacheData = (ManagedExternalRegistrationAppearanceConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region ExternalRegistration Section Properties
        /// <summary>
        /// Managed appearance CallsPerLineKey property.
        /// </summary>
        public GeneralConfigurationProperty<Property, int> CallsPerLineKey
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallsPerLineKey); }
        }
        
        /// <summary>
        /// Managed appearance IdentificationAddress property.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> IdentificationAddress
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.IdentificationAddress); }
        }
        
        /// <summary>
        /// Managed appearance LineKeys property.
        /// </summary>
        public GeneralConfigurationProperty<Property, int> LineKeys
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.LineKeys); }
        }
        
        /// <summary>
        /// Managed appearance Order property.
        /// </summary>
        public GeneralConfigurationProperty<Property, int> Order
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Order); }
        }
        
        /// <summary>
        /// Managed appearance RegistrationGroup property.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> RegistrationGroup
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.RegistrationGroup); }
        }

        #endregion

        #region Standard Properties

        /// <summary>
        /// Accesses the properties that all objects have.
        /// </summary>
        public new StandardProperties<ManagedExternalRegistrationAppearanceConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Custom Attribute Support

        /// <summary>
        /// Gets which properties have been changed since the last Configuration.Commit call.
        /// This can be used to only commit changed properties.
        /// </summary>
        public new ReadOnlyCollection<Property> PropertiesChanged
        {
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Check to see if an item is valid and can be committed.
        /// </summary>
        /// <returns>True if the item has valid settings, false if not.</returns>
        internal override bool IsValid(out Validator validationIssue)
        {
            // The && chain stops at the first failure, so validationIssue describes only the first
            // invalid property, checked in this order.
            return base.IsValid(out validationIssue)
                && CallsPerLineKey.IsValidImpl(out validationIssue)
                && IdentificationAddress.IsValidImpl(out validationIssue)
                && LineKeys.IsValidImpl(out validationIssue)
                && Order.IsValidImpl(out validationIssue)
                && RegistrationGroup.IsValidImpl(out validationIssue)
                ;
        }

        #endregion

        #region ConfigurationObject overrides

        /// <summary>
        /// Saves any changes made to the configuration to the server.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown if this method is called and is not supported by this object.</exception>
        public override void Commit()
        {
            // Commit always throws for this type. The error message is localized through the
            // owning manager's session, and LoadString may return null if the resource is missing.
            throw new NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
        }

        #endregion

        /// <summary>
        /// Configuration Properties for the supported attributes.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// These members take values 0 to 4, so DisplayName and Id become 5 and 6; reordering
            /// them changes every value.
            /// </summary>
            CallsPerLineKey,
            IdentificationAddress,
            LineKeys,
            Order,
            RegistrationGroup,
            DisplayName,
            Id,
            /// <summary>
            /// Corresponds to StandardProperties.DateCreated.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// Corresponds to StandardProperties.DateLastModified.
            /// </summary>
            StandardProperties_DateLastModified,
            /// <summary>
            /// Corresponds to StandardProperties.Notes.
            /// </summary>
            StandardProperties_Notes,
            /// <summary>
            /// Corresponds to StandardProperties.CustomAttributes.
            /// </summary>
            StandardProperties_CustomAttributes,
        }

        /// <summary>
        /// Rights that can be applied to services in the Configuration Manager.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Rights required to perform administrative functions. 
            /// </summary>
            public static RightsQueryFilter<ManagedExternalRegistrationAppearanceConfiguration> Admin { get; private set; }
            /// <summary>
            /// Rights required to view items. 
            /// </summary>
            public static RightsQueryFilter<ManagedExternalRegistrationAppearanceConfiguration> View { get; private set; }

            static Rights()
            {
                // The generic AdminRight and ViewRight names are used here rather than
                // type-specific ones.
                Admin = new RightsQueryFilter<ManagedExternalRegistrationAppearanceConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<ManagedExternalRegistrationAppearanceConfiguration> { Xml = "ViewRight" };
            }
        }
    }
}
