/*
 * Describes the six properties a structured parameter configuration can carry and ties the cached
 * data to its StructuredParameterConfiguration wrapper. LazyInitializePropertyCollection returns a
 * table keyed by name, where each definition holds an enum member, a name string that repeats its
 * key and a factory delegate for a typed GeneralConfigurationProperty. The default constructor
 * gives that table to the CacheData base, while the copy constructor and Clone build new instances
 * from existing ones.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    internal class StructuredParameterConfigurationCacheData : CacheData<StructuredParameterConfiguration, StructuredParameterConfiguration.Property>
    {
        #region Lazy Initialization Methods

        /// <summary>
        /// Creates a new dictionary per call, so instances never share one. The delegates are
        /// stored here, not run. Duplicate keys would throw ArgumentException from the
        /// initializer's Add, and keys are case-sensitive.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>> LazyInitializePropertyCollection()
        {
            var propertyCollection = new Dictionary<string, ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>>
            {
                { "Description", new ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>(StructuredParameterConfiguration.Property.Description, "Description", () => {
                    // Description holds a plain string, the same value type as Notes.
                    return new GeneralConfigurationProperty<StructuredParameterConfiguration.Property, string>(StructuredParameterConfiguration.Property.Description, "Description"); }) },
                { "Parameters", new ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>(StructuredParameterConfiguration.Property.Parameters, "Parameters", () => {
                    // Parameters holds a Collection<DataTypes.StructuredParameter>, so one
                    // property carries a whole list of structured parameters rather than a single
                    // value.
                    return new GeneralConfigurationProperty<StructuredParameterConfiguration.Property, Collection<DataTypes.StructuredParameter>>(StructuredParameterConfiguration.Property.Parameters, "Parameters"); }) },
                { "DateCreated", new ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>(StructuredParameterConfiguration.Property.StandardProperties_DateCreated, "DateCreated", () => {
                    // The two date properties are the only ones marked
                    // PropertyModifyRestrictionType.ReadOnly; Description, Parameters, Notes and
                    // custom omit the restriction argument.
                    return new GeneralConfigurationProperty<StructuredParameterConfiguration.Property, System.DateTime>(StructuredParameterConfiguration.Property.StandardProperties_DateCreated, "DateCreated"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "DateLastModified", new ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>(StructuredParameterConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified", () => {
                    return new GeneralConfigurationProperty<StructuredParameterConfiguration.Property, System.DateTime>(StructuredParameterConfiguration.Property.StandardProperties_DateLastModified, "DateLastModified"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "Notes", new ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>(StructuredParameterConfiguration.Property.StandardProperties_Notes, "Notes", () => {
                    return new GeneralConfigurationProperty<StructuredParameterConfiguration.Property, string>(StructuredParameterConfiguration.Property.StandardProperties_Notes, "Notes"); }) },
                { "custom", new ConfigurationPropertyDefinition<StructuredParameterConfiguration.Property>(StructuredParameterConfiguration.Property.StandardProperties_CustomAttributes, "custom", () => {
                    return new GeneralConfigurationProperty<StructuredParameterConfiguration.Property, System.Collections.Generic.IDictionary<string, string>>(StructuredParameterConfiguration.Property.StandardProperties_CustomAttributes, "custom"); }) }
            };
            
            // Returns the table that the default constructor passes straight to the base.
            return propertyCollection;
        }

        #endregion

        public StructuredParameterConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        public StructuredParameterConfigurationCacheData(StructuredParameterConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override StructuredParameterConfiguration GetWrapperObject()
        {
            // The wrapper is given this instance itself rather than a clone.
            return new StructuredParameterConfiguration(this);
        }

        public override object Clone()
        {
            // The copy constructor decides how deep the copy goes.
            return new StructuredParameterConfigurationCacheData(this);
        }
    }
}
