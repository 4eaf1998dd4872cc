using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents configuration StationGroup.
    /// </summary>
    public class StationGroupConfiguration : ListConfigurationObject
    {

        /// <summary>
        /// Initializes a new instance of the StationGroupConfiguration class.
        /// </summary>
        /// <param name="cacheData">Initial cache data to be used for the object.</param>
        internal StationGroupConfiguration(StationGroupConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            // StandardProperties reads through this object's CacheData, so the cache is assigned
            // first.
            _CacheData = cacheData;
            // The owner enum must define StandardProperties_* at 3000 to 3003 for the shared
            // container to map correctly.
            _StandardProperties = new StandardProperties<StationGroupConfiguration, Property>(this);
        }

        #region Fields

        //
        // Standard values.
        //

        /// <summary>
        /// Cache information, not publicly accessible.
        /// </summary>
        private StationGroupConfigurationCacheData _CacheData;

        //
        // Property containers.
        //

        /// <summary>
        /// Provides access to Standard specific properties.
        /// </summary>
        private readonly StandardProperties<StationGroupConfiguration, Property> _StandardProperties;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <value>
        /// This object's cache data.
        /// </value>
        internal override ICacheData CacheData
        {
            // Returns the live cache, which the property getters read on every call.
            get { return _CacheData; }
            set
            {
                // The lock is taken on the cache being replaced, so a non-null cache must already
                // be set.
                lock (_CacheData)
                {
                    // Cache data of another type throws InvalidCastException here.
                    _CacheData = (StationGroupConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the access control group assignment.
        /// </summary>
        /// <value>The access control group assignment.</value>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            // The value is read at call time from the current cache.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }

        /// <summary>
        /// Gets the standard properties.
        /// </summary>
        /// <value>The standard properties instance.</value>
        public StandardProperties<StationGroupConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Public Class Members - Rights

        /// <summary>
        /// Represents all querying of rights information for objects of type StationGroupConfiguration
        /// </summary> 
        public static class Rights
        {
            /// <summary>
            /// Represents the View right filter for all StationGroupConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationGroupConfiguration> View { get; private set; }

            /// <summary>
            /// Represents the Admin right filter for all StationGroupConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationGroupConfiguration> Admin { get; private set; }
            
            /// <summary>
            /// Represents the ViewStationGroupsInSearch right filter for all StationGroupConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationGroupConfiguration> ViewStationGroupsInSearch { get; private set; }
            
            /// <summary>
            /// Initializes static members of the <see cref="Rights" /> class.
            /// </summary> 
            static Rights()
            {
                // Runs once, on first access to Rights. The Xml strings are right names and must
                // match the server's names exactly.
                View = new RightsQueryFilter<StationGroupConfiguration>() { Xml = "ViewStationGroups" };
                Admin = new RightsQueryFilter<StationGroupConfiguration>() { Xml = "AdminRightStationGroupList" };
                ViewStationGroupsInSearch = new RightsQueryFilter<StationGroupConfiguration>() { Xml = "ViewStationGroupsInSearch" };
            }
        } // Rights
        #endregion

        #region Public Class Types

        /// <summary>
        /// Represents a collection of enumerations that correspond to properties in the configuration object.
        /// </summary>
        /// <remarks>Each property of a configuration object has a corresponding value in this enumeration and can be
        /// queried using the enumeration. Note that this enumeration is not guaranteed to remain the same between
        /// versions of the IceLib API. Therefore, it should not be serialized between instances of an application.</remarks>
        public enum Property
        {
            // Note that the following enums values must not change between builds.

            //
            // Configuration Object Specific Properties
            //

            /// <summary>
            /// The access control group assignment.
            /// </summary>
            AccessControlGroupAssignment,

            /// <summary>
            /// Display name
            /// </summary>
            DisplayName,

            /// <summary>
            /// The internal configuration manager id object
            /// </summary>
            Id,

            // Note that the following enums values must not change between builds.
            // Persisted instance names are stored in .INT files.

            //
            // Common Configuration Object Instance Standard Properties
            //

            /// <summary>
            /// The date/time that this object was created. 
            /// </summary>
            /// <remarks>Note: This property is supported in PELMEDEX EIC Server 4.0.2 SU4 and CIC Server 4.0 SU6. Attempting to access this property on a configuration server that does not support it will throw an exception.</remarks>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// The last modified date/time
            /// </summary>
            StandardProperties_DateLastModified,

            /// <summary>
            /// The notes
            /// </summary>
            StandardProperties_Notes,

            /// <summary>
            /// The custom attributes
            /// </summary>
            StandardProperties_CustomAttributes,
        } // enum Property

        #endregion
    }
}
