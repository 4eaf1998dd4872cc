/*
 * Adapts the watched-objects cache to report table configurations. Each of the five overrides
 * calls a generic base-class helper with ReportTableConfigurationCacheData as the type argument.
 * This ties the shared message handling to that concrete data type. The class adds no fields and
 * no logic of its own.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportTableConfigurationCache : ConfigurationWatchedObjectsCache<ReportTableConfiguration, ReportTableConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// The configuration manager goes straight to the base constructor.
		/// </summary>
		public ReportTableConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportTableConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportTableConfiguration, ReportTableConfiguration.Property> watcher, string xmlString)
		{
			// The type argument selects the base's generic overload. Without it, this call would
			// resolve to itself and recurse.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportTableConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportTableConfiguration, ReportTableConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type as the watch path.
			HandleObjectsToCacheImplStandard<ReportTableConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportTableConfiguration, ReportTableConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportTableConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and remove messages carry only the string and no watcher.
			HandleObjectsUpdatedMessageImplStandard<ReportTableConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportTableConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
