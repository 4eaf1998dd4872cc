using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Carries the custom data returned by an asynchronous custom data update, together with the
	/// outcome recorded by AsyncCompletedEventArgs.
	/// </summary>
	internal class UpdateReportCustomDataCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ReportCustomData _ReportCustomData;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportCustomDataCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="reportCustomData">The event argument.</param>
		public UpdateReportCustomDataCompletedEventArgs(ReportCustomData reportCustomData, Exception error, bool canceled, object userState)
			: base(error, canceled, userState)
		{
			try
			{
				// A result is required only on success. After an error or a cancel, it may be
				// null.
				if (!canceled && error == null)
				{
					Guard.ArgumentNotNull(reportCustomData, "reportCustomData");
				}
				_ReportCustomData = reportCustomData;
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
		public ReportCustomData Result
		{
			get
			{
				// Throws instead of returning a value if the operation failed or was cancelled.
				RaiseExceptionIfNecessary();
				return _ReportCustomData;
			}
		}
	}
}
