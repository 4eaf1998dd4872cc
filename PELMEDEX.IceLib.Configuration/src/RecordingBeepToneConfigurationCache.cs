/*
 * Connects the generic watched-objects cache to recording beep tone configuration, with
 * RecordingBeepToneConfigurationCacheData as the type argument for every base helper call. Each
 * override passes on its XML string, and its watcher where it has one, without changes. The choice
 * of data type is the only work done here.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System.Collections.Generic;

	#endregion

	internal class RecordingBeepToneConfigurationCache : ConfigurationWatchedObjectsCache<RecordingBeepToneConfiguration, RecordingBeepToneConfiguration.Property>
	{
		// For documentation - see IConfigurationWatchedObjectsCachable
		public RecordingBeepToneConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override IEnumerable<RecordingBeepToneConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<RecordingBeepToneConfiguration, RecordingBeepToneConfiguration.Property> watcher, string xmlString)
		{
			// Returns the sequence from the generic base overload as it is. The type argument
			// decides which cache data class the found objects are built from.
			return base.HandleObjectsFoundMessageReturnResultsImpl<RecordingBeepToneConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<RecordingBeepToneConfiguration, RecordingBeepToneConfiguration.Property> cacher, string xmlString)
		{
			// Cache and watch requests differ only in which Standard base helper receives the same
			// two arguments.
			base.HandleObjectsToCacheImplStandard<RecordingBeepToneConfigurationCacheData>(cacher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<RecordingBeepToneConfiguration, RecordingBeepToneConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<RecordingBeepToneConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Updates and removals are handled from the XML content alone, and no watcher is
			// passed.
			base.HandleObjectsUpdatedMessageImplStandard<RecordingBeepToneConfigurationCacheData>(xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			base.HandleObjectsRemovedMessageImplStandard<RecordingBeepToneConfigurationCacheData>(xmlString);
		}
	}
}
