/*
 * Connects the generic watched-objects cache to response management document configuration. Every
 * handler forwards to a base helper with ResponseManagementDocumentConfigurationCacheData as the
 * type argument. The XML string, and the watcher where there is one, are passed on unchanged, so
 * the only decision made here is which cache data class the base works with.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System.Collections.Generic;

	#endregion

	internal class ResponseManagementDocumentConfigurationCache : ConfigurationWatchedObjectsCache<ResponseManagementDocumentConfiguration, ResponseManagementDocumentConfiguration.Property>
	{
		// For documentation - see IConfigurationWatchedObjectsCachable
		public ResponseManagementDocumentConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override IEnumerable<ResponseManagementDocumentConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ResponseManagementDocumentConfiguration, ResponseManagementDocumentConfiguration.Property> watcher, string xmlString)
		{
			// This is the only handler with a result. It uses the generic overload of the same
			// name and returns that sequence without changing it.
			return base.HandleObjectsFoundMessageReturnResultsImpl<ResponseManagementDocumentConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ResponseManagementDocumentConfiguration, ResponseManagementDocumentConfiguration.Property> cacher, string xmlString)
		{
			// The parameter is named cacher, but it has the same watcher interface type as in the
			// watch handler.
			base.HandleObjectsToCacheImplStandard<ResponseManagementDocumentConfigurationCacheData>(cacher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ResponseManagementDocumentConfiguration, ResponseManagementDocumentConfiguration.Property> watcher, string xmlString)
		{
			// The watch request differs from the cache request only in the Standard helper it
			// calls.
			base.HandleObjectsToWatchImplStandard<ResponseManagementDocumentConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update messages pass only the XML string, and no watcher takes part.
			base.HandleObjectsUpdatedMessageImplStandard<ResponseManagementDocumentConfigurationCacheData>(xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			// Remove messages follow the same single-argument form as updates.
			base.HandleObjectsRemovedMessageImplStandard<ResponseManagementDocumentConfigurationCacheData>(xmlString);
		}
	}
}
