// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a category lookup by id.
	/// </summary>
	internal class GetReportCategoryByIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportCategory _ReportCategory;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoryByIdCompletedEventArgs (ReportCategory reportCategory, 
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
                        // A successful lookup must return a category. Null passes only with an
                        // error or a cancel.
                        Guard.ArgumentNotNull(reportCategory, "reportCategory");
					}
		
					// assign the properties
					_ReportCategory = reportCategory;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Log, then rethrow the same exception.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public ReportCategory Result
		{
			get
			{
				// Throws when Error is set or the call was canceled, so callers never read a
				// meaningless result.
				RaiseExceptionIfNecessary();
				return _ReportCategory;
			}
		}
	}
}
