/*
 * Routes configuration messages about voice module objects to the shared handlers in
 * ConfigurationWatchedObjectsCache. Each override passes its XML string, and the watcher where one
 * is taken, unchanged to a generic base helper. The type argument
 * VoiceModuleConfigurationCacheData sets which cache data class that helper works with.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cache class for the cache data of type VoiceModule.
	/// </summary>
	internal class VoiceModuleConfigurationCache : ConfigurationWatchedObjectsCache<VoiceModuleConfiguration, VoiceModuleConfiguration.Property>
	{
		/// <summary>
		/// The manager is only handed to the base constructor; this class keeps no state of its
		/// own.
		/// </summary>
		public VoiceModuleConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{}
		
		internal override IEnumerable<VoiceModuleConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<VoiceModuleConfiguration, VoiceModuleConfiguration.Property> watcher, string xmlString)
		{			
			return HandleObjectsFoundMessageReturnResultsImpl<VoiceModuleConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<VoiceModuleConfiguration, VoiceModuleConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<VoiceModuleConfigurationCacheData>(cacher, xmlString);
		}
		
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<VoiceModuleConfiguration, VoiceModuleConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<VoiceModuleConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<VoiceModuleConfigurationCacheData>(xmlString);
		}
		
		/// <summary>
		/// Removal uses the Standard helper, not the WithSubObject variant that
		/// WorkgroupConfigurationCache calls.
		/// </summary>
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<VoiceModuleConfigurationCacheData>(xmlString);
		}
	}
}
