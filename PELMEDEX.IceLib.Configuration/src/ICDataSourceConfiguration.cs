using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a data source that the server uses to connect to an external database or directory.
    /// </summary>
    public class ICDataSourceConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced wholesale through the CacheData setter, so every property getter reads
        /// whichever snapshot is current at the moment of the call.
        /// </summary>
        private ICDataSourceConfigurationCacheData _CacheData;
        /// <summary>
        /// Created once in the constructor and never replaced, so the same StandardProperties
        /// instance lives as long as this object.
        /// </summary>
        private readonly StandardProperties<ICDataSourceConfiguration, Property> _StandardProperties;


        /// <summary>
        /// Queryable flags indicating that this configuration object can be read by, or maybe edited by the current user.
        /// </summary>
        public static class Rights
        {
            /// <summary>Queryable flag of rights</summary>
            public static RightsQueryFilter<ICDataSourceConfiguration> Admin { get; private set; }

            /// <summary>Queryable flag of rights</summary>
            public static RightsQueryFilter<ICDataSourceConfiguration> View { get; private set; }

            /// <summary>
            /// Runs once, on first use of Admin or View, so both filters exist before any query can
            /// reference them.
            /// </summary>
            static Rights()
            {
                // The Xml strings are the right names sent to the server; the two classes use
                // different names for Admin and View, so they must not be copied from one to the
                // other.
                Admin = new RightsQueryFilter<ICDataSourceConfiguration>() { Xml = "AdminRightDataSourceList" };
                View = new RightsQueryFilter<ICDataSourceConfiguration>() { Xml = "ViewDataSourceList" };
            }
        }


        /// <summary>
        /// Queryable property values of <see cref="ICDataSourceConfiguration"/> instances.
        /// </summary>
        public enum Property
        {
            /// <summary>Additional information about the data source.</summary>
            AdditionalInformation = 0,

            /// <summary>The bind DN argument to provide to the data source.</summary>
            BindDn = 1,

            /// <summary>The string used to connect to the data source.</summary>
            ConnectionString = 2,

            /// <summary>The sub type of the data source.</summary>
            DataSourceSubType = 3,

            /// <summary>The type of the data source represented by this ICDataSourceConfiguration.</summary>
            DataSourceType = 4,

            /// <summary>The name of the driver needed to support the data source.</summary>
            Driver = 5,

            /// <summary>The folder that this ICDataSourceConfiguration is contained in.</summary>
            Folder = 6,

            /// <summary>True if the connection string was entered manually.</summary>
            HasManualConnectionString = 7,

            /// <summary>The name/IP address argument to provide to the data source.</summary>
            HostName = 8,

            /// <summary>True if the data source can be accessed via the Internet.</summary>
            UseInternetEnabledReporting = 20,

            /// <summary>If UseInternetEnabledReporting is true, a valid port number 
            /// that may be used to access the data source via a client proxy.</summary>
            ReportClientProxyPort = 21,

            /// <summary>True if the data source uses a file DSN.</summary>
            IsFileDsn = 9,

            /// <summary>True if the data source is read-only.</summary>
            IsReadOnly = 10,

            /// <summary>The name of the Open DataBase Connectivity data source to use.  If this is set, the
            /// Driver will be located based on this name.</summary>
            OdbcDsn = 11,

            /// <summary>The password credential to pass to the data source.</summary>
            Password = 12,

            /// <summary>The port number to pass to the data source.</summary>
            Port = 13,

            /// <summary>The qualifier argument qualifies the name of the data base to use.  It is generally
            /// used for data source types that do not allow the database to be specified using a separate Connection
            /// property.</summary>
            Qualifier = 14,

            /// <summary>The search DN argument to provide to the data source (LDAP only).</summary>
            SearchDn = 15,

            /// <summary>The URL string used to access the data source.</summary>
            Url = 16,

            /// <summary>The user id credential to pass to data source.</summary>
            UserId = 17,

            /// <summary>Reserve</summary>
            DisplayName = 18,

            /// <summary>Reserve</summary>
            Id = 19,


            // <summary>Standard property</summary>
            StandardProperties_DateCreated = 3000,
            // <summary>Standard property</summary>
            StandardProperties_DateLastModified = 3001,
            // <summary>Standard property</summary>
            StandardProperties_Notes = 3002,
            // <summary>Standard property</summary>
            StandardProperties_CustomAttributes = 3003,
        }


        /// <summary>
        /// The base identity comes from cacheData.Id, so cacheData must not be null; a null
        /// argument fails before the body runs.
        /// </summary>
        internal ICDataSourceConfiguration(ICDataSourceConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Receives this instance, so it must be created after _CacheData is set if it reads
            // the cache data during construction.
            _StandardProperties = new StandardProperties<ICDataSourceConfiguration, Property>(this);
        }


        /// <summary>
        /// Every public property reads through this cache data, so swapping it changes every value
        /// the object reports at once.
        /// </summary>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is taken on the old instance while the field is being replaced, so two
                // setters serialize only while they still see the same old object.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException if cache data of another type is
                    // assigned, and leaves the field unchanged.
                    _CacheData = (ICDataSourceConfigurationCacheData)value;
                }
            }
        }


        #region - Public Properties -

        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> AdditionalInformation
        {
            get
            {
                // Every getter looks up by Property key and generic type, which must match how the
                // cache data stores that key; a mismatched type argument breaks the lookup.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.AdditionalInformation);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> BindDn
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.BindDn);
            }
        }



        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> ConnectionString
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.ConnectionString);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, ICDataSourceSubType> DataSourceSubType
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ICDataSourceSubType>>(Property.DataSourceSubType);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, ICDataSourceType> DataSourceType
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ICDataSourceType>>(Property.DataSourceType);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> Driver
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Driver);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> Folder
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Folder);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, bool> HasManualConnectionString
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.HasManualConnectionString);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> HostName
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.HostName);
            }
        }

        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, bool> UseInternetEnabledReporting
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.UseInternetEnabledReporting);
            }
        }

        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, int> ReportClientProxyPort
        {
            get
            {
                // Stored as an int, while Port is stored as a string, so the two port values are
                // not directly comparable.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ReportClientProxyPort);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, bool> IsFileDsn
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsFileDsn);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, bool> IsReadOnly
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsReadOnly);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> OdbcDsn
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.OdbcDsn);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> Password
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Password);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> Port
        {
            get
            {
                // Port is typed as string here even though it holds a port number; callers must
                // parse it themselves.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Port);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> Qualifier
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Qualifier);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> SearchDn
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.SearchDn);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> Url
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Url);
            }
        }


        /// <summary>Queryable property</summary>
        public GeneralConfigurationProperty<Property, string> UserId
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.UserId);
            }
        }

        #endregion - Public Properties -


        /// <summary>
        /// Returns the password with the string processor's formatting removed, whereas the public
        /// Password property returns the stored value unchanged.
        /// </summary>
        internal string GetPassword()
        {
            PELMEDEX.IceLib.Internal.StringProcessor stringProcessor = ConfigurationManager.GetStringProcessor();
            // Reads Password.Value from the current cache data snapshot at call time.
            return stringProcessor.RemoveFormatting(Password.Value);
        }


        /// <summary>Standard properties of all configuration objects.</summary>
        public StandardProperties<ICDataSourceConfiguration, Property> StandardProperties { get { return _StandardProperties; } }
    }


    /// <summary>
    /// <see cref="ICDataSourceConfiguration"/> instances returned from a <see cref="ConfigurationManager"/> instance.
    /// </summary>
    public class ICDataSourceConfigurationList : ConfigurationList<ICDataSourceConfiguration, ICDataSourceConfiguration.Property>
    {
        /// <summary>Constructs an instance.</summary>
        /// <param name="configurationManager">Source <see cref="ConfigurationManager"/> that constructed this instance.</param>
        public ICDataSourceConfigurationList(ConfigurationManager configurationManager) : base(configurationManager) { }
    }
}
