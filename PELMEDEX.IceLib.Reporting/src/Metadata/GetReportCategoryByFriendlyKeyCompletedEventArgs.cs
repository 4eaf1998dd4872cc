// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a category lookup by friendly key.
	/// </summary>
	internal class GetReportCategoryByFriendlyKeyCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly ReportCategory _ReportCategory;

		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoryByFriendlyKeyCompletedEventArgs (ReportCategory reportCategory, 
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
                        // A lookup that succeeded must produce a category. Null is only tolerated
                        // when Error is set or the call was canceled.
                        Guard.ArgumentNotNull(reportCategory, "reportCategory");
					}
		
					// assign the properties
					_ReportCategory = reportCategory;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// The failure is logged under the reporting topic, then passed on unchanged.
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
				// Surfaces the stored error or the cancellation before the category is handed out.
				RaiseExceptionIfNecessary();
				return _ReportCategory;
			}
		}

	}
}
