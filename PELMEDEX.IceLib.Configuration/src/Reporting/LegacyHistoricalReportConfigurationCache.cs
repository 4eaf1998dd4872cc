/*
 * Connects the generic watched-objects cache to legacy historical report configurations. Each of
 * the five handler overrides calls a generic helper in the base class with
 * LegacyHistoricalReportConfigurationCacheData as the type argument. That cache-data type declares
 * four standard property definitions, which the shared helpers work with. No state is kept here
 * beyond what the base holds.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class LegacyHistoricalReportConfigurationCache : ConfigurationWatchedObjectsCache<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// The configuration manager is handed to the base unchanged.
		/// </summary>
		public LegacyHistoricalReportConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<LegacyHistoricalReportConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property> watcher, string xmlString)
		{
			// The explicit type argument binds this call to the base's generic overload. Removing
			// it would make the method call itself and recurse endlessly.
			return HandleObjectsFoundMessageReturnResultsImpl<LegacyHistoricalReportConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter is the same watcher type used by the found and watch paths.
			HandleObjectsToCacheImplStandard<LegacyHistoricalReportConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<LegacyHistoricalReportConfiguration, LegacyHistoricalReportConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<LegacyHistoricalReportConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Update and remove receive only the string, so they never touch a watcher.
			HandleObjectsUpdatedMessageImplStandard<LegacyHistoricalReportConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<LegacyHistoricalReportConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
