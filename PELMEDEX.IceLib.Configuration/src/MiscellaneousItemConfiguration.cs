using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// This represents a ListConfiguration of type MiscellaneousItem.
	/// </summary>
	[ObjectProperties(AdminInfoProperties = "miscellaneousItem",
		ConfigurationListName = "MiscellaneousItem",
		XmlRootElement = "MiscellaneousItem")]
	public class MiscellaneousItemConfiguration : ListConfigurationObject
	{
		/// <summary>
		/// Holds only DisplayName and Id; this type has no standard properties.
		/// </summary>
		private MiscellaneousItemConfigurationCacheData _CacheData;

		/// <summary>
		/// This base constructor takes only the id, with no configuration manager.
		/// </summary>
		internal MiscellaneousItemConfiguration(MiscellaneousItemConfigurationCacheData cacheData) : base(cacheData.Id)
		{
			_CacheData = cacheData;
		}

		internal override ICacheData CacheData
		{
			get => _CacheData;
			// The lock is on the old instance; a value of another cache data type fails the cast.
			set { lock (_CacheData) _CacheData = (MiscellaneousItemConfigurationCacheData) value; }
		}

		/// <summary>
		/// The Property enumeration. All known properties for this configuration object.
		/// </summary>
		public enum Property
		{
			/// <summary>
			/// The DisplayName property.
			/// </summary>
			[PropertyConverter(PropertyConverterType = typeof(NoConverter), UnconvertedType = typeof(string))]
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
		/// Defines rights objects used by ConfigurationQuery and ConfigurationManager.
		/// </summary>
		public static class Rights
		{
			/// <summary>
			/// Contains a RightsQueryFilter used as an out parameter from ConfigurationQuery methods.
			/// </summary>
			public static RightsQueryFilter<MiscellaneousItemConfiguration> Admin { get; private set; }

			/// <summary>
			/// Contains a RightsQueryFilter used in ConfigurationQuery methods.
			/// </summary>
			public static RightsQueryFilter<MiscellaneousItemConfiguration> View { get; private set; }

			/// <summary>
			/// View uses the "Misc" filter, not "ViewRight" as most types here do.
			/// </summary>
			static Rights()
			{
				Admin = new RightsQueryFilter<MiscellaneousItemConfiguration> { Xml = "AdminRight" };
				View = new RightsQueryFilter<MiscellaneousItemConfiguration> { Xml = "Misc" };
			}
		}
	}
}
