using System;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
    /// <summary>
    /// Represents an instance of a CtiAttributeMapConfiguration.
    /// </summary>
    [Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    public class CtiAttributeMapConfiguration : EditableListConfigurationObject<CtiAttributeMapConfiguration.Property>
    {
        internal CtiAttributeMapConfiguration(CtiAttributeMapConfigurationCacheData cacheData) :
            base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
        }
        private CtiAttributeMapConfigurationCacheData _CacheData;
        /// <summary>
        /// Typed access that lets the owning configuration use the cache data without a cast.
        /// </summary>
        internal CtiAttributeMapConfigurationCacheData CtiAttributeMapConfigurationCacheData
        {
            get
            {
                return _CacheData;
            }
        }
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Replacing the cache data changes what every property getter below returns,
                // because each getter reads through _CacheData.
                lock (_CacheData)
                {
                    _CacheData = (CtiAttributeMapConfigurationCacheData)value;
                }
            }
        }
        
        /// <summary>
        /// Property for CallAttribute that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, string> CallAttribute
        {
            get
            {
                // Each getter returns the property wrapper from the cache, not the raw value; read
                // or set the value through that wrapper.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, string>>(Property.CallAttribute);
            }
        }
        /// <summary>
        /// Property for SalesforceField that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, string> SalesforceField
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, string>>(Property.SalesforceField);
            }
        }
        /// <summary>
        /// Property for SyncOnInbound that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool> SyncOnInbound
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool>>(Property.SyncOnInbound);
            }
        }
        /// <summary>
        /// Property for SyncOnOutbound that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool> SyncOnOutbound
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool>>(Property.SyncOnOutbound);
            }
        }
        /// <summary>
        /// Property for IsDateTimeAttribute that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool> IsDateTimeAttribute
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiAttributeMapConfiguration.Property, bool>>(Property.IsDateTimeAttribute);
            }
        }

        /// <summary>
        /// Not supported.  CtiAttributeMap is not supported at the configuration level.
        /// This will throw a NotSupportedException.
        /// </summary>
        public override void Commit()
        {
            // Always throws; a map entry cannot be saved by itself. The exception text is loaded
            // per session from the localized resource key.
            throw new NotSupportedException(Localization.LoadString(CacheData.ConfigurationManager.Session, "SUB_ENTRY_COMMIT_NOT_SUPPORTED"));
        }
        
        /// <summary>
        /// Rights are strings used to describe specific types of permissons that server objects may have.
        /// </summary>
        public static class Rights
        {
            static Rights()
            {
                Admin = new RightsQueryFilter<CtiAttributeMapConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<CtiAttributeMapConfiguration> { Xml = "ViewRight" };
            }
            /// <summary>
            /// Modify right to modify the configuration entry. This is
            /// used by security components.
            /// </summary>
            public static RightsQueryFilter<CtiAttributeMapConfiguration> Admin { get; private set; }
            /// <summary>
            /// View right to view the configuration entry. This is used in
            /// the display name right.
            /// </summary>
            public static RightsQueryFilter<CtiAttributeMapConfiguration> View { get; private set; }
        }
        
        /// <summary>
        /// Provides the list of possible properties that are available on this configuration object.
        /// Usually these are just the properties of the object. However, there are two additional
        /// required properties - DisplayName that is required for filtering on the display name,
        /// and Id that is required for querying.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Property for the property CallAttribute.
            /// </summary>
            CallAttribute = 0,
            /// <summary>
            /// Property for the property SalesforceField.
            /// </summary>
            SalesforceField = 1,
            /// <summary>
            /// Property for the property SyncOnInbound.
            /// </summary>
            SyncOnInbound = 2,
            /// <summary>
            /// Property for the property SyncOnOutbound.
            /// </summary>
            SyncOnOutbound = 3,
            /// <summary>
            /// Property for the property IsDateTimeAttribute.
            /// </summary>
            IsDateTimeAttribute = 4,
            /// <summary>
            /// Required property used for querying and filtering on the display name so that
            /// the UI can show it in the list. If this object is a list entry, you may also use
            /// this as a query filter. Filtering for DateCreated is not supported.
            /// </summary>
            DisplayName = 5,
            /// <summary>
            /// Required property used to query and save this configuration object. This will
            /// be a unique id based on the configuration object type. For example, interactions
            /// use a number rather than a guid.
            /// </summary>
            Id = 6,
        }
        
    }
    /// <summary>
    /// Provides a list of represent an instance of a CtiAttributeMapConfiguration.
    /// </summary>
    [Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    internal class CtiAttributeMapConfigurationList : EditableConfigurationList<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>
    {
        /// <summary>
        /// Constructor for a new or existing query.
        /// </summary>
        public CtiAttributeMapConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
        /// <summary>
        /// New map entries are created from a fresh cache data of the map type; this is how the
        /// owning collection gets its items.
        /// </summary>
        internal override CtiAttributeMapConfiguration CreateObjectImpl()
        {
            return Create<CtiAttributeMapConfigurationCacheData>();
        }
    }
}
