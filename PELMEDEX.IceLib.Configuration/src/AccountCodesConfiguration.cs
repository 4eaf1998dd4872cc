using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Provides access to basic account codes configuration.
	/// </summary>
	public class AccountCodesConfiguration : EditableContainerConfigurationObject<AccountCodesConfiguration.Property>
	{
        /// <summary>
        /// Not readonly, because the CacheData setter swaps in a forked or original copy during
        /// edit, commit and cancel.
        /// </summary>
        private AccountCodesConfigurationCacheData _CacheData;

        private readonly StandardProperties<AccountCodesConfiguration, Property> _StandardProperties;

        #region Internal Methods

        internal AccountCodesConfiguration(AccountCodesConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<AccountCodesConfiguration, Property>(this);
        }

        /// <summary>
        /// The setter casts, so any ICacheData that is not AccountCodesConfigurationCacheData
        /// throws InvalidCastException. A null value passes the cast, but the next set then throws
        /// on the lock.
        /// </summary>
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is on the instance being replaced, which is the same one the base class
                // holds during a fork, commit or cancel.
                lock (_CacheData)
                {
                    _CacheData = (AccountCodesConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Properties
        public GeneralConfigurationProperty<Property, bool> AccountCodesEnabled
        {
            get
            {
                // Reads from whichever cache is current, so after PrepareForEdit this returns the
                // editable copy's property.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AccountCodesEnabled);
            }
        }

        public StandardProperties<AccountCodesConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }

        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                // A read-only wrapper over the current cache's list. After a commit or cancel
                // swaps the cache, the old wrapper no longer reflects this object.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        /// <summary>
        /// Rights defined for this object.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin right for this object.
            /// </summary>
            public static RightsQueryFilter<AccountCodesConfiguration> Admin { get; private set; }

            /// <summary>
            /// View right for this object.
            /// </summary>
            public static RightsQueryFilter<AccountCodesConfiguration> View { get; private set; }

            static Rights()
            {
                // These Xml strings are the right names sent in rights queries, so changing them
                // changes what is asked of the server.
                Admin = new RightsQueryFilter<AccountCodesConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<AccountCodesConfiguration> { Xml = "ViewRight" };
            }
        }

        /// <summary>
        /// Defines the properties for this object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// If true, account codes are enabled.
            /// </summary>
            /// <signature><code>public GeneralConfigurationProperty&lt;Property, bool&gt; AccountCodesEnabled {get;}</code></signature>
            AccountCodesEnabled = 0,

            /// <summary>
            /// Dates the object was first created.
            /// </summary>
            /// <signature><code>public GeneralConfigurationProperty&lt;Property, DateTime?&gt; DateCreated {get;}</code></signature>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Dates of the object's last modification.
            /// </summary>
            /// <signature><code>public GeneralConfigurationProperty&lt;Property, DateTime?&gt; DateLastModified {get;}</code></signature>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// User-entered notes about the object.
            /// </summary>
            /// <signature><code>public GeneralConfigurationProperty&lt;Property, String&gt; Notes {get;}</code></signature>
            StandardProperties_Notes = 3002,

            /// <summary>
            /// User-entered name/value pairs of custom data about the object.
            /// </summary>
            /// <signature><code>public GeneralConfigurationProperty&lt;Property, CustomAttributeCollection&gt; CustomAttributes {get;}</code></signature>
            StandardProperties_CustomAttributes = 3003,
        }
	}
}
