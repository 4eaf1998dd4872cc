/*
 * Holds per-object data for historical report configurations, starting each instance with an empty
 * property-definition dictionary. It also builds wrappers and clones from that data.
 */
using System.Collections.Generic;
using PELMEDEX.IceLib.Interactions;


namespace PELMEDEX.IceLib.Configuration.Reporting
{
	#region Partial Class

	internal class HistoricalReportConfigurationCacheData : CacheData<HistoricalReportConfiguration, HistoricalReportConfiguration.Property>
	{
		/// <summary>
		/// Returns a fresh empty dictionary on each call, so instances never share one.
		/// </summary>
		internal static Dictionary<string, ConfigurationPropertyDefinition<HistoricalReportConfiguration.Property>> LazyInitializePropertyCollection()
		{
			return new Dictionary<string, ConfigurationPropertyDefinition<HistoricalReportConfiguration.Property>>();
		}

		#region Public Methods

		public HistoricalReportConfigurationCacheData()
			: base(LazyInitializePropertyCollection())
		{
		}

		public HistoricalReportConfigurationCacheData(HistoricalReportConfigurationCacheData copy)
			: base(copy)
		{
		}

		public override HistoricalReportConfiguration GetWrapperObject()
		{
			// Builds a new wrapper around this instance on every call.
			return new HistoricalReportConfiguration(this);
		}

		public override object Clone()
		{
			// Clone uses the copy constructor, so the result stays a
			// HistoricalReportConfigurationCacheData.
			return new HistoricalReportConfigurationCacheData(this);
		}

		#endregion

		#region Non-Public

		#endregion
	}

	#endregion
}
