/*
 * Adapts the watched-objects cache to report custom data configurations. Each of the five
 * overrides forwards its arguments unchanged to a generic base-class helper. Every helper is given
 * ReportCustomDataConfigurationCacheData as its type argument, so the found, cache, watch, update
 * and remove paths agree on the data type. No state is declared here.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportCustomDataConfigurationCache : ConfigurationWatchedObjectsCache<ReportCustomDataConfiguration, ReportCustomDataConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// The configuration manager goes to the base class, and nothing else is initialized.
		/// </summary>
		public ReportCustomDataConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportCustomDataConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportCustomDataConfiguration, ReportCustomDataConfiguration.Property> watcher, string xmlString)
		{
			// This calls a different, generic overload in the base. Leaving out the type argument
			// would make the method call itself without end.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportCustomDataConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportCustomDataConfiguration, ReportCustomDataConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type as in the found and watch handlers.
			HandleObjectsToCacheImplStandard<ReportCustomDataConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportCustomDataConfiguration, ReportCustomDataConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportCustomDataConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and remove messages carry only the string.
			HandleObjectsUpdatedMessageImplStandard<ReportCustomDataConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportCustomDataConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
