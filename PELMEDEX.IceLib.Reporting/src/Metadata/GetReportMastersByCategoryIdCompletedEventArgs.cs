// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for the reports in one category.
	/// </summary>
	internal class GetReportMastersByCategoryIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportMaster> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMastersByCategoryIdCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportMaster> result, 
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
                        // Success needs a collection. An empty category should give an empty
                        // collection, not null.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Log the exception and rethrow it with its original stack.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<ReportMaster> Result
		{
			get
			{
				// Raises the error or the cancellation instead of returning a null list.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
