using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a specific custom button configuration object, which describes an individual client custom button.
    /// </summary>
    public class CustomButtonConfiguration : EditableListConfigurationObject<CustomButtonConfiguration.Property>
    {
        private CustomButtonConfigurationCacheData _CacheData;
        private readonly StandardProperties<CustomButtonConfiguration, Property> _StandardProperties;


        internal CustomButtonConfiguration(CustomButtonConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<CustomButtonConfiguration, Property>(this);
        }


        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // The lock is taken on the old cache object, so code that locks the new object is
                // not held off by this setter.
                lock (_CacheData)
                {
                    // Throws InvalidCastException if the value is any other cache data type.
                    _CacheData = (CustomButtonConfigurationCacheData)value;
                }
            }
        }


        /// <summary>
        /// The StandardProperties defined for this class
        /// </summary>
        public StandardProperties<CustomButtonConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #region Enums
        /// <summary>
        /// Lists all of the properties defined for the CustomButtonConfiguration class
        /// </summary>
        public enum Property
        {

            /// <summary>
            /// DisplayName
            /// </summary>
            DisplayName,

            /// <summary>
            /// Id
            /// </summary>
            Id,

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
                // A read-only wrapper over the cache's list. Changes the cache makes to that list
                // later are visible through it.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        #region Rights
        /// <summary>
        /// Defines the admin rights filter for a custom button
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// View Rights query
            /// </summary>
            public static RightsQueryFilter<CustomButtonConfiguration> View { get; private set; }

            /// <summary>
            /// Admin Rights query filter
            /// </summary>
            public static RightsQueryFilter<CustomButtonConfiguration> Admin { get; private set; }


            /// <summary>
            /// The XML strings are the rights identifiers the query sends to the server, so they
            /// must not be changed.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<CustomButtonConfiguration>
                {
                    Xml = "AdminRightClientButtonsList"
                };

                View = new RightsQueryFilter<CustomButtonConfiguration>
                {
                    Xml = "ClientButtonsList"
                };
            }
        }
        #endregion
    }
}
