/*
 * Carries the outcome of an asynchronous flexible-column update to event handlers. A non-null
 * column is required only when the operation neither failed nor was canceled. Result goes through
 * RaiseExceptionIfNecessary, so reading it after an error or cancellation throws instead of
 * returning the stored, possibly null, column.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportFlexibleColumnCompletedEventArgs : AsyncCompletedEventArgs
	{
        private readonly ReportFlexibleColumn _ReportFlexibleColumn;

        /// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportFlexibleColumnCompletedEventArgs"/> class.
		/// </summary>
        /// <param name="reportFlexibleColumn">The event argument.</param>
		public UpdateReportFlexibleColumnCompletedEventArgs(ReportFlexibleColumn reportFlexibleColumn, Exception error, bool canceled, object userState)
			: base(error, canceled, userState)
		{
			try
			{
				if (!canceled && error == null)
				{
					Guard.ArgumentNotNull(reportFlexibleColumn, "reportFlexibleColumn");
				}
				_ReportFlexibleColumn = reportFlexibleColumn;
			}
			catch (Exception e)
			{
				TraceTopics.Reporting.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Get the result set.
		/// </summary>
        public ReportFlexibleColumn Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return _ReportFlexibleColumn;
			}
		}
	}
}
