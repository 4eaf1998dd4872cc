/*
 * Cache-data type for selection rule configurations, defining only the standard properties: two
 * read-only timestamps, Notes and the custom attribute map. Construction, cloning and wrapping
 * follow the same pattern as the other cache-data types, and this class declares no state beyond
 * what the base holds.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class SelectionRuleConfigurationCacheData : CacheData<SelectionRuleConfiguration, SelectionRuleConfiguration.Property>
    {
        #region Constructors

        public SelectionRuleConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Adds nothing to the base copy, since this type declares no fields of its own.
        /// </summary>
        public SelectionRuleConfigurationCacheData(SelectionRuleConfigurationCacheData copy)
            : base(copy)
        {
        }

        #endregion

        #region Public methods

        public override SelectionRuleConfiguration GetWrapperObject()
        {
            // Hands this instance itself to the SelectionRuleConfiguration wrapper rather than a
            // copy.
            return new SelectionRuleConfiguration(this);
        }

        public override object Clone()
        {
            return new SelectionRuleConfigurationCacheData(this);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Returns four definitions in a new dictionary on each call. DateCreated and
        /// DateLastModified hold DateTime values and are ReadOnly. Notes holds a String and custom
        /// holds an IDictionary&lt;String, String&gt;, and both are unrestricted. The custom
        /// attributes use the lowercase key and name "custom", while the enum member is
        /// StandardProperties_CustomAttributes. Because the dictionary uses the default
        /// case-sensitive comparer, a lookup by "Custom" finds nothing.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<SelectionRuleConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new Dictionary<string, ConfigurationPropertyDefinition<SelectionRuleConfiguration.Property>>()
            {
                { "DateCreated", new ConfigurationPropertyDefinition<SelectionRuleConfiguration.Property>(SelectionRuleConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => { return new GeneralConfigurationProperty<SelectionRuleConfiguration.Property, DateTime>(SelectionRuleConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<SelectionRuleConfiguration.Property>(SelectionRuleConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => { return new GeneralConfigurationProperty<SelectionRuleConfiguration.Property, DateTime>(SelectionRuleConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<SelectionRuleConfiguration.Property>(SelectionRuleConfiguration.Property.StandardProperties_Notes, "Notes", () => { return new GeneralConfigurationProperty<SelectionRuleConfiguration.Property, String>(SelectionRuleConfiguration.Property.StandardProperties_Notes, "Notes"); }, PropertyModifyRestrictionType.None) },
                { "custom", new ConfigurationPropertyDefinition<SelectionRuleConfiguration.Property>(SelectionRuleConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => { return new GeneralConfigurationProperty<SelectionRuleConfiguration.Property, IDictionary<String, String>>(SelectionRuleConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }, PropertyModifyRestrictionType.None) }
            };
        }

        #endregion
    }
}
