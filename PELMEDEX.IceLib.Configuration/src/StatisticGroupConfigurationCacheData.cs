/*
 * Describes the six properties a statistic group configuration can carry and ties the cached data
 * to its public wrapper. LazyInitializePropertyCollection builds a table keyed by name, where each
 * definition holds an enum member, the same name string and a factory delegate for a typed
 * GeneralConfigurationProperty. The default constructor passes that table to the CacheData base.
 * The copy constructor and Clone make a second instance from an existing one, and GetWrapperObject
 * wraps the current instance in a StatisticGroupConfiguration.
 */
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StatisticGroupConfigurationCacheData : CacheData<StatisticGroupConfiguration, StatisticGroupConfiguration.Property>
    {
        #region Lazy Initialization Methods

        /// <summary>
        /// Builds a new dictionary on every call, so instances made by the default constructor
        /// never share one table. The factories are stored here, not run. The
        /// GeneralConfigurationProperty type argument fixes each value's type: acg_assignment holds
        /// one ConfigurationId, while SkillCategories holds a Collection&lt;ConfigurationId&gt;.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The collection initializer calls Add, so a repeated key throws ArgumentException
            // when the table is built. Lookups use the default case-sensitive comparer, so
            // "custom" and "Custom" are different keys.
            var propertyCollection = new System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>>
                {
                    { "acg_assignment", new ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>(StatisticGroupConfiguration.Property.AccessControlGroupAssignment, "acg_assignment", () => { return new GeneralConfigurationProperty<StatisticGroupConfiguration.Property, ConfigurationId>(StatisticGroupConfiguration.Property.AccessControlGroupAssignment, "acg_assignment"); }) },
                    { "SkillCategories", new ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>(StatisticGroupConfiguration.Property.SkillCategories, "SkillCategories", () => { return new GeneralConfigurationProperty<StatisticGroupConfiguration.Property, Collection<ConfigurationId>>(StatisticGroupConfiguration.Property.SkillCategories, "SkillCategories"); }) },
                    { "DateCreated", new ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>(StatisticGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<StatisticGroupConfiguration.Property, System.DateTime>(StatisticGroupConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                    { "DateLastModified", new ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>(StatisticGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<StatisticGroupConfiguration.Property, System.DateTime>(StatisticGroupConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                    { "Notes", new ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>(StatisticGroupConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<StatisticGroupConfiguration.Property, string>(StatisticGroupConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                    { "custom", new ConfigurationPropertyDefinition<StatisticGroupConfiguration.Property>(StatisticGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<StatisticGroupConfiguration.Property, System.Collections.Generic.IDictionary<string, string>>(StatisticGroupConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
                };

            return propertyCollection;
        }

        #endregion

        public StatisticGroupConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public StatisticGroupConfigurationCacheData(StatisticGroupConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override StatisticGroupConfiguration GetWrapperObject()
        {
            // The wrapper receives this instance itself, not a clone of it.
            return new StatisticGroupConfiguration(this);
        }

        public override object Clone()
        {
            // Goes through the copy constructor, so how deep the copy is depends on the CacheData
            // copy constructor.
            return new StatisticGroupConfigurationCacheData(this);
        }
    }
}
