namespace PELMEDEX.IceLib.Configuration
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Used for managing Streaming Audio Monitor Profiles in the Configuration Manager.
    /// </summary>
    public class StreamingAudioMonitorProfileConfiguration : EditableListConfigurationObject<StreamingAudioMonitorProfileConfiguration.Property>
    {
        #region Private Fields

        /// <summary>
        /// This is swapped through the CacheData setter, so the property getters always read the
        /// current instance.
        /// </summary>
        private StreamingAudioMonitorProfileConfigurationCacheData _CacheData;
        /// <summary>
        /// Bound to this object once in the constructor and kept while the cache data is replaced.
        /// </summary>
        private readonly StandardProperties<StreamingAudioMonitorProfileConfiguration, Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the StreamingAudioMonitorProfileConfiguration object. This constructor is used by the cache.
        /// </summary>
        /// <param name="cacheData">Configuration CacheData for this StreamingAudioMonitorProfileConfiguration object.</param>
        internal StreamingAudioMonitorProfileConfiguration(StreamingAudioMonitorProfileConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data is assigned before the wrapper, which is given this object, is built.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property>(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property Matrix for <see cref="PELMEDEX.IceLib.Configuration.StreamingAudioMonitorProfileConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// [Required]
            /// Defines the uri portion of media stream.
            /// </summary>
            Uri = 0,
            /// <summary>
            /// [Required]
            /// Defines the custom header for media stream.
            /// </summary>
            Header = 1,
            /// <summary>
            /// [Required]
            /// Defines the transport types for media stream.
            /// </summary>
            Endpoints = 2,
            /// <summary>
            /// [Required]
            /// Defines any additional attributes for media stream.
            /// </summary>
            AdditionalAttributes = 3,
            /// <summary>
            /// [Required]
            /// </summary>
            DisplayName = 6,
            /// <summary>
            /// The values 4 and 5 are not used in this enum. The numeric values are fixed and must
            /// not be renumbered.
            /// </summary>
            Id = 7,
            /// <summary>
            /// Standard properties share the 3000 to 3003 range used by the other configuration
            /// types.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        };
        #region Statics

        /// <summary>
        /// Rights for <see cref="PELMEDEX.IceLib.Configuration.StreamingAudioMonitorProfileConfiguration"/>.
        /// </summary>
        public static class Rights
        {
            public static RightsQueryFilter<StreamingAudioMonitorProfileConfiguration> View { get; private set; }
            public static RightsQueryFilter<StreamingAudioMonitorProfileConfiguration> Admin { get; private set; }

            static Rights()
            {
                // Viewing uses the shared ViewRight entry, while admin uses an entry specific to
                // this type.
                View = new RightsQueryFilter<StreamingAudioMonitorProfileConfiguration>()
                {
                    Xml = "ViewRight"
                };
                Admin = new RightsQueryFilter<StreamingAudioMonitorProfileConfiguration>()
                {
                    Xml = "AdminRightStreamingAudioMonitorProfiles"
                };
            }
        }


        #endregion

        /// <summary>
        /// [Required]
        /// Defines the uri portion of media stream.
        /// </summary>
        public GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property, string> Uri { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Uri); } }

        /// <summary>
        /// [Required]
        /// Defines the custom header for media stream.
        /// </summary>
        public GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property, string> Header { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Header); } }

        /// <summary>
        /// [Required]
        /// Defines the transport types for media stream.
        /// </summary>
        public GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property, string> Endpoints { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Endpoints); } }

        /// <summary>
        /// [Required]
        /// Defines any additional attributes for media stream.
        /// </summary>
        public GeneralConfigurationProperty<StreamingAudioMonitorProfileConfiguration.Property, string> AdditionalAttributes { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.AdditionalAttributes); } }

        /// <summary>
        /// Gets the current list of properties that have been changed on this configuration object instance (through property assignment).
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        /// <summary>
        /// The standard properties wrapper for this configuration object instance.
        /// </summary>
        public StandardProperties<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property> StandardProperties { get { return _StandardProperties; } }

        /// <summary>
        /// Replacing this object changes what every property getter returns.
        /// </summary>
        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is on the old instance, and the cast throws InvalidCastException for any
            // other cache data type.
            set { lock (_CacheData) _CacheData = (StreamingAudioMonitorProfileConfigurationCacheData)value; }
        }

        #endregion
    }
}
