// NOTE: This is generated code, do not modify!
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Reporting;

using System.Collections.ObjectModel;


namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Completion data for a background fetch of all report categories.
	/// </summary>
	internal class GetReportCategoriesCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
	{
		private readonly System.Collections.ObjectModel.ReadOnlyCollection<ReportCategory> _Result;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetReportCategoriesCompletedEventArgs (System.Collections.ObjectModel.ReadOnlyCollection<ReportCategory> result, 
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
                        // A successful completion must carry a collection, even an empty one.
                        // After a failure or cancel, null is allowed.
                        Guard.ArgumentNotNull(result, "result");
					}
		
					// assign the properties
					_Result = result;				
				}
				catch (Exception e)
				{
					((TopicTracer)PELMEDEX.IceLib.Internal.TraceTopics.Reporting).exception(e);
					// Tracing only logs. Rethrowing keeps the stack and the exception type.
					throw;
				}
			}
		}
		
		/// <summary>
		/// Result.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<ReportCategory> Result
		{
			get
			{
				// Reading Result after an error or cancel throws rather than returning a possibly
				// null collection.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
