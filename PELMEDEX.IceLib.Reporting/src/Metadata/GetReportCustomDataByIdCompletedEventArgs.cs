// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a custom data lookup by id.
	/// </summary>
	internal class GetReportCustomDataByIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportCustomData _ReportCustomData;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataByIdCompletedEventArgs (ReportCustomData reportCustomData, 
			global::System.Exception error, 
			bool canceled, 
			object userState)
			: base(error, canceled, userState)
		{
			unchecked
			{
				try
				{
					// validate non null parameters based on the underlying error criteria
					if (!canceled && error == null)
					{
                        // A success must carry custom data. A null result is tolerated only for
                        // failed or canceled calls.
                        Guard.ArgumentNotNull(reportCustomData, "reportCustomData");
					}
		
					// assign the properties
					_ReportCustomData = reportCustomData;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Logged under the reporting topic and rethrown unchanged.
					throw;
				}
			}
		}

		/// <summary>
		/// Result.
		/// </summary>
		public ReportCustomData Result
		{
			get
			{
				// Raises the stored error or the cancellation before any result is returned.
				RaiseExceptionIfNecessary();
				return _ReportCustomData;
			}
		}
	}
}
