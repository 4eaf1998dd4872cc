// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for the parameters of one report.
	/// </summary>
	internal class GetReportParametersByReportIdCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportParameter> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportParametersByReportIdCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportParameter> result, 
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
                        // Success must supply a collection. A report without parameters gives an
                        // empty one, not null.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// The exception is logged and rethrown with its original stack.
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
				// Raises the error or the cancellation before the parameters are returned.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
