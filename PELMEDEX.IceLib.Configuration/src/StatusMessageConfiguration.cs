namespace PELMEDEX.IceLib.Configuration
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using PELMEDEX.IceLib.Configuration.DataTypes;

    /// <summary>
    /// Used for managing Status Message data in the Configuration Manager.
    /// </summary>
    public class StatusMessageConfiguration : EditableListConfigurationObject<StatusMessageConfiguration.Property>
    {
        #region Private Fields

        /// <summary>
        /// Holds this object's property values; the CacheData setter swaps it for a newer instance,
        /// so the getters below always read whichever instance is current.
        /// </summary>
        private StatusMessageConfigurationCacheData _CacheData;
        /// <summary>
        /// Created once in the constructor and never reassigned, so it stays bound to this object
        /// while the cache data is replaced.
        /// </summary>
        private readonly StandardProperties<StatusMessageConfiguration, Property> _StandardProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the StatusMessageConfiguration object. This constructor is used by the cache.
        /// </summary>
        /// <param name="cacheData">Configuration CacheData for this StatusMessageConfiguration object.</param>
        internal StatusMessageConfiguration(StatusMessageConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data must be stored before the standard properties wrapper is built,
            // because that wrapper is handed this object.
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<StatusMessageConfiguration, StatusMessageConfiguration.Property>(this);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Property Matrix for <see cref="PELMEDEX.IceLib.Configuration.StatusMessageConfiguration"/>.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// [Required]
            /// Allow this status message in ACD calls.
            /// </summary>
            AllowAcdCalls = 0,
            /// <summary>
            /// [Required]
            /// Allow this status message for advance follow-up actions.
            /// </summary>
            AllowFollowUp = 1,
            /// <summary>
            /// [Required]
            /// </summary>
            GroupTagKey = 2,
            /// <summary>
            /// [Required]
            /// When the status message is forward a date can be specified.
            /// </summary>
            HasDate = 3,
            /// <summary>
            /// [Required]
            /// When the status message is forward a time can be specified.
            /// </summary>
            HasTime = 4,
            /// <summary>
            /// [Required]
            /// Icon used with this status message.
            /// </summary>
            Icon = 5,
            /// <summary>
            /// [Required]
            /// Indicates if this status message is used for wrap-up.
            /// </summary>
            IsAfterCallWork = 6,
            /// <summary>
            /// [Suggested]
            /// Indicates if this status message is the "do not disturb" status.
            /// </summary>
            IsDoNotDisturb = 7,
            /// <summary>
            /// [Suggested]
            /// Indicates if this status message supports office forward at some level.
            /// </summary>
            IsForward = 8,
            /// <summary>
            /// [Required]
            /// Indicates if this status message is countable/reportable.
            /// </summary>
            IsPersistent = 9,
            /// <summary>
            /// [Required]
            /// Indicates if this status message can be put into effect by the user.
            /// </summary>
            IsUserSelectable = 10,
            /// <summary>
            /// [Required]
            /// Localized messages for this status message.
            /// </summary>
            MessageText = 11,
            /// <summary>
            /// [Required]
            /// </summary>
            DisplayName = 12,
            /// <summary>
            /// Id and the StandardProperties_ values have no matching typed getter in this class;
            /// the 3000 to 3003 range is shared by the other Property enums shown here.
            /// </summary>
            Id = 13,
            /// <summary>
            /// The standard property values start at 3000, so new type-specific values added below
            /// 3000 do not collide with them.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified = 3001,
            StandardProperties_Notes = 3002,
            StandardProperties_CustomAttributes = 3003,
        };

        #region Statics

        /// <summary>
        /// Rights for <see cref="PELMEDEX.IceLib.Configuration.StatusMessageConfiguration"/>.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// View and Admin are set once in the static constructor and cannot be changed from
            /// outside, because their setters are private.
            /// </summary>
            public static RightsQueryFilter<StatusMessageConfiguration> View { get; private set; }
            public static RightsQueryFilter<StatusMessageConfiguration> Admin { get; private set; }

            static Rights()
            {
                // The Xml string names the rights entry that the filter queries; StatusMessages is
                // used here for viewing, where other types use ViewRight.
                View = new RightsQueryFilter<StatusMessageConfiguration>()
                {
                    Xml = "StatusMessages"
                };
                Admin = new RightsQueryFilter<StatusMessageConfiguration>()
                {
                    Xml = "AdminRightStatusMessageList"
                };
            }
        }


        #endregion

        /// <summary>
        /// [Required]
        /// Allow this status message in ACD calls.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> AllowAcdCalls { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AllowAcdCalls); } }

        /// <summary>
        /// [Required]
        /// Allow this status message for advance follow-up actions.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> AllowFollowUp { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AllowFollowUp); } }

        /// <summary>
        /// [Required]
        /// When the status message is forward a date can be specified.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> HasDate { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.HasDate); } }

        /// <summary>
        /// [Required]
        /// When the status message is forward a time can be specified.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> HasTime { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.HasTime); } }

        /// <summary>
        /// [Required]
        /// Indicates if this status message is used for wrap-up.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> IsAfterCallWork { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsAfterCallWork); } }

        /// <summary>
        /// [Suggested]
        /// Indicates if this status message is the "do not disturb" status.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> IsDoNotDisturb { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsDoNotDisturb); } }

        /// <summary>
        /// [Suggested]
        /// Indicates if this status message supports office forward at some level.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> IsForward { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsForward); } }

        /// <summary>
        /// [Required]
        /// Indicates if this status message is countable/reportable.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> IsPersistent { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsPersistent); } }

        /// <summary>
        /// [Required]
        /// Indicates if this status message can be put into effect by the user.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, bool> IsUserSelectable { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsUserSelectable); } }

        /// <summary>
        /// [Required]
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, string> GroupTagKey { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.GroupTagKey); } }

        /// <summary>
        /// [Required]
        /// Localized messages for this status message.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, MultiLanguageString> MessageText { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, MultiLanguageString>>(Property.MessageText); } }

        /// <summary>
        /// [Required]
        /// Icon used with this status message.
        /// </summary>
        public GeneralConfigurationProperty<StatusMessageConfiguration.Property, string> Icon { get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Icon); } }

        /// <summary>
        /// Replacing the cache data changes what every property getter returns.
        /// </summary>
        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            // The lock is taken on the old instance before the field is replaced, so a second
            // setter can run at the same time once the field points to the new instance. The cast
            // throws InvalidCastException if the value is not StatusMessageConfigurationCacheData.
            set { lock (_CacheData) _CacheData = (StatusMessageConfigurationCacheData)value; }
        }

        /// <summary>
        /// The standard properties wrapper for this configuration object instance.
        /// </summary>
        public StandardProperties<StatusMessageConfiguration, StatusMessageConfiguration.Property> StandardProperties { get { return _StandardProperties; } }

        /// <summary>
        /// Gets the current list of properties that have been changed on this configuration object instance (through property assignment).
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged { get { return _CacheData.PropertiesChanged.AsReadOnly(); } }

        #endregion
    }
}
