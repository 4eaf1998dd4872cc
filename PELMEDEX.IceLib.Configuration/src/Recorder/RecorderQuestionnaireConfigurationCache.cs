/*
 * Adapts the generic watched-objects cache to recorder questionnaire configurations. Each
 * message-handling override passes its watcher and string unchanged to a generic helper in the
 * base class. RecorderQuestionnaireConfigurationCacheData is the type argument for every helper,
 * so all five paths share one cache-data type. The class keeps no state of its own.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration.Recorder
{
	#region Partial Class

	internal class RecorderQuestionnaireConfigurationCache : ConfigurationWatchedObjectsCache<RecorderQuestionnaireConfiguration, RecorderQuestionnaireConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// The configuration manager goes straight to the base constructor, and nothing else is set
		/// up here.
		/// </summary>
		public RecorderQuestionnaireConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<RecorderQuestionnaireConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<RecorderQuestionnaireConfiguration, RecorderQuestionnaireConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument selects the base class's generic overload. Without it,
			// the call would resolve to this override and recurse without end.
			return HandleObjectsFoundMessageReturnResultsImpl<RecorderQuestionnaireConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<RecorderQuestionnaireConfiguration, RecorderQuestionnaireConfiguration.Property> cacher, string xmlString)
		{
			// Cache requests use the same cache-data type as the found, watch, update and remove
			// paths.
			HandleObjectsToCacheImplStandard<RecorderQuestionnaireConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<RecorderQuestionnaireConfiguration, RecorderQuestionnaireConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<RecorderQuestionnaireConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<RecorderQuestionnaireConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<RecorderQuestionnaireConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
