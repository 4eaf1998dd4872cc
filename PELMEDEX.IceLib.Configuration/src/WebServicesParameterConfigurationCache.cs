/*
 * Handles configuration messages for web services parameter objects by forwarding each one to a
 * generic helper in ConfigurationWatchedObjectsCache. The XML string, and the watcher when the
 * method takes one, pass through unchanged. The type argument
 * WebServicesParameterConfigurationCacheData tells the helper which cache data class to use, and
 * the class adds no state beyond what the base constructor receives.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Cache item that contains webservices consult parameter objects.
	/// </summary>
	internal class WebServicesParameterConfigurationCache : ConfigurationWatchedObjectsCache<WebServicesParameterConfiguration, WebServicesParameterConfiguration.Property>
	{
		public WebServicesParameterConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{}
		
		/// <summary>
		/// Unlike the other overrides, this one returns the helper's sequence of
		/// WebServicesParameterConfiguration objects unchanged to the caller.
		/// </summary>
		internal override IEnumerable<WebServicesParameterConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<WebServicesParameterConfiguration, WebServicesParameterConfiguration.Property> watcher, string xmlString)
		{
			return HandleObjectsFoundMessageReturnResultsImpl<WebServicesParameterConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<WebServicesParameterConfiguration, WebServicesParameterConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<WebServicesParameterConfigurationCacheData>(cacher, xmlString);
		}
		
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<WebServicesParameterConfiguration, WebServicesParameterConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<WebServicesParameterConfigurationCacheData>(watcher, xmlString);
		}
		
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<WebServicesParameterConfigurationCacheData>(xmlString);
		}
		
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<WebServicesParameterConfigurationCacheData>(xmlString);
		}
	}
}
