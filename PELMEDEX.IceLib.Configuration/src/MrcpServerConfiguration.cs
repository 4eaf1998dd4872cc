/*
 * Exposes one MRCP server entry as a read-only list object whose values sit in swappable cache
 * data, with only the standard properties surfaced as a typed helper. The enum gives DisplayName
 * and Id the explicit values 3498 and 3499, apart from the standard members at 3000 to 3003, and
 * declares a required string default for DisplayName. This type has no typed value getters, no
 * IsValid and no Commit. Rights supplies its admin and view query filters, with a server-list
 * specific name for admin.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using System;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This represents a ListConfiguration of type MrcpServer.
    /// </summary>
    [ObjectProperties(AdminInfoProperties = "mrcpServer",
        ConfigurationListName = "MrcpServer",
        XmlRootElement = "MrcpServer")]
    public class MrcpServerConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Holds every property value, replaced as a whole through the CacheData setter.
        /// </summary>
        private MrcpServerConfigurationCacheData _CacheData;

        private readonly StandardProperties<MrcpServerConfiguration, Property> _StandardProperties;

        /// <summary>
        /// Unlike the editable appearance types, the base receives only the Id and no configuration
        /// manager. A null cacheData throws on that access.
        /// </summary>
        internal MrcpServerConfiguration(MrcpServerConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;

            // Built once from this object and readonly, so it is kept across cache-data swaps.
            _StandardProperties = new StandardProperties<MrcpServerConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get => _CacheData;
            // Locks on the instance being replaced, then assigns the new one. Assigning any other
            // cache-data type throws InvalidCastException.
            set { lock (_CacheData) _CacheData = (MrcpServerConfigurationCacheData) value; }
        }

        /// <summary>
        /// The only typed accessor this class offers. It covers the StandardProperties_* members.
        /// </summary>
        public StandardProperties<MrcpServerConfiguration, Property> StandardProperties => _StandardProperties;

        /// <summary>
        /// The Property enumeration. All known properties for this configuration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The DisplayName property.
            /// </summary>
            [PropertyConverter(PropertyConverterType = typeof(UnconvertedConverter), UnconvertedType = typeof(string))]
            [DefaultValue(DefaultValue1 = "", DefaultValue2 = "D", DefaultValue3 = "STR", PropertyType = PropertyType.Required)]
            [XmlGroupingSpecified(XmlToken = "DisplayName", Grouping = "Summary", DoesGroupingRequireKey = false)]
            [XmlNameSpecified(XmlToken = "DisplayName")]
            [InternalConfigurationObjectPropertyAllowNull]
            DisplayName = 3498,
            /// <summary>
            /// The Id property.
            /// </summary>
            [PropertyConverter(PropertyConverterType = typeof(ConfigurationIdConverter), UnconvertedType = typeof(string))]
            [ConfigurationPropertyId("Id")]
            [XmlGroupingSpecified(XmlToken = "Id", Grouping = "Summary", DoesGroupingRequireKey = true)]
            [XmlNameSpecified(XmlToken = "Id")]
            [InternalConfigurationObjectPropertyAllowNull]
            Id = 3499,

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
        }

        /// <summary>
        /// Defines rights objects used by ConfigurationQuery and ConfigurationManager.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Contains a RightsQueryFilter used as an out parameter from ConfigurationQuery methods.
            /// </summary>
            public static RightsQueryFilter<MrcpServerConfiguration> Admin { get; private set; }

            /// <summary>
            /// Contains a RightsQueryFilter used in ConfigurationQuery methods.
            /// </summary>
            public static RightsQueryFilter<MrcpServerConfiguration> View { get; private set; }

            /// <summary>
            /// Runs once before either filter is first read, and the private setters keep the two
            /// values fixed afterwards.
            /// </summary>
            static Rights()
            {
                // The admin filter uses the right name "MrcpServerList" rather than the
                // "AdminRight" name used by the appearance types, while View keeps the shared
                // "ViewRight".
                Admin = new RightsQueryFilter<MrcpServerConfiguration> { Xml = "MrcpServerList" };
                View = new RightsQueryFilter<MrcpServerConfiguration> { Xml = "ViewRight" };
            }
        }
    }
}
