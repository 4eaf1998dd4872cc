// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for fetching all report parameters.
	/// </summary>
	internal class GetReportParametersCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportParameter> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParametersCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportParameter> result, 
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
                        // accepted only with an error or a cancel.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Log the failure, then rethrow it unchanged.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<ReportParameter> Result
		{
			get
			{
				// Throws for a failed or canceled call before the collection is handed out.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
