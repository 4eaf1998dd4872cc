/*
 * Wraps SMS broker cache data as a list configuration object that exposes only standard
 * properties, together with its rights filters and property numbers. The constructor stores the
 * cache data and creates one StandardProperties helper for this object, and CacheData lets the
 * cache data be replaced later. The Admin and View filters are set once by a static constructor,
 * which runs before either property is first read; their private setters leave no other place to
 * change them.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
	public class SmsBrokerConfiguration : ListConfigurationObject
	{
		internal SmsBrokerConfiguration(SmsBrokerConfigurationCacheData cacheData) : base(cacheData.Id)
		{
			this._CacheData = cacheData;
			this._StandardProperties = new StandardProperties<SmsBrokerConfiguration, SmsBrokerConfiguration.Property>(this);
		}

		internal override ICacheData CacheData
		{
			get
			{
				return this._CacheData;
			}
			set
			{
				// Locks the cache-data object being replaced, then swaps in the new one; the cast
				// rejects any other cache-data type.
				lock (this._CacheData)
				{
					this._CacheData = (SmsBrokerConfigurationCacheData)value;
				}
			}
		}

		public StandardProperties<SmsBrokerConfiguration, SmsBrokerConfiguration.Property> StandardProperties
		{
			get
			{
				return this._StandardProperties;
			}
		}

		private SmsBrokerConfigurationCacheData _CacheData;

		private readonly StandardProperties<SmsBrokerConfiguration, SmsBrokerConfiguration.Property> _StandardProperties;

		public static class Rights
		{
			[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
			[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
			static Rights()
			{
				RightsQueryFilter<SmsBrokerConfiguration> adminFilter = new RightsQueryFilter<SmsBrokerConfiguration>();
				adminFilter.Xml = "AdminRightSMSBroker";
				SmsBrokerConfiguration.Rights.Admin = adminFilter;
				RightsQueryFilter<SmsBrokerConfiguration> viewFilter = new RightsQueryFilter<SmsBrokerConfiguration>();
				viewFilter.Xml = "ViewRight";
				SmsBrokerConfiguration.Rights.View = viewFilter;
			}

			public static RightsQueryFilter<SmsBrokerConfiguration> Admin { get; private set; }

			public static RightsQueryFilter<SmsBrokerConfiguration> View { get; private set; }
		}

		public enum Property
		{
			DisplayName,
			Id,
			/// <summary>
			/// Standard properties take 3000 to 3003, far above DisplayName at 0 and Id at 1.
			/// </summary>
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes
		}
	}
}
