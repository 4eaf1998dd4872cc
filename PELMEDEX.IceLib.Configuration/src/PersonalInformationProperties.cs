using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// The personal information of the user.
    /// </summary>
    public class PersonalInformationProperties
    {
        /// <summary>
        /// The owning user. Every getter reads through its current cache data, so the values track
        /// cache replacement on the user.
        /// </summary>
        readonly UserConfiguration _UserConfiguration;

        /// <summary>
        /// The user is not null-checked here. A null user surfaces only when a property is first
        /// read.
        /// </summary>
        internal PersonalInformationProperties(UserConfiguration userConfiguration)
        {
            _UserConfiguration = userConfiguration;
        }

        /// <summary>
        /// Gets the name of the assistant of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> AssistantName
        {
            // Each getter builds nothing of its own. It looks up the user's cached value under the
            // matching UserConfiguration property key.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_AssistantName); }
        }

        /// <summary>
        /// Gets the city of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> City
        {
            // The value is read on each access, not copied, so repeated reads can differ after the
            // cache is updated.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_City); }
        }

        /// <summary>
        /// Gets the company name of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> CompanyName
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_CompanyName); }
        }
        
        /// <summary>
        /// Gets the name of the country/region of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> Country
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_Country); }
        }
        
        /// <summary>
        /// Gets the department name of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> DepartmentName
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_DepartmentName); }
        }
        
        /// <summary>
        /// Gets the email address of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> EmailAddress
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_EmailAddress); }
        }

        /// <summary>
        /// Gets the email alias of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> EmailAlias
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_EmailAlias); }
        }
        
        /// <summary>
        /// Gets the given name of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> GivenName
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_GivenName); }
        }

        /// <summary>
        /// Gets notes pertaining to this user object.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> Notes
        {
            // These are the personal-information notes, kept under their own property key. They
            // are separate from any standard notes on the object.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_Notes); }
        }

        /// <summary>
        /// Gets the location of the user's office.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> OfficeLocation
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_OfficeLocation); }
        }

        /// <summary>
        /// Gets the phone number of the user's assistant.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfAssistant
        {
            // The phone-number properties use the BasicPhoneNumber type rather than string. The
            // type argument must match the type the cache stored for the key.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfAssistant); }
        }
        
        /// <summary>
        /// Gets the business phone number 1 of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfBusiness1
        {
            // There are two business numbers and two home numbers, each with its own key. Slot 1
            // and slot 2 are never merged.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfBusiness1); }
        }
        
        /// <summary>
        /// Gets the business phone number 2 of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfBusiness2
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfBusiness2); }
        }
        
        /// <summary>
        /// Gets the home phone number 1 of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfHome1
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfHome1); }
        }
        
        /// <summary>
        /// Gets the home phone number 2 of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfHome2
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfHome2); }
        }
        
        /// <summary>
        /// Gets the mobile phone number of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfMobile
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfMobile); }
        }
        
        /// <summary>
        /// Gets the pager phone number of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfPager
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfPager); }
        }
        
        /// <summary>
        /// Gets the fax phone number of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber> PhoneNumberOfFax
        {
            // Fax is declared after pager here, but its key number, 2513, comes before home 1.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, BasicPhoneNumber>>(UserConfiguration.Property.PersonalInformation_PhoneNumberOfFax); }
        }
        
        /// <summary>
        /// Gets the postal code of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> PostalCode
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_PostalCode); }
        }
        
        /// <summary>
        /// Gets the state or province of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> StateOrProvince
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_StateOrProvince); }
        }
        
        /// <summary>
        /// Gets the street address of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> StreetAddress
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_StreetAddress); }
        }

        /// <summary>
        /// Gets the surname of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> Surname
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_Surname); }
        }
        
        /// <summary>
        /// Gets the title of the user.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, string> Title
        {
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, string>>(UserConfiguration.Property.PersonalInformation_Title); }
        }

        /// <summary>
        /// These keys occupy the contiguous range 2500 to 2522, one per personal-information field.
        /// The values are explicit, so reordering the members does not change them.
        /// </summary>
        internal enum Property
        {
            /// <summary>
            /// Starting at 2500 keeps these keys apart from other property ranges, such as the
            /// standard properties at 3000.
            /// </summary>
            PersonalInformation_AssistantName = 2500,
            PersonalInformation_City = 2501,
            PersonalInformation_CompanyName = 2502,
            PersonalInformation_Country = 2503,
            PersonalInformation_DepartmentName = 2504,
            PersonalInformation_EmailAddress = 2505,
            PersonalInformation_EmailAlias = 2506,
            PersonalInformation_GivenName = 2507,
            PersonalInformation_Notes = 2508,
            PersonalInformation_OfficeLocation = 2509,
            PersonalInformation_PhoneNumberOfAssistant = 2510,
            PersonalInformation_PhoneNumberOfBusiness1 = 2511,
            PersonalInformation_PhoneNumberOfBusiness2 = 2512,
            /// <summary>
            /// Fax is 2513, between business 2 and home 1. The numeric order does not follow the
            /// order of the getters above.
            /// </summary>
            PersonalInformation_PhoneNumberOfFax = 2513,
            PersonalInformation_PhoneNumberOfHome1 = 2514,
            PersonalInformation_PhoneNumberOfHome2 = 2515,
            PersonalInformation_PhoneNumberOfMobile = 2516,
            PersonalInformation_PhoneNumberOfPager = 2517,
            PersonalInformation_PostalCode = 2518,
            PersonalInformation_StateOrProvince = 2519,
            PersonalInformation_StreetAddress = 2520,
            PersonalInformation_Surname = 2521,
            /// <summary>
            /// Title, at 2522, is the last key. A new field would take 2523 only if that value is
            /// free elsewhere.
            /// </summary>
            PersonalInformation_Title = 2522,
        }
    }
}
