using PELMEDEX.IceLib.Configuration.Internal.Messages;
namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Configuration object for report options that relate to all servers.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.ReportingParameters)]
    public class ServerReportConfigurationConfiguration : ContainerConfigurationObject
    {
        /// <summary>
        /// Replaced through the CacheData setter when the container refreshes from the server.
        /// </summary>
        private ServerReportConfigurationConfigurationCacheData _CacheData;
        private readonly StandardProperties<ServerReportConfigurationConfiguration, Property> _StandardProperties;

        internal ServerReportConfigurationConfiguration(ServerReportConfigurationConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<ServerReportConfigurationConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks on the cache data being replaced, then swaps in the new instance.
                lock (_CacheData)
                {
                    _CacheData = (ServerReportConfigurationConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Gets the time between flushing the report queue to the database.
        /// </summary>
        /// <value></value>
        public GeneralConfigurationProperty<Property, int> QueueReportingInterval
        {
            get
            {
                // QueueReportingInterval is read as an int; no unit is set here.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.QueueReportingInterval);
            }
        }

        /// <summary>
        /// Gets whether the version of reports should be printed.
        /// </summary>
        /// <value>A bool to indicate if the report version should be printed.</value>
        public GeneralConfigurationProperty<Property, bool> ShouldPrintReportVersion
        {
            get
            {
                // Read from the same current cache data as the other properties, without a lock.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ShouldPrintReportVersion);
            }
        }

        /// <summary>
        /// Enumeration of properties passed to the <see cref="StandardProperties{TConfigurationObject,TProperty}.ChangeProperties">ChangeProperties</see> method.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Indicates the queue reporting interval.
            /// </summary>
            QueueReportingInterval = 0,

            /// <summary>
            /// Indicates whether the report version should be printed.
            /// </summary>
            ShouldPrintReportVersion = 1,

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
            public static RightsQueryFilter<ServerReportConfigurationConfiguration> Admin
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets a right filter for rights related to viewing this object.
            /// </summary>
            public static RightsQueryFilter<ServerReportConfigurationConfiguration> View
            {
                get;
                private set;
            }

            static Rights()
            {
                // Admin access for report options is checked with the servers configuration right,
                // not a right of its own.
                ServerReportConfigurationConfiguration.Rights.Admin = new RightsQueryFilter<ServerReportConfigurationConfiguration>()
                {
                    Xml = "AdminRightServersConfiguration"
                };
                // The view right string is shared by all the object types shown here.
                ServerReportConfigurationConfiguration.Rights.View = new RightsQueryFilter<ServerReportConfigurationConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }        

        /// <summary>
        /// Gets standard properties such as DateCreated, DateLastModified, Notes, and CustomAttributes.
        /// </summary>
        public StandardProperties<ServerReportConfigurationConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }
    }
}
