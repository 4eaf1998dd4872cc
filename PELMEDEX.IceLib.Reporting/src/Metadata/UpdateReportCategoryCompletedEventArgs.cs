using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	/// <summary>
	/// Carries the category returned by an asynchronous category update, together with the error,
	/// cancel flag and user state that AsyncCompletedEventArgs records.
	/// </summary>
	internal class UpdateReportCategoryCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ReportCategory _ReportCategory;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportCategoryCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="reportCategory">The event argument.</param>
		public UpdateReportCategoryCompletedEventArgs(ReportCategory reportCategory, Exception error, bool canceled, object userState)
			: base(error, canceled, userState)
		{
			try
			{
				// A category is required only on success. After an error or a cancel, the result
				// may be null.
				if (!canceled && error == null)
				{
					Guard.ArgumentNotNull(reportCategory, "reportCategory");
				}
				_ReportCategory = reportCategory;
			}
			catch (Exception e)
			{
				// Logs the failure to the reporting trace before rethrowing, so the caller still
				// sees the original exception.
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Get the result set.
		/// </summary>
		public ReportCategory Result
		{
			get
			{
				// Throws instead of returning a value if the operation failed or was cancelled.
				RaiseExceptionIfNecessary();
				return _ReportCategory;
			}
		}
	}
}
