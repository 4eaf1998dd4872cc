// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for fetching custom data by owning report id.
	/// </summary>
	internal class GetReportCustomDataByReportIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataByReportIdParameters (Guid reportId)
		{
			unchecked
			{
				try
				{
					// The value-type Guid always passes. An empty Guid is accepted as an id.
					Guard.ArgumentNotNull(reportId, "reportId");

					ReportId = reportId;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Traced, then rethrown with the original stack.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataByReportIdParameters (Guid reportId,
			bool refreshCache)
		{
			// Overload that adds the cache refresh flag.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(reportId, "reportId");

					ReportId = reportId;
					// Stays false unless this overload is used.
					RefreshCache = refreshCache;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					throw;
				}
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// ReportId.
		/// </summary>
		public Guid ReportId { get; private set; }
				/// <summary>
		/// RefreshCache.
		/// </summary>
		public bool RefreshCache { get; private set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// ToString: Override of Object.ToString().  Generates a string with the class name, and all parameters.
		/// </summary>
		public override string ToString ()
		{
			unchecked
			{
				// Trace string, such as "ReportId=<guid>, RefreshCache=True".
				return string.Format("GetReportCustomDataByReportIdParameters: {0}","ReportId="+ReportId+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
