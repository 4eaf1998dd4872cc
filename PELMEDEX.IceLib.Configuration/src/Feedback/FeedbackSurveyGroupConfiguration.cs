using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Feedback
{
    /// <summary>
    /// Represents an instance of a FeedbackSurveyGroupConfiguration.
    /// This object is used by administrator to keep track of which
    /// groups are allowed to modify feedback surveys.
    /// </summary>
    public class FeedbackSurveyGroupConfiguration : ListConfigurationObject
    {
        internal FeedbackSurveyGroupConfiguration(FeedbackSurveyGroupConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private FeedbackSurveyGroupConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The cast rejects cache data of another type; the lock covers only the reference
                // swap.
                lock (_CacheData)
                {
                    _CacheData = (FeedbackSurveyGroupConfigurationCacheData)value;
                }
            }
        }
        
        /// <summary>
        /// Rights are strings used to describe specific types of permissons that server objects may have.
        /// </summary>
        public static class Rights
        {
            static Rights()
            {
                // These generic strings match those used by the attribute map type, so a filter on
                // them is told apart only by the generic type argument.
                Admin = new RightsQueryFilter<FeedbackSurveyGroupConfiguration> { Xml = "AdminRight" };
                View = new RightsQueryFilter<FeedbackSurveyGroupConfiguration> { Xml = "ViewRight" };
            }
            /// <summary>
            /// Modify right to modify the configuration entry. This is
            /// used by security components.
            /// </summary>
            public static RightsQueryFilter<FeedbackSurveyGroupConfiguration> Admin { get; private set; }
            /// <summary>
            /// View right to view the configuration entry. This is used in
            /// display name rights.
            /// </summary>
            public static RightsQueryFilter<FeedbackSurveyGroupConfiguration> View { get; private set; }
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
            /// Required property used for querying and filtering on the display name so that
            /// the UI can show it in the list.
            /// </summary>
            DisplayName = 0,
            /// <summary>
            /// Required property used to query and save this configuration object. This will
            /// be a unique id based on the configuration object type. For example, interactions
            /// use a number rather than a guid.
            /// </summary>
            Id = 1,
        }
        
    }
    /// <summary>
    /// Provides a list of represent an instance of a FeedbackSurveyGroupConfiguration.
    /// </summary>
    public class FeedbackSurveyGroupConfigurationList : DynamicConfigurationList<FeedbackSurveyGroupConfiguration, FeedbackSurveyGroupConfiguration.Property>
    {
        /// <summary>
        /// Constructor for a new or existing query.
        /// </summary>
        public FeedbackSurveyGroupConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
