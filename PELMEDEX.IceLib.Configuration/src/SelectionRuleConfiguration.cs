namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Represents a single selection rule.
    /// </summary>
    public class SelectionRuleConfiguration : ListConfigurationObject
    {
        private SelectionRuleConfigurationCacheData _CacheData;
        private readonly StandardProperties<SelectionRuleConfiguration, Property> _StandardProperties;

        internal SelectionRuleConfiguration(SelectionRuleConfigurationCacheData cacheData)
            : base(cacheData.Id)
        {
            _CacheData = cacheData;

            _StandardProperties = new StandardProperties<SelectionRuleConfiguration, Property>(this);
        }

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // Locks the old cache data object, not the field, so a reader that locked the
                // previous instance is not interrupted partway; callers must never assign null
                // because the next set would lock on null.
                lock (_CacheData)
                {
                    _CacheData = (SelectionRuleConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Provides access to the StandardProperties object.
        /// </summary>
        public StandardProperties<SelectionRuleConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        #region Supporting Classes

        /// <summary>
        /// Defines right filters for Selection Rule objects.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Determines a user's ability to administrate the selection rule.
            /// </summary>
            public static RightsQueryFilter<SelectionRuleConfiguration> Admin { get; private set; }

            /// <summary>
            /// Determines a user's ability to view the selection rule.
            /// </summary>
            public static RightsQueryFilter<SelectionRuleConfiguration> View { get; private set; }

            /// <summary>
            /// The Xml strings name the server-side rights; View shares the generic "ViewRight"
            /// name, while Admin is specific to selection rules.
            /// </summary>
            static Rights()
            {
                Admin = new RightsQueryFilter<SelectionRuleConfiguration>
                    {
                        Xml = "AdminSelectionRules"
                    };
                View = new RightsQueryFilter<SelectionRuleConfiguration>
                    {
                        Xml = "ViewRight"
                    };
            }
        }

        /// <summary>
        /// Defines properties for a SelectionRule object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Display name of the object.
            /// </summary>
            DisplayName = 0,

            /// <summary>
            /// The identifier for the object.
            /// </summary>
            Id = 1,

            #region Standard Properties

            /// <summary>Indicates the object's creation date.</summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>Indicates the object's last modified date.</summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>Designates the object's notes.</summary>
            StandardProperties_Notes = 3002,

            /// <summary>Provides access to the custom attributes.</summary>
            StandardProperties_CustomAttributes = 3003

            #endregion
        };

        #endregion
    }
}
