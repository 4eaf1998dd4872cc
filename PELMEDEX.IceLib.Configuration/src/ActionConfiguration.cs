using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Exposes action configuration in 3.0 and 3.1 and 3.5 and 4.0.
    /// </summary>
    public class ActionConfiguration :
        EditableListConfigurationObject <ActionConfiguration.Property>
    {
        /// <summary>
        /// Swapped whole by the CacheData setter; every property getter below reads from whichever
        /// instance is current.
        /// </summary>
        ActionConfigurationCacheData _CacheData;
        readonly StandardProperties <ActionConfiguration, Property> _StandardProperties;
        
        /// <summary>
        /// Unlike the read-only configurations, the editable base also needs the manager taken from
        /// the cache data, so cacheData must be non-null.
        /// </summary>
        internal ActionConfiguration(ActionConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager,
                                                                                   cacheData.Id)
        {
            _CacheData = cacheData;
            // Passed this rather than the cache data, so standard properties follow later
            // CacheData replacement.
            _StandardProperties = new StandardProperties<ActionConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // Locks the outgoing instance, not the incoming one; a wrong cache data type fails the
            // cast with InvalidCastException.
            set { lock (_CacheData) { _CacheData = (ActionConfigurationCacheData)value; } }
        }

        /// <summary>
        /// Gets the property object for the "action type".
        /// </summary>
        public GeneralConfigurationProperty <Property, string> ActionType
        {
            // Looked up on each access, so after CacheData is replaced this returns the new
            // instance's property object.
            get { return _CacheData.GetPropertyValue <GeneralConfigurationProperty <Property, string>>(Property.ActionType); }
        }

        /// <summary>
        /// Gets the standard properties for the configuration.
        /// </summary>
        public StandardProperties <ActionConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Gets the list of properties that have changed since the configuration was last committed.
        /// </summary>
        public ReadOnlyCollection <Property> PropertiesChanged
        {
            // A read-only view over the live list: it reflects later changes but cannot be used to
            // edit them.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        /// <summary>
        /// Configuration properties for an action.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// ActionType sits first, so it takes value 0 and shifts DisplayName and Id to 1 and 2;
            /// reordering changes the numbers other code may store.
            /// </summary>
            ActionType,

            /// <summary>
            /// System internal name of the configuration object.
            /// </summary>
            DisplayName,

            /// <summary>
            /// ID of the object.
            /// </summary>
            Id,

            /// <summary>
            /// First creation of the object.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Time of the last modification.
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// User's notes.
            /// </summary>
            StandardProperties_Notes = 3002,

            /// <summary>
            /// User's custom attributes.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
        }

        /// <summary>
        /// Collection of commonly used queries.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the admin rights filter.
            /// </summary>
            public static RightsQueryFilter<ActionConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the view rights filter.
            /// </summary>
            public static RightsQueryFilter<ActionConfiguration> View { get; private set; }
            
            static Rights()
            {
                // Action admin uses its own list-specific right name; View shares the generic name
                // used by the other configurations.
                Admin = new RightsQueryFilter<ActionConfiguration> { Xml = "AdminRightActionList" };
                View = new RightsQueryFilter<ActionConfiguration> { Xml = "ViewRight" };
            } // static Rights
        } // class Rights
    } // class ActionConfiguration
} // namespace PELMEDEX.IceLib.Configuration
