/*
 * Defines the property schema for skill category configuration data and builds wrappers and copies
 * of it. Besides the four standard properties, the builder lists an access control group
 * assignment holding a single ConfigurationId and a Skills property holding a Collection of
 * ConfigurationId, six entries in all. The default constructor gives the CacheData base a fresh
 * dictionary; Clone uses the copy constructor and GetWrapperObject wraps this instance in a
 * SkillCategoryConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Skill Category Configuration Cache Data class.
	/// </summary>
	internal class SkillCategoryConfigurationCacheData : CacheData<SkillCategoryConfiguration, SkillCategoryConfiguration.Property>
	{
        /// <summary>
        /// Returns a new dictionary per call. The key acg_assignment maps to
        /// AccessControlGroupAssignment, so lookups by name must use that exact key, not the enum
        /// name. A repeated key would make the initializer throw ArgumentException.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Factories run only when invoked later. acg_assignment and Skills are modifiable
            // (None), as are Notes and custom; DateCreated and DateLastModified are ReadOnly.
            return new Dictionary<string, ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>>
            {
				{ "acg_assignment", new ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>(SkillCategoryConfiguration.Property.AccessControlGroupAssignment,"acg_assignment",      () => new GeneralConfigurationProperty<SkillCategoryConfiguration.Property, PELMEDEX.IceLib.Configuration.ConfigurationId>(SkillCategoryConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"), PropertyModifyRestrictionType.None) },
				{ "Skills", new ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>(SkillCategoryConfiguration.Property.Skills,"Skills",      () => new GeneralConfigurationProperty<SkillCategoryConfiguration.Property, System.Collections.ObjectModel.Collection<PELMEDEX.IceLib.Configuration.ConfigurationId>>(SkillCategoryConfiguration.Property.Skills, "Skills"), PropertyModifyRestrictionType.None) },
				{ "DateCreated", new ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>(SkillCategoryConfiguration.Property.StandardProperties_DateCreated,"DateCreated",      () => new GeneralConfigurationProperty<SkillCategoryConfiguration.Property, System.DateTime>(SkillCategoryConfiguration.Property.StandardProperties_DateCreated, "DateCreated"), PropertyModifyRestrictionType.ReadOnly) },
				{ "DateLastModified", new ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>(SkillCategoryConfiguration.Property.StandardProperties_DateLastModified,"DateLastModified",      () => new GeneralConfigurationProperty<SkillCategoryConfiguration.Property, System.DateTime>(SkillCategoryConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"), PropertyModifyRestrictionType.ReadOnly) },
				{ "Notes", new ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>(SkillCategoryConfiguration.Property.StandardProperties_Notes,"Notes",      () => new GeneralConfigurationProperty<SkillCategoryConfiguration.Property, string>(SkillCategoryConfiguration.Property.StandardProperties_Notes, "Notes"), PropertyModifyRestrictionType.None) },
				{ "custom", new ConfigurationPropertyDefinition<SkillCategoryConfiguration.Property>(SkillCategoryConfiguration.Property.StandardProperties_CustomAttributes,"custom",      () => new GeneralConfigurationProperty<SkillCategoryConfiguration.Property, IDictionary<string, string>>(SkillCategoryConfiguration.Property.StandardProperties_CustomAttributes, "custom"), PropertyModifyRestrictionType.None) }
            };
        }

		/// <summary>
		/// Each instance receives its own dictionary from the builder.
		/// </summary>
		public SkillCategoryConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public SkillCategoryConfigurationCacheData(SkillCategoryConfigurationCacheData copy)
			: base(copy)
		{

		}

		/// <summary>
		/// Returns a configuration wrapped version of the internal cache data object.
		/// </summary>
		/// <returns>Configuration object.</returns>
		public override SkillCategoryConfiguration GetWrapperObject()
		{
			// Passes this instance, not a clone; a new wrapper is made per call.
			return new SkillCategoryConfiguration(this);
		}

		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		/// <returns>Object copy.</returns>
		public override object Clone()
		{
			// Copies via the copy constructor; returned as object, so callers cast it back.
			return new SkillCategoryConfigurationCacheData(this);
		}
	}
}
