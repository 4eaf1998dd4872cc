// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a report section lookup by id.
	/// </summary>
	internal class GetReportSectionByIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportSection _ReportSection;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportSectionByIdCompletedEventArgs (ReportSection reportSection, 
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
                        // A successful lookup must return a section. Null is tolerated only
                        // alongside an error or a cancel.
                        Guard.ArgumentNotNull(reportSection, "reportSection");
					}
		
					// assign the properties
					_ReportSection = reportSection;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Logged under the reporting topic and rethrown.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public ReportSection Result
		{
			get
			{
				// Raises the stored error or the cancellation rather than returning a missing
				// section.
				RaiseExceptionIfNecessary();
				return _ReportSection;
			}
		}
	}
}
