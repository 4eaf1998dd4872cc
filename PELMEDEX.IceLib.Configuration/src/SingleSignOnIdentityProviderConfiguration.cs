using PELMEDEX.IceLib.Configuration.Internal.Messages;
using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Configuration object for a single sign-on identity provider.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.SingleSignOnIdentityProvider)]
    public class SingleSignOnIdentityProviderConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced through the CacheData setter on refresh from the server.
        /// </summary>
        private SingleSignOnIdentityProviderConfigurationCacheData _CacheData;
        private readonly StandardProperties<SingleSignOnIdentityProviderConfiguration, Property> _StandardProperties;

        internal SingleSignOnIdentityProviderConfiguration(SingleSignOnIdentityProviderConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<SingleSignOnIdentityProviderConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks on the old cache data instance while the field is swapped.
                lock (_CacheData)
                {
                    _CacheData = (SingleSignOnIdentityProviderConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Enumeration of properties passed to the <see cref="StandardProperties{TConfigurationObject,TProperty}.ChangeProperties">ChangeProperties</see> method.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// The display name.
            /// </summary>
            DisplayName = 3498,

            /// <summary>
            /// Single Sign-On Identity Provider name.
            /// </summary>
            Id = 3499,

            /// <summary>
            /// Date configuration object was created.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Date configuration object was last modified.
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// Notes attached to the configuration object.
            /// </summary>
            StandardProperties_Notes  = 3002,

            /// <summary>
            /// Array of custom attributes, stored together as a set of key=value pairs per entry.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
        }

        /// <summary>
        /// Rights that govern the operations that you can perform on this type of object and its corresponding data.
        /// </summary>
        /// <threadsafety static="true" instance="true"/>
        /// <pubsub>C</pubsub>
        public static class Rights
        {
            /// <summary>
            /// Gets a right filter for rights related to administrator access of this object.
            /// </summary>
            public static RightsQueryFilter<SingleSignOnIdentityProviderConfiguration> Admin
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets a right filter for rights related to viewing this object.
            /// </summary>
            public static RightsQueryFilter<SingleSignOnIdentityProviderConfiguration> View
            {
                get;
                private set;
            }

            static Rights()
            {
                // Uses the right named SingleSignOnIdentityProviders for admin access.
                SingleSignOnIdentityProviderConfiguration.Rights.Admin = new RightsQueryFilter<SingleSignOnIdentityProviderConfiguration>()
                {
                    Xml = "SingleSignOnIdentityProviders"
                };
                SingleSignOnIdentityProviderConfiguration.Rights.View = new RightsQueryFilter<SingleSignOnIdentityProviderConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }        

        /// <summary>
        /// Gets standard properties such as DateCreated, DateLastModified, Notes, and CustomAttributes.
        /// </summary>
        public StandardProperties<SingleSignOnIdentityProviderConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }
    }
}
