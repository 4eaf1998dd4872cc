// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for fetching all flexible columns.
	/// </summary>
	internal class GetReportFlexibleColumnsCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportFlexibleColumn> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnsCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportFlexibleColumn> result, 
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
                        // A non-null collection is required on success and may be empty. Null is
                        // only valid with an error or a cancel.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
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
		public System.Collections.ObjectModel.ReadOnlyCollection<ReportFlexibleColumn> Result
		{
			get
			{
				// Raises the stored error or the cancellation before the columns are returned.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
