using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Feedback
{
    class FeedbackSurveyGroupConfigurationCache : ConfigurationWatchedObjectsCache<FeedbackSurveyGroupConfiguration, FeedbackSurveyGroupConfiguration.Property>
    {
        /// <summary>
        /// The ConfigurationManager goes straight to the base constructor, and no other state is
        /// kept here.
        /// </summary>
        public FeedbackSurveyGroupConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<FeedbackSurveyGroupConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<FeedbackSurveyGroupConfiguration, FeedbackSurveyGroupConfiguration.Property> watcher, string xmlString)
        {
            // Because the generic argument is explicit, this binds to the base overload and not to
            // this override, so it does not recurse.
            return HandleObjectsFoundMessageReturnResultsImpl<FeedbackSurveyGroupConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<FeedbackSurveyGroupConfiguration, FeedbackSurveyGroupConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<FeedbackSurveyGroupConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<FeedbackSurveyGroupConfiguration, FeedbackSurveyGroupConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<FeedbackSurveyGroupConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            HandleObjectsUpdatedMessageImplStandard<FeedbackSurveyGroupConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<FeedbackSurveyGroupConfigurationCacheData>(xmlString);
        }
    }

    class FeedbackSurveyGroupConfigurationCacheData : CacheData<FeedbackSurveyGroupConfiguration, FeedbackSurveyGroupConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<FeedbackSurveyGroupConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer is empty, so the map reaches the base without any definitions.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<FeedbackSurveyGroupConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public FeedbackSurveyGroupConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public FeedbackSurveyGroupConfigurationCacheData(FeedbackSurveyGroupConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override FeedbackSurveyGroupConfiguration GetWrapperObject()
        {
            // Every call returns a distinct wrapper that refers to this data object.
            return new FeedbackSurveyGroupConfiguration(this);
        }
        public override object Clone()
        {
            return new FeedbackSurveyGroupConfigurationCacheData(this);
        }
    }
}
