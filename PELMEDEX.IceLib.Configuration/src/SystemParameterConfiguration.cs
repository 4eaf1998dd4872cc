namespace PELMEDEX.IceLib.Configuration
{
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Used for managing System Parameter data in the Configuration Manager.
    /// </summary>
    public class SystemParameterConfiguration : ListConfigurationObject
    {
        #region Private Fields

        /// <summary>
        /// This is swapped through the CacheData setter, so the wrapper sees the current instance.
        /// </summary>
        private SystemParameterConfigurationCacheData _CacheData;
        private readonly StandardProperties<SystemParameterConfiguration, SystemParameterConfiguration.Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the SystemParameterConfiguration object. This constructor is used by the cache.
        /// </summary>
        /// <param name="cacheData">Configuration CacheData for this SystemParameterConfiguration object.</param>
        internal SystemParameterConfiguration(SystemParameterConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            // The cache data is stored before the wrapper that takes this object is built.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<SystemParameterConfiguration, SystemParameterConfiguration.Property>(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property Matrix for <see cref="PELMEDEX.IceLib.Configuration.SystemParameterConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// [Required]
            /// </summary>
            DisplayName = 0,
            /// <summary>
            /// DisplayName and Id are the only type-specific values. This class has no typed
            /// getters for them.
            /// </summary>
            Id = 1,
            /// <summary>
            /// Standard properties use the shared 3000 to 3003 range.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        };
        #region Statics

        /// <summary>
        /// Rights for <see cref="PELMEDEX.IceLib.Configuration.SystemParameterConfiguration"/>.
        /// </summary>
        public static class Rights
        {
            public static RightsQueryFilter<SystemParameterConfiguration> Admin { get; private set; }
            public static RightsQueryFilter<SystemParameterConfiguration> View { get; private set; }

            static Rights()
            {
                Admin = new RightsQueryFilter<SystemParameterConfiguration>()
                {
                    Xml = "AdminRightSystemParameterList"
                };
                View = new RightsQueryFilter<SystemParameterConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }


        #endregion

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is on the old instance, and the cast throws for any other cache data type.
            set { lock (_CacheData) _CacheData = (SystemParameterConfigurationCacheData)value; }
        }

        /// <summary>
        /// The standard properties wrapper for this configuration object instance.
        /// </summary>
        public StandardProperties<SystemParameterConfiguration, SystemParameterConfiguration.Property> StandardProperties { get { return _StandardProperties; } }

        #endregion
    }
}
