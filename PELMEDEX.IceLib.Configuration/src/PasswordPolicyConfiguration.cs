using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration.DataTypes;
using IC = PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Configuration;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// An administrator allocated password policy which controls the expected
    /// complexity and lifetime of Interaction Attendant passwords.
    /// </summary>
    public partial class PasswordPolicyConfiguration : EditableListConfigurationObject<PasswordPolicyConfiguration.Property>
    {
        #region Fields

        /// <summary>
        /// Not readonly, because the CacheData setter swaps in a new cache instance. Property
        /// getters read whichever instance is current.
        /// </summary>
        PasswordPolicyConfigurationCacheData _CacheData;
        readonly StandardProperties<PasswordPolicyConfiguration, Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// The base receives the id and manager from the cache data, so cacheData must be non-null.
        /// </summary>
        internal PasswordPolicyConfiguration(PasswordPolicyConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            // A single wrapper is created per object. It stays bound to this object, so it follows
            // later cache replacements.
            _StandardProperties = new StandardProperties<PasswordPolicyConfiguration, Property>(this);
        }

        #endregion

        #region Internal Properties

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is taken on the instance being replaced, not on the new one. Setters
                // serialize only while they hold the same old instance, and the getters take no
                // lock. The cast throws if a different cache type is assigned.
                lock (_CacheData)
                    _CacheData = (PasswordPolicyConfigurationCacheData) value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The value is read from the current cache on every access, so it is never a stale
        /// snapshot.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }

        /// <summary>
        /// Standard configuration object properties.
        /// </summary>
        public StandardProperties<PasswordPolicyConfiguration, Property> StandardProperties 
        { 
            get
            {
                return _StandardProperties;
            }
        }

        /// <summary>
        /// Properties that have changed since the object was created.  The returned collection
        /// is read-only, so you cannot remove properties from it.  Use the RevertToServerValue()
        /// call on a property to remove it from the list of changed properties.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        #endregion

        /// <summary>
        /// Rights related to the PasswordPolicyConfiguration class.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin rights on the PasswordPolicyConfiguration object.
            /// </summary>
            public static RightsQueryFilter<PasswordPolicyConfiguration> Admin { get; private set; }
            
            /// <summary>
            /// View rights on the PasswordPolicyConfiguration object.
            /// </summary>
            public static RightsQueryFilter<PasswordPolicyConfiguration> View { get; private set; }

            static Rights()
            {
                // Admin uses a right name specific to password policies, while View uses the
                // generic view right. These strings are sent as query XML and must match the
                // server's names.
                Admin = new RightsQueryFilter<PasswordPolicyConfiguration> { Xml = "AdminRightPasswordPolicies" };
                View = new RightsQueryFilter<PasswordPolicyConfiguration> { Xml = "ViewRight" };
            }
        }
    }
}
