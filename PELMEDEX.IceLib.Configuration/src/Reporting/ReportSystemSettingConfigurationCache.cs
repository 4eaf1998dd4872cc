/*
 * Specializes the watched-objects cache for report system setting configurations. Every handler
 * override delegates to a generic helper in the base class. Each helper is given
 * ReportSystemSettingConfigurationCacheData as its type argument, so all five message paths share
 * one concrete data type. No fields are declared, and the class does nothing beyond forwarding.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class ReportSystemSettingConfigurationCache : ConfigurationWatchedObjectsCache<ReportSystemSettingConfiguration, ReportSystemSettingConfiguration.Property>
	{
		#region Public Methods

		/// <summary>
		/// Hands the configuration manager to the base, and nothing else is set up.
		/// </summary>
		public ReportSystemSettingConfigurationCache(ConfigurationManager configurationManager)
			: base(configurationManager)
		{
		}

		#endregion

		#region Internal Methods

		internal override IEnumerable<ReportSystemSettingConfiguration> HandleObjectsFoundMessageReturnResultsImpl(IConfigurationWatcher<ReportSystemSettingConfiguration, ReportSystemSettingConfiguration.Property> watcher, string xmlString)
		{
			// The type argument routes this to the base's generic overload. Omitting it would
			// resolve to this override and recurse endlessly.
			return HandleObjectsFoundMessageReturnResultsImpl<ReportSystemSettingConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsToCacheImpl(IConfigurationWatcher<ReportSystemSettingConfiguration, ReportSystemSettingConfiguration.Property> cacher, string xmlString)
		{
			// The cacher parameter has the same watcher type as in the found and watch paths.
			HandleObjectsToCacheImplStandard<ReportSystemSettingConfigurationCacheData>(cacher, xmlString);
		}

		internal override void HandleObjectsToWatchImpl(IConfigurationWatcher<ReportSystemSettingConfiguration, ReportSystemSettingConfiguration.Property> watcher, string xmlString)
		{
			HandleObjectsToWatchImplStandard<ReportSystemSettingConfigurationCacheData>(watcher, xmlString);
		}

		internal override void HandleObjectsUpdatedMessageImpl(string xmlString)
		{
			// Updates and removals are handled from the string alone.
			HandleObjectsUpdatedMessageImplStandard<ReportSystemSettingConfigurationCacheData>(xmlString);
		}

		internal override void HandleObjectsRemovedMessageImpl(string xmlString)
		{
			HandleObjectsRemovedMessageImplStandard<ReportSystemSettingConfigurationCacheData>(xmlString);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
