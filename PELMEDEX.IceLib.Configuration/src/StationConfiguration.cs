using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.Diagnostics;
using System;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a configuration station.
    /// </summary>
    /// <remarks>Note that to retrieve the properties in the <i>License</i> category the SDK client must be
    /// logged in with the License Management server. For more information on licensing categories, see the 
    /// IceLib section in the IceLib_API_Addendum.pdf file.</remarks>
    public class StationConfiguration : EditableListConfigurationObject<StationConfiguration.Property>
    {
        #region Fields

        //
        // Standard values.
        //

        /// <summary>
        /// Cache information, not publically accessible.
        /// </summary>
        private StationConfigurationCacheData _CacheData;

        //
        // Property containers.
        //

        /// <summary>
        /// Provides access to Sip specific properties.
        /// </summary>
        private readonly SipProperties<StationConfiguration, Property> _SipProperties;

        /// <summary>
        /// Provides access to Standard specific properties.
        /// </summary>
        private readonly StandardProperties<StationConfiguration, Property> _StandardProperties;

        /// <summary>
        /// Provides access to License specific properties.
        /// </summary>
        private readonly StationLicenseProperties _StationLicenseProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StationConfiguration class.
        /// </summary>
        /// <param name="cacheData">Initial cache data to be used for the object.</param>
        internal StationConfiguration(StationConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache must be assigned before the property containers are built. They read the
            // cache back through this object on every access, not at construction.
            _CacheData = cacheData;
            // Each container only holds a reference to this object, so it always reads the current
            // cache, including after the CacheData setter swaps it.
            _SipProperties = new SipProperties<StationConfiguration, Property>(this);
            _StandardProperties = new StandardProperties<StationConfiguration, Property>(this);
            // License values come from the same cache, keyed by the 4000-range members of
            // Property.
            _StationLicenseProperties = new StationLicenseProperties(this);
        } // StationConfiguration()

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
            // Returns the live cache object. Replacing it through the setter changes what every
            // property getter and container reads from then on.
            get { return _CacheData; }
            set
            {
                // The lock is taken on the instance being replaced, so it has to be non-null when
                // set is called.
                lock (_CacheData)
                {
                    // The cast throws InvalidCastException for cache data of any other type. A
                    // null value is accepted and makes later getters throw.
                    _CacheData = (StationConfigurationCacheData)value;
                }
            }
        } // IConfigurationObject.CacheData

        /// <summary>
        /// Gets the StationConfigurationCacheData instance for the configuration station.
        /// </summary>
        /// <value>
        /// The StationConfigurationCacheData instance for the configuration station.
        /// </value>
        internal StationConfigurationCacheData StationConfigurationCacheData
        {
            // Typed access used by StationLicenseProperties to reach the license values.
            get { return _CacheData; }
        } // StationConfigurationCacheData

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the access control group assignment.
        /// </summary>
        /// <value>The access control group assignment.</value>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            // Every getter reads the cache as it is at call time; nothing is stored in this
            // object.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }

        /// <summary>
        /// Gets the connection address.
        /// </summary>
        /// <value>The type of the connection.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, SipAddress> ConnectionAddress
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, SipAddress>>(StationConfiguration.Property.ConnectionAddress); }
        }

        /// <summary>
        /// Gets the contact line.
        /// </summary>
        /// <value>The contact line.</value>
        public InheritableConfigurationProperty<StationConfiguration.Property, ConfigurationId> ContactLine
        {
            // Unlike the other properties, this one is exposed as an inheritable property type.
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<StationConfiguration.Property, ConfigurationId>>(StationConfiguration.Property.ContactLine); }
        }

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, string> Extension
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, string>>(StationConfiguration.Property.Extension); }
        }

        /// <summary>
        /// Gets the identification address.
        /// </summary>
        /// <value>The identification address.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, SipAddress> IdentificationAddress
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, SipAddress>>(StationConfiguration.Property.IdentificationAddress); }
        }

        /// <summary>
        /// Gets a value indicating whether this workstation is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        /// <remarks>Note: This property is supported in PELMEDEX CIC Server 4.0 SU8+. Attempting to access this property on a configuration server that does not support it will throw an exception.</remarks>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> IsActive
        {
            // The IsActive remarks say that on servers without support this read throws, so
            // callers must be ready for an exception.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.IsActive); }
        }

        /// <summary>
        /// Gets a value indicating whether is shareable.
        /// </summary>
        /// <value><c>true</c> if shareable; otherwise, <c>false</c>.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> IsShareable
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.IsShareable); }
        }

        /// <summary>
        /// Gets the phone number classifications.
        /// </summary>
        /// <value>The phone number classifications.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationId>> PhoneNumberClassifications
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, Collection<ConfigurationId>>>(StationConfiguration.Property.PhoneNumberClassifications); }
        }

        /// <summary>
        /// Gets a value indicating whether should always ring.
        /// </summary>
        /// <value><c>true</c> if is always ring; otherwise, <c>false</c>.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, bool> ShouldAlwaysRing
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, bool>>(StationConfiguration.Property.ShouldAlwaysRing); }
        }

        /// <summary>
        /// Gets the station type.
        /// </summary>
        /// <value>The type of the station.</value>
        public GeneralConfigurationProperty<StationConfiguration.Property, StationType> StationType
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<StationConfiguration.Property, StationType>>(StationConfiguration.Property.StationType); }
        }

        /// <summary>
        /// Gets the standard properties.
        /// </summary>
        /// <value>The standard properties instance.</value>
        public StandardProperties<StationConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Gets the license properties.
        /// </summary>
        /// <value>The license properties.</value>
        public StationLicenseProperties License
        {
            get { return _StationLicenseProperties; }
        }

        /// <summary>
        /// Returns a collection of the properties that have changed since the last time the configuration was refreshed.
        /// </summary>
        /// <value>An collection of properties that have changed.</value>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        #endregion

        #region Public Class Members - Rights

        /// <summary>
        /// Represents all querying of rights information for objects of type StationConfiguration
        /// </summary> 
        public static class Rights
        {
            /// <summary>
            /// Represents the View right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> View { get; private set; }

            /// <summary>
            /// Represents the Admin right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> Admin { get; private set; }

            /// <summary>
            /// Represents the RecordStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> RecordStationQueue { get; private set; }
            
            /// <summary>
            /// Represents the SnipStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> SnipStationQueue { get; private set; }

            /// <summary>
            /// Represents the ListenStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> ListenStationQueue { get; private set; }

            /// <summary>
            /// Represents the JoinStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> JoinStationQueue { get; private set; }

            /// <summary>
            /// Represents the CoachStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> CoachStationQueue { get; private set; }

            /// <summary>
            /// Represents the PickupStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> PickupStationQueue { get; private set; }

            /// <summary>
            /// Represents the TransferStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> TransferStationQueue { get; private set; }

            /// <summary>
            /// Represents the DisconnectStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> DisconnectStationQueue { get; private set; }

            /// <summary>
            /// Represents the ViewStationQueueInSearch right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> ViewStationQueueInSearch { get; private set; }

            /// <summary>
            /// Represents the LoginStation right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> LoginStation { get; private set; }

            /// <summary>
            /// Represents the HoldStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> HoldStationQueue { get; private set; }

            /// <summary>
            /// Represents the MuteStationQueue right filter for all StationConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StationConfiguration> MuteStationQueue { get; private set; }
            
            /// <summary>
            /// Initializes static members of the <see cref="Rights" /> class.
            /// </summary> 
            static Rights()
            {
                // The static constructor runs once, on first access to Rights. All filters exist
                // before any of them is read, so the order of these assignments does not matter.
                // Each Xml value is the right name sent to the server and must match it exactly.
                View = new RightsQueryFilter<StationConfiguration>() { Xml = "ViewStationQueueList" };
                Admin = new RightsQueryFilter<StationConfiguration>() { Xml = "AdminRightStationList" };
                RecordStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "RecordStationQueue" };
                ListenStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "ListenStationQueue" };
                JoinStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "JoinStationQueue" };
                CoachStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "CoachStationQueue" };
                PickupStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "PickupStationQueue" };
                TransferStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "TransferStationQueue" };
                DisconnectStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "DisconnectStationQueue" };
                ViewStationQueueInSearch = new RightsQueryFilter<StationConfiguration>() { Xml = "ViewStationQueueInSearch" };
                LoginStation = new RightsQueryFilter<StationConfiguration>() { Xml = "LoginStation" };
                HoldStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "HoldStationQueue" };
                MuteStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "MuteStationQueue" };
                // SnipStationQueue is declared earlier but assigned last. This is harmless because
                // every assignment runs before first use.
                SnipStationQueue = new RightsQueryFilter<StationConfiguration>() { Xml = "SnipStationQueue" };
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
            /// Gets a value indicating whether this workstation is active.
            /// </summary>
            /// <remarks>Note: This property is supported in PELMEDEX CIC Server 4.0 SU8+. Attempting to access this property on a configuration server that does not support it will throw an exception.</remarks>
            IsActive,

            /// <summary>
            /// Is the station shareable.
            /// </summary>
            IsShareable,

            /// <summary>
            /// The station type.
            /// </summary>
            StationType,

            /// <summary>
            /// The contact line object.
            /// </summary>
            ContactLine,

            /// <summary>
            /// The connection address
            /// </summary>
            ConnectionAddress,

            /// <summary>
            /// The extension
            /// </summary>
            Extension,

            /// <summary>
            /// The identification address
            /// </summary>
            IdentificationAddress,

            /// <summary>
            /// The phone number classifications.
            /// </summary>
            PhoneNumberClassifications,

            /// <summary>
            /// Should always ring
            /// </summary>
            ShouldAlwaysRing,

            // Note: License property values **MUST** start at 4000 and NOT change. This is necessary so that
            // the configuration object enumeration values can be versioned.

            //
            // Category License Properties
            //

            /// <summary>
            /// Gets the list of the extra licenses.
            /// </summary>
            License_AdditionalLicenses = 4000,

            /// <summary>
            /// Gets a value indicating whether this instance has basic station licenses.
            /// </summary>
            License_HasBasicStationLicense,

            /// <summary>
            /// Gets a value indicating whether this instance has client access licenses.
            /// </summary>
            License_HasClientAccess,

            /// <summary>
            /// Gets a value indicating whether this instance has recorder access licenses.
            /// </summary>
            License_HasRecorderAccess,

            /// <summary>
            /// Gets the type of the interaction process automation license.
            /// </summary>
            License_InteractionProcessAutomationType,

            /// <summary>
            /// Gets a value indicating whether license active is on
            /// </summary>
            License_LicenseActive,

            /// <summary>
            /// Gets the Machine name to be used for client access.
            /// </summary>
            License_MachineName,

            /// <summary>
            /// Gets the type of the media.
            /// </summary>
            License_MediaLevel,

            /// <summary>
            /// Gets the additional licenses.
            /// </summary>
            License_MediaTypes,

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
    } // class StationConfiguration
}
