using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Represents a HistoricalReportConfiguration object in Interaction Administrator. Use this object to manipulate 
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
    public class HistoricalReportConfiguration : EditableListConfigurationObject<HistoricalReportConfiguration.Property>
    {
        /// <summary>
        /// Replaced through the CacheData setter; PropertiesChanged reads from the current
        /// instance.
        /// </summary>
        private HistoricalReportConfigurationCacheData _CacheData;

        /// <summary>
        /// The cache data is held by reference, so changes made here appear wherever that cache
        /// entry is shared.
        /// </summary>
        internal HistoricalReportConfiguration(HistoricalReportConfigurationCacheData cacheData) 
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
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
            // Locks on the outgoing instance; assigning another cache data type throws
            // InvalidCastException.
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (HistoricalReportConfigurationCacheData) value;
                }
            }
        }

        #endregion

        /// <summary>
        /// The properties that have been changed.
        /// </summary>
        public ReadOnlyCollection<HistoricalReportConfiguration.Property> PropertiesChanged 
        {
            get
            {
                // A read-only view over the live list, not a snapshot; it changes as further
                // properties are edited.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        /// <summary>
        /// The valid rights queries for an instance of HistoricalReportConfiguration.
        /// </summary>
        public new static class Rights
        {
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<HistoricalReportConfiguration> Admin { get; private set; }
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<HistoricalReportConfiguration> ViewHistoricalReports { get; private set; }
            /// <summary>
            /// The Xml values are the right names the server matches in rights queries.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<HistoricalReportConfiguration>() { Xml = "AdminRight" };
                ViewHistoricalReports = new RightsQueryFilter<HistoricalReportConfiguration>() { Xml = "ViewHistoricalReports" };
            }
        }
        /// <summary>
        /// Properties for a HistoricalReportConfiguration object.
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
            Id
        }
    }
}
