namespace PELMEDEX.IceLib.Configuration.Reporting
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Xml;

    using PELMEDEX.IceLib;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.IceLib.Configuration;
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Represents the Report Master configuration object.
    /// </summary>
    public class ReportMasterConfiguration : EditableListConfigurationObject<ReportMasterConfiguration.Property>
    {
        #region Fields

        /// <summary>
        /// Holds the typed cache data. The CacheData property exposes the same object as
        /// ICDacheData-free ICacheData, and its setter replaces it.
        /// </summary>
        private ReportMasterConfigurationCacheData _CacheData;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportMasterConfiguration"/> class with the specified cache data.
        /// </summary>
        /// <param name="cacheData">The cache data.</param>
        internal ReportMasterConfiguration(ReportMasterConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // Every property getter reads through this field, so the typed values always come from
            // whichever cache data was assigned last.
            this._CacheData = cacheData;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the report master configuration cache data.
        /// </summary>
        /// <value>Cache data for the configuration object.</value>
        internal override ICacheData CacheData
        {
            // Returns the live instance rather than a copy, so later changes to the cache data are
            // visible through this object.
            get { return this._CacheData; }
            // The lock is taken on the instance being replaced, so callers holding the old cache
            // data serialize with the swap. The cast throws InvalidCastException if the value is
            // not ReportMasterConfigurationCacheData.
            set { lock (this._CacheData) this._CacheData = (ReportMasterConfigurationCacheData)value; }
        }

        /// <summary>
        /// Gets the objects "Id" property value.
        /// </summary>
        /// <value>Property containing the objects "Id" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> Id
        {
            // Each getter looks up its value by the enum key. A getter therefore reads the slot
            // matching its Property member, and renumbering the enum without matching the stored
            // data would pair values with the wrong names.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.Id); }
        }

        /// <summary>
        /// Gets the objects "CategoryId" property value.
        /// </summary>
        /// <value>Property containing the objects "CategoryId" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> CategoryId
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.CategoryId); }
        }

        /// <summary>
        /// Gets the objects "DSKey" property value.
        /// </summary>
        /// <value>Property containing the objects "DSKey" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> DSKey
        {
            // DSKey is typed as int, unlike the string identifiers around it, so the cache data
            // must hold an int property under this key.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, int>>(ReportMasterConfiguration.Property.DSKey); }
        }

        /// <summary>
        /// Gets the objects "ReadOnly" property value.
        /// </summary>
        /// <value>Property containing the objects "ReadOnly" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> ReadOnly
        {
            // This reports the stored ReadOnly flag. It does not stop DeleteImpl or any other
            // member of this class from running.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.ReadOnly); }
        }

        /// <summary>
        /// Gets the objects "Name" property value.
        /// </summary>
        /// <value>Property containing the objects "Name" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> Name
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.Name); }
        }

        /// <summary>
        /// Gets the objects "NameResource" property value.
        /// </summary>
        /// <value>Property containing the objects "NameResource" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> NameResource
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.NameResource); }
        }

        /// <summary>
        /// Gets the objects "Description" property value.
        /// </summary>
        /// <value>Property containing the objects "Description" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> Description
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.Description); }
        }

        /// <summary>
        /// Gets the objects "DescriptionResource" property value.
        /// </summary>
        /// <value>Property containing the objects "DescriptionResource" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> DescriptionResource
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.DescriptionResource); }
        }

        /// <summary>
        /// Gets the objects "IsVisible" property value.
        /// </summary>
        /// <value>Property containing the objects "IsVisible" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> IsVisible
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.IsVisible); }
        }

        /// <summary>
        /// Gets the objects "SubTitle" property value.
        /// </summary>
        /// <value>Property containing the objects "SubTitle" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> SubTitle
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.SubTitle); }
        }

        /// <summary>
        /// Gets the objects "SubTitleResource" property value.
        /// </summary>
        /// <value>Property containing the objects "SubTitleResource" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> SubTitleResource
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.SubTitleResource); }
        }

        /// <summary>
        /// Gets the objects "AssemblyName" property value.
        /// </summary>
        /// <value>Property containing the objects "AssemblyName" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> AssemblyName
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.AssemblyName); }
        }

        /// <summary>
        /// Gets the objects "ClassName" property value.
        /// </summary>
        /// <value>Property containing the objects "ClassName" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ClassName
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.ClassName); }
        }

        /// <summary>
        /// Gets the objects "Orientation" property value.
        /// </summary>
        /// <value>Property containing the objects "Orientation" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, Orientation> Orientation
        {
            // The value type is the Orientation enum. The property shares its name with that type,
            // so inside this class the bare name Orientation can refer to either one.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, Orientation>>(ReportMasterConfiguration.Property.Orientation); }
        }

        /// <summary>
        /// Gets the objects "ReportXml" property value.
        /// </summary>
        /// <value>Property containing the objects "ReportXml" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ReportXml
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.ReportXml); }
        }

        /// <summary>
        /// Gets the objects "LogoFile" property value.
        /// </summary>
        /// <value>Property containing the objects "LogoFile" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> LogoFile
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.LogoFile); }
        }

        /// <summary>
        /// Gets the objects "MaxRows" property value.
        /// </summary>
        /// <value>Property containing the objects "MaxRows" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> MaxRows
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, int>>(ReportMasterConfiguration.Property.MaxRows); }
        }

        /// <summary>
        /// Gets the objects "LastRunDateTimeUtc" property value.
        /// </summary>
        /// <value>Property containing the objects "LastRunDateTimeUtc" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, DateTime> LastRunDateTimeUtc
        {
            // Typed as DateTime. The name says UTC, but the shown code does not convert the value,
            // so its Kind is whatever the cache data stored.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, DateTime>>(ReportMasterConfiguration.Property.LastRunDateTimeUtc); }
        }

        /// <summary>
        /// Gets the objects "LastRunUserId" property value.
        /// </summary>
        /// <value>Property containing the objects "LastRunUserId" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> LastRunUserId
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.LastRunUserId); }
        }

        /// <summary>
        /// Gets the objects "RunCount" property value.
        /// </summary>
        /// <value>Property containing the objects "RunCount" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> RunCount
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, int>>(ReportMasterConfiguration.Property.RunCount); }
        }

        /// <summary>
        /// Gets the objects "IsLocked" property value.
        /// </summary>
        /// <value>Property containing the objects "IsLocked" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> IsLocked
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.IsLocked); }
        }

        /// <summary>
        /// Gets the objects "IsReleased" property value.
        /// </summary>
        /// <value>Property containing the objects "IsReleased" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> IsReleased
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.IsReleased); }
        }

        /// <summary>
        /// Gets the objects "ICDataSource" property value.
        /// </summary>
        /// <value>Property containing the objects "ICDataSource" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ICDataSource
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.ICDataSource); }
        }

        /// <summary>
        /// Gets the objects "StoredProcedure" property value.
        /// </summary>
        /// <value>Property containing the objects "StoredProcedure" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> StoredProcedure
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.StoredProcedure); }
        }

        /// <summary>
        /// Gets the objects "StoredProcedureCount" property value.
        /// </summary>
        /// <value>Property containing the objects "StoredProcedureCount" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> StoredProcedureCount
        {
            // StoredProcedureCount is typed as string, not int, so callers must parse it
            // themselves before doing arithmetic.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.StoredProcedureCount); }
        }

        /// <summary>
        /// Gets the objects "StoredProcedureSample" property value.
        /// </summary>
        /// <value>Property containing the objects "StoredProcedureSample" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> StoredProcedureSample
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.StoredProcedureSample); }
        }

        /// <summary>
        /// Gets the objects "ParameterPageHelpId" property value.
        /// </summary>
        /// <value>Property containing the objects "ParameterPageHelpId" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ParameterPageHelpId
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.ParameterPageHelpId); }
        }

        /// <summary>
        /// Gets the objects "ReportPageHelpId" property value.
        /// </summary>
        /// <value>Property containing the objects "ReportPageHelpId" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> ReportPageHelpId
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.ReportPageHelpId); }
        }

        /// <summary>
        /// Gets the objects "AllowParameterEdit" property value.
        /// </summary>
        /// <value>Property containing the objects "AllowParameterEdit" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> AllowParameterEdit
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.AllowParameterEdit); }
        }

        /// <summary>
        /// Gets the objects "AllowCount" property value.
        /// </summary>
        /// <value>Property containing the objects "AllowCount" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> AllowCount
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.AllowCount); }
        }

        /// <summary>
        /// Gets the objects "RequireAcl" property value.
        /// </summary>
        /// <value>Property containing the objects "RequireAcl" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool> RequireAcl
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, bool>>(ReportMasterConfiguration.Property.RequireAcl); }
        }

        /// <summary>
        /// Gets the objects "Notes" property value.
        /// </summary>
        /// <value>Property containing the objects "Notes" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> Notes
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.Notes); }
        }

        /// <summary>
        /// Gets the objects "ReportType" property value.
        /// </summary>
        /// <value>Property containing the objects "ReportType" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, ReportType> ReportType
        {
            // Like Orientation, this property shares its name with its enum type, ReportType.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, ReportType>>(ReportMasterConfiguration.Property.ReportType); }
        }

        /// <summary>
        /// Gets the objects "License" property value.
        /// </summary>
        /// <value>Property containing the objects "License" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> License
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.License); }
        }

        /// <summary>
        /// Gets the objects "LastModifiedUser" property value.
        /// </summary>
        /// <value>Property containing the objects "LastModifiedUser" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> LastModifiedUser
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.LastModifiedUser); }
        }

        /// <summary>
        /// Gets the objects "LastModifiedDateTimeUtc" property value.
        /// </summary>
        /// <value>Property containing the objects "LastModifiedDateTimeUtc" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, DateTime> LastModifiedDateTimeUtc
        {
            // Like LastRunDateTimeUtc, no time-zone conversion happens here.
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, DateTime>>(ReportMasterConfiguration.Property.LastModifiedDateTimeUtc); }
        }

        /// <summary>
        /// Gets the objects "TimeoutPeriod" property value.
        /// </summary>
        /// <value>Property containing the objects "TimeoutPeriod" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> TimeoutPeriod
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, int>>(ReportMasterConfiguration.Property.TimeoutPeriod); }
        }

        /// <summary>
        /// Gets the objects "FileName" property value.
        /// </summary>
        /// <value>Property containing the objects "FileName" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> FileName
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.FileName); }
        }

        /// <summary>
        /// Gets the objects "Version" property value.
        /// </summary>
        /// <value>Property containing the objects "Version" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> Version
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, int>>(ReportMasterConfiguration.Property.Version); }
        }

        /// <summary>
        /// Gets the objects "FriendlyKey" property value.
        /// </summary>
        /// <value>Property containing the objects "FriendlyKey" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> FriendlyKey
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.FriendlyKey); }
        }

        /// <summary>
        /// Gets the objects "LinkedReportFriendlyKey" property value.
        /// </summary>
        /// <value>Property containing the objects "LinkedReportFriendlyKey" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> LinkedReportFriendlyKey
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.LinkedReportFriendlyKey); }
        }

        /// <summary>
        /// Gets the objects "CopyGuid" property value.
        /// </summary>
        /// <value>Property containing the objects "CopyGuid" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> CopyGuid
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.CopyGuid); }
        }

        /// <summary>
        /// Gets the objects "CopyReportGuid" property value.
        /// </summary>
        /// <value>Property containing the objects "CopyReportGuid" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, string> CopyReportGuid
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, string>>(ReportMasterConfiguration.Property.CopyReportGuid); }
        }

        /// <summary>
        /// Gets the objects "Sequence" property value.
        /// </summary>
        /// <value>Property containing the objects "Sequence" value.</value>
        public GeneralConfigurationProperty<ReportMasterConfiguration.Property, int> Sequence
        {
            get { return this._CacheData.GetPropertyValue<GeneralConfigurationProperty<ReportMasterConfiguration.Property, int>>(ReportMasterConfiguration.Property.Sequence); }
        }

        /// <summary>
        /// Gets a list of changed properties relating to this object.
        /// </summary>
        public ReadOnlyCollection<ReportMasterConfiguration.Property> PropertiesChanged
        {
            // Wraps the cache data's changed-property list in a read-only view. The view itself
            // cannot be modified, but it may reflect later changes to the underlying list. It is
            // taken from the cache data current at the time of the call, so it does not follow a
            // later swap of CacheData.
            get { return this._CacheData.PropertiesChanged.AsReadOnly(); }
        }

        #endregion

        #region Hidden Methods

        /// <summary>
        /// Deletes the stored definition through whichever provider the cache data carries. The
        /// plain provider wins when both are set, and the parameterized one is used only when the
        /// plain one is null.
        /// </summary>
        internal override void DeleteImpl()
        {
            try
            {
                // If both providers are null, nothing is deleted and no exception is thrown, so
                // the call returns as if it had succeeded.
                if (this.CacheData.ConfigurationProvider != null)
                {
                    this.CacheData.ConfigurationProvider.DeleteObjects(this.CacheData.AdminObjectType, this.ConfigurationId);
                }
                else if (this.CacheData.ParameterizedConfigurationProvider != null)
                {
                    // The parameterized provider takes the manager, admin object type and id
                    // bundled into one parameters object, where the plain provider takes the type
                    // and id directly.
                    this.CacheData.ParameterizedConfigurationProvider.DeleteObjects<ReportMasterConfiguration.Property>(
                        new DeleteObjectsConfigurationParameters(
                            this.CacheData.ConfigurationManager, 
                            this.CacheData.AdminObjectType, 
                            this.ConfigurationId));
                }
            }
            catch (Exception ex)
            {
                // Any failure from either provider reaches the caller as a
                // ConfigurationReferenceException built with the session culture. The caught
                // exception is passed on as its inner exception.
                throw new ConfigurationReferenceException(this.CacheData.ConfigurationManager.Session.CultureInfo, ex);
            }
        }

        #endregion

        /// <summary>
        /// Holds the rights filters used to query report master objects by admin or view right.
        /// Both are created once in the static constructor and cannot be set from outside this
        /// class.
        /// </summary>
        public static class Rights
        {

            /// <summary>
            /// The setter is private, so only the static constructor assigns the Admin filter and
            /// every caller shares the same instance.
            /// </summary>
            public static RightsQueryFilter<ReportMasterConfiguration> Admin
            {
                get;
                private set;
            }

            /// <summary>
            /// Shared instance for the view right, assigned once like Admin.
            /// </summary>
            public static RightsQueryFilter<ReportMasterConfiguration> View
            {
                get;
                private set;
            }

            /// <summary>
            /// Runs once, before the first access to Admin or View, so both filters are never null
            /// when read.
            /// </summary>
            static Rights()
            {
                // The Xml value names the right this filter checks. Admin and View differ only in
                // that string.
                ReportMasterConfiguration.Rights.Admin = new RightsQueryFilter<ReportMasterConfiguration>()
                {
                    Xml = "AdminReportMaster"
                };
                ReportMasterConfiguration.Rights.View = new RightsQueryFilter<ReportMasterConfiguration>()
                {
                    Xml = "ViewReportMaster"
                };
            }
        }

        #region Enumerations

        /// <summary>
        /// Enumerates the properties for the ReportMasterConfiguration configuration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Numbers come from declaration order, so moving or inserting a member shifts every
            /// member after it. The trailing comments record the values only up to Sequence.
            /// </summary>
            Id, // 0
            CategoryId, // 1
            DSKey, // 2
            FriendlyKey, // 3
            LinkedReportFriendlyKey, // 4
            Name, // 5
            NameResource, // 6
            Description, // 7
            DescriptionResource, // 8
            IsVisible, // 9
            SubTitle, // 10
            SubTitleResource, // 11
            AssemblyName, // 12
            ClassName, // 13
            Orientation, //14
            ReportXml, // 15
            LogoFile, // 16
            MaxRows, // 17
            LastRunDateTimeUtc, // 18
            LastRunUserId, // 19
            RunCount, // 20
            IsLocked, // 21
            ICDataSource, // 22
            StoredProcedure, // 23
            StoredProcedureCount, // 24
            StoredProcedureSample, // 25
            ParameterPageHelpId, // 26
            ReportPageHelpId, // 27
            AllowParameterEdit, // 28
            AllowCount, // 29
            RequireAcl, // 30
            Notes, // 31
            ReportType, // 32
            Sequence, // 33
            /// <summary>
            /// License and every member after it have no number comment but still count on from
            /// Sequence: License is 34, CopyGuid 35, CopyReportGuid 36, LastModifiedUser 37,
            /// LastModifiedDateTimeUtc 38, IsReleased 39, Version 40, TimeoutPeriod 41, ReadOnly
            /// 42, DisplayName 43 and FileName 44.
            /// </summary>
            License,
            CopyGuid,
            CopyReportGuid,
            LastModifiedUser,
            LastModifiedDateTimeUtc,
            IsReleased,
            Version,
            TimeoutPeriod,
            ReadOnly,
            /// <summary>
            /// DisplayName holds value 43 even though this class exposes no getter for it. Removing
            /// it would renumber FileName from 44 to 43.
            /// </summary>
            DisplayName,
            FileName
        }

        #endregion
    }
}
