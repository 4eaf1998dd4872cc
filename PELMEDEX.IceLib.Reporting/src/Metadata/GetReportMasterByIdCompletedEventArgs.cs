// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a report lookup by id.
	/// </summary>
	internal class GetReportMasterByIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportMaster _ReportMaster;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMasterByIdCompletedEventArgs (ReportMaster reportMaster, 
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
                        // Success requires a report. A null result is accepted only alongside an
                        // error or a cancel.
                        Guard.ArgumentNotNull(reportMaster, "reportMaster");
					}
		
					// assign the properties
					_ReportMaster = reportMaster;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// The exception is logged under the reporting topic and rethrown.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public ReportMaster Result
		{
			get
			{
				// Throws the stored error or the cancellation before the report is returned.
				RaiseExceptionIfNecessary();
				return _ReportMaster;
			}
		}
	}
}
