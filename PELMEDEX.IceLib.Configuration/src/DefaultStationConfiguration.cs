using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a specific default station configuration object.
    /// </summary>
    public class DefaultStationConfiguration : EditableContainerConfigurationObject<DefaultStationConfiguration.Property>
    {
        private DefaultStationConfigurationCacheData _CacheData;
        private readonly StandardProperties<DefaultStationConfiguration, Property> _StandardProperties;


        internal DefaultStationConfiguration(DefaultStationConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<DefaultStationConfiguration, Property>(this);
        }


        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // The lock is on the cache being replaced, so it only serializes against code
                // locked on that same old instance.
                lock (_CacheData)
                {
                    _CacheData = (DefaultStationConfigurationCacheData)value;
                }
            }
        }


        /// <summary>
        /// The StandardProperties defined for this class
        /// </summary>
        public StandardProperties<DefaultStationConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #region Enums
        /// <summary>
        /// Lists all of the properties defined for the DefaultStationConfiguration class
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


        #region Public Properties
        /// <summary>
        /// Gets the set of properties which are changed in the cache
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // Wraps the cache's own list, so later changes the cache makes are visible to
                // whoever holds the result.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        #region Rights
        /// <summary>
        /// Defines the admin rights filter for a workstation defaults
        /// </summary>
        public static class Rights
        {

            /// <summary>
            /// Admin Rights query filter
            /// </summary>
            public static RightsQueryFilter<DefaultStationConfiguration> Admin { get; private set; }


            /// <summary>
            /// View Rights query filter
            /// </summary>
            public static RightsQueryFilter<DefaultStationConfiguration> View { get; private set; }


            static Rights()
            {
                // The admin right for workstation defaults is named after the station space.
                Admin = new RightsQueryFilter<DefaultStationConfiguration>
                {
                    Xml = "AdminRightStationSpace"
                };

                View = new RightsQueryFilter<DefaultStationConfiguration>
                {
                    Xml = "ViewRight"
                };
            }
        }
        #endregion
    }
}
