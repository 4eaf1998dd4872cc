using System;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Feedback
{
    /// <summary>
    /// Represents an instance of a FeedbackSurveyConfiguration.
    /// </summary>
    public class FeedbackSurveyConfiguration : ListConfigurationObject
    {
        internal FeedbackSurveyConfiguration(FeedbackSurveyConfigurationCacheData cacheData) :
            base((cacheData.Id))
        {
            _CacheData = cacheData;
        }
        private FeedbackSurveyConfigurationCacheData _CacheData;
        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                // The swap is locked on the old instance, so the lock is only effective between
                // setters that share that instance.
                lock (_CacheData)
                {
                    _CacheData = (FeedbackSurveyConfigurationCacheData)value;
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
                // Three distinct rights: Modify and View are survey-specific strings, and Admin
                // names the survey object type. A check for one does not imply the others.
                Modify = new RightsQueryFilter<FeedbackSurveyConfiguration> { Xml = "ModifyFeedbackSurveys" };
                Admin = new RightsQueryFilter<FeedbackSurveyConfiguration> { Xml = "AdminRightCSSurvey" };
                View = new RightsQueryFilter<FeedbackSurveyConfiguration> { Xml = "ViewFeedbackSurveys" };
            }
            /// <summary>
            /// Modify right needed for modifying surveys feedback survey
            /// in i3 filtering in i3 administrator. This is used by security components.
            /// </summary>
            public static RightsQueryFilter<FeedbackSurveyConfiguration> Modify { get; private set; }
            /// <summary>
            /// Modify Right specific to Feedback Survey Object.
            /// Need this per feedback survey object in order to
            /// query properly in i3 administrator.
            /// </summary>
            public static RightsQueryFilter<FeedbackSurveyConfiguration> Admin { get; private set; }
            /// <summary>
            /// View right to view the configuration entry. This is used in
            /// the display name right.
            /// </summary>
            public static RightsQueryFilter<FeedbackSurveyConfiguration> View { get; private set; }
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
    /// Provides a list of represent an instance of a FeedbackSurveyConfiguration.
    /// </summary>
    public class FeedbackSurveyConfigurationList : DynamicConfigurationList<FeedbackSurveyConfiguration, FeedbackSurveyConfiguration.Property>
    {
        /// <summary>
        /// Constructor for a new or existing query.
        /// </summary>
        public FeedbackSurveyConfigurationList(ConfigurationManager configurationManager) :
            base(configurationManager) { }
    }
}
