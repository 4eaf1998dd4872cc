/*
 * Wraps skill-category cache data as an editable list configuration object, reading the access
 * control group and the skill ids from typed properties held in the cache data. Each getter looks
 * up its value in the current cache data by its Property member, so the enum numbers tie this
 * class to the stored values. The constructor keeps the cache data and creates one
 * StandardProperties helper for this object, and PropertiesChanged reports which properties the
 * cache data has recorded as changed. A static constructor sets the View and Admin rights filters
 * once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
	internal class SkillCategoryConfiguration : EditableListConfigurationObject<SkillCategoryConfiguration.Property>
	{
		internal SkillCategoryConfiguration(SkillCategoryConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
		{
			this._CacheData = cacheData;
			this._StandardProperties = new StandardProperties<SkillCategoryConfiguration, SkillCategoryConfiguration.Property>(this);
		}

		internal override ICacheData CacheData
		{
			get
			{
				return this._CacheData;
			}
			set
			{
				// Locks the cache-data object being replaced, then swaps in the new one; a value
				// of another cache-data type fails the cast.
				lock (this._CacheData)
				{
					this._CacheData = (SkillCategoryConfigurationCacheData)value;
				}
			}
		}

		public GeneralConfigurationProperty<SkillCategoryConfiguration.Property, ConfigurationId> AccessControlGroupAssignment
		{
			get
			{
				// Reads the value stored under AccessControlGroupAssignment, typed as a property
				// holding a single ConfigurationId.
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillCategoryConfiguration.Property, ConfigurationId>>(SkillCategoryConfiguration.Property.AccessControlGroupAssignment);
			}
		}

		public GeneralConfigurationProperty<SkillCategoryConfiguration.Property, Collection<ConfigurationId>> Skills
		{
			get
			{
				return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<SkillCategoryConfiguration.Property, Collection<ConfigurationId>>>(SkillCategoryConfiguration.Property.Skills);
			}
		}

		public StandardProperties<SkillCategoryConfiguration, SkillCategoryConfiguration.Property> StandardProperties
		{
			get
			{
				return this._StandardProperties;
			}
		}

		public ReadOnlyCollection<SkillCategoryConfiguration.Property> PropertiesChanged
		{
			get
			{
				// Wraps the cache data's record with AsReadOnly, so callers receive a collection
				// they cannot edit.
				return this._CacheData.PropertiesChanged.AsReadOnly();
			}
		}

		private SkillCategoryConfigurationCacheData _CacheData;

		private readonly StandardProperties<SkillCategoryConfiguration, SkillCategoryConfiguration.Property> _StandardProperties;

		public static class Rights
		{
			[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
			[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
			static Rights()
			{
				RightsQueryFilter<SkillCategoryConfiguration> viewFilter = new RightsQueryFilter<SkillCategoryConfiguration>();
				viewFilter.Xml = "ViewRight";
				SkillCategoryConfiguration.Rights.View = viewFilter;
				RightsQueryFilter<SkillCategoryConfiguration> adminFilter = new RightsQueryFilter<SkillCategoryConfiguration>();
				adminFilter.Xml = "AdminRightSkillCategoryList";
				SkillCategoryConfiguration.Rights.Admin = adminFilter;
			}

			public static RightsQueryFilter<SkillCategoryConfiguration> View { get; private set; }

			public static RightsQueryFilter<SkillCategoryConfiguration> Admin { get; private set; }
		}

		public enum Property
		{
			AccessControlGroupAssignment,
			Skills,
			DisplayName,
			Id,
			/// <summary>
			/// DisplayName and Id follow Skills as 2 and 3, while standard properties start at 3000
			/// and run to 3003.
			/// </summary>
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes
		}
	}
}
