using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents configuration instance of a Station template.
    /// </summary>
    public class StationTemplateConfiguration : EditableListConfigurationObject<StationTemplateConfiguration.Property>
    {
        #region Fields
        //
        // Standard values.
        //

        /// <summary>
        /// Cache information, not publically accessible.
        /// </summary>
        private StationTemplateConfigurationCacheData _CacheData;

        //
        // Property containers.
        //

        /// <summary>
        /// Provides access to Standard specific properties.
        /// </summary>
        private readonly StandardProperties<StationTemplateConfiguration, Property> _StandardProperties;

        #endregion


        /// <summary>
        /// Initializes a new instance of the StationTemplateConfiguration class.
        /// </summary>
        /// <param name="cacheData">Initial cache data to be used for the object.</param>
        internal StationTemplateConfiguration(StationTemplateConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache is assigned first, because StandardProperties reads through this object.
            _CacheData = cacheData;
            // Property must keep StandardProperties_* at 3000 to 3003 for the shared mapping.
            _StandardProperties = new StandardProperties<StationTemplateConfiguration, Property>(this);
        }

        #region Internal Properites
        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <value>
        /// This object's cache data.
        /// </value>
        internal override ICacheData CacheData
        {
            // Returns the live cache, which every property getter reads.
            get { return _CacheData; }
            set
            {
                // The lock is taken on the cache being replaced, so one must already be set.
                lock (_CacheData)
                {
                    // Cache data of another type throws InvalidCastException here.
                    _CacheData = (StationTemplateConfigurationCacheData)value;
                }
            }
        } // IConfigurationObject.CacheData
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
        /// Gets the phone number classifications.
        /// </summary>
        /// <value>The phone number classifications.</value>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> PhoneNumberClassifications
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.PhoneNumberClassifications); }
        }

        /// <summary>
        /// Gets the standard properties.
        /// </summary>
        /// <value>The standard properties instance.</value>
        public StandardProperties<StationTemplateConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Returns a collection of the properties that have changed since the last time the configuration was refreshed.
        /// </summary>
        /// <value>An collection of properties that have changed.</value>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }
        #endregion


        #region Public class members -> Rights
        /// <summary>
        /// Represents all querying of rights information for objects of type StationTemplateConfiguration
        /// </summary> 
        public static class Rights
        {
            /// <summary>
            /// Represents the Admin right filter for all StationTemplateConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationTemplateConfiguration> Admin { get; private set; }

            /// <summary>
            /// Represents the View right filter for all StationTemplateConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationTemplateConfiguration> View { get; private set; }
            
            /// <summary>
            /// Initializes static members of the <see cref="Rights" /> class.
            /// </summary> 
            static Rights()
            {
                // Runs once, on first access to Rights. The View filter uses the generic name
                // "ViewRight", which StatisticGroupConfiguration also uses.
                Admin = new RightsQueryFilter<StationTemplateConfiguration>() { Xml = "AdminRightServerDefStationList" };
                View = new RightsQueryFilter<StationTemplateConfiguration>() { Xml = "ViewRight" };
            }
        } // Rights
        #endregion

        #region Public class members -> types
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
            /// The phone number classifications.
            /// </summary>
            PhoneNumberClassifications,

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
