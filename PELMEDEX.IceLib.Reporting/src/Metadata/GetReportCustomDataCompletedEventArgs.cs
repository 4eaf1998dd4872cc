// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for fetching all custom data across reports.
	/// </summary>
	internal class GetReportCustomDataCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportCustomData> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportCustomData> result, 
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
                        // A success requires a non-null collection, which may be empty. Null is
                        // allowed only when the call failed or was canceled.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Log under the reporting topic, then rethrow.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<ReportCustomData> Result
		{
			get
			{
				// Raises the stored error or the cancellation before handing out the collection.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
