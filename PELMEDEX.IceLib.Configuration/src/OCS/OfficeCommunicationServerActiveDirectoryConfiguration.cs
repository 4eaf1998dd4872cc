namespace PELMEDEX.IceLib.Configuration.OCS
{
    /// <summary>
    /// Represents a 'cic_ocs-active-directory' configuration object.
    /// Do not use xml query.
    /// </summary>
    public class OfficeCommunicationServerActiveDirectoryConfiguration : ListConfigurationObject
    {
        private OfficeCommunicationServerActiveDirectoryConfigurationCacheData _CacheData;
        /// <summary>
        /// Created once in the constructor and never reassigned, so callers always get the same
        /// instance.
        /// </summary>
        private readonly StandardProperties<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property> _StandardProperties;

        internal OfficeCommunicationServerActiveDirectoryConfiguration(OfficeCommunicationServerActiveDirectoryConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;
            // Passes this object so the standard properties read from the current cache data.
            _StandardProperties = new StandardProperties<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property>(this);
        }

        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // The lock is taken on the instance being replaced, not on a fixed object, so it
                // does not serialize competing setters.
                lock (_CacheData)
                {
                    // Throws InvalidCastException if given cache data of another type.
                    _CacheData = (OfficeCommunicationServerActiveDirectoryConfigurationCacheData) value;
                }
            }
        }

        /// <summary>
        /// Gets the standard properties reference class that provides access to read standard properties.
        /// </summary>
        public StandardProperties<OfficeCommunicationServerActiveDirectoryConfiguration, OfficeCommunicationServerActiveDirectoryConfiguration.Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Rights related to the configuration object.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Admin rights used to query only configuration objects for which the connected
            /// session's user has admin privileges. Use SearchConfigurationObjects to query
            /// only objects of this type.
            /// </summary>
            public static RightsQueryFilter<OfficeCommunicationServerActiveDirectoryConfiguration> Admin { get; private set; }

            /// <summary>
            /// View rights used to query only configuration objects that the connected
            /// session's user has admin privileges.
            /// Use SearchConfigurationObjects to query only objects of this type.
            /// </summary>
            /// <remarks>
            /// Users need these privileges to reference this type of configuration object in other configuration objects.
            /// </remarks>
            public static RightsQueryFilter<OfficeCommunicationServerActiveDirectoryConfiguration> View { get; private set; }

            static Rights()
            {
                // Admin uses a rights name specific to directories, while View uses the shared
                // "ViewRight" name.
                Admin = new RightsQueryFilter<OfficeCommunicationServerActiveDirectoryConfiguration> { Xml = "AdminRightOCSActiveDirectories" };
                View = new RightsQueryFilter<OfficeCommunicationServerActiveDirectoryConfiguration> { Xml = "ViewRight" };
            }
        }

        /// <summary>
        /// Used to identify properties for 'cic_ocs-active-directory' objects.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Gets the display name of the object.
            /// </summary>
            DisplayName,
            /// <summary>
            /// Gets the ID of the object.
            /// </summary>
            Id,

            #region Standard Properties
            /// <summary>
            /// Gets the date and time that this object was created.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Gets the date and time that this object was last modified.
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// Gets or sets the notes.
            /// </summary>
            StandardProperties_Notes = 3002,

            /// <summary>
            /// Gets the Standard Custom Attributes collection.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
            #endregion
        }
    }
}
