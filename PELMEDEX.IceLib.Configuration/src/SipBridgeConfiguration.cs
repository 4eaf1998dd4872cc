using PELMEDEX.IceLib.Configuration.Internal.Messages;
using System;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// SIP Bridge
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.LineSideOptions)]
    public class SipBridgeConfiguration : ListConfigurationObject
    {
        /// <summary>
        /// Replaced through the CacheData setter on refresh from the server.
        /// </summary>
        private SipBridgeConfigurationCacheData _CacheData;
        private readonly StandardProperties<SipBridgeConfiguration, Property> _StandardProperties;

        internal SipBridgeConfiguration(SipBridgeConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<SipBridgeConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks on the cache data being replaced, then casts and stores the new one; a
                // value of another type throws InvalidCastException.
                lock (_CacheData)
                {
                    _CacheData = (SipBridgeConfigurationCacheData)value;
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
            DisplayName = 0,

            /// <summary>
            /// SIP Bridge name.
            /// </summary>
            Id = 1,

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
            public static RightsQueryFilter<SipBridgeConfiguration> Admin
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets a right filter for rights related to viewing this object.
            /// </summary>
            public static RightsQueryFilter<SipBridgeConfiguration> View
            {
                get;
                private set;
            }

            static Rights()
            {
                // Admin access is checked with the right named AdminRightSipBridgeConfiguration.
                SipBridgeConfiguration.Rights.Admin = new RightsQueryFilter<SipBridgeConfiguration>()
                {
                    Xml = "AdminRightSipBridgeConfiguration"
                };
                SipBridgeConfiguration.Rights.View = new RightsQueryFilter<SipBridgeConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }        

        /// <summary>
        /// Gets standard properties such as DateCreated, DateLastModified, Notes, and CustomAttributes.
        /// </summary>
        public StandardProperties<SipBridgeConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }
    }
}
