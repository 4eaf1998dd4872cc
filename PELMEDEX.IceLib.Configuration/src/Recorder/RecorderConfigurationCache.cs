/*
 * Adapts the shared watched-objects cache to recorder configuration objects. The found, cache,
 * watch, updated and removed handlers each pass their arguments unchanged to the matching base
 * helper, typed with RecorderConfigurationCacheData. The class itself keeps no state.
 */
namespace PELMEDEX.IceLib.Configuration.Recorder
{
	internal class RecorderConfigurationCache : ConfigurationWatchedObjectsCache<RecorderConfiguration, RecorderConfiguration.Property>
	{
		public RecorderConfigurationCache(ConfigurationManager configurationManager) : 
				base(configurationManager)
		{
		}

		/// <summary>
		/// The results are exactly those produced by the base helper, typed as
		/// RecorderConfiguration.
		/// </summary>
		internal override System.Collections.Generic.IEnumerable<RecorderConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<RecorderConfiguration, RecorderConfiguration.Property> watcher, string xmlString)
		{
			return this.HandleObjectsFoundMessageReturnResultsImpl<RecorderConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<RecorderConfiguration, RecorderConfiguration.Property> cacher, string xmlString)
		{
			this.HandleObjectsToCacheImplStandard<RecorderConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<RecorderConfiguration, RecorderConfiguration.Property> watcher, string xmlString)
		{
			this.HandleObjectsToWatchImplStandard<RecorderConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			this.HandleObjectsUpdatedMessageImplStandard<RecorderConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			this.HandleObjectsRemovedMessageImplStandard<RecorderConfigurationCacheData>(xmlString);
		}
	}
}
