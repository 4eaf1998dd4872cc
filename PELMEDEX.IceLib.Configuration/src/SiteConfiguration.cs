/*
 * Wraps site cache data as a list configuration object that exposes only standard properties, and
 * declares the rights filters and property numbers used for sites. The constructor keeps the cache
 * data and builds one StandardProperties helper bound to this object, and CacheData lets the cache
 * data be replaced later. A static constructor fills the Admin and View filters once, before
 * either is first read.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
	public class SiteConfiguration : ListConfigurationObject
	{
		internal SiteConfiguration(SiteConfigurationCacheData cacheData) : base(cacheData.Id)
		{
			this._CacheData = cacheData;
			this._StandardProperties = new StandardProperties<SiteConfiguration, SiteConfiguration.Property>(this);
		}

		/// <summary>
		/// The setter locks the cache-data object it currently holds, then replaces it; the cast
		/// throws InvalidCastException for a value of any other cache-data type.
		/// </summary>
		internal override ICacheData CacheData
		{
			get
			{
				return this._CacheData;
			}
			set
			{
				lock (this._CacheData)
				{
					this._CacheData = (SiteConfigurationCacheData)value;
				}
			}
		}

		public StandardProperties<SiteConfiguration, SiteConfiguration.Property> StandardProperties
		{
			get
			{
				return this._StandardProperties;
			}
		}

		private SiteConfigurationCacheData _CacheData;

		private readonly StandardProperties<SiteConfiguration, SiteConfiguration.Property> _StandardProperties;

		public static class Rights
		{
			[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
			[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
			static Rights()
			{
				RightsQueryFilter<SiteConfiguration> adminFilter = new RightsQueryFilter<SiteConfiguration>();
				adminFilter.Xml = "AdminRightPeerSites";
				SiteConfiguration.Rights.Admin = adminFilter;
				RightsQueryFilter<SiteConfiguration> viewFilter = new RightsQueryFilter<SiteConfiguration>();
				viewFilter.Xml = "ViewRight";
				SiteConfiguration.Rights.View = viewFilter;
			}

			public static RightsQueryFilter<SiteConfiguration> Admin { get; private set; }

			public static RightsQueryFilter<SiteConfiguration> View { get; private set; }
		}

		public enum Property
		{
			DisplayName,
			Id,
			/// <summary>
			/// Standard properties are numbered from 3000, so DateCreated is 3000 and the next
			/// three are 3001 to 3003.
			/// </summary>
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes
		}
	}
}
