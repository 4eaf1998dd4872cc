/*
 * Specializes the watched-objects cache for report master configurations. All five
 * message-handling overrides delegate to generic base-class helpers. Each helper receives
 * ReportMasterConfigurationCacheData as the type argument, so they share one concrete data type.
 * Fields and any shared state belong to the base class.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportMasterConfigurationCache : ConfigurationWatchedObjectsCache<ReportMasterConfiguration, ReportMasterConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// Only hands the configuration manager to the base.
		/// </summary>
		public ReportMasterConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportMasterConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportMasterConfiguration, ReportMasterConfiguration.Property> watcher, string xmlString)
		{
			// Without the type argument this call would bind to this same override and recurse.
			// With it, the call reaches the base's generic overload.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportMasterConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportMasterConfiguration, ReportMasterConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type as in the other watcher-taking
			// handlers.
			HandleObjectsToCacheImplStandard<ReportMasterConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportMasterConfiguration, ReportMasterConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportMasterConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and remove work from the string alone.
			HandleObjectsUpdatedMessageImplStandard<ReportMasterConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportMasterConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
