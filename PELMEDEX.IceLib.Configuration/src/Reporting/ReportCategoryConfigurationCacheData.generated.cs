/*
 * Holds the property data for one report-category configuration object, and describes its
 * properties to the CacheData base through a table built by LazyInitializePropertyCollection. That
 * table maps each property name to its enum member, its value type and a factory for its property
 * object. The ReportCategoryConfiguration wrapper reads its values from this object through
 * GetPropertyValue. The provider that performs server operations is created on first use from the
 * configuration manager's session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
	/// <summary>
	/// Each public getter on ReportCategoryConfiguration asks this object for a
	/// GeneralConfigurationProperty of a given value type, so the types in the table below must
	/// match the types those getters request.
	/// </summary>
	internal class ReportCategoryConfigurationCacheData : CacheData<ReportCategoryConfiguration, ReportCategoryConfiguration.Property>
	{
        /// <summary>
        /// Stays null until ConfigurationProvider is first read.
        /// </summary>
        private IConfigurationProvider _Provider;
		/// <summary>
		/// Get the provider for this cache data object.
		/// </summary>
        public override IConfigurationProvider ConfigurationProvider {
            // The ?? assignment builds a ReportCategoryConfigurationProvider on the first read and
            // returns the stored instance on every later read.
            get {
                return _Provider ?? (_Provider = new ReportCategoryConfigurationProvider(ConfigurationManager.Session));
            }
        }
        /// <summary>
        /// Builds a new dictionary on each call, so every instance created through the
        /// parameterless constructor gets its own table. Each key, the name argument and the enum
        /// member all use the same text, so adding a property means adding it to the Property enum
        /// and here. The lambdas put off creating each property object until they are invoked.
        /// Every entry uses PropertyModifyRestrictionType.None.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // Most values are strings. IsVisible and ReadOnly are Boolean, Sequence and Version
            // are Int32, and LastModifiedDateTimeUtc is DateTime, which matches the getters on the
            // wrapper class.
            return new Dictionary<string, ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>> 
            { 
                {"Id", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.Id, "Id", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.Id, "Id"), PropertyModifyRestrictionType.None)},
                {"Name", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.Name, "Name", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.Name, "Name"), PropertyModifyRestrictionType.None)},
                {"Description", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None)},
                {"License", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.License, "License", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.License, "License"), PropertyModifyRestrictionType.None)},
                {"FriendlyKey", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.FriendlyKey, "FriendlyKey", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.FriendlyKey, "FriendlyKey"), PropertyModifyRestrictionType.None)},
                {"NameResource", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.NameResource, "NameResource", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.NameResource, "NameResource"), PropertyModifyRestrictionType.None)},
                {"DescriptionResource", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.DescriptionResource, "DescriptionResource", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.DescriptionResource, "DescriptionResource"), PropertyModifyRestrictionType.None)},
                {"IsVisible", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.IsVisible, "IsVisible", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.Boolean>(ReportCategoryConfiguration.Property.IsVisible, "IsVisible"), PropertyModifyRestrictionType.None)},
                {"CopyGuid", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.CopyGuid, "CopyGuid", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.CopyGuid, "CopyGuid"), PropertyModifyRestrictionType.None)},
                {"Sequence", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.Sequence, "Sequence", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.Int32>(ReportCategoryConfiguration.Property.Sequence, "Sequence"), PropertyModifyRestrictionType.None)},
                {"LastModifiedUser", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.LastModifiedUser, "LastModifiedUser", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.String>(ReportCategoryConfiguration.Property.LastModifiedUser, "LastModifiedUser"), PropertyModifyRestrictionType.None)},
                {"LastModifiedDateTimeUtc", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.DateTime>(ReportCategoryConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc"), PropertyModifyRestrictionType.None)},
                {"Version", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.Version, "Version", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.Int32>(ReportCategoryConfiguration.Property.Version, "Version"), PropertyModifyRestrictionType.None)},
                {"ReadOnly", new ConfigurationPropertyDefinition<ReportCategoryConfiguration.Property>(ReportCategoryConfiguration.Property.ReadOnly, "ReadOnly", () => new GeneralConfigurationProperty<ReportCategoryConfiguration.Property, System.Boolean>(ReportCategoryConfiguration.Property.ReadOnly, "ReadOnly"), PropertyModifyRestrictionType.None)}
            };
        }

		/// <summary>
		/// Constructor
		/// </summary>
		public ReportCategoryConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="copy">The cache data object to copy.</param>
		public ReportCategoryConfigurationCacheData(ReportCategoryConfigurationCacheData copy) 
            : base(copy)
        {
        }
		/// <summary>
		/// Construct the wrapper object.
		/// </summary>
		/// <returns>ReportCategoryConfiguration</returns>
        public override ReportCategoryConfiguration GetWrapperObject() {
			// Passes this instance itself rather than a copy, so the new wrapper reads and changes
			// this object's data.
			return new ReportCategoryConfiguration(this);
		}
		/// <summary>
		/// Create a copy of this instance.
		/// </summary>
		/// <returns>ReportCategoryConfigurationCacheData</returns>
		public override object Clone() {
		    // Goes through the copy constructor, so what the clone shares with or copies from this
		    // instance is decided by the base CacheData copy constructor.
		    return new ReportCategoryConfigurationCacheData(this);
		}
	}
}
