using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a container class for common station license level properties.
    /// </summary>
    /// <remarks>Note that to retrieve the properties in the <i>License</i> category the SDK client must be
    /// logged in with the License Management server. For more information on licensing categories, see the 
    /// IceLib section in the IceLib_API_Addendum.pdf file.</remarks>
    public class StationLicenseProperties
    {
        /// <summary>
        /// The configuration object this StationLicenseProperties instance is respective of.
        /// </summary>
        private readonly StationConfiguration _StationConfiguration;

        /// <summary>
        /// Initializes a new instance of the StationLicenseProperties class.
        /// </summary>
        /// <param name="stationConfiguration">The station configuration object that the properties exist for.</param>
        internal StationLicenseProperties(StationConfiguration stationConfiguration)
        {
            // Save the station configuration instance
            _StationConfiguration = stationConfiguration;
        }

        //
        // Category License Specific Properties
        //

        /// <summary>
        /// Gets the license type
        /// </summary>
        /// <value>The type of the interaction process automation license.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, InteractionProcessAutomationLicenseType> InteractionProcessAutomationLicenseType
        {
            // Every license getter goes back to the station's current cache, so a swapped cache is
            // seen at once. The values map to 4000 to 4008 of StationConfiguration.Property.
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, InteractionProcessAutomationLicenseType>>(StationConfiguration.Property.License_InteractionProcessAutomationType); }
        }

        /// <summary>
        /// Gets a value indicating whether server license is active.
        /// </summary>
        /// <value><c>true</c> if license active; otherwise, <c>false</c>.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> LicenseActive
        {
            // This is keyed by License_LicenseActive, which is 4005.
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.License_LicenseActive); }
        }

        /// <summary>
        /// Gets a value indicating whether has basic station licenses.
        /// </summary>
        /// <value><c>true</c> if has basic station licenses; otherwise, <c>false</c>.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> HasBasicStationLicense
        {
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.License_HasBasicStationLicense); }
        }

        /// <summary>
        /// Gets the has client access licenses.
        /// </summary>
        /// <value><c>true</c> if has client access licenses; otherwise, <c>false</c>.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> HasClientAccess
        {
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.License_HasClientAccess); }
        }

        /// <summary>
        /// Gets a value indicating whether has recorder access licenses.
        /// </summary>
        /// <value><c>true</c> if has recorder access licenses; otherwise, <c>false</c>.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> HasRecorderAccess
        {
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.License_HasRecorderAccess); }
        }

        /// <summary>
        /// Gets the chosen machine to use for client access.
        /// </summary>
        /// <value>The name of the machine.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, string> MachineName
        {
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, string>>(StationConfiguration.Property.License_MachineName); }
        }

        /// <summary>
        /// Gets the type of the media.
        /// </summary>
        /// <value>The type of the media.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, MediaLevel> MediaLevel
        {
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, MediaLevel>>(StationConfiguration.Property.License_MediaLevel); }
        }

        /// <summary>
        /// Gets the list of media licenses
        /// </summary>
        /// <value>The media types.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, Collection<MediaType>> MediaTypes
        {
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, Collection<MediaType>>>(StationConfiguration.Property.License_MediaTypes); }
        }

        /// <summary>
        /// Gets the list of the extra licenses.
        /// </summary>
        /// <value>The additional licenses list.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationId>> AdditionalLicenses
        {
            // This is keyed by License_AdditionalLicenses, which is 4000.
            get { return _StationConfiguration.StationConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationId>>>(StationConfiguration.Property.License_AdditionalLicenses); }
        }

        /// <summary>
        /// This mirrors the License_* members of StationConfiguration.Property. Both must stay at
        /// 4000 to 4008 in the same order, for example MediaTypes is 4008 in both.
        /// </summary>
        internal enum Property
        {
            License_AdditionalLicenses = 4000,
            License_HasBasicStationLicense,
            License_HasClientAccess,
            License_HasRecorderAccess,
            License_InteractionProcessAutomationType,
            License_LicenseActive,
            License_MachineName,
            License_MediaLevel,
            License_MediaTypes,
        } // enum Property
    }
}
