using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents an interaction client plugin in the configuration interface.
    /// This class can also be used to modify associated properties in the interface.
    /// </summary>
    public class InteractionClientPluginConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// This class overrides CacheData, and _CacheData is the typed cache data it hands out
        /// through that property.
        /// </summary>
        private InteractionClientPluginConfigurationCacheData _CacheData = null;

        //properties container for standard properties
        private readonly StandardProperties<InteractionClientPluginConfiguration, Property> _StandardProperties = null;

        // The constructor
        internal InteractionClientPluginConfiguration(InteractionClientPluginConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Standard properties are bound to this instance and read through CacheData, so the
            // cache data must be set first.
            _StandardProperties = new StandardProperties<InteractionClientPluginConfiguration, Property>(this);
        }

        // Hack for achieving multiple inheritance
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // Locks the instance being replaced, so concurrent setters that lock on different
                // instances are not excluded.
                lock (_CacheData)
                {
                    _CacheData = (InteractionClientPluginConfigurationCacheData) value;
                }
            }
        }

        /// <summary>
        /// Provides access to the InformationProperties container.
        /// </summary>
        public StandardProperties<InteractionClientPluginConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }

        #region Rights

        public static class Rights
        {
            public static RightsQueryFilter<InteractionClientPluginConfiguration> Admin { get; private set; }

            public static RightsQueryFilter<InteractionClientPluginConfiguration> View { get; private set; }

            static Rights()
            {
                // Unlike the other objects here, plugins use the generic admin right and a
                // plugin-list right for viewing.
                Admin = new RightsQueryFilter<InteractionClientPluginConfiguration> { Xml = "AdminRight" };

                View = new RightsQueryFilter<InteractionClientPluginConfiguration> { Xml = "PluginsList" };
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Specifies properties that can be used when doing filtering, sorting and searching for the object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// DisplayName property. (Maps to the DisplayName column in the database.)
            /// </summary>
            [BackedByXmlConfiguration]
            DisplayName,

            /// <summary>
            /// Maps to the Id column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            Id,

            #region Standard properties

            /// <summary>
            /// Maps to the DateCreated column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Maps to the DateModified column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// Maps to the Notes column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_Notes = 3002,

            /// <summary>
            /// Maps to the Attributes column in the database.
            /// </summary>
            [BackedByXmlConfiguration]
            StandardProperties_CustomAttributes = 3003

            #endregion
        }

        #endregion
    }
}
