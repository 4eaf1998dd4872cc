// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for fetching all reports.
	/// </summary>
	internal class GetReportMastersCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportMaster> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportMastersCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportMaster> result, 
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
                        // A successful call must give a collection, possibly empty. Null is valid
                        // only for a failed or canceled call.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Tracing is followed by a rethrow, so the failure still reaches the caller.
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
				// Throws for a failed or canceled call before the collection is returned.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
