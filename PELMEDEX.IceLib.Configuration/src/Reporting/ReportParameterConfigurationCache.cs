/*
 * Adapts the watched-objects cache to report parameter configurations. Each override passes its
 * watcher and string, or just the string, to a generic base-class helper.
 * ReportParameterConfigurationCacheData is the type argument in every case, so all five message
 * paths use one data type. No fields are declared here.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportParameterConfigurationCache : ConfigurationWatchedObjectsCache<ReportParameterConfiguration, ReportParameterConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// The configuration manager is forwarded to the base, and nothing else happens.
		/// </summary>
		public ReportParameterConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportParameterConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportParameterConfiguration, ReportParameterConfiguration.Property> watcher, string xmlString)
		{
			// The type argument makes this a call to the base's generic overload. Removing it
			// would make the method call itself.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportParameterConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportParameterConfiguration, ReportParameterConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter is the same watcher type that the found and watch paths take.
			HandleObjectsToCacheImplStandard<ReportParameterConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportParameterConfiguration, ReportParameterConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportParameterConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and remove handlers get only the string.
			HandleObjectsUpdatedMessageImplStandard<ReportParameterConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportParameterConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
