/*
 * Binds streaming audio monitor profile objects to the shared watched-objects cache. Each override
 * receives one message as an XML string and hands it to the base routine for that kind of message,
 * naming StreamingAudioMonitorProfileConfigurationCacheData as the type argument. Found, cache and
 * watch messages come with the watcher involved, while update and removal messages come with XML
 * only.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A cache used for specifically caching or watching multiple streaming audio monitor profiles objects.
	/// </summary>
	internal class StreamingAudioMonitorProfileConfigurationCache : ConfigurationWatchedObjectsCache<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property>
	{
		/// <summary>
		/// Just passes the manager on to the base cache.
		/// </summary>
		public StreamingAudioMonitorProfileConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}


		internal override IEnumerable<StreamingAudioMonitorProfileConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument selects the generic overload, so this method does not
			// call itself.
			return HandleObjectsFoundMessageReturnResultsImpl<StreamingAudioMonitorProfileConfigurationCacheData>(watcher, xmlString);
		}
		

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<StreamingAudioMonitorProfileConfigurationCacheData>(cacher, xmlString);
		}


		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<StreamingAudioMonitorProfileConfiguration, StreamingAudioMonitorProfileConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<StreamingAudioMonitorProfileConfigurationCacheData>(watcher, xmlString);
		}


		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<StreamingAudioMonitorProfileConfigurationCacheData>(xmlString);
		}


		/// <summary>
		/// Removal takes no watcher, so it is handled from the XML alone.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<StreamingAudioMonitorProfileConfigurationCacheData>(xmlString);
		}
	}
}
