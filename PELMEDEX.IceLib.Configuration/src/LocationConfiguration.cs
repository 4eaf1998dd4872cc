using PELMEDEX.IceLib.Configuration.DataTypes;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class is used to access Configuration Manager Location Configuration data.
    /// </summary>
    /// <example>
    /// <code title="Example 1">
    /// LocationConfigurationList locationConfigurationList = new LocationConfigurationList(configurationManager);
    /// locationConfigurationList.WatchAttributeName = "display_name";
    /// locationConfigurationList.StartCaching();
    ///
    /// foreach (LocationConfiguration locationConfigurationObject in locationConfigurationList)
    /// {
    ///     Console.WriteLine("Location Configuration: " + locationConfigurationObject.DisplayName);
    /// }
    /// 
    /// // Change the display name of the first Location.
    /// locationConfigurationList.FirstOrDefault().DisplayName.Value += " Updated";
    /// locationConfigurationList.FirstOrDefault().Commit();
    /// 
    /// // Create a new Location.
    /// LocationConfiguration newLocationConfiguration = locationConfigurationList.Create();
    /// newLocationConfiguration.DisplayName.Value = "My New Location";
    /// newLocationConfiguration.Commit();
    /// </code>
    /// </example>
    /// <remarks>
    /// All changes are not automatically propagated to the server. Commit changes using the Commit method. 
    /// To eliminate network traffic, batch commits using the CommitMultiple method of the ConfigurationManager class.
    /// </remarks>
    /// <threadsafety static="true" instance="true" />    
    public class LocationConfiguration : ListConfigurationObject
    {
        #region Constructor

        /// <summary>
        /// LocationConfiguration constructor
        /// </summary>
        /// <param name="cacheData">Configuration data used to create the object</param>
        internal LocationConfiguration(LocationConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            // The cache data is assigned before StandardProperties is created, because that
            // wrapper reads through this object.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<LocationConfiguration, Property>(this);
        }

        #endregion

        private LocationConfigurationCacheData _CacheData;
        private readonly StandardProperties<LocationConfiguration, Property> _StandardProperties;

        #region Overrides of ConfigurationObject

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is on the old cache instance, so readers of the getter are not
                // synchronized with it.
                lock (_CacheData)
                {
                    _CacheData = (LocationConfigurationCacheData) value;
                }
            }
        }

        #endregion

        #region ConfigGeneral Section Properties

        /// <summary>
        /// Gets or sets the access control group assignment.
        /// </summary>
        /// <remarks>The default value of this property is a configuration id for a configuration object with an id of "00000000-0000-0000-0000-000000000000" and a type of <see cref="ConfigurationObjectType.Root"/>.</remarks>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            // The value is a ConfigurationId; per the remarks, when unset it is the root object's
            // id rather than null.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }

        #endregion

        #region Standard Properties

        /// <summary>
        /// Accesses the properties that all objects have.
        /// </summary>
        public new StandardProperties<LocationConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        /// <summary>
        /// Location Configuration properties.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// AccessControlGroupAssignment takes value 0, which shifts DisplayName and Id to 1 and
            /// 2, unlike the line types.
            /// </summary>
            AccessControlGroupAssignment,
            DisplayName,
            Id,

            /// <summary>
            /// Corresponds to StandardProperties.DateCreated.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Corresponds to StandardProperties.DateLastModified.
            /// </summary>
            StandardProperties_DateLastModified,

            /// <summary>
            /// Corresponds to StandardProperties.Notes.
            /// </summary>
            StandardProperties_Notes,

            /// <summary>
            /// Corresponds to StandardProperties.CustomAttributes.
            /// </summary>
            StandardProperties_CustomAttributes,
        }

        /// <summary>
        /// Rights that can be applied to services in the Configuration Manager.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Rights required to perform administrative functions. 
            /// </summary>
            public static RightsQueryFilter<LocationConfiguration> Admin { get; private set; }

            /// <summary>
            /// Rights required to view items. 
            /// </summary>
            public static RightsQueryFilter<LocationConfiguration> View { get; private set; }

            static Rights()
            {
                // The Xml string must match the server's right name for locations.
                Admin = new RightsQueryFilter<LocationConfiguration> {Xml = "AdminRightLocations"};
                View = new RightsQueryFilter<LocationConfiguration> {Xml = "ViewRight"};
            }
        }
    }
}
