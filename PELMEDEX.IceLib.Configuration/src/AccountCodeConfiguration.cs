using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using PELMEDEX.IceLib.Configuration.Internal.Messages;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration
{
    #region AccountCodeConfiguration
        
    /// <summary>
    /// Account code
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class AccountCodeConfiguration : EditableListConfigurationObject<AccountCodeConfiguration.Property>
    {
        #region Fields

        /// <summary>
        /// Not readonly, because the CacheData setter swaps in new data after construction.
        /// </summary>
        private AccountCodeConfigurationCacheData _CacheData;
        private readonly StandardProperties<AccountCodeConfiguration, AccountCodeConfiguration.Property> _StandardProperties;

        #endregion


        #region Constructors
        
        internal AccountCodeConfiguration(AccountCodeConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            // Built once and handed this object, so the standard properties read through whatever
            // cache data is current.
            _StandardProperties = new StandardProperties<AccountCodeConfiguration, AccountCodeConfiguration.Property>(this);
        }
        
        #endregion

        #region Internal implementation
        
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is taken on the old cache object, which is then replaced; a later
                // setter call locks on the new instance instead.
                lock(_CacheData)
                    _CacheData = (AccountCodeConfigurationCacheData)value;
            }
        }
        #endregion

        #region Public APIs
        
        /// <summary>
        /// Account Code configuration property
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            get
            {
                // Each getter reads from the current cache data at call time, so after a swap it
                // sees the new values.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment);
            }
        }
        
        /// <summary>
        /// Account Code configuration property
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Description
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Description);
            }
        }
        
        /// <summary>
        /// Common properties from StandardProperties
        /// </summary>
        public StandardProperties<AccountCodeConfiguration, AccountCodeConfiguration.Property> StandardProperties 
        {
            get
            {
                return _StandardProperties;
            }
        }
        
        /// <summary>
        /// A list of properties that have changed.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // Returns a read-only wrapper so callers cannot alter the change list through this
                // property.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        #region RightsFilters
        /// <summary>
        /// Rights filter constants
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Stringified RightsQueryFilter with the "View" name value set to the constant rights filter for this type.
            /// </summary>
            public static RightsQueryFilter<AccountCodeConfiguration> View { get; private set; }
            /// <summary>
            /// Stringified RightsQueryFilter with the "Admin" name value set to the constant rights filter for this type.
            /// </summary>
            public static RightsQueryFilter<AccountCodeConfiguration> Admin { get; private set; }

            /// <summary>
            /// The static constructor sets both filters once, before either View or Admin is first
            /// used.
            /// </summary>
            static Rights()
            {
                // View and Admin differ only in the rights name placed in Xml; the strings must
                // match the names the server expects.
                View = new RightsQueryFilter<AccountCodeConfiguration> {Xml = "AccountCodesList"};
                Admin = new RightsQueryFilter<AccountCodeConfiguration> {Xml = "AdminRightAccountCodesList"};
            }
        }
        #endregion

        #region Property enumeration
        
        /// <summary>
        /// Enumeration of the properties of the Account Code configuration class.
        /// </summary>
        [SuppressMessageAttribute("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32", Justification = "Need enough room to hold all property values and StandardProperties values.")]
        public enum Property : int
        {
            /// <summary>
            /// Account Code configuration property
            /// </summary>
            AccessControlGroupAssignment = 0,
            /// <summary>
            /// Account Code configuration property
            /// </summary>
            Description = 1,
            /// <summary>
            /// Account Code configuration property
            /// </summary>
            DisplayName = 2,
            /// <summary>
            /// Account Code configuration property
            /// </summary>
            Id = 3,
            #region StandardProperties
            /// <summary>
            /// Common properties from StandardProperties
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// Common properties from StandardProperties
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>
            /// Common properties from StandardProperties
            /// </summary>
            StandardProperties_Notes = 3002,
            /// <summary>
            /// Common properties from StandardProperties
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
            #endregion
        }
        #endregion
    }
        
    #endregion
}
