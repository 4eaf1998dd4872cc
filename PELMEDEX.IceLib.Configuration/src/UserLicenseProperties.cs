/*
 * Gives a user configuration its license-related values as one grouped view. Each getter holds
 * nothing of its own: it asks the owning UserConfiguration's cache data for the wrapped property
 * stored under a License_ key of UserConfiguration.Property. Every read therefore goes back to
 * that cache and shows whatever it holds at the moment of the call.
 */
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Encapsulates user license properties within a UserConfigurationObject.
    /// </summary>
    public class UserLicenseProperties
    {
        #region Private Variables

        /// <summary>
        /// The owning configuration whose UserConfigurationCacheData backs every getter; it is
        /// readonly, so the link set at construction never changes.
        /// </summary>
        private readonly UserConfiguration _UserConfiguration;

        #endregion Private Variables

        #region Constructor(s)

        /// <summary>
        /// Constructor. Not to be called explicitly.
        /// </summary>
        /// <param name="userConfiguration">The UserConfiguration instance that initiated this object.</param>
        internal UserLicenseProperties(UserConfiguration userConfiguration)
        {
            // Only the reference is kept and nothing is read here, so values are looked up lazily,
            // one getter call at a time.
            _UserConfiguration = userConfiguration;
        }

        #endregion Constructor(s)

        #region Specific Properties

        /// <summary>
        /// Gets the InteractionProcessAutomationLicenseType.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, DataTypes.InteractionProcessAutomationLicenseType> InteractionProcessAutomationLicenseType
        {
            // The generic argument names the wrapper type expected for this key, and the key comes
            // from UserConfiguration.Property rather than the nested enum below.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, DataTypes.InteractionProcessAutomationLicenseType>>(UserConfiguration.Property.License_InteractionProcessAutomationType); }
        }

        /// <summary>
        /// Gets whether the license is active.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, bool> LicenseActive
        {
            // Reads the License_LicenseActive entry from the owning configuration's cache as a
            // bool-valued property.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, bool>>(UserConfiguration.Property.License_LicenseActive); }
        }

        /// <summary>
        /// Gets the license allocation type.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, DataTypes.LicenseAllocationType> LicenseAllocationType
        {
            // Reads the License_AllocationType entry from the owning configuration's cache, typed
            // as DataTypes.LicenseAllocationType.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, DataTypes.LicenseAllocationType>>(UserConfiguration.Property.License_AllocationType); }
        }

        /// <summary>
        /// Gets whether client access is available.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, bool> HasClientAccess
        {
            // Reads the License_HasClientAccess entry from the owning configuration's cache as a
            // bool-valued property.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, bool>>(UserConfiguration.Property.License_HasClientAccess); }
        }

        /// <summary>
        /// Gets the media level.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, DataTypes.MediaLevel> MediaLevel
        {
            // Reads the License_MediaLevel entry from the owning configuration's cache, typed as
            // DataTypes.MediaLevel.
            get { return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, DataTypes.MediaLevel>>(UserConfiguration.Property.License_MediaLevel); }
        }

        /// <summary>
        /// Gets the media types.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, Collection<DataTypes.MediaType>> MediaTypes
        {
            get
            {
                // Unlike the single-valued getters above, this entry's value is a Collection of
                // DataTypes.MediaType, so one property can hold several media types.
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, Collection<DataTypes.MediaType>>>(UserConfiguration.Property.License_MediaTypes);
            }
        }

        /// <summary>
        /// Gets the additional licenses.
        /// </summary>
        public GeneralConfigurationProperty<UserConfiguration.Property, Collection<ConfigurationId>> AdditionalLicenses
        {
            get
            {
                // The value is a Collection of ConfigurationId, one per additional license, read
                // from the License_AdditionalLicenses entry.
                return _UserConfiguration.UserConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<UserConfiguration.Property, Collection<ConfigurationId>>>(UserConfiguration.Property.License_AdditionalLicenses);
            }
        }

        #endregion Specific Properties

        #region Enumerations

        /// <summary>
        /// User license properties.
        /// </summary>
        internal enum Property
        {
            /// <summary>AdditionalLicenses</summary>
            License_AdditionalLicenses = 3500,

            /// <summary>AllocationType</summary>
            License_AllocationType,

            /// <summary>HasClientAccess</summary>
            License_HasClientAccess,

            /// <summary>InteractionProcessAutomationType</summary>
            License_InteractionProcessAutomationType,

            /// <summary>LicenseActive</summary>
            License_LicenseActive,

            /// <summary>MediaLevel</summary>
            License_MediaLevel,

            /// <summary>MediaTypes</summary>
            License_MediaTypes,
        }

        #endregion Enumerations
    }
}
