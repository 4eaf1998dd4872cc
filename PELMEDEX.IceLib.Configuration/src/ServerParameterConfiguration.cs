using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Configuration object for a server parameter.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <pubsub>C</pubsub>
    [ConfigurationType(InternalAdminObjectType.ServerParameter)]
    public class ServerParameterConfiguration : EditableListConfigurationObject<ServerParameterConfiguration.Property>
    {
        /// <summary>
        /// Replaced through the CacheData setter when newer data arrives from the server.
        /// </summary>
        private ServerParameterConfigurationCacheData _CacheData;
        private readonly StandardProperties<ServerParameterConfiguration, Property> _StandardProperties;

        internal ServerParameterConfiguration(ServerParameterConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<ServerParameterConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks on the current cache data object, then swaps the field; the next setter
                // call locks on the new object, so two callers may hold different locks.
                lock (_CacheData)
                {
                    _CacheData = (ServerParameterConfigurationCacheData)value;
                }
            }
        }
        
        /// <summary>
        /// Gets the server parameter's value.
        /// </summary>
        /// <value></value>
        public GeneralConfigurationProperty<Property, string> Value
        {
            get
            {
                // Reads from whatever cache data is current; no lock is taken on read.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Value);
            }
        }        
       
        /// <summary>
        /// Server parameters cannot be deleted through this object; every attempt throws.
        /// </summary>
        internal override void DeleteImpl()
        {
            throw new ServerOperationNotSupportedException();
        }

        /// <summary>
        /// Enumeration of properties passed to the <see cref="StandardProperties{TConfigurationObject,TProperty}.ChangeProperties">ChangeProperties</see> method.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Server parameter value.
            /// </summary>
            Value = 0,

            /// <summary>
            /// The display name.
            /// </summary>
            [System.Obsolete("Will be removed in June 2012 release.")]
            DisplayName = 1,

            /// <summary>
            /// Server parameter name.
            /// </summary>
            Id = 2,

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
            public static RightsQueryFilter<ServerParameterConfiguration> Admin
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets a right filter for rights related to viewing this object.
            /// </summary>
            public static RightsQueryFilter<ServerParameterConfiguration> View
            {
                get;
                private set;
            }

            static Rights()
            {
                // The XML strings name the server rights checked for admin and view access and
                // must match the server's names.
                ServerParameterConfiguration.Rights.Admin = new RightsQueryFilter<ServerParameterConfiguration>()
                {
                    Xml = "AdminRightServerParameterList"
                };
                ServerParameterConfiguration.Rights.View = new RightsQueryFilter<ServerParameterConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }        

        /// <summary>
        /// Gets the set of properties that have been changed locally since the server was last queried.
        /// </summary>
        /// <threadsafety static="true" instance="false"/>
        [System.Obsolete("This will be removed in an upcoming release. The list will be reset after SaveChanges is called.")]
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get
            {
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets standard properties such as DateCreated, DateLastModified, Notes, and CustomAttributes.
        /// </summary>
        public StandardProperties<ServerParameterConfiguration, Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }
    }
}
