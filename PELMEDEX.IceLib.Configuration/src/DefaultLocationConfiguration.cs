using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a specific default location configuration object.
    /// </summary>
    public class DefaultLocationConfiguration : ContainerConfigurationObject
    {
        private DefaultLocationConfigurationCacheData _CacheData;
        private readonly StandardProperties<DefaultLocationConfiguration, Property> _StandardProperties;


        /// <summary>
        /// Unlike the editable types, the base constructor here takes only the id and no
        /// configuration manager.
        /// </summary>
        internal DefaultLocationConfiguration(DefaultLocationConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<DefaultLocationConfiguration, Property>(this);
        }


        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // Locks the outgoing cache object. A thread that already locked the new one is not
                // excluded.
                lock (_CacheData)
                {
                    _CacheData = (DefaultLocationConfigurationCacheData)value;
                }
            }
        }


        /// <summary>
        /// The StandardProperties defined for this class
        /// </summary>
        public StandardProperties<DefaultLocationConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #region Enums
        /// <summary>
        /// Lists all of the properties defined for the DefaultLocationConfiguration class
        /// </summary>
        public enum Property
        {

            #region StandardProperties
            /// <summary>
            /// StandardProperties.DateCreated
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// StandardProperties.DateLastModified
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// StandardProperties.Notes
            /// </summary>
            StandardProperties_Notes = 3002,

            /// <summary>
            /// StandardProperties.CustomAttributes
            /// </summary>
            StandardProperties_CustomAttributes = 3003
            #endregion
        }
        #endregion

        #region Rights
        /// <summary>
        /// Defines the admin rights filter for a location configuration
        /// </summary>
        public static class Rights
        {

            /// <summary>
            /// Admin Rights query filter
            /// </summary>
            public static RightsQueryFilter<DefaultLocationConfiguration> Admin { get; private set; }


            /// <summary>
            /// View rights query filter
            /// </summary>
            public static RightsQueryFilter<DefaultLocationConfiguration> View { get; private set; }


            static Rights()
            {
                // Admin uses a region-specific right name, while View uses the generic ViewRight
                // that the other default objects share.
                Admin = new RightsQueryFilter<DefaultLocationConfiguration>
                {
                    Xml = "AdminRightRegionDefaultLocation"
                };
                View = new RightsQueryFilter<DefaultLocationConfiguration>
                {
                    Xml = "ViewRight"
                };

            }
        }
        #endregion
    }
}
