using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration.Reporting
{

    /// <summary>
    /// Configuration object for a report section.
    /// </summary>
    public class ReportSectionConfiguration : EditableListConfigurationObject<ReportSectionConfiguration.Property>
    {
        private ReportSectionConfigurationCacheData _CacheData;

        /// <summary>
        /// The base constructor dereferences cacheData before this body runs, so a null argument
        /// fails there rather than at the assignment.
        /// </summary>
        internal ReportSectionConfiguration(ReportSectionConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // All property getters below read from this cache data, so it must not be null once
            // constructed.
            _CacheData = cacheData;
        }


        /// <summary>
        /// The setter lets refreshed cache data replace the snapshot without creating a new
        /// configuration object.
        /// </summary>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is taken on the instance being replaced, so a thread that reads the
                // field while the lock is held may still lock the old object; the getter reads
                // without locking.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException if a cache data object of another type
                    // is assigned, and the old instance is left in place.
                    _CacheData = (ReportSectionConfigurationCacheData)value;
                }
            }
        }
        /// <summary> Gets the ReadOnly property. </summary>
        /// <value>true if the object is read only</value>
        public GeneralConfigurationProperty<Property, bool> ReadOnly { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ReadOnly); } }

        /// <summary> Gets the Id of the Configuration Object. </summary>
        /// <value>Identifier for ReportSection type properties.</value>
        public GeneralConfigurationProperty<Property, string> Id { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Id); } }

        /// <summary> Gets the value of ReportParameter type properties. </summary>
        /// <value>The report id the section belong to</value>
        public GeneralConfigurationProperty<Property, string> ReportId { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ReportId); } }

        /// <summary> Gets the value of ReportParameter type properties. </summary>
        /// <value>The report name the section belong to</value>
        public GeneralConfigurationProperty<Property, string> Name { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Name); } }

        /// <summary> Gets the value of ReportSection type properties. </summary>
        /// <value>Indicates if the section is visible in the report.  This can only be set to false. Visibility of a section will always be defined by the script.</value>
        public GeneralConfigurationProperty<Property, bool> IsVisible { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsVisible); } }

        /// <summary> Gets the value of Metadata type properties. </summary>
        /// <value>Returns the last user who modified this object.</value>
        public GeneralConfigurationProperty<Property, string> LastModifiedUser { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.LastModifiedUser); } }

        /// <summary> Gets the value of Metadata type properties. </summary>
        /// <value>Returns the last time this object is modified.</value>
        public GeneralConfigurationProperty<Property, DateTime> LastModifiedDateTimeUtc { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(Property.LastModifiedDateTimeUtc); } }

        /// <summary> Gets the value of Version type properties. </summary>
        /// <value>The object version.  If this autoincrement value is not passed form the client it will be ignored.</value>
        public GeneralConfigurationProperty<Property, int> Version { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.Version); } }

        /// <summary>
        /// Gets properties that have not yet been saved.
        /// </summary>
        /// <value>A readonly collection of properties that have not yet been saved.</value>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }


        /// <summary>
        /// Rights filters for report sections.
        /// </summary>
        public static class Rights
        {
            /// <summary> Filter for administering report sections. </summary>
            public static RightsQueryFilter<ReportSectionConfiguration> Admin { get; private set; }
            /// <summary> Filter for viewing report sections. </summary>
            public static RightsQueryFilter<ReportSectionConfiguration> View { get; private set; }

            /// <summary>
            /// The filters are created once per process, the first time Rights is touched, and
            /// their setters are private, so callers share the same two instances.
            /// </summary>
            static Rights()
            {
                // The Xml value is the right name matched on the server, so renaming it changes
                // which report sections the filter returns.
                Admin = new RightsQueryFilter<ReportSectionConfiguration>
                {
                    Xml = "AdminReportSection",
                };

                // View is kept separate from Admin so a caller can list sections without holding
                // the administer right.
                View = new RightsQueryFilter<ReportSectionConfiguration>
                {
                    Xml = "ViewReportSection",
                };
            }
        }


        /// <summary>
        /// List of properties for the <see cref="ReportSectionConfiguration"/> class.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Dummy property that is never returned from the server.
            /// </summary>
            Id,

            /// <summary> Returns the last user who modified this object. </summary>
            LastModifiedUser,

            /// <summary> Returns the last time this object is modified. </summary>
            LastModifiedDateTimeUtc,

            /// <summary> The report id the section belong to </summary>
            ReportId,

            /// <summary> The report name the section belong to </summary>
            Name,

            /// <summary> Indicates if the section is visible in the report.  This can only be set to false. Visibility of a section will always be defined by the script.</summary>
            IsVisible,

            /// <summary> The object version.  If this autoincrement value is not passed form the client it will be ignored.</summary>
            Version,

            /// <summary> specifies if the object is read only </summary>
            ReadOnly,

            /// <summary> The display name of the section. </summary>
            DisplayName,

        }
        /// Internal method.  For internal use only.
        internal override void DeleteImpl()
        {
            // Deletion goes to exactly one provider, chosen by which of the two the cache data
            // supplies.
            try
            {
                // Call the configuration provider to delete object.
                if (this.CacheData.ConfigurationProvider != null)
                {
                    // The plain provider takes precedence; the parameterized provider is used only
                    // when no plain provider is set, and when neither is set nothing is deleted
                    // and no error is raised.
                    this.CacheData.ConfigurationProvider.DeleteObjects(this.CacheData.AdminObjectType, this.ConfigurationId);
                }
                else if (this.CacheData.ParameterizedConfigurationProvider != null)
                {
                    this.CacheData.ParameterizedConfigurationProvider.DeleteObjects<Property>(new DeleteObjectsConfigurationParameters(this.CacheData.ConfigurationManager, this.CacheData.AdminObjectType, this.ConfigurationId));
                }
            }
            catch (Exception ex)
            {
                // Any failure from either provider is rethrown as a
                // ConfigurationReferenceException built from the session culture, with the original
                // exception as its inner exception.
                throw new ConfigurationReferenceException(this.CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }

    }
}
