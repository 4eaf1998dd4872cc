/*
 * Reports the completion of an asynchronous ReportTable add. It passes error, cancellation and
 * user state to AsyncCompletedEventArgs, and it keeps the new table for Result, which throws
 * instead of returning when the add failed.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains the data returned from an add operation for a <see cref="ReportTable"/>.
    /// </summary>
    internal class AddReportTableCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ReportTable _ReportTable;

        public AddReportTableCompletedEventArgs(ReportTable reportTable, Exception error, 
            bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // The table is mandatory only for a successful add. Failed or canceled adds may
                // pass null.
                if (!canceled && error == null)
                {
                    Guard.ArgumentNotNull(reportTable, "reportTable");
                }

                _ReportTable = reportTable;
            }
            catch (Exception e)
            {
                // Exceptions are traced under the Reporting topic, and throw; preserves the
                // original stack trace.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the new <see cref="ReportTable"/>.
        /// </summary>
        public ReportTable Result
        {
            get
            {
                // This throws the stored error, or InvalidOperationException on cancel, before the
                // field is returned.
                RaiseExceptionIfNecessary();
                return _ReportTable;
            }
        }
    }
}
