/*
 * Connects report configuration objects to the generic watched-objects cache. Each handler takes
 * the XML text of one message and passes it unchanged to the base routine for that message kind,
 * with ServerReportConfigurationConfigurationCacheData as the type argument. Found, cache and
 * watch messages also pass along the watcher, while updates and removals pass only the XML.
 */
using System.Collections.Generic;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// A cache used for specifically caching or watching multiple ServerReportConfigurationConfiguration objects.
	/// </summary>
	internal class ServerReportConfigurationConfigurationCache : ConfigurationWatchedObjectsCache<ServerReportConfigurationConfiguration, ServerReportConfigurationConfiguration.Property>
	{
		/// <summary>
		/// The manager goes to the base constructor untouched, and no other state is set up.
		/// </summary>
		public ServerReportConfigurationConfigurationCache(ConfigurationManager configurationManager) : base(configurationManager)
		{
		}

		
		internal override IEnumerable<ServerReportConfigurationConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ServerReportConfigurationConfiguration, ServerReportConfigurationConfiguration.Property> watcher, string xmlString)
		{
			// Resolves to the generic overload, so this is a plain hand-off rather than recursion,
			// and the returned sequence is passed back unchanged.
			return HandleObjectsFoundMessageReturnResultsImpl<ServerReportConfigurationConfigurationCacheData>(watcher, xmlString);
		}
		

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ServerReportConfigurationConfiguration, ServerReportConfigurationConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<ServerReportConfigurationConfigurationCacheData>(cacher, xmlString);
		}


		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ServerReportConfigurationConfiguration, ServerReportConfigurationConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ServerReportConfigurationConfigurationCacheData>(watcher, xmlString);
		}


		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<ServerReportConfigurationConfigurationCacheData>(xmlString);
		}


		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ServerReportConfigurationConfigurationCacheData>(xmlString);
		}
	}
}
