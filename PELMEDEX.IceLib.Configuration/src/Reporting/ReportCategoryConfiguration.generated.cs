using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using PELMEDEX.IceLib.Configuration.PropertyConverters;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Reporting
{
    /// <summary>
    /// Represents a ReportCategoryConfiguration object in Interaction Administrator. Use this object to manipulate 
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
    public class ReportCategoryConfiguration : EditableListConfigurationObject<ReportCategoryConfiguration.Property>
    {
        /// <summary>
        /// Replaced through the CacheData setter; all property getters and DeleteImpl read the
        /// current instance.
        /// </summary>
        private ReportCategoryConfigurationCacheData _CacheData;

        /// <summary>
        /// Holds the cache data by reference rather than copying it.
        /// </summary>
        internal ReportCategoryConfiguration(ReportCategoryConfigurationCacheData cacheData) 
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
                    _CacheData = (ReportCategoryConfigurationCacheData) value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Ununique, unofficial GUID used to as a key to the category. Must be the unique identifier in this context.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> Id {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.Id);
            }
        }

        /// <summary>
        /// A unique key to describe the category is the place of Name and Description
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> FriendlyKey {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.FriendlyKey);
            }
        }

        /// <summary>
        /// The name to be displayed in the UI.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> Name {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.Name);
            }
        }

        /// <summary>
        /// A description to be summarized in the UI.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> Description {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.Description);
            }
        }

        /// <summary>
        /// The License for the ReportType. Empty values can be assumed to be unrestricted.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> License {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.License);
            }
        }

        /// <summary>
        /// The resource key for the name of the ReportType.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> NameResource {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.NameResource);
            }
        }

        /// <summary>
        /// The resource key for the description of the ReportType.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> DescriptionResource {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.DescriptionResource);
            }
        }

        /// <summary>
        /// Determines whether the category will be shown in the Reporting View.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, bool> IsVisible {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, bool>>(ReportCategoryConfiguration.Property.IsVisible);
            }
        }

        /// <summary>
        /// Holds the copied ReportCategory's Id. If this is empty, then it is a new Category
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> CopyGuid {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.CopyGuid);
            }
        }

        /// <summary>
        /// This number should be 0 and ignored
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, int> Sequence {
            // Int property; the value type must stay Int32 to match its definition in the cache
            // data.
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, int>>(ReportCategoryConfiguration.Property.Sequence);
            }
        }

        /// <summary>
        /// The last modified user. Readonly from a client's perspective, as the server will always fill this value
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string> LastModifiedUser {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, string>>(ReportCategoryConfiguration.Property.LastModifiedUser);
            }
        }

        /// <summary>
        /// The last modified date. Readonly from a client's perspective, as the server will always fill this value.
        /// When passing a DateTime in a request object, DateTimeKind must be Utc.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, DateTime> LastModifiedDateTimeUtc {
            // Per the summary, DateTime values passed in requests must have DateTimeKind.Utc.
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, DateTime>>(ReportCategoryConfiguration.Property.LastModifiedDateTimeUtc);
            }
        }

        /// <summary>
        /// Used to manage version control. Readonly from a client's perspective, as the server will always fill this value.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, int> Version {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, int>>(ReportCategoryConfiguration.Property.Version);
            }
        }

        /// <summary>
        /// Some categories such as the System category are read only.
        /// </summary>
        public GeneralConfigurationProperty<ReportCategoryConfiguration.Property, bool> ReadOnly {
            get {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportCategoryConfiguration.Property, bool>>(ReportCategoryConfiguration.Property.ReadOnly);
            }
        }

        /// <summary>
        /// The properties that have been changed.
        /// </summary>
        public ReadOnlyCollection<ReportCategoryConfiguration.Property> PropertiesChanged 
        {
            get
            {
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        #region Actions

        /// <summary>
        /// Uses the plain provider when one exists and the parameterized provider only otherwise;
        /// when both are null nothing is deleted and no error is raised.
        /// </summary>
        internal override void DeleteImpl()
        {
            try
            {
                if (this.CacheData.ConfigurationProvider != null)
                {
                    // Deletes by this object's ConfigurationId under its admin object type.
                    this.CacheData.ConfigurationProvider.DeleteObjects(this.CacheData.AdminObjectType, this.ConfigurationId);
                }
                else if (this.CacheData.ParameterizedConfigurationProvider != null)
                {
                    this.CacheData.ParameterizedConfigurationProvider.DeleteObjects<Property>(new DeleteObjectsConfigurationParameters(this.CacheData.ConfigurationManager, this.CacheData.AdminObjectType, this.ConfigurationId));
                }
            }
            catch (Exception ex)
            {
                throw new ConfigurationReferenceException(this.CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }

        #endregion

        /// <summary>
        /// The valid rights queries for an instance of ReportCategoryConfiguration.
        /// </summary>
        public new static class Rights
        {
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<ReportCategoryConfiguration> Admin { get; private set; }
            /// <summary>
            /// Returns the RightsQueryFilter that can be used to filter a rights query.
            /// </summary>
            public static RightsQueryFilter<ReportCategoryConfiguration> View { get; private set; }
            /// <summary>
            /// The Xml values are the right names the server matches in rights queries.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<ReportCategoryConfiguration>() { Xml = "ReporterAdministrator" };
                View = new RightsQueryFilter<ReportCategoryConfiguration>() { Xml = "ViewReportCategory" };
            }
        }
        /// <summary>
        /// Properties for a ReportCategoryConfiguration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Ununique, unofficial GUID used to as a key to the category. Must be the unique identifier in this context.
            /// </summary>
            Id,
            /// <summary>
            /// The name to be displayed in the UI.
            /// </summary>
            Name,
            /// <summary>
            /// A description to be summarized in the UI.
            /// </summary>
            Description,
            /// <summary>
            /// The License for the ReportType. Empty values can be assumed to be unrestricted.
            /// </summary>
            License,
            /// <summary>
            /// A unique key to describe the category is the place of Name and Description
            /// </summary>
            FriendlyKey,
            /// <summary>
            /// The resource key for the name of the ReportType.
            /// </summary>
            NameResource,
            /// <summary>
            /// The resource key for the description of the ReportType.
            /// </summary>
            DescriptionResource,
            /// <summary>
            /// Determines whether the category will be shown in the Reporting View.
            /// </summary>
            IsVisible,
            /// <summary>
            /// Holds the copied ReportCategory's Id. If this is empty, then it is a new Category
            /// </summary>
            CopyGuid,
            /// <summary>
            /// This number should be 0 and ignored
            /// </summary>
            Sequence,
            /// <summary>
            /// The last modified user. Readonly from a client's perspective, as the server will always fill this value
            /// </summary>
            LastModifiedUser,
            /// <summary>
            /// The last modified date. Readonly from a client's perspective, as the server will always fill this value.
            /// When passing a DateTime in a request object, DateTimeKind must be Utc.
            /// </summary>
            LastModifiedDateTimeUtc,
            /// <summary>
            /// Used to manage version control. Readonly from a client's perspective, as the server will always fill this value.
            /// </summary>
            Version,
            /// <summary>
            /// Some categories such as the System category are read only.
            /// </summary>
            ReadOnly,
            /// <summary>
            /// The Name of the Configuration Manager Object.
            /// </summary>
            DisplayName
        }
    }
}
