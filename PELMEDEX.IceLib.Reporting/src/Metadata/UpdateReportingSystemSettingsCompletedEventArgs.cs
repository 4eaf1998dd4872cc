/*
 * Carries the outcome of an asynchronous reporting system settings update to event handlers. A
 * non-null settings object is required only when the operation neither failed nor was canceled.
 * Result calls RaiseExceptionIfNecessary first, so reading it after an error or cancellation
 * throws instead of returning the stored, possibly null, settings.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class UpdateReportingSystemSettingsCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ReportingSystemSettings _ReportingSystemSettings;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateReportingSystemSettingsCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="reportingSystemSettings">The event argument.</param>
		public UpdateReportingSystemSettingsCompletedEventArgs(ReportingSystemSettings reportingSystemSettings, Exception error, bool canceled, object userState)
			: base(error, canceled, userState)
		{
			try
			{
				if (!canceled && error == null)
				{
					Guard.ArgumentNotNull(reportingSystemSettings, "reportingSystemSettings");
				}
				_ReportingSystemSettings = reportingSystemSettings;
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
		public ReportingSystemSettings Result
		{
			get
			{
				RaiseExceptionIfNecessary();
				return _ReportingSystemSettings;
			}
		}
	}
}
