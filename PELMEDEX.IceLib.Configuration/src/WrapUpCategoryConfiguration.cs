using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Provides the ability to view and modify properties of a 
    /// <see cref="WrapUpCategoryConfiguration">WrapCategory</see>.
    /// </summary>
    public class WrapUpCategoryConfiguration : EditableListConfigurationObject<WrapUpCategoryConfiguration.Property>
    {
        /// <summary>
        /// API users can use the constants in these classes to abstract away Right strings
        /// and simplify working with Right properties.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin Rights for the WrapUpCategoryConfiguration.
            /// </summary>
            public static RightsQueryFilter<WrapUpCategoryConfiguration> Admin { get; private set; }

            /// <summary>
            /// View Rights for the WrapUpCategoryConfiguration.
            /// </summary>
            public static RightsQueryFilter<WrapUpCategoryConfiguration> View { get; private set; }

            static Rights()
            {
                // Categories use their own admin right name but share the generic view right.
                Admin = new RightsQueryFilter<WrapUpCategoryConfiguration> { Xml = "AdminRightWrapUpCategoriesList" };
                View = new RightsQueryFilter<WrapUpCategoryConfiguration> { Xml = "ViewRight" };
            }
        }

        #region Internal-only dependencies

        private WrapUpCategoryConfigurationCacheData _CacheData;
        private readonly StandardProperties<WrapUpCategoryConfiguration, Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// The StandardProperties wrapper is made once and bound to this instance.
        /// </summary>
        internal WrapUpCategoryConfiguration(WrapUpCategoryConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<WrapUpCategoryConfiguration, Property>(this);
        }

        #endregion

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is on the old cache data instance; the cast throws for any other cache data
            // type.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (WrapUpCategoryConfigurationCacheData)value;
                }
            }
        }

        #region Enumerations

        /// <summary>
        /// The property values for the WrapUpCategory object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Specifies the access control group(s) that this object is assigned to.
            /// </summary>
            AccessControlGroupAssignment,
            /// <summary>
            /// Checks whether a contact attempt has been made. Indicates the number of attempts
            /// will be incremented whenever an interaction is associated with the WrapupCode.
            /// </summary>
            ShouldIncrementAttempts,
            /// <summary>
            /// Checks whether the WrapupCode has direct access to the contact person by phone.
            /// </summary>
            IsActualContact,
            /// <summary>
            /// Checks whether the call was cordial or was dropped due to some issues.
            /// </summary>
            IsSuccessfulInteraction,
            /// <summary>
            /// Represents the label of the WrapUpCategory using a new MultiLanguageString.   Includes the translations
            /// to the languages that are configured in the DatabaseLanguages configuration object.
            /// </summary>
            Label,
            /// <summary>
            /// Represents the status of the company phone.<see cref="StrongEnumerationAttribute"/>.
            /// </summary>
            PhoneNumberStatus,
            /// <summary>
            /// Represents the status of the company record.<see cref="StrongEnumerationAttribute"/>.
            /// </summary>
            RecordStatus,
            /// <summary>
            /// Checks to see if the WrapUpCategory is tagged as permanent and cannot be deleted.
            /// </summary>
            IsPermanent,
            DisplayName,
#pragma warning disable 1591
            Id,
#pragma warning restore 1591
            #region StandardProperties

            /// <summary>Property returns <b>DateTime</b> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>Property returns <b>DateTime</b> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>Property returns <b>String</b> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_Notes = 3002,
            /// <summary>Property returns <see cref="T:PELMEDEX.IceLib.Configuration.DataTypes.AttributeCollection">AttributeCollection</see> values lazy fetched from the server. StandardProperties Sub-Object Property.</summary>
            StandardProperties_CustomAttributes = 3003,
            #endregion
        }
        #endregion

        #region Properties

        /// <summary>
        /// Represents the Access Control Group Assignment used for this object. The first item in the AccessControlGroupAssignment list will be the default one used to
        /// assign to a Person.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }

        /// <summary>
        /// Determines whether a contact attempt has been made. Should be set to true if an 
        /// interaction is linked to this WrapUpCode. 
        /// From that point forward, whenever an interaction is associated with this WrapUpCode, the 
        /// number of attempts will be incremented.  If the value is true and an attempt is made 
        /// to modify the value to false, the object will fail validation.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> ShouldIncrementAttempts
        {
            // Per the doc comment, moving from true back to false fails validation, so treat the
            // flag as one-way.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ShouldIncrementAttempts); }
        }

        /// <summary>
        /// Determines whether you (the WrapUpCode) have direct access to the contact 
        /// person by phone.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsActualContact
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsActualContact); }
        }
        /// <summary>
        /// Determines whether the call was cordial or was dropped due to some issues.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsSuccessfulInteraction
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsSuccessfulInteraction); }
        }

        /// <summary>
        /// Gets and sets the label text for the Wrap-up Category.
        /// </summary>
        public GeneralConfigurationProperty<Property, MultiLanguageString> Label
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, MultiLanguageString>>(Property.Label); }
        }

        /// <summary>
        /// Determines the status of the company phone.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> PhoneNumberStatus
        {
            // Held as a string although it stands for a strong enumeration value.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.PhoneNumberStatus); }
        }

        /// <summary>
        /// Determines the status of the company record.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> RecordStatus
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.RecordStatus); }
        }


        /// <summary>
        /// Determines whether this WrapUpCategory is a preserved item that can not be deleted.   
        /// If the WrapUpCode is permanent or has been permanent at some time in the past, this value will be set to true; otherwise, this value will be set to false.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsPermanent
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsPermanent); }
        }

        /// <summary>
        /// The Standard properties.
        /// </summary>
        public StandardProperties<WrapUpCategoryConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// A list of all of the <see cref="Property">Properties</see> that have changed values since the object was last saved or refreshed.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }
        #endregion
    }
}
