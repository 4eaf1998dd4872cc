using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a specific default user configuration object.
    /// </summary>
    public class DefaultUserConfiguration : EditableContainerConfigurationObject<DefaultUserConfiguration.Property>
    {
        private DefaultUserConfigurationCacheData _CacheData;
        private readonly StandardProperties<DefaultUserConfiguration, Property> _StandardProperties;


        internal DefaultUserConfiguration(DefaultUserConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<DefaultUserConfiguration, Property>(this);
        }


        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (DefaultUserConfigurationCacheData)value;
                }
            }
        }


        /// <summary>
        /// The StandardProperties defined for this class
        /// </summary>
        public StandardProperties<DefaultUserConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #region Enums
        /// <summary>
        /// Lists all of the properties defined for the DefaultUserConfiguration class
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
        /// Gets the transaction id.
        /// </summary>
        public int TransactionId
        {
            get
            {
                int value;

                // Locks the current cache object. If CacheData is replaced between this lock and a
                // later one, the two locks are on different objects.
                lock (CacheData)
                {
                    value = CacheData.TransactionId;
                }

                return value;
            }
        }


        /// <summary>
        /// Sets the transaction id.
        /// </summary>
        public void SetTransactionId(int transactionId)
        {
            // Negative ids are rejected. Zero is allowed and matches the default used by the
            // delete parameters.
            Guard.ArgumentAtLeast(transactionId, "transactionId", 0);

            lock (CacheData)
            {
                CacheData.SetTransactionId(transactionId);
            }
        }


        /// <summary>
        /// Gets the set of properties which are changed in the cache
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // A live read-only view of the changed-property list held in the cache.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        #region Rights
        /// <summary>
        /// Defines the admin rights filter for a default user
        /// </summary>
        public static class Rights
        {

            /// <summary>
            /// Admin Rights query filter
            /// </summary>
            public static RightsQueryFilter<DefaultUserConfiguration> Admin { get; private set; }


            /// <summary>
            /// View Rights query filter
            /// </summary>
            public static RightsQueryFilter<DefaultUserConfiguration> View { get; private set; }


            static Rights()
            {
                // Admin uses a right name specific to the default user, while View uses the shared
                // ViewRight.
                Admin = new RightsQueryFilter<DefaultUserConfiguration>
                {
                    Xml = "AdminRightDefaultUser"
                };

                View = new RightsQueryFilter<DefaultUserConfiguration>
                {
                    Xml = "ViewRight"
                };


            }
        }
        #endregion
    }
}
