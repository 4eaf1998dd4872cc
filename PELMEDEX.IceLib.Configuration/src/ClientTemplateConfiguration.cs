/*
 * Describes a client template configuration object. It is built only inside the assembly, from
 * cache data whose manager and id go to the editable-list base class, and it keeps that cache data
 * for the base class to read through CacheData. A refresh swaps new cache data in through the same
 * property. The Property enum gives the ids the base class reads and edits, and Rights names the
 * two filters by which templates are queried.
 */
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
        #endregion

        #region Constructors
        internal ClientTemplateConfiguration(ClientTemplateConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            this._CacheData = cacheData;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This property is the base class's only way to reach the object's data. The setter
        /// accepts only a ClientTemplateConfigurationCacheData and throws InvalidCastException for
        /// any other kind of cache data.
        /// </summary>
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

            /// <summary>
            /// The template's own properties count up from 0, so ApplicationId is 0 and Id is 4.
            /// The standard properties sit apart from 3000 up.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        }
        #endregion
    }
}
