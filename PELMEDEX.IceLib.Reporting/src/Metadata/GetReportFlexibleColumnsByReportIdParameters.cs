// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for fetching flexible columns by report id.
	/// </summary>
	internal class GetReportFlexibleColumnsByReportIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnsByReportIdParameters (Guid reportId)
		{
			unchecked
			{
				try
				{
					// Always passes for a Guid. An empty id is not rejected here.
					Guard.ArgumentNotNull(reportId, "reportId");

					ReportId = reportId;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Logged under the reporting topic and passed on.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnsByReportIdParameters (Guid reportId,
			bool refreshCache)
		{
			// Overload that also records whether the cache should be refreshed.
			unchecked
			{
				try
				{
					Guard.ArgumentNotNull(reportId, "reportId");

					ReportId = reportId;
					// The one-argument constructor leaves this false.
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
				return string.Format("GetReportFlexibleColumnsByReportIdParameters: {0}","ReportId="+ReportId+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
