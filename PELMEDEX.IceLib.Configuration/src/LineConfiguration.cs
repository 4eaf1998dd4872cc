using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class is used to access Configuration Manager's Line Configuration data.
    /// </summary>
    /// <example>
    /// <code title="Example 1">
    /// LineConfigurationList lineConfigurationList = new LineConfigurationList(configurationManager);
    /// lineConfigurationList.WatchAttributeName = "display_name";
    /// lineConfigurationList.StartCaching();
    /// 
    /// foreach (LineConfiguration lineConfigurationObject in lineConfigurationList)
    /// {
    ///     Console.WriteLine("Line Configuration: " + lineConfigurationObject.DisplayName);
    /// }
    /// 
    /// // Change the display name of the first Line.
    /// lineConfigurationList.FirstOrDefault().DisplayName.Value += " Updated";
    /// lineConfigurationList.FirstOrDefault().Commit();
    /// 
    /// // Create a new Line.
    /// LineConfiguration newLineConfiguration = lineConfigurationList.Create();
    /// newLineConfiguration.DisplayName.Value = "My New Line";
    /// newLineConfiguration.Commit();
    /// </code>
    /// </example>
    /// <remarks>
    /// All changes are not automatically propagated to the server. Commit changes using the Commit method. 
    /// To eliminate network traffic, batch commits using the CommitMultiple method of the ConfigurationManager class.
    /// </remarks>
    /// <threadsafety static="true" instance="true" />    
    public class LineConfiguration : EditableListConfigurationObject<LineConfiguration.Property>
    {

        #region Constructor

        /// <summary>
        /// LineConfiguration constructor
        /// </summary>
        /// <param name="cacheData">Configuration data used to create the object</param>
        internal LineConfiguration(LineConfigurationCacheData cacheData) : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data must be set before StandardProperties is created, because that
            // wrapper reads through this object.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<LineConfiguration, Property>(this);
        }

        #endregion

        private LineConfigurationCacheData _CacheData;
        private readonly StandardProperties<LineConfiguration, Property> _StandardProperties;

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
                // The lock is on the previous cache object, so it guards only against setters that
                // see the same instance.
                lock (_CacheData)
                {
					_CacheData = (LineConfigurationCacheData)value;
                }
            }
        }

        #endregion

        #region Standard Properties

        /// <summary>
        /// Accesses the properties that all objects have.
        /// </summary>
        public new StandardProperties<LineConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #endregion

        #region Custom Attribute Support

        /// <summary>
        /// Gets which properties have been changed since the last Configuration.Commit call.
        /// This can be used to only commit changed properties.
        /// </summary>
        public new ReadOnlyCollection<Property> PropertiesChanged
        {
            // The returned view wraps the live change list, so it reflects later edits rather than
            // a snapshot.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        #endregion

        /// <summary>
        /// Line Configuration properties.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// DisplayName and Id keep implicit values 0 and 1.
            /// </summary>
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
            /// Rights required to view a line queue. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> View { get; private set; }

            /// <summary>
            /// Rights required to perform administrative functions. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> Admin { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to record a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> RecordLineQueue { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to snip a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> SnipLineQueue { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to listen to a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> ListenLineQueue { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to join a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> JoinLineQueue { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to coach over a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> CoachLineQueue { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to pick up a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> PickupLineQueue { get; private set; }

            /// <summary>
            /// Rights required to change the transfer destination of the line manager queues. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> TransferLineQueue { get; private set; }

            /// <summary>
            /// Rights required to configure a line queue to disconnect a line. 
            /// </summary>
            public static RightsQueryFilter<LineConfiguration> DisconnectLineQueue { get; private set; }


            static Rights()
            {
                // The view and admin right names are specific to lines, unlike the shared
                // ViewRight used by other types.
                View = new RightsQueryFilter<LineConfiguration> { Xml = "ViewLineQueueList" };
                Admin = new RightsQueryFilter<LineConfiguration> { Xml = "AdminRightLineList" };
                RecordLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "RecordLineQueue" };
                ListenLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "ListenLineQueue" };
                JoinLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "JoinLineQueue" };
                CoachLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "CoachLineQueue" };
                PickupLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "PickupLineQueue" };
                TransferLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "TransferLineQueue" };
                DisconnectLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "DisconnectLineQueue" };
                // Each Xml string must match the server's right name; the assignment order here
                // does not matter.
                SnipLineQueue = new RightsQueryFilter<LineConfiguration> { Xml = "SnipLineQueue" };
            }
        }
    }
}
