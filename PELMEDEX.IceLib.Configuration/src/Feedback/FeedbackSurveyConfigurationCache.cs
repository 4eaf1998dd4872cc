using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Feedback
{
    class FeedbackSurveyConfigurationCache : ConfigurationWatchedObjectsCache<FeedbackSurveyConfiguration, FeedbackSurveyConfiguration.Property>
    {
        public FeedbackSurveyConfigurationCache(ConfigurationManager configurationManager)
            : base(configurationManager)
        { }

        internal override IEnumerable<FeedbackSurveyConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<FeedbackSurveyConfiguration, FeedbackSurveyConfiguration.Property> watcher, string xmlString)
        {
            // The type argument picks the generic base overload with this name, which prevents the
            // call from re-entering this override.
            return HandleObjectsFoundMessageReturnResultsImpl<FeedbackSurveyConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<FeedbackSurveyConfiguration, FeedbackSurveyConfiguration.Property> cacher, string xmlString)
        {
            HandleObjectsToCacheImplStandard<FeedbackSurveyConfigurationCacheData>(cacher, xmlString);
        }

        internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<FeedbackSurveyConfiguration, FeedbackSurveyConfiguration.Property> watcher, string xmlString)
        {
            HandleObjectsToWatchImplStandard<FeedbackSurveyConfigurationCacheData>(watcher, xmlString);
        }

        internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
        {
            // Update messages bring no watcher, so only the XML is forwarded.
            HandleObjectsUpdatedMessageImplStandard<FeedbackSurveyConfigurationCacheData>(xmlString);
        }

        internal override void HandleObjectsRemovedMessageImpl(string xmlString)
        {
            HandleObjectsRemovedMessageImplStandard<FeedbackSurveyConfigurationCacheData>(xmlString);
        }
    }

    class FeedbackSurveyConfigurationCacheData : CacheData<FeedbackSurveyConfiguration, FeedbackSurveyConfiguration.Property>
    {
        internal static Dictionary<string, ConfigurationPropertyDefinition<FeedbackSurveyConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The initializer has no entries, so each call returns a new empty map.
            var propertyNames = new Dictionary<string, ConfigurationPropertyDefinition<FeedbackSurveyConfiguration.Property>>()
				{
				};
            return propertyNames;
        }
        public FeedbackSurveyConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }
        public FeedbackSurveyConfigurationCacheData(FeedbackSurveyConfigurationCacheData copy)
            : base(copy)
        {
        }
        public override FeedbackSurveyConfiguration GetWrapperObject()
        {
            return new FeedbackSurveyConfiguration(this);
        }
        public override object Clone()
        {
            // Clone builds its result through the copy constructor, which passes this instance to
            // the base.
            return new FeedbackSurveyConfigurationCacheData(this);
        }
    }
}
