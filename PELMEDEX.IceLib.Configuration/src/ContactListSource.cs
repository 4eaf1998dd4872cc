/*
 * Defines the contact list source configuration object, which wraps a cache-data entry and exposes
 * standard properties, its property enumeration and rights filters, plus a list type that holds
 * these objects for a configuration manager.
 */
using PELMEDEX.IceLib.Configuration.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration
{
    public class ContactListSourceConfiguration : ListConfigurationObject
    {
        private ContactListSourceConfigurationCacheData _CacheData;
        private readonly StandardProperties<ContactListSourceConfiguration, Property> _StandardProperties;

        /// <summary>
        /// The object's id comes from the wrapped cache data, so cacheData must not be null.
        /// </summary>
        internal ContactListSourceConfiguration(ContactListSourceConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<ContactListSourceConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The cast means assigning cache data of any other type throws InvalidCastException.
            set { lock (_CacheData) { _CacheData = (ContactListSourceConfigurationCacheData)value; } }
        }

        public StandardProperties<ContactListSourceConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #region Enums
        
        /// <summary>
        /// Values are explicit: the object's own properties use 0 and 1, while standard-properties
        /// members sit in a separate range starting at 3000.
        /// </summary>
        public enum Property
        {
            DisplayName = 0,
            Id = 1,
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        }
        
        #endregion

        #region Rights

        public static class Rights
        {
            public static RightsQueryFilter<ContactListSourceConfiguration> View { get; private set; }

            public static RightsQueryFilter<ContactListSourceConfiguration> Admin { get; private set; }

            /// <summary>
            /// Runs once before either filter is first read; the private setters stop outside code
            /// from replacing them.
            /// </summary>
            static Rights()
            {
                View = new RightsQueryFilter<ContactListSourceConfiguration> { Xml = "ViewGeneralDirectories" };
                Admin = new RightsQueryFilter<ContactListSourceConfiguration> { Xml = "AdminRightDMDatatSourceList" };
            }
        }

        #endregion
    }

    /// <summary>
    /// The generic arguments bind the list to this object type and its Property enum; all behavior
    /// comes from the base class.
    /// </summary>
    public class ContactListSourceConfigurationList : DynamicConfigurationList<ContactListSourceConfiguration, ContactListSourceConfiguration.Property>{
        public ContactListSourceConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }
    }
}
