/*
 * Holds the property values behind one report parameter configuration item and describes which
 * properties it carries. LazyInitializePropertyCollection builds a table that maps each property
 * name to a definition made of the enum member, the same name, a factory for a typed property
 * holder and a modify restriction. The parameterless constructor passes a freshly built table to
 * the CacheData base, while the copy constructor hands the source object to the base instead.
 * GetWrapperObject wraps this data in a ReportParameterConfiguration, Clone duplicates it through
 * the copy constructor, and ConfigurationProvider creates a ReportParameterConfigurationProvider
 * from ConfigurationManager.Session on first read and reuses it afterwards.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using Property = PELMEDEX.IceLib.Configuration.Reporting.ReportParameterConfiguration.Property;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// The two generic arguments tie this cache data to its wrapper type and to the Property enum
    /// whose members key the definitions built below.
    /// </summary>
    internal class ReportParameterConfigurationCacheData : CacheData<ReportParameterConfiguration, ReportParameterConfiguration.Property>
    {
        /// <summary>
        /// Cached provider for this instance; it starts null and is assigned in one place, the
        /// ConfigurationProvider getter. Being private, neither the base class nor the copy
        /// constructor sets it, so a clone rebuilds its own provider on first use.
        /// </summary>
        private ReportParameterConfigurationProvider _Provider;

        /// <summary>
        /// Overrides the base provider hook so that loading and saving for this data go through the
        /// report parameter provider instead of a general one.
        /// </summary>
        public override IConfigurationProvider ConfigurationProvider
        {
            get
            {
                // The null-coalescing assignment creates the provider on the first read and
                // returns the stored one on every later read. The session is read from
                // ConfigurationManager only at that first read, so a session change afterwards
                // does not reach an already created provider.
                return _Provider
                    ?? (_Provider = new ReportParameterConfigurationProvider(ConfigurationManager.Session));
            }
        }

        /// <summary>
        /// Returns a new dictionary on every call rather than a shared one, so each instance built
        /// by the parameterless constructor gets its own table of 33 definitions. Each key is the
        /// same string as the name stored in its definition, which lets callers look a property up
        /// by name and still recover the matching enum member.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The collection initializer calls Add for each entry, so a repeated key would throw
            // ArgumentException when the table is built. The factories are lambdas, so holders are
            // created only when a factory is invoked, not here. Value types are string by default,
            // bool for the flags such as IsVisible, IsRequired and ReadOnly, int for Sequence and
            // Version, DateTime for LastModifiedDateTimeUtc, and the enums ParameterSource,
            // ReportingParameterDataType and ReportingParameterTypes for Source, DataType and
            // ParameterType. Every entry uses PropertyModifyRestrictionType.None.
            return new System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>>
            {
                {"Id", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.Id, "Id", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.Id, "Id"), PropertyModifyRestrictionType.None)},
                {"ReportId", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ReportId, "ReportId", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.ReportId, "ReportId"), PropertyModifyRestrictionType.None)},
                {"Name", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.Name, "Name", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.Name, "Name"), PropertyModifyRestrictionType.None)},
                {"NameResource", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.NameResource, "NameResource", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.NameResource, "NameResource"), PropertyModifyRestrictionType.None)},
                {"Description", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.Description, "Description", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.Description, "Description"), PropertyModifyRestrictionType.None)},
                {"DescriptionResource", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.DescriptionResource, "DescriptionResource", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.DescriptionResource, "DescriptionResource"), PropertyModifyRestrictionType.None)},
                {"IsVisible", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.IsVisible, "IsVisible", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.IsVisible, "IsVisible"), PropertyModifyRestrictionType.None)},
                {"LastModifiedUser", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.LastModifiedUser, "LastModifiedUser", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.LastModifiedUser, "LastModifiedUser"), PropertyModifyRestrictionType.None)},
                {"LastModifiedDateTimeUtc", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, System.DateTime>(ReportParameterConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc"), PropertyModifyRestrictionType.None)},
                {"Sequence", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.Sequence, "Sequence", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, int>(ReportParameterConfiguration.Property.Sequence, "Sequence"), PropertyModifyRestrictionType.None)},
                {"FriendlyKey", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.FriendlyKey, "FriendlyKey", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.FriendlyKey, "FriendlyKey"), PropertyModifyRestrictionType.None)},
                {"AssemblyName", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.AssemblyName, "AssemblyName", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.AssemblyName, "AssemblyName"), PropertyModifyRestrictionType.None)},
                {"ClassName", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ClassName, "ClassName", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.ClassName, "ClassName"), PropertyModifyRestrictionType.None)},
                {"UserControlAssemblyName", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.UserControlAssemblyName, "UserControlAssemblyName", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.UserControlAssemblyName, "UserControlAssemblyName"), PropertyModifyRestrictionType.None)},
                {"UserControlClassName", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.UserControlClassName, "UserControlClassName", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.UserControlClassName, "UserControlClassName"), PropertyModifyRestrictionType.None)},
                {"Source", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.Source, "Source", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, ParameterSource>(ReportParameterConfiguration.Property.Source, "Source"), PropertyModifyRestrictionType.None)},
                {"DataType", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.DataType, "DataType", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, ReportingParameterDataType>(ReportParameterConfiguration.Property.DataType, "DataType"), PropertyModifyRestrictionType.None)},
                {"DefaultValue", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.DefaultValue, "DefaultValue", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.DefaultValue, "DefaultValue"), PropertyModifyRestrictionType.None)},
                {"IsRequired", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.IsRequired, "IsRequired", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.IsRequired, "IsRequired"), PropertyModifyRestrictionType.None)},
                {"DisplayByDefault", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.DisplayByDefault, "DisplayByDefault", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.DisplayByDefault, "DisplayByDefault"), PropertyModifyRestrictionType.None)},
                {"ColumnName", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ColumnName, "ColumnName", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.ColumnName, "ColumnName"), PropertyModifyRestrictionType.None)},
                {"ColumnName2", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ColumnName2, "ColumnName2", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.ColumnName2, "ColumnName2"), PropertyModifyRestrictionType.None)},
                {"ConvertDateToGmt", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ConvertDateToGmt, "ConvertDateToGmt", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.ConvertDateToGmt, "ConvertDateToGmt"), PropertyModifyRestrictionType.None)},
                {"ParameterType", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ParameterType, "ParameterType", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, ReportingParameterTypes>(ReportParameterConfiguration.Property.ParameterType, "ParameterType"), PropertyModifyRestrictionType.None)},
                {"CustomData1", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.CustomData1, "CustomData1", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.CustomData1, "CustomData1"), PropertyModifyRestrictionType.None)},
                {"CustomData2", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.CustomData2, "CustomData2", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.CustomData2, "CustomData2"), PropertyModifyRestrictionType.None)},
                {"CustomData3", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.CustomData3, "CustomData3", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.CustomData3, "CustomData3"), PropertyModifyRestrictionType.None)},
                {"AllowSample", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.AllowSample, "AllowSample", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.AllowSample, "AllowSample"), PropertyModifyRestrictionType.None)},
                {"AllowOr", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.AllowOr, "AllowOr", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.AllowOr, "AllowOr"), PropertyModifyRestrictionType.None)},
                {"AllowAnd", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.AllowAnd, "AllowAnd", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.AllowAnd, "AllowAnd"), PropertyModifyRestrictionType.None)},
                {"License", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.License, "License", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, string>(ReportParameterConfiguration.Property.License, "License"), PropertyModifyRestrictionType.None)},
                {"Version", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.Version, "Version", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, int>(ReportParameterConfiguration.Property.Version, "Version"), PropertyModifyRestrictionType.None)},
                {"ReadOnly", new ConfigurationPropertyDefinition<ReportParameterConfiguration.Property>(ReportParameterConfiguration.Property.ReadOnly, "ReadOnly", () => new GeneralConfigurationProperty<ReportParameterConfiguration.Property, bool>(ReportParameterConfiguration.Property.ReadOnly, "ReadOnly"), PropertyModifyRestrictionType.None)},
            };
        }

        /// <summary>
        /// Builds a blank item whose property table comes straight from
        /// LazyInitializePropertyCollection, so new items always start with the full definition
        /// set.
        /// </summary>
        public ReportParameterConfigurationCacheData()
            : base(LazyInitializePropertyCollection()) { }

        /// <summary>
        /// Used by Clone; it passes the whole source object to the base copy constructor and builds
        /// no new table here, so how values and definitions are carried over is decided by
        /// CacheData.
        /// </summary>
        public ReportParameterConfigurationCacheData(ReportParameterConfigurationCacheData copy)
            : base(copy) { }

        /// <summary>
        /// Returns a new wrapper on each call, all of them built over this same cache data object,
        /// so changes made through one wrapper are visible through the others.
        /// </summary>
        public override ReportParameterConfiguration GetWrapperObject()
        {
            return new ReportParameterConfiguration(this);
        }

        /// <summary>
        /// Goes through the copy constructor so the duplicate keeps the concrete
        /// ReportParameterConfigurationCacheData type; the result is typed as object, so callers
        /// must cast it back.
        /// </summary>
        public override object Clone()
        {
            return new ReportParameterConfigurationCacheData(this);
        }
    }

}
