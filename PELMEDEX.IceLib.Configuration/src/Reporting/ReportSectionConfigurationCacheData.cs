/*
 * Holds the cached property values of a report section and links them to the objects that read and
 * write them. The property table maps each of eight XML element names to a definition. Each
 * definition creates a typed property holder with a string, bool, int or DateTime value and no
 * modify restriction. The base class is built either from a fresh table or from another instance.
 * Clone goes through the copy constructor, and GetWrapperObject hands this instance to a new
 * ReportSectionConfiguration. The provider that talks to the section store is created from the
 * manager's session the first time it is requested.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Reporting.Metadata;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    internal class ReportSectionConfigurationCacheData : CacheData<ReportSectionConfiguration, ReportSectionConfiguration.Property>
    {
        /// <summary>
        /// Created on the first read of ConfigurationProvider, then reused for the life of this
        /// cache data.
        /// </summary>
        private ReportSectionConfigurationProvider _Provider;

        #region CacheData Overrides

        public override IConfigurationProvider ConfigurationProvider
        {
            get
            {
                // The assignment inside the null-coalescing expression builds the provider once
                // from the manager's session. ConfigurationManager and its Session must be set
                // before the first read.
                return _Provider ??
                       (_Provider = new ReportSectionConfigurationProvider(this.ConfigurationManager.Session));
            }
        }

        #region Property List

        /// <summary>
        /// Each key matches an element name the provider writes inside &lt;system&gt;, such as
        /// "IsVisible", and each delegate builds a new typed holder for that property. A new
        /// dictionary is returned on every call, so instances never share the table.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>> LazyInitializePropertyCollection()
        {
            return new System.Collections.Generic.Dictionary<string, ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>>
            {
                {"Id", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.Id, "Id", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, string>(ReportSectionConfiguration.Property.Id, "Id"); }, PropertyModifyRestrictionType.None)},
                {"LastModifiedUser", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.LastModifiedUser, "LastModifiedUser", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, string>(ReportSectionConfiguration.Property.LastModifiedUser, "LastModifiedUser"); }, PropertyModifyRestrictionType.None)},
                {"LastModifiedDateTimeUtc", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, System.DateTime>(ReportSectionConfiguration.Property.LastModifiedDateTimeUtc, "LastModifiedDateTimeUtc"); }, PropertyModifyRestrictionType.None)},
                {"ReportId", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.ReportId, "ReportId", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, string>(ReportSectionConfiguration.Property.ReportId, "ReportId"); }, PropertyModifyRestrictionType.None)},
                {"Name", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.Name, "Name", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, string>(ReportSectionConfiguration.Property.Name, "Name"); }, PropertyModifyRestrictionType.None)},
                {"IsVisible", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.IsVisible, "IsVisible", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, bool>(ReportSectionConfiguration.Property.IsVisible, "IsVisible"); }, PropertyModifyRestrictionType.None)},
                {"Version", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.Version, "Version", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, int>(ReportSectionConfiguration.Property.Version, "Version"); }, PropertyModifyRestrictionType.None)},
                {"ReadOnly", new ConfigurationPropertyDefinition<ReportSectionConfiguration.Property>(ReportSectionConfiguration.Property.ReadOnly, "ReadOnly", delegate { return new GeneralConfigurationProperty<ReportSectionConfiguration.Property, bool>(ReportSectionConfiguration.Property.ReadOnly, "ReadOnly"); }, PropertyModifyRestrictionType.None)}
            };
        }

        #endregion

        #region Ctor, Copy Ctor, Clone

        public ReportSectionConfigurationCacheData() : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Passes the source instance to the base copy constructor; Clone relies on this
        /// constructor to duplicate the cache data.
        /// </summary>
        public ReportSectionConfigurationCacheData(ReportSectionConfigurationCacheData copy)
            : base(copy)
        {
        }

        public override ReportSectionConfiguration GetWrapperObject()
        {
            // The wrapper receives this instance itself rather than a copy, so reads through the
            // wrapper see this cache data's values.
            return new ReportSectionConfiguration(this);
        }

        public override object Clone()
        {
            return new ReportSectionConfigurationCacheData(this);
        }

        #endregion

        #endregion
    }
}
