/*
 * Binds the generic watched-objects cache to report flexible column configurations. Each handler
 * override calls a generic helper in the base class with
 * ReportFlexibleColumnConfigurationCacheData as the type argument. That way the shared handling of
 * found, cache, watch, update and remove messages works with that concrete data type. The class
 * keeps no state and adds no logic beyond this forwarding.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportFlexibleColumnConfigurationCache : ConfigurationWatchedObjectsCache<ReportFlexibleColumnConfiguration, ReportFlexibleColumnConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// Forwards the configuration manager to the base constructor only.
		/// </summary>
		public ReportFlexibleColumnConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportFlexibleColumnConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportFlexibleColumnConfiguration, ReportFlexibleColumnConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument selects the base's generic overload. Dropping it would
			// resolve to this override and cause endless recursion.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportFlexibleColumnConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportFlexibleColumnConfiguration, ReportFlexibleColumnConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type used by the watch path.
			HandleObjectsToCacheImplStandard<ReportFlexibleColumnConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportFlexibleColumnConfiguration, ReportFlexibleColumnConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportFlexibleColumnConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// These two handlers receive just the string, with no watcher involved.
			HandleObjectsUpdatedMessageImplStandard<ReportFlexibleColumnConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportFlexibleColumnConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
