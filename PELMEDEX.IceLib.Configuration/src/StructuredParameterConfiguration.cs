namespace PELMEDEX.IceLib.Configuration
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Used for managing Structured Parameter data in the Configuration Manager.
    /// </summary>
    public class StructuredParameterConfiguration : EditableListConfigurationObject<StructuredParameterConfiguration.Property>
    {
        #region Private Fields

        /// <summary>
        /// This is swapped through the CacheData setter, so the getters read the current instance.
        /// </summary>
        private StructuredParameterConfigurationCacheData _CacheData;
        /// <summary>
        /// Bound to this object once in the constructor and kept while the cache data is replaced.
        /// </summary>
        private readonly StandardProperties<StructuredParameterConfiguration, Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the StructuredParameterConfiguration object. This constructor is used by the cache.
        /// </summary>
        /// <param name="cacheData">Configuration CacheData for this StructuredParameterConfiguration object.</param>
        internal StructuredParameterConfiguration(StructuredParameterConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data is stored before the wrapper that takes this object is built.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<StructuredParameterConfiguration, Property>(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property Matrix for <see cref="PELMEDEX.IceLib.Configuration.StructuredParameterConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// [Suggested]
            /// </summary>
            Description = 0,
            /// <summary>
            /// [Required]
            /// Parameters defined in the structured parameter.
            /// </summary>
            Parameters = 1,
            /// <summary>
            /// [Required]
            /// </summary>
            DisplayName = 2,
            /// <summary>
            /// Id has no typed getter here. Numeric values are fixed.
            /// </summary>
            Id = 3,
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
        /// Rights for <see cref="PELMEDEX.IceLib.Configuration.StructuredParameterConfiguration"/>.
        /// </summary>
        public static class Rights
        {
            public static RightsQueryFilter<StructuredParameterConfiguration> Admin { get; private set; }
            public static RightsQueryFilter<StructuredParameterConfiguration> View { get; private set; }

            static Rights()
            {
                // Viewing uses the shared ViewRight entry, and admin uses a type-specific one.
                Admin = new RightsQueryFilter<StructuredParameterConfiguration>()
                {
                    Xml = "AdminRightStructuredParameters"
                };
                View = new RightsQueryFilter<StructuredParameterConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }


        #endregion

        /// <summary>
        /// [Suggested]
        /// </summary>
        public GeneralConfigurationProperty<StructuredParameterConfiguration.Property, string> Description { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Description); } }

        /// <summary>
        /// [Required]
        /// Parameters defined in the structured parameter.
        /// </summary>
        public GeneralConfigurationProperty<StructuredParameterConfiguration.Property, Collection<StructuredParameter>> Parameters { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<StructuredParameter>>>(Property.Parameters); } }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is on the old instance, and the cast throws for any other cache data type.
            set { lock (_CacheData) _CacheData = (StructuredParameterConfigurationCacheData)value; }
        }

        /// <summary>
        /// The standard properties wrapper for this configuration object instance.
        /// </summary>
        public StandardProperties<StructuredParameterConfiguration, StructuredParameterConfiguration.Property> StandardProperties { get { return _StandardProperties; } }

        /// <summary>
        /// Gets the current list of properties that have been changed on this configuration object instance (through property assignment).
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        #endregion
    }
}
