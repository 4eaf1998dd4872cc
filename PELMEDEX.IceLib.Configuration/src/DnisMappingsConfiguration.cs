using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Contains the DNIS mapping configuration maintained by the server.
    /// </summary>
    public class DnisMappingsConfiguration : EditableContainerConfigurationObject<DnisMappingsConfiguration.Property>
    {
        #region Constructors & Destructors

        /// <summary>
        /// Initializes a new instance of the DnisMappingsConfiguration class.
        /// </summary>
        /// <param name="cacheData">The cache data.</param>
        internal DnisMappingsConfiguration(DnisMappingsConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The base receives the manager and id from this same cache data, so the object and
            // its cache data always start out paired.
            _CacheData = cacheData;
        }

        #endregion

        #region ConfigurationObject Overrides

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <value>The cache data.</value>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The cast throws InvalidCastException for any value that is not
                // DnisMappingsConfigurationCacheData. The lock is taken on the instance being
                // replaced, and the getter takes no lock.
                lock (_CacheData)
                {
                    _CacheData = (DnisMappingsConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Property Helpers

        /// <summary>
        /// RoutingTable
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<RoutingTableEntrySettings>> RoutingTable
        {
            get
            {
                // The property is read from the current cache data on every call, so after
                // CacheData is replaced this returns the new instance's property.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<RoutingTableEntrySettings>>>(Property.RoutingTable);
            }
        }
        #endregion

        #region Rights

        /// <summary>
        /// Container for helper rights<see cref="RightsQueryFilter&lt;TConfigurationObject&gt;"/>
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin right.
            /// </summary>
            public static RightsQueryFilter<DnisMappingsConfiguration> Admin { get; private set; }

            /// <summary>
            /// View right.
            /// </summary>
            public static RightsQueryFilter<DnisMappingsConfiguration> View { get; private set; }

           /// <summary>
            /// Default ctor.
            /// </summary>
            static Rights()
            {
                // Each Xml string is written as an empty element inside the "rights" section of a
                // search request, for example <AdminRightDnisMappingsConfiguration />.
                Admin = new RightsQueryFilter<DnisMappingsConfiguration> { Xml = "AdminRightDnisMappingsConfiguration" };
                View = new RightsQueryFilter<DnisMappingsConfiguration> { Xml = "ViewRight" };
            }
        }

        #endregion

        #region Data Members

        private DnisMappingsConfigurationCacheData _CacheData;

        #endregion

        #region Property Enum
        
        /// <summary>
        /// Specifies the available set of properties of the DnisMappingConfiguration.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The collection of the entries that together make up the Dnis-mapping table.
            /// </summary>
            RoutingTable
        }
        
        #endregion
    }
}
