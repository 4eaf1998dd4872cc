/*
 * Specializes the watched-objects cache for historical report configurations. Found, cache, watch,
 * update and remove messages all go to the base class's generic helpers. Each helper gets
 * HistoricalReportConfigurationCacheData as its type argument, so the shared handling works with
 * that one concrete data type. No fields are declared, and any shared state lives in the base.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class HistoricalReportConfigurationCache : ConfigurationWatchedObjectsCache<HistoricalReportConfiguration, HistoricalReportConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// Only forwards the configuration manager to the base class.
		/// </summary>
		public HistoricalReportConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<HistoricalReportConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<HistoricalReportConfiguration, HistoricalReportConfiguration.Property> watcher, string xmlString)
		{
			// The type argument makes this a call to the base's generic overload rather than to
			// this override. Without it, the call would recurse.
			return HandleObjectsFoundMessageReturnResultsImpl<HistoricalReportConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// The parameter is named cacher here but has the same watcher type as in the found and
		/// watch handlers.
		/// </summary>
		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<HistoricalReportConfiguration, HistoricalReportConfiguration.Property> cacher, string xmlString)
		{
			HandleObjectsToCacheImplStandard<HistoricalReportConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<HistoricalReportConfiguration, HistoricalReportConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<HistoricalReportConfigurationCacheData>(watcher, xmlString);
		}

		/// <summary>
		/// Update and remove messages carry only the string, with no watcher.
		/// </summary>
		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			HandleObjectsUpdatedMessageImplStandard<HistoricalReportConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<HistoricalReportConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
