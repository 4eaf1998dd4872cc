/*
 * Specializes the watched-objects cache for report category configurations. Each handler override
 * delegates to a generic base-class helper with ReportCategoryConfigurationCacheData as the type
 * argument. That fixes which concrete data type the shared found, cache, watch, update and remove
 * logic uses. The class adds no fields or extra steps of its own.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportCategoryConfigurationCache : ConfigurationWatchedObjectsCache<ReportCategoryConfiguration, ReportCategoryConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// Only passes the configuration manager to the base constructor.
		/// </summary>
		public ReportCategoryConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportCategoryConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportCategoryConfiguration, ReportCategoryConfiguration.Property> watcher, string xmlString)
		{
			// The type argument routes this call to the base's generic overload. Without it, the
			// call would resolve to this override and recurse.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportCategoryConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportCategoryConfiguration, ReportCategoryConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type as in the watch path.
			HandleObjectsToCacheImplStandard<ReportCategoryConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportCategoryConfiguration, ReportCategoryConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportCategoryConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Updates and removals take only the string and no watcher.
			HandleObjectsUpdatedMessageImplStandard<ReportCategoryConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportCategoryConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
