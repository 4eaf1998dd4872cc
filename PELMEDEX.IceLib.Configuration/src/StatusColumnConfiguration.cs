using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents configuration StatusColumn.
    /// </summary>
    public class StatusColumnConfiguration : ListConfigurationObject
    {

        /// <summary>
        /// Initializes a new instance of the StatusColumnConfiguration class.
        /// </summary>
        /// <param name="cacheData">Initial cache data to be used for the object.</param>
        internal StatusColumnConfiguration(StatusColumnConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            // The cache is assigned first, because StandardProperties reads through this object.
            _CacheData = cacheData;
            // This type has no own properties beyond DisplayName (0) and Id (1), so the standard
            // ones at 3000 to 3003 are its only extra data.
            _StandardProperties = new StandardProperties<StatusColumnConfiguration, Property>(this);
        }

        #region Fields

        //
        // Standard values.
        //

        /// <summary>
        /// Cache information, not publically accessible.
        /// </summary>
        private StatusColumnConfigurationCacheData _CacheData;

        //
        // Property containers.
        //

        /// <summary>
        /// Provides access to Standard specific properties.
        /// </summary>
        private readonly StandardProperties<StatusColumnConfiguration, Property> _StandardProperties;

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
            // Returns the live cache, which the StandardProperties container reads.
            get { return _CacheData; }
            set
            {
                // The lock is taken on the cache being replaced, so one must already be set.
                lock (_CacheData)
                {
                    // Cache data of another type throws InvalidCastException here.
                    _CacheData = (StatusColumnConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Public Properties


        /// <summary>
        /// Gets the standard properties.
        /// </summary>
        /// <value>The standard properties instance.</value>
        public StandardProperties<StatusColumnConfiguration, Property> StandardProperties
        {
            // The container is built once in the constructor and always reads the current cache.
            get { return _StandardProperties; }
        }

        #endregion

        #region Public Class Members - Rights

        /// <summary>
        /// Represents all querying of rights information for objects of type StatusColumnConfiguration
        /// </summary> 
        public static class Rights
        {
            /// <summary>
            /// Represents the Admin right filter for all StatusColumnConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StatusColumnConfiguration> Admin { get; private set; }

            /// <summary>
            /// Represents the View right filter for all StatusColumnConfiguration objects.
            /// </summary>
            public static RightsQueryFilter<StatusColumnConfiguration> View { get; private set; }
            
            /// <summary>
            /// Initializes static members of the <see cref="Rights" /> class.
            /// </summary> 
            static Rights()
            {
                // Runs once, on first access to Rights. The Admin filter uses the generic name
                // "AdminRight". The strings must match the server's right names exactly.
                Admin = new RightsQueryFilter<StatusColumnConfiguration>() { Xml = "AdminRight" };
                View = new RightsQueryFilter<StatusColumnConfiguration>() { Xml = "ViewStatusColumns" };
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
