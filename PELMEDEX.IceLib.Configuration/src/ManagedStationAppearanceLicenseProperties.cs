/*
 * Exposes the License_ members of a managed station appearance as typed properties grouped under
 * the parent's License member. The group keeps no values and no copy of the store. Each getter
 * goes through the parent's typed cache data on every access and calls GetPropertyValue with the
 * matching License_ enum member, so a cache data swap on the parent shows up here at once. The
 * parent's IsValid does not check any of these properties.
 */
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.PropertyConverters;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Groups the License_ properties under the License member of a station appearance. It holds no
    /// values itself and reads them from the parent's cache data.
    /// </summary>
    internal class ManagedStationAppearanceLicenseProperties
    {
		/// <summary>
		/// The parent whose cache data supplies every value; it is set once and never replaced.
		/// </summary>
		private readonly ManagedStationAppearanceConfiguration _ManagedStationAppearanceConfiguration;

		/// <summary>
		/// The parent calls this from its own constructor after storing its cache data. Nothing is
		/// read here, so the parent's store is touched only when a property is first accessed.
		/// </summary>
		internal  ManagedStationAppearanceLicenseProperties(ManagedStationAppearanceConfiguration stationConfiguration)
		{
			// Only the parent reference is kept, not its cache data. Keeping the cache data here
			// would leave the getters reading the old store after the parent's CacheData setter
			// replaces it.
			_ManagedStationAppearanceConfiguration = stationConfiguration;
		}

		/// <summary>
		/// The enum member is License_InteractionProcessAutomationType, but its XML token is
		/// InteractionProcessAutomationLicenseType.
		/// </summary>
		[ConfigurationPropertyName("License_InteractionProcessAutomationType")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, InteractionProcessAutomationLicenseType> InteractionProcessAutomationLicenseType => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, InteractionProcessAutomationLicenseType>>(ManagedStationAppearanceConfiguration.Property.License_InteractionProcessAutomationType);

		/// <summary>
		/// The attribute uses the License_ enum name while the C# name drops the prefix. The same
		/// pairing holds for every property in this class.
		/// </summary>
		[ConfigurationPropertyName("License_LicenseActive")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool> LicenseActive => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>>(ManagedStationAppearanceConfiguration.Property.License_LicenseActive);

		/// <summary>
		/// A boolean flag read from the parent's store. Its enum member writes it to XML through
		/// SimpleTypeToStringConverter under the token HasBasicStationLicense.
		/// </summary>
		[ConfigurationPropertyName("License_HasBasicStationLicense")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool> HasBasicStationLicense => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>>(ManagedStationAppearanceConfiguration.Property.License_HasBasicStationLicense);

		/// <summary>
		/// A boolean read the same way. It is written to XML under the token HasClientAccess.
		/// </summary>
		[ConfigurationPropertyName("License_HasClientAccess")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool> HasClientAccess => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>>(ManagedStationAppearanceConfiguration.Property.License_HasClientAccess);

		/// <summary>
		/// A boolean read the same way. It is written to XML under the token HasRecorderAccess.
		/// </summary>
		[ConfigurationPropertyName("License_HasRecorderAccess")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool> HasRecorderAccess => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, bool>>(ManagedStationAppearanceConfiguration.Property.License_HasRecorderAccess);

		/// <summary>
		/// Its enum member carries no length or nullability attributes, unlike the parent's string
		/// properties, so no length limit is attached here.
		/// </summary>
		[ConfigurationPropertyName("License_MachineName")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, string> MachineName => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, string>>(ManagedStationAppearanceConfiguration.Property.License_MachineName);

		/// <summary>
		/// Unlike the boolean and string members, its enum member is written to XML through
		/// NameOnlyConverter rather than SimpleTypeToStringConverter.
		/// </summary>
		[ConfigurationPropertyName("License_MediaLevel")]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, MediaLevel> MediaLevel => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, MediaLevel>>(ManagedStationAppearanceConfiguration.Property.License_MediaLevel);

		/// <summary>
		/// Changes replace the whole media type collection instead of merging into it.
		/// </summary>
		[ConfigurationPropertyName("License_MediaTypes")]
		[XmlConverter(Converter = XmlConverterLookup.ReplaceWholeCollection)]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<MediaType>> MediaTypes => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<MediaType>>>(ManagedStationAppearanceConfiguration.Property.License_MediaTypes);

		/// <summary>
		/// Changes replace the whole collection of additional license ids.
		/// </summary>
		[ConfigurationPropertyName("License_AdditionalLicenses")]
		[XmlConverter(Converter = XmlConverterLookup.ReplaceWholeCollection)]
		public GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<ConfigurationId>> AdditionalLicenses => 
            _ManagedStationAppearanceConfiguration.ManagedStationAppearanceConfigurationCacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedStationAppearanceConfiguration.Property, Collection<ConfigurationId>>>(ManagedStationAppearanceConfiguration.Property.License_AdditionalLicenses);
	}
}
