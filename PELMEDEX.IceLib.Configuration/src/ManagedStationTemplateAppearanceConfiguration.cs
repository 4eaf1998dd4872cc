/*
 * Exposes one managed station template appearance as a typed configuration object, with the same
 * structure as the station appearance type but only five own properties and no License block. The
 * getters read typed property objects from a swappable cache-data instance by Property key, and
 * the enum attributes declare converters, defaults, ranges and XML mapping. The XmlTemplate fills
 * {0} with the Id and {1} with the display name. IsValid chains the base check with the five
 * property checks, and Commit always throws. In the enum, DisplayName is pinned to 5 so that it
 * follows RingSet (4) instead of continuing from StandardProperties_CustomAttributes (3003), which
 * makes Id 6.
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
	/// This represents an EditableListConfigurationObject of type ManagedStationTemplateAppearance.
	/// </summary>
	[ObjectProperties(XmlTemplate = @"<ManagedStationTemplateAppearance>
        <Id>{0}</Id>
        <DisplayName>{1}</DisplayName>
        <StandardProperties/>
        <CallsPerLineKey/>
        <IsShareable/>
        <LineKeys/>
        <Order/>
        <RingSet/>
    </ManagedStationTemplateAppearance>",
		AdminInfoProperties = "managedStationTemplateAppearance",
		ConfigurationListName = "ManagedStationTemplateAppearance",
		XmlRootElement = "ManagedStationTemplateAppearance")]
	internal class ManagedStationTemplateAppearanceConfiguration : EditableListConfigurationObject<ManagedStationTemplateAppearanceConfiguration.Property>
	{
		/// <summary>
		/// Holds every property value of this object. The CacheData setter replaces it, and each
		/// getter reads it on every call, so the getters follow the latest assignment.
		/// </summary>
		private ManagedStationTemplateAppearanceConfigurationCacheData _CacheData;

		/// <summary>
		/// Groups the StandardProperties_* members (3000 to 3003). It is readonly and built from
		/// this object, so it survives a cache-data swap.
		/// </summary>
		private readonly StandardProperties<ManagedStationTemplateAppearanceConfiguration, Property> _StandardProperties;

		/// <summary>
		/// Hands the cache data's configuration manager and Id to the base, so a null cacheData
		/// throws before _CacheData is assigned.
		/// </summary>
		internal ManagedStationTemplateAppearanceConfiguration(ManagedStationTemplateAppearanceConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;

			_StandardProperties = new StandardProperties<ManagedStationTemplateAppearanceConfiguration, Property>(this);
		}

		/// <summary>
		/// Gives assembly code the cache data under its concrete type without a cast.
		/// </summary>
		internal  ManagedStationTemplateAppearanceConfigurationCacheData ManagedStationTemplateAppearanceConfigurationCacheData => _CacheData;

		internal override ICacheData CacheData
		{
			get => _CacheData;
			// Locks on the outgoing instance, then assigns the new one. Assigning any other
			// cache-data type throws InvalidCastException at the cast.
			set { lock (_CacheData) _CacheData = (ManagedStationTemplateAppearanceConfigurationCacheData) value; }
		}

		/// <summary>
		/// Each getter resolves its property object from the current cache data by Property key.
		/// CallsPerLineKey is declared as a uint-backed integer from 1 to 999, with default "1".
		/// </summary>
		[ConfigurationPropertyName("CallsPerLineKey")]
		public GeneralConfigurationProperty<Property, int> CallsPerLineKey => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallsPerLineKey);

		/// <summary>
		/// A yes/NC boolean carried as a string pair, with a declared default of "N".
		/// </summary>
		[ConfigurationPropertyName("IsShareable")]
		public GeneralConfigurationProperty<Property, bool> IsShareable => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsShareable);

		/// <summary>
		/// Declared range 1 through 6, default 1.
		/// </summary>
		[ConfigurationPropertyName("LineKeys")]
		public GeneralConfigurationProperty<Property, int> LineKeys => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.LineKeys);

		/// <summary>
		/// Declared range 0 through 100, default 0.
		/// </summary>
		[ConfigurationPropertyName("Order")]
		public GeneralConfigurationProperty<Property, int> Order => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Order);

		/// <summary>
		/// Converted from a string by the ring-set converter and marked as required to be not null.
		/// </summary>
		[ConfigurationPropertyName("RingSet")]
		public GeneralConfigurationProperty<Property, ConfigurationId> RingSet => _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.RingSet);

		public StandardProperties<ManagedStationTemplateAppearanceConfiguration, Property> StandardProperties => _StandardProperties;

		/// <summary>
		/// Read-only view of the changed-property list of the cache data assigned at call time.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged => _CacheData.PropertiesChanged.AsReadOnly();

		///<summary>
		/// Overridden. Tests validity of all properties.
		///</summary>
		///<param name="validationIssue">The failed validator if this check fails.</param>
		///<returns><b>true</b> if valid, otherwise <b>false</b>.</returns>
		internal override bool IsValid(out Validator validationIssue)
		{
			// Stops at the first failing check, in this order: base, CallsPerLineKey, IsShareable,
			// LineKeys, Order, RingSet. validationIssue carries that check's validator, so for
			// example a failing LineKeys means Order and RingSet are never examined.
			if (base.IsValid(out validationIssue) &&
			    CallsPerLineKey.IsValidImpl(out validationIssue) &&
			    IsShareable.IsValidImpl(out validationIssue) &&
			    LineKeys.IsValidImpl(out validationIssue) &&
			    Order.IsValidImpl(out validationIssue) &&
			    RingSet.IsValidImpl(out validationIssue))
				return true;
			return false;
		}

		public override void Commit()
		{
			// Always throws NotSupportedException, with a message looked up by key through the
			// session of the configuration manager.
			throw new System.NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
		}

		/// <summary>
		/// The Property enumeration. All known properties for this configuration object.
		/// </summary>
		public enum Property
		{
			/// <summary>
			/// The CallsPerLineKey property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(uint))]
			[DefaultValue(DefaultValue1 = "1", DefaultValue2 = "A", DefaultValue3 = "INT", PropertyType = PropertyType.Required)]
			[NumericPropertyRange(MaximumValue = 999, MinimumValue = 1)]
			[XmlCData]
			CallsPerLineKey,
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
			/// The DisplayName property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(string))]
			[XmlGroupingSpecified(XmlToken = "DisplayName", Grouping = "Summary", DoesGroupingRequireKey = false)]
			[XmlNameSpecified(XmlToken = "DisplayName")]
			[InternalConfigurationObjectPropertyAllowNull]
			DisplayName = 5,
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
		/// Static rights filters for this type, assigned once by the static constructor before
		/// first use and not reassignable from outside.
		/// </summary>
		public static class Rights
		{
			public static RightsQueryFilter<ManagedStationTemplateAppearanceConfiguration> Admin { get; private set; }
			public static RightsQueryFilter<ManagedStationTemplateAppearanceConfiguration> View { get; private set; }

			static Rights()
			{
				// Admin carries the Xml right name "AdminRight" and View carries "ViewRight".
				Admin = new RightsQueryFilter<ManagedStationTemplateAppearanceConfiguration> { Xml = "AdminRight" };
				View = new RightsQueryFilter<ManagedStationTemplateAppearanceConfiguration> { Xml = "ViewRight" };
			}
		}
	}
}
