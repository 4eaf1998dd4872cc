// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a report parameter lookup by friendly key.
	/// </summary>
	internal class GetReportParameterByFriendlyKeyCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportParameter _ReportParameter;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParameterByFriendlyKeyCompletedEventArgs (ReportParameter reportParameter, 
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
                        // A successful lookup must return a parameter. Null is tolerated only with
                        // an error or a cancel.
                        Guard.ArgumentNotNull(reportParameter, "reportParameter");
					}
		
					// assign the properties
					_ReportParameter = reportParameter;				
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
		public ReportParameter Result
		{
			get
			{
				// Raises the stored error or the cancellation before any parameter is handed out.
				RaiseExceptionIfNecessary();
				return _ReportParameter;
			}
		}
	}
}
