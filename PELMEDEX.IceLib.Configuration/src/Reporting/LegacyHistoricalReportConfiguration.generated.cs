using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Represents a LegacyHistoricalReportConfiguration object in Interaction Administrator. Use this object to manipulate 
    /// properties on an object in the configuration database.
    /// <para>To create a new instance, get a new <see cref="IInteractionConfigurationManagerObject{T}"/> through <see cref="PELMEDEX.IceLib.Configuration.Config">Config's</see> ObjectCreate function..</para>
    /// <para>To modify an instance, get it through <see cref="PELMEDEX.IceLib.Configuration.Config">Config's</see> ObjectFactory and then <see cref="IConfigurationObject.StartEdit()">StartEdit</see>.</para>
    /// <para>Call <see cref="IConfigurationObject.Save()">Save</see> to save the object. If the object was not checked out then you are done.</para>
    /// <para>Call <see cref="IConfigurationObject.EndEdit()">EndEdit</see> if you were done editing the configuration object. The configuration object will be checked in.</para>
    /// </summary>
    /// <remarks>
    /// The Configuration Subsystem will automatically start an edit operation if a property
    /// change is detected.
    /// </remarks>
    public class LegacyHistoricalReportConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced through the CacheData setter; StandardProperties keeps a reference to this
        /// wrapper, not to the cache data.
        /// </summary>
        private LegacyHistoricalReportConfigurationCacheData _CacheData;
        private readonly StandardProperties<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property> _StandardProperties;

        internal LegacyHistoricalReportConfiguration(LegacyHistoricalReportConfigurationCacheData cacheData) 
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Built once per wrapper; it is handed this instance and is never rebuilt when
            // CacheData is replaced.
            _StandardProperties = new StandardProperties<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property>(this);
        }

        #region ConfigurationObject Overrides

        /// <summary>
        /// Object cache data associated with this configuration object.
        /// </summary>
        internal override ICacheData CacheData
        {
            [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "C# supports this correctly")]
            get
            {
                return _CacheData;
            }
            // Locks on the outgoing instance; a value of another cache data type fails the cast
            // with InvalidCastException.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (LegacyHistoricalReportConfigurationCacheData) value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Standard Properties for a LegacyHistoricalReportConfiguration object.
        /// </summary>
        public StandardProperties<LegacyHistoricalReportConfiguration, Property> StandardProperties {
            get {
                return _StandardProperties;
            }
        }
        /// <summary>
        /// The valid rights queries for an instance of LegacyHistoricalReportConfiguration.
        /// </summary>
        public new static class Rights
        {
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<LegacyHistoricalReportConfiguration> View { get; private set; }
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<LegacyHistoricalReportConfiguration> Admin { get; private set; }
            /// <summary>
            /// The Xml values are the right names the server matches in rights queries.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<LegacyHistoricalReportConfiguration>() { Xml = "ViewReportsList" };
                Admin = new RightsQueryFilter<LegacyHistoricalReportConfiguration>() { Xml = "AdminRightReportList" };
            }
        }
        /// <summary>
        /// Properties for a LegacyHistoricalReportConfiguration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The Name of the Configuration Manager Object.
            /// </summary>
            DisplayName,
            /// <summary>
            /// Identifies the object independently of the DisplayName.
            /// </summary>
            Id,
            /// <summary>
            /// The date on which this object was created in the configuration database.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// The date on which this object was last modified in the configuration database.
            /// </summary>
            StandardProperties_DateLastModified,
            /// <summary>
            /// Provides an area for Administrators to write arbitrary comments about this object.
            /// </summary>
            StandardProperties_Notes,
            /// <summary>
            /// A  List of attributes in this object that are for customer use.
            /// </summary>
            StandardProperties_CustomAttributes
        }
    }
}
