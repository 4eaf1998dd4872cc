using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Carries the report parameter returned by an asynchronous parameter update, together with the
	/// outcome recorded by AsyncCompletedEventArgs.
	/// </summary>
	internal class UpdateReportParameterCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ReportParameter _ReportParameter;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportParameterCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="reportParameter">The event argument.</param>
		public UpdateReportParameterCompletedEventArgs(ReportParameter reportParameter, Exception error, bool canceled, object userState)
			: base(error, canceled, userState)
		{
			try
			{
				// A parameter is required only on success. After an error or a cancel, the result
				// may be null.
				if (!canceled && error == null)
				{
					Guard.ArgumentNotNull(reportParameter, "reportParameter");
				}
				_ReportParameter = reportParameter;
			}
			catch (Exception e)
			{
				// Logs to the reporting trace and rethrows the original exception unchanged.
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Get the result set.
		/// </summary>
		public ReportParameter Result
		{
			get
			{
				// Throws instead of returning a value if the operation failed or was cancelled.
				RaiseExceptionIfNecessary();
				return _ReportParameter;
			}
		}
	}
}
