namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains properties of a web services parameter configuration.
    /// </summary>
    public class WebServicesParameterConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced through the CacheData setter, so this field is not readonly.
        /// </summary>
        private WebServicesParameterConfigurationCacheData _CacheData;
        private readonly StandardProperties<WebServicesParameterConfiguration, Property> _StandardProperties;

        internal WebServicesParameterConfiguration(WebServicesParameterConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            // cacheData.Id is read in the base call before this line, so a null cacheData fails
            // there.
            _CacheData = cacheData;
            _StandardProperties =
                new StandardProperties<WebServicesParameterConfiguration, Property>(this);
        }

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // Locks the snapshot being replaced instead of a fixed object, so callers racing
                // on the setter can hold different locks after the first swap.
                lock (_CacheData)
                {
                    // Any ICacheData that is not WebServicesParameterConfigurationCacheData makes
                    // this cast throw InvalidCastException.
                    _CacheData = (WebServicesParameterConfigurationCacheData)value;
                }
            }
        }

        #region Public methods

        /// <summary>
        /// Gets the standard properties.
        /// </summary>
        public StandardProperties<WebServicesParameterConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Enumeration of web services parameter configuration properties.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Gets the display name of the web services parameter.
            /// </summary>
            DisplayName = 0,

            /// <summary>
            /// Gets the web services parameter ID.
            /// </summary>
            Id = 1,

            // StandardProperties
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// These StandardProperties values match the 3000 to 3003 numbering used by the voice
            /// module configuration.
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003
        }

        #endregion

        /// <summary>
        /// Support for rights query filters on <see cref="WebServicesParameterConfiguration"/> objects.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the <see cref="RightsQueryFilter{TConfigurationObject}" /> for filtering
            /// on <see cref="WebServicesParameterConfiguration" /> objects that the current user has Administrative right to.
            /// </summary>
            public static RightsQueryFilter<WebServicesParameterConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the <see cref="RightsQueryFilter{TConfigurationObject}" /> for filtering
            /// on <see cref="WebServicesParameterConfiguration" /> objects that the current user has View right to.
            /// </summary>
            public static RightsQueryFilter<WebServicesParameterConfiguration> View { get; private set; }

            /// <summary>
            /// Initialized once per type, before Admin or View is first read; the private setters
            /// keep both fixed after that.
            /// </summary>
            static Rights()
            {
                // The admin right list string is specific to web services parameters, while the
                // View filter uses the same ViewRight string as other configuration types.
                Admin = new RightsQueryFilter<WebServicesParameterConfiguration>
                {
                    Xml = "AdminRightIWebParametersList"
                };

                View = new RightsQueryFilter<WebServicesParameterConfiguration>
                {
                    Xml = "ViewRight"
                };
            }
        }
    }
}
