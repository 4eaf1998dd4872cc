/*
 * Ties the generic watched-objects cache to report log configuration by forwarding every handler
 * to a base helper with ReportLogConfigurationCacheData as the type argument. Each handler passes
 * its XML string on unchanged, and its watcher where it has one, so nothing is done here beyond
 * choosing the data type.
 */
namespace PELMEDEX.IceLib.Configuration
{
	#region Using Directives

	using System.Collections.Generic;

	#endregion

	internal class ReportLogConfigurationCache : ConfigurationWatchedObjectsCache<ReportLogConfiguration, ReportLogConfiguration.Property>
	{
		// For documentation - see IConfigurationWatchedObjectsCachable
		public ReportLogConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override IEnumerable<ReportLogConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportLogConfiguration, ReportLogConfiguration.Property> watcher, string xmlString)
		{
			// This is the only handler that returns results, and it returns the base sequence as
			// it is.
			return base.HandleObjectsFoundMessageReturnResultsImpl<ReportLogConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportLogConfiguration, ReportLogConfiguration.Property> cacher, string xmlString)
		{
			// The cache request uses the Standard helper with the same two arguments as the watch
			// request below.
			base.HandleObjectsToCacheImplStandard<ReportLogConfigurationCacheData>(cacher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportLogConfiguration, ReportLogConfiguration.Property> watcher, string xmlString)
		{
			base.HandleObjectsToWatchImplStandard<ReportLogConfigurationCacheData>(watcher, xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Updates carry only XML, so no watcher takes part.
			base.HandleObjectsUpdatedMessageImplStandard<ReportLogConfigurationCacheData>(xmlString);
		}

		// For documentation - see IConfigurationWatchedObjectsCachable
		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			// Removals likewise pass only the XML string.
			base.HandleObjectsRemovedMessageImplStandard<ReportLogConfigurationCacheData>(xmlString);
		}
	}
}
