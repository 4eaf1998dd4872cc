/*
 * Exposes one managed station appearance as a typed configuration object whose values all live in
 * a swappable cache-data instance. Each public property getter fetches its typed property object
 * from that cache by a Property enum key, while the attributes on the Property enum declare the
 * converter, default, range and XML mapping for each value. The XmlTemplate fills {0} with the Id
 * and {1} with the display name and lists every element, including the nested License block.
 * IsValid runs the base check and then each property's own check in a fixed order, and Commit
 * always throws. In the enum, AllowRegistration through RingSet take 0 to 9, the standard and
 * License members are pinned at 3000 to 3003 and 4000 to 4008, and DisplayName and Id then
 * continue implicitly as 4009 and 4010.
 */
using System.Collections.ObjectModel;
using System.Xml;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.Xml;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// This represents an EditableListConfigurationObject of type ManagedStationAppearance.
	/// </summary>
	[ObjectProperties(XmlTemplate = @"<ManagedStationAppearance>
        <Id>{0}</Id>
        <DisplayName>{1}</DisplayName>
        <StandardProperties/>
        <AllowRegistration/>
        <CallsPerLineKey/>
        <Extension/>
        <IdentificationAddress/>
        <IsActive/>
        <IsShareable/>
        <LineKeys/>
        <Order/>
        <PhoneNumberClassifications/>
        <RingSet/>
        <License>
            <License_AdditionalLicenses/>
            <License_HasBasicStationLicense/>
            <License_HasClientAccess/>
            <License_HasRecorderAccess/>
            <License_InteractionProcessAutomationType/>
            <License_LicenseActive/>
            <License_MachineName/>
            <License_MediaLevel/>
            <License_MediaTypes/>
        </License>
    </ManagedStationAppearance>",
		AdminInfoProperties = "managedStationAppearance",
		ConfigurationListName = "ManagedStationAppearance",
		XmlRootElement = "ManagedStationAppearance")]
	internal class ManagedStationAppearanceConfiguration : EditableListConfigurationObject<ManagedStationAppearanceConfiguration.Property>
	{
		/// <summary>
		/// Holds every property value of this object. The CacheData setter replaces it as a whole,
		/// and each property getter reads it afresh on every call, so the getters follow whichever
		/// instance was assigned last.
		/// </summary>
		private ManagedStationAppearanceConfigurationCacheData _CacheData;

		/// <summary>
		/// Groups the StandardProperties_* enum members (3000 to 3003: date created, date last
		/// modified, notes and custom attributes). It is built from this object rather than from
		/// the cache data and is readonly, so swapping the cache data does not replace it.
		/// </summary>
		private readonly StandardProperties<ManagedStationAppearanceConfiguration, Property> _StandardProperties;
		/// <summary>
		/// Wraps the License_* enum members (4000 to 4008), which map to the nested License element
		/// of the XML template. It is readonly, so a cache-data swap leaves the same instance in
		/// place.
		/// </summary>
		private readonly ManagedStationAppearanceLicenseProperties _ManagedStationAppearanceLicenseProperties;

		/// <summary>
		/// Passes the cache data's configuration manager and Id to the base constructor, so a null
		/// cacheData throws there before any field is set.
		/// </summary>
		internal ManagedStationAppearanceConfiguration(ManagedStationAppearanceConfigurationCacheData cacheData) :
			base(cacheData.ConfigurationManager, cacheData.Id)
		{
			// _CacheData is assigned before the two helpers below are created from this object, so
			// it is already set if they read through this object.
			_CacheData = cacheData;

			_StandardProperties = new StandardProperties<ManagedStationAppearanceConfiguration, Property>(this);
			_ManagedStationAppearanceLicenseProperties = new ManagedStationAppearanceLicenseProperties(this);
		}

		/// <summary>
		/// Exposes the cache data under its concrete type, so code inside the assembly needs no
		/// cast from ICacheData.
		/// </summary>
		internal  ManagedStationAppearanceConfigurationCacheData ManagedStationAppearanceConfigurationCacheData => _CacheData;

		internal override ICacheData CacheData
		{
			get => _CacheData;
			// Locks on the instance being replaced and then swaps in the new one. The cast throws
			// InvalidCastException if a different cache-data type is assigned.
			set { lock (_CacheData) _CacheData = (ManagedStationAppearanceConfigurationCacheData) value; }
		}

		/// <summary>
		/// Each typed getter below looks up its property object in the current cache data by
		/// Property key, and the ConfigurationPropertyName string matches the enum member and the
		/// XML element name. AllowRegistration uses the double yes/NC boolean converter, whose
		/// unconverted form is a string pair, and its declared default is "N".
		/// </summary>
		[ConfigurationPropertyName("AllowRegistration")]
		public GeneralConfigurationProperty<Property, bool> AllowRegistration => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AllowRegistration);

		/// <summary>
		/// The enum attributes declare a uint-backed integer with default "1" and a range of 1 to
		/// 999, so 0 or 1000 falls outside it.
		/// </summary>
		[ConfigurationPropertyName("CallsPerLineKey")]
		public GeneralConfigurationProperty<Property, int> CallsPerLineKey => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallsPerLineKey);

		/// <summary>
		/// Declared as a non-nullable string of at most 50 characters. Its default is a token
		/// starting with @, the same form used for the Notes default.
		/// </summary>
		[ConfigurationPropertyName("Extension")]
		public GeneralConfigurationProperty<Property, string> Extension => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Extension);

		/// <summary>
		/// Carries a non-empty-string requirement and a maximum length of 100 characters.
		/// </summary>
		[ConfigurationPropertyName("IdentificationAddress")]
		public GeneralConfigurationProperty<Property, string> IdentificationAddress => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.IdentificationAddress);

		/// <summary>
		/// Uses the same yes/NC converter and XML converter as AllowRegistration, but its declared
		/// default is "Y".
		/// </summary>
		[ConfigurationPropertyName("IsActive")]
		public GeneralConfigurationProperty<Property, bool> IsActive => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsActive);

		/// <summary>
		/// Converted like the other two booleans, with a declared default of "N".
		/// </summary>
		[ConfigurationPropertyName("IsShareable")]
		public GeneralConfigurationProperty<Property, bool> IsShareable => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsShareable);

		/// <summary>
		/// Limited to the range 1 through 6, with a default of 1.
		/// </summary>
		[ConfigurationPropertyName("LineKeys")]
		public GeneralConfigurationProperty<Property, int> LineKeys => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.LineKeys);

		/// <summary>
		/// Accepts 0 through 100 with a default of 0, the only integer property here whose range
		/// includes zero.
		/// </summary>
		[ConfigurationPropertyName("Order")]
		public GeneralConfigurationProperty<Property, int> Order => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Order);

		/// <summary>
		/// Holds classification Ids as a collection. The list attributes mark items as sortable and
		/// unique by their Id, and the XML converter writes the whole collection back rather than
		/// item by item. In the enum it maps to PhoneNumberClassification/Id elements as a list and
		/// uses a pipe-separated string form.
		/// </summary>
		[ConfigurationPropertyName("PhoneNumberClassifications")]
		[SortablePropertyList(SingularItemPropertyName = "PhoneNumberClassification", UniquenessIsBasedOnProperty = "Id")]
		[XmlConverter(Converter = XmlConverterLookup.ReplaceWholeCollection)]
		public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> PhoneNumberClassifications => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.PhoneNumberClassifications);

		/// <summary>
		/// A ConfigurationId produced from a string by the ring-set converter and marked as
		/// required to be not null.
		/// </summary>
		[ConfigurationPropertyName("RingSet")]
		public GeneralConfigurationProperty<Property, ConfigurationId> RingSet => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.RingSet);

		public StandardProperties<ManagedStationAppearanceConfiguration, Property> StandardProperties => _StandardProperties;
		/// <summary>
		/// Named License to match the nested License element in the XML template.
		/// </summary>
		public ManagedStationAppearanceLicenseProperties License => _ManagedStationAppearanceLicenseProperties;

		/// <summary>
		/// Read-only view of the properties recorded as changed in whichever cache data is assigned
		/// at the moment of the call. Callers cannot modify the list through this view.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged => _CacheData.PropertiesChanged.AsReadOnly();

		///<summary>
		/// Overridden. Tests validity of all properties.
		///</summary>
		///<param name="validationIssue">The failed validator if this check fails.</param>
		///<returns><b>true</b> if valid, otherwise <b>false</b>.</returns>
		internal override bool IsValid(out Validator validationIssue)
		{
			// Short-circuits on the first failure: base validation runs first, then each property
			// in the listed order, and validationIssue holds the validator from whichever check
			// failed. For example, if the base and AllowRegistration pass but CallsPerLineKey
			// fails, Extension and the later properties are never checked. StandardProperties and
			// License are not part of this chain.
			if (base.IsValid(out validationIssue) &&
			    AllowRegistration.IsValidImpl(out validationIssue) &&
			    CallsPerLineKey.IsValidImpl(out validationIssue) &&
			    Extension.IsValidImpl(out validationIssue) &&
			    IdentificationAddress.IsValidImpl(out validationIssue) &&
			    IsActive.IsValidImpl(out validationIssue) &&
			    IsShareable.IsValidImpl(out validationIssue) &&
			    LineKeys.IsValidImpl(out validationIssue) &&
			    Order.IsValidImpl(out validationIssue) &&
			    PhoneNumberClassifications.IsValidImpl(out validationIssue) &&
			    RingSet.IsValidImpl(out validationIssue))
				return true;
			// Reached on any failure, with validationIssue left as the failing check set it.
			return false;
		}

		public override void Commit()
		{
			// Always throws NotSupportedException, with a message loaded by key from the
			// localization strings of the configuration manager's session. No path through this
			// method saves anything.
			throw new System.NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
		}

		/// <summary>
		/// The Property enumeration. All known properties for this configuration object.
		/// </summary>
		public enum Property
		{
			/// <summary>
			/// The AllowRegistration property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(DoubleYesNCBoolConverter), UnconvertedType = typeof(ObjectPair<string, string>))]
			[DefaultValue(DefaultValue1 = "N", DefaultValue2 = "C", DefaultValue3 = "BOOL", PropertyType = PropertyType.Required)]
			[XmlConverter(Converter = XmlConverterLookup.NormalForNCAndNCForN)]
			[XmlCData]
			AllowRegistration,
			/// <summary>
			/// The CallsPerLineKey property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(uint))]
			[DefaultValue(DefaultValue1 = "1", DefaultValue2 = "A", DefaultValue3 = "INT", PropertyType = PropertyType.Required)]
			[NumericPropertyRange(MaximumValue = 999, MinimumValue = 1)]
			[XmlCData]
			CallsPerLineKey,
			/// <summary>
			/// The Extension property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(NoConverter), UnconvertedType = typeof(string))]
			[DefaultValue(DefaultValue1 = "@CLIENTRT_ALIAS_EXT_DESC", DefaultValue2 = "E", DefaultValue3 = "STR", PropertyType = PropertyType.Required)]
			[Nullable(Nullable = false)]
			[StringPropertyLength(MaximumLength = 50)]
			[XmlCData]
			Extension,
			/// <summary>
			/// The IdentificationAddress property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(NoConverter), UnconvertedType = typeof(string))]
			[DefaultValue(DefaultValue1 = "", DefaultValue2 = "I", DefaultValue3 = "STR", PropertyType = PropertyType.Required)]
			[RequiresStringNonEmpty]
			[StringPropertyLength(MaximumLength = 100)]
			[XmlCData]
			IdentificationAddress,
			/// <summary>
			/// The IsActive property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(DoubleYesNCBoolConverter), UnconvertedType = typeof(ObjectPair<string, string>))]
			[DefaultValue(DefaultValue1 = "Y", DefaultValue2 = "C", DefaultValue3 = "BOOL", PropertyType = PropertyType.Required)]
			[XmlConverter(Converter = XmlConverterLookup.NormalForNCAndNCForN)]
			[XmlCData]
			IsActive,
			/// <summary>
			/// The IsShareable property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(DoubleYesNCBoolConverter), UnconvertedType = typeof(ObjectPair<string, string>))]
			[DefaultValue(DefaultValue1 = "N", DefaultValue2 = "C", DefaultValue3 = "BOOL", PropertyType = PropertyType.Required)]
			[XmlConverter(Converter = XmlConverterLookup.NormalForNCAndNCForN)]
			[XmlCData]
			IsShareable,
			/// <summary>
			/// The LineKeys property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(uint))]
			[DefaultValue(DefaultValue1 = "1", DefaultValue2 = "L", DefaultValue3 = "INT", PropertyType = PropertyType.Required)]
			[NumericPropertyRange(MaximumValue = 6, MinimumValue = 1)]
			[XmlCData]
			LineKeys,
			/// <summary>
			/// The Order property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(uint))]
			[DefaultValue(DefaultValue1 = "0", DefaultValue2 = "O", DefaultValue3 = "INT", PropertyType = PropertyType.Required)]
			[NumericPropertyRange(MaximumValue = 100, MinimumValue = 0)]
			[XmlCData]
			Order,
			/// <summary>
			/// The PhoneNumberClassifications property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(ConfigurationId[]))]
			[DefaultValue(DefaultValue1 = "", DefaultValue2 = "P", DefaultValue3 = "RST", PropertyType = PropertyType.Required)]
			[XmlPropertyElementPath("PhoneNumberClassification/Id", IsList = true)]
			[XmlCustomToString(CustomToStringClassType = typeof(CollectionSeperatedByPipeConverter))]
			PhoneNumberClassifications,
			/// <summary>
			/// The RingSet property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(RingSetIdPropertyConverter), UnconvertedType = typeof(string))]
			[DefaultValue(DefaultValue1 = "", DefaultValue2 = "R", DefaultValue3 = "RST", PropertyType = PropertyType.Required)]
			[RequiresNotNull]
			[XmlCData]
			RingSet,

			/// <summary>
			/// The StandardProperties_DateCreated property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(System.DateTime))]
			[DefaultValue(DefaultValue1 = "rootConfigurationData.DateCreated", DefaultValue2 = "", DefaultValue3 = "DATE", PropertyType = PropertyType.Default)]
			[XmlDefaultValue(XmlDefaultValueType = typeof(StandardPropertyDefaultValueGetter))]
			[Nullable(Nullable = false)]
			[ReadOnly(ReadOnly = true)]
			[XmlCData]
			StandardProperties_DateCreated = 3000,
			/// <summary>
			/// The StandardProperties_DateLastModified property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(System.DateTime))]
			[DefaultValue(DefaultValue1 = "", DefaultValue2 = "", DefaultValue3 = "DATE", PropertyType = PropertyType.Optional)]
			[Nullable(Nullable = true)]
			[ReadOnly(ReadOnly = true)]
			[XmlCData]
			StandardProperties_DateLastModified = 3001,
			/// <summary>
			/// The StandardProperties_Notes property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(NoConverter), UnconvertedType = typeof(string))]
			[DefaultValue(DefaultValue1 = "@CLIENTRT_NOTES_DESC", DefaultValue2 = "", DefaultValue3 = "STR", PropertyType = PropertyType.Optional)]
			[Nullable(Nullable = true)]
			[XmlCData]
			StandardProperties_Notes = 3002,
			/// <summary>
			/// The StandardProperties_CustomAttributes property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(ObjectPair<string, string>[]))]
			[DefaultValue(DefaultValue1 = "", DefaultValue2 = "", DefaultValue3 = "CAL", PropertyType = PropertyType.Optional)]
			[XmlCustomAttributePropertyName]
			[XmlCustomToString(CustomToStringClassType = typeof(CustomAttributesToStringConverter))]
			StandardProperties_CustomAttributes = 3003,

			/// <summary>
			/// The License_AdditionalLicenses property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "AdditionalLicenses", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(ConfigurationIdCollectionToXmlConverter))]
			License_AdditionalLicenses = 4000,
			/// <summary>
			/// The License_HasBasicStationLicense property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "HasBasicStationLicense", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(SimpleTypeToStringConverter))]
			License_HasBasicStationLicense = 4001,
			/// <summary>
			/// The License_HasClientAccess property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "HasClientAccess", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(SimpleTypeToStringConverter))]
			License_HasClientAccess = 4002,
			/// <summary>
			/// The License_HasRecorderAccess property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "HasRecorderAccess", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(SimpleTypeToStringConverter))]
			License_HasRecorderAccess = 4003,
			/// <summary>
			/// The License_InteractionProcessAutomationType property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "InteractionProcessAutomationLicenseType", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(SimpleTypeToStringConverter))]
			License_InteractionProcessAutomationType = 4004,
			/// <summary>
			/// The License_LicenseActive property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "LicenseActive", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(SimpleTypeToStringConverter))]
			License_LicenseActive = 4005,
			/// <summary>
			/// The License_MachineName property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "MachineName", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(SimpleTypeToStringConverter))]
			License_MachineName = 4006,
			/// <summary>
			/// The License_MediaLevel property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "MediaLevel", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(NameOnlyConverter))]
			License_MediaLevel = 4007,
			/// <summary>
			/// The License_MediaTypes property.
			/// </summary>
			[XmlNameSpecified(XmlToken = "MediaTypes", ObjectName = "ManagedStationAppearanceConfiguration.License", ConverterType = typeof(MediaTypesConverter))]
			License_MediaTypes = 4008,
			
			/// <summary>
			/// The DisplayName property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(string))]
			[XmlGroupingSpecified(XmlToken = "DisplayName", Grouping = "Summary", DoesGroupingRequireKey = false)]
			[XmlNameSpecified(XmlToken = "DisplayName")]
			[InternalConfigurationObjectPropertyAllowNull]
			DisplayName,
            /// <summary>
			/// The Id property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(ConfigurationIdConverter), UnconvertedType = typeof(string))]
			[ConfigurationPropertyId("Id")]
			[XmlGroupingSpecified(XmlToken = "Id", Grouping = "Summary", DoesGroupingRequireKey = true)]
			[XmlNameSpecified(XmlToken = "Id")]
			[InternalConfigurationObjectPropertyAllowNull]
			Id,
		}

		/// <summary>
		/// Holds the static filters for rights queries on this type. The static constructor assigns
		/// both once, before either is first read, and the private setters stop other code from
		/// replacing them.
		/// </summary>
		public static class Rights
		{
			public static RightsQueryFilter<ManagedStationAppearanceConfiguration> Admin { get; private set; }
			public static RightsQueryFilter<ManagedStationAppearanceConfiguration> View { get; private set; }

			static Rights()
			{
				// Admin and View differ only in the Xml right name they carry: "AdminRight" versus
				// "ViewRight".
				Admin = new RightsQueryFilter<ManagedStationAppearanceConfiguration> { Xml = "AdminRight" };
				View = new RightsQueryFilter<ManagedStationAppearanceConfiguration> { Xml = "ViewRight" };
			}
		}
	}
}
