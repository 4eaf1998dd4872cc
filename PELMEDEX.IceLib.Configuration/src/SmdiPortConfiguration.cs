/*
 * Wraps Smdi port cache data as a list configuration object marked Obsolete, so every use of the
 * type raises a compiler warning. Unlike the other configuration classes here it has no
 * StandardProperties helper, and its Property enum holds only DisplayName (0) and Id (1). A static
 * constructor sets the Admin and View rights filters once.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
	[Obsolete("SmdiPortConfiguration is no longer used.")]
	public class SmdiPortConfiguration : ListConfigurationObject
	{
		internal SmdiPortConfiguration(SmdiPortConfigurationCacheData cacheData) : base(cacheData.Id)
		{
			this._CacheData = cacheData;
		}

		internal override ICacheData CacheData
		{
			get
			{
				return this._CacheData;
			}
			set
			{
				// Locks the cache-data object being replaced before swapping it; a value of
				// another cache-data type fails the cast.
				lock (this._CacheData)
				{
					this._CacheData = (SmdiPortConfigurationCacheData)value;
				}
			}
		}

		private SmdiPortConfigurationCacheData _CacheData;

		public static class Rights
		{
			[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
			[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
			static Rights()
			{
				RightsQueryFilter<SmdiPortConfiguration> adminFilter = new RightsQueryFilter<SmdiPortConfiguration>();
				adminFilter.Xml = "AdminRightSMDIPortList";
				SmdiPortConfiguration.Rights.Admin = adminFilter;
				RightsQueryFilter<SmdiPortConfiguration> viewFilter = new RightsQueryFilter<SmdiPortConfiguration>();
				viewFilter.Xml = "ViewRight";
				SmdiPortConfiguration.Rights.View = viewFilter;
			}

			public static RightsQueryFilter<SmdiPortConfiguration> Admin { get; private set; }

			public static RightsQueryFilter<SmdiPortConfiguration> View { get; private set; }
		}

		public enum Property
		{
			DisplayName,
			Id
		}
	}
}
