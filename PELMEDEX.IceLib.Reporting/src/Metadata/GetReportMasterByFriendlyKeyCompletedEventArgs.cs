// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a report lookup by friendly key within a parent.
	/// </summary>
	internal class GetReportMasterByFriendlyKeyCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportMaster _ReportMaster;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMasterByFriendlyKeyCompletedEventArgs (ReportMaster reportMaster, 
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
                        // A successful lookup must return a report. Null is tolerated only for
                        // failed or canceled calls.
                        Guard.ArgumentNotNull(reportMaster, "reportMaster");
					}
		
					// assign the properties
					_ReportMaster = reportMaster;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Traced and rethrown unchanged.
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
				// Throws on error or cancel rather than handing back a missing report.
				RaiseExceptionIfNecessary();
				return _ReportMaster;
			}
		}
	}
}
