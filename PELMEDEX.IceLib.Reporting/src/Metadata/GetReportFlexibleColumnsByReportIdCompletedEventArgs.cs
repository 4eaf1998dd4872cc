// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for the flexible columns of one report.
	/// </summary>
	internal class GetReportFlexibleColumnsByReportIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportFlexibleColumn> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportFlexibleColumnsByReportIdCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportFlexibleColumn> result, 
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
                        // Success must supply a collection. A report without flexible columns
                        // gives an empty collection, not null.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Trace the exception, then rethrow it with its original stack.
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
				// Throws when the call failed or was canceled, so Result is only read after
				// success.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
