using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A client template: the client settings file that can be published to users, workgroups
    /// and roles (see <see cref="UserConfiguration.PublishClientTemplate(ConfigurationManager, ConfigurationId, string, string)"/>).
    /// </summary>
    public class ClientTemplateConfiguration : EditableListConfigurationObject<ClientTemplateConfiguration.Property>
    {
        #region Private Fields
        private ClientTemplateConfigurationCacheData _CacheData;
        private readonly StandardProperties<ClientTemplateConfiguration, Property> _StandardProperties;
        #endregion

        #region Constructors
        internal ClientTemplateConfiguration(ClientTemplateConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            this._CacheData = cacheData;
            this._StandardProperties = new StandardProperties<ClientTemplateConfiguration, Property>(this);
        }
        #endregion

        #region Properties
        internal override ICacheData CacheData
        {
            get
            {
                return this._CacheData;
            }
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (ClientTemplateConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Gets the id of the application the template is for.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> ApplicationId
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(ClientTemplateConfiguration.Property.ApplicationId);
            }
        }

        /// <summary>
        /// Gets when the template file was last changed. This property is read-only.
        /// </summary>
        public GeneralConfigurationProperty<Property, DateTime> FileDateLastModified
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(ClientTemplateConfiguration.Property.FileDateLastModified);
            }
        }

        /// <summary>
        /// Gets whether the template is permanent. This property is read-only.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> IsPermanent
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(ClientTemplateConfiguration.Property.IsPermanent);
            }
        }
        #endregion

        #region StandardProperties
        public StandardProperties<ClientTemplateConfiguration, ClientTemplateConfiguration.Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }
        #endregion

        #region PropertiesChanged
        public ReadOnlyCollection<ClientTemplateConfiguration.Property> PropertiesChanged
        {
            get
            {
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        #endregion

        #region Rights
        public static class Rights
        {
            public static RightsQueryFilter<ClientTemplateConfiguration> Admin
            {
                get;
                private set;
            }

            public static RightsQueryFilter<ClientTemplateConfiguration> View
            {
                get;
                private set;
            }

            static Rights()
            {
                Admin = new RightsQueryFilter<ClientTemplateConfiguration>() { Xml = "AdminRight" };
                View = new RightsQueryFilter<ClientTemplateConfiguration>() { Xml = "ViewRight" };
            }
        }
        #endregion

        #region Property
        public enum Property
        {
            ApplicationId,
            FileDateLastModified,
            IsPermanent,
            DisplayName,
            Id,

            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        }
        #endregion
    }
}
