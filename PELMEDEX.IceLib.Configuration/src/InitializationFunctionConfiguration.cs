using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents an initialization function in the configuration interface.
    /// This class can also be used to modify associated properties in the interface.
    /// </summary>
    public class InitializationFunctionConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// This class overrides CacheData, and _CacheData is the typed cache data it hands out
        /// through that property.
        /// </summary>
        private InitializationFunctionConfigurationCacheData _CacheData = null;

        //properties container for standard properties
        private readonly StandardProperties<InitializationFunctionConfiguration, Property> _StandardProperties = null;

        // The constructor
        internal InitializationFunctionConfiguration(InitializationFunctionConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Standard properties are bound to this instance and read through CacheData, so the
            // cache data must be set first.
            _StandardProperties = new StandardProperties<InitializationFunctionConfiguration, Property>(this);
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
                    _CacheData = (InitializationFunctionConfigurationCacheData) value;
                }
            }
        }

        /// <summary>
        /// Provides access to the InformationProperties container.
        /// </summary>
        public StandardProperties<InitializationFunctionConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }

        #region Rights

        public static class Rights
        {
            public static RightsQueryFilter<InitializationFunctionConfiguration> Admin { get; private set; }

            public static RightsQueryFilter<InitializationFunctionConfiguration> View { get; private set; }

            static Rights()
            {
                // Admin uses a right specific to the initialization function list, while View uses
                // the generic view right.
                Admin = new RightsQueryFilter<InitializationFunctionConfiguration> { Xml = "AdminRightInitializationFunctionList" };

                View = new RightsQueryFilter<InitializationFunctionConfiguration> { Xml = "ViewRight" };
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
