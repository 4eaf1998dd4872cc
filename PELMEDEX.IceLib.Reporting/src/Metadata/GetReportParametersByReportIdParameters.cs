// NOTE: This is generated code, do not modify!
using System;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Immutable input for fetching parameters by report id.
	/// </summary>
	internal class GetReportParametersByReportIdParameters
	{
		#region Constructors and Destructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParametersByReportIdParameters (Guid reportId)
		{
			unchecked
			{
				try
				{
					// Always passes for a Guid, so an empty report id is allowed.
					Guard.ArgumentNotNull(reportId, "reportId");

					ReportId = reportId;
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Traced under the reporting topic, then rethrown.
					throw;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParametersByReportIdParameters (Guid reportId,
			bool refreshCache)
		{
			unchecked
			{
				// An exception from this overload is not traced here, unlike the one-argument
				// constructor.
				Guard.ArgumentNotNull(reportId, "reportId");

				ReportId = reportId;
				// Left false when the one-argument constructor is used.
				RefreshCache = refreshCache;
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
				// Trace text, such as "ReportId=<guid>, RefreshCache=True".
				return string.Format("GetReportParametersByReportIdParameters: {0}","ReportId="+ReportId+", "+
	"RefreshCache="+RefreshCache);
			}
		}
		#endregion
	}
}
