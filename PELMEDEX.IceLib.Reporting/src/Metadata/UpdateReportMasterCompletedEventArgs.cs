using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Carries the report definition returned by an asynchronous report update, together with the
	/// outcome recorded by AsyncCompletedEventArgs.
	/// </summary>
	internal class UpdateReportMasterCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ReportMaster _ReportMaster;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportMasterCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="reportMaster">The event argument.</param>
		public UpdateReportMasterCompletedEventArgs(ReportMaster reportMaster, Exception error, bool canceled, object userState)
			: base(error, canceled, userState)
		{
			try
			{
				// A report is required only on success. After an error or a cancel, it may be
				// null.
				if (!canceled && error == null)
				{
					Guard.ArgumentNotNull(reportMaster, "reportMaster");
				}
				_ReportMaster = reportMaster;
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
		public ReportMaster Result
		{
			get
			{
				// Throws instead of returning a value if the operation failed or was cancelled.
				RaiseExceptionIfNecessary();
				return _ReportMaster;
			}
		}
	}
}
