// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for all custom data belonging to one report.
	/// </summary>
	internal class GetReportCustomDataByReportIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportCustomData> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCustomDataByReportIdCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportCustomData> result, 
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
                        // A successful call must supply a collection. A report with no custom data
                        // should give an empty one, not null.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Trace the failure and rethrow it unchanged.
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
				// Throws on error or cancel, so a null collection from a failed call is never
				// returned.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
