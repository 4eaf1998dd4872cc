// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a flexible column lookup by id.
	/// </summary>
	internal class GetReportFlexibleColumnByIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportFlexibleColumn _ReportFlexibleColumn;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnByIdCompletedEventArgs (ReportFlexibleColumn reportFlexibleColumn, 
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
                        // A successful lookup must yield a column. Null is tolerated only
                        // alongside an error or a cancel.
                        Guard.ArgumentNotNull(reportFlexibleColumn, "reportFlexibleColumn");
					}
		
					// assign the properties
					_ReportFlexibleColumn = reportFlexibleColumn;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Tracing does not swallow the exception, which is rethrown as is.
					throw;
				}
			}
		}

		/// <summary>
		/// Result.
		/// </summary>
		public ReportFlexibleColumn Result
		{
			get
			{
				// Throws for failed or canceled calls instead of returning a possibly null column.
				RaiseExceptionIfNecessary();
				return _ReportFlexibleColumn;
			}
		}
	}
}
