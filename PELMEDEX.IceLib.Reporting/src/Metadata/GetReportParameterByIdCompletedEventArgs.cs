// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a report parameter lookup by id.
	/// </summary>
	internal class GetReportParameterByIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportParameter _ReportParameter;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParameterByIdCompletedEventArgs (ReportParameter reportParameter, 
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
                        // Success requires a parameter. A null result is accepted only for failed
                        // or canceled calls.
                        Guard.ArgumentNotNull(reportParameter, "reportParameter");
					}
		
					// assign the properties
					_ReportParameter = reportParameter;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Log, then rethrow the original exception.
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
				// Throws the error or the cancellation instead of returning a missing parameter.
				RaiseExceptionIfNecessary();
				return _ReportParameter;
			}
		}
	}
}
