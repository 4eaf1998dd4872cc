/*
 * Defines the four standard properties of a status column configuration: the creation date, the
 * last-modified date, notes and custom attributes. It also links the cached data to its
 * StatusColumnConfiguration wrapper. The default constructor gives the property table to the
 * CacheData base, while the copy constructor and Clone build a new instance from an existing one.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StatusColumnConfigurationCacheData : CacheData<StatusColumnConfiguration, StatusColumnConfiguration.Property>
    {
        #region Lazy Initialization Methods

        /// <summary>
        /// Builds a new dictionary per call, so no two instances share a table. Each entry stores a
        /// factory delegate rather than a property object. The type argument of each
        /// GeneralConfigurationProperty sets the value type: DateTime for both dates, string for
        /// Notes and IDictionary&lt;string, string&gt; for custom.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<StatusColumnConfiguration.Property>> LazyInitializePropertyCollection()
        {
            var propertyCollection = new Dictionary<string, ConfigurationPropertyDefinition<StatusColumnConfiguration.Property>>
            {
                { "DateCreated", new ConfigurationPropertyDefinition<StatusColumnConfiguration.Property>(StatusColumnConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => {
                    // Both date properties pass PropertyModifyRestrictionType.ReadOnly; Notes and
                    // custom leave the restriction argument out.
                    return new GeneralConfigurationProperty<StatusColumnConfiguration.Property, DateTime>(StatusColumnConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<StatusColumnConfiguration.Property>(StatusColumnConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => {
                    return new GeneralConfigurationProperty<StatusColumnConfiguration.Property, DateTime>(StatusColumnConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<StatusColumnConfiguration.Property>(StatusColumnConfiguration.Property.StandardProperties_Notes, "Notes", () => {
                    return new GeneralConfigurationProperty<StatusColumnConfiguration.Property, string>(StatusColumnConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                { "custom", new ConfigurationPropertyDefinition<StatusColumnConfiguration.Property>(StatusColumnConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => {
                    return new GeneralConfigurationProperty<StatusColumnConfiguration.Property, System.Collections.Generic.IDictionary<string, string>>(StatusColumnConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
            };

            return propertyCollection;
        }

        #endregion

        public StatusColumnConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public StatusColumnConfigurationCacheData(StatusColumnConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override StatusColumnConfiguration GetWrapperObject()
        {
            // The wrapper is handed this instance, not a clone.
            return new StatusColumnConfiguration(this);
        }

        public override object Clone()
        {
            // The copy constructor decides how deep the copy is.
            return new StatusColumnConfigurationCacheData(this);
        }
    }
}
