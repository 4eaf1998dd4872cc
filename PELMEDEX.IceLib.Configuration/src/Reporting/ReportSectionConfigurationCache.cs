/*
 * Binds the watched-objects cache to report section configurations. Each handler override forwards
 * unchanged arguments to a generic base-class helper, with ReportSectionConfigurationCacheData as
 * the type argument. The shared found, cache, watch, update and remove logic therefore uses that
 * concrete data type. The class holds no state of its own.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportSectionConfigurationCache : ConfigurationWatchedObjectsCache<ReportSectionConfiguration, ReportSectionConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// Only passes the configuration manager on to the base constructor.
		/// </summary>
		public ReportSectionConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportSectionConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportSectionConfiguration, ReportSectionConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument targets the base's generic overload. Without it, this
			// override would call itself and never return.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportSectionConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportSectionConfiguration, ReportSectionConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type as the watch handler.
			HandleObjectsToCacheImplStandard<ReportSectionConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportSectionConfiguration, ReportSectionConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportSectionConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and remove take the string without any watcher.
			HandleObjectsUpdatedMessageImplStandard<ReportSectionConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportSectionConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
