namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class is used to access Configuration Manager's Line Group Configuration data.
    /// </summary>
    /// <example>
    /// <code title="Example 1">
    /// LineGroupConfigurationList lineGroupConfigurationList = new LineGroupConfigurationList(configurationManager);
    /// lineGroupConfigurationList.WatchAttributeName = "display_name";
    /// lineGroupConfigurationList.StartCaching();
    /// 
    /// foreach (LineGroupConfiguration lineGroupConfigurationObject in lineGroupConfigurationList)
    /// {
    ///     Console.WriteLine("Line Group Configuration: " + lineGroupConfigurationObject.DisplayName);
    /// }
    /// </code>
    /// </example>
    /// <remarks>
    /// All changes are not automatically propagated to the server. Commit changes using the Commit method. 
    /// To eliminate network traffic, batch commits using the CommitMultiple method of the ConfigurationManager class.
    /// </remarks>
    /// <threadsafety static="true" instance="true" />    
    public class LineGroupConfiguration : ListConfigurationObject
    {

        #region Constructor

        /// <summary>
        /// LineGroupConfiguration constructor
        /// </summary>
        /// <param name="cacheData">Configuration data used to create the object</param>
        internal LineGroupConfiguration(LineGroupConfigurationCacheData cacheData) : base(cacheData.Id)
        {
            // LineGroupConfiguration is read-only and only passes the id to its base, unlike
            // editable types that also pass the manager.
            _CacheData = cacheData;
            // The wrapper is created after the cache data is assigned because it reads through
            // this object.
            _StandardProperties = new StandardProperties<LineGroupConfiguration, Property>(this);
        }

        #endregion

        private LineGroupConfigurationCacheData _CacheData;
        private readonly StandardProperties<LineGroupConfiguration, Property> _StandardProperties;

        #region Overrides of ConfigurationObject

        /// <summary>
        /// Gets or sets the cache data.
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The lock is on the outgoing cache object, not on a shared sync root.
                lock (_CacheData)
                {
					// The cast throws InvalidCastException for a cache data object of another
					// type.
					_CacheData = (LineGroupConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Standard Properties

        /// <summary>
        /// Accesses the properties that all objects have.
        /// </summary>
        public new StandardProperties<LineGroupConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        /// <summary>
        /// Line Group Configuration properties.
        /// </summary>
        public enum Property
        {
            DisplayName,
            Id,

            /// <summary>
            /// Corresponds to StandardProperties.DateCreated.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// Corresponds to StandardProperties.DateLastModified.
            /// </summary>
            StandardProperties_DateLastModified,

            /// <summary>
            /// Corresponds to StandardProperties.Notes.
            /// </summary>
            StandardProperties_Notes,

            /// <summary>
            /// Corresponds to StandardProperties.CustomAttributes.
            /// </summary>
            StandardProperties_CustomAttributes,
        }

        /// <summary>
        /// Rights that can be applied to services in the Configuration Manager.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Rights required to perform administrative functions. 
            /// </summary>
            public static RightsQueryFilter<LineGroupConfiguration> Admin { get; private set; }

            /// <summary>
            /// Rights required to view items. 
            /// </summary>
            public static RightsQueryFilter<LineGroupConfiguration> View { get; private set; }


            static Rights()
            {
                // Admin uses a right name specific to line groups, while View is the generic
                // ViewRight.
                Admin = new RightsQueryFilter<LineGroupConfiguration> { Xml = "AdminRightLineGroupList" };
                View = new RightsQueryFilter<LineGroupConfiguration> { Xml = "ViewRight" };
            }
        }
    }
}
