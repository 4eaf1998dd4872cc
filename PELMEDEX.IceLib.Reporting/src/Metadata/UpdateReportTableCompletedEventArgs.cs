using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Completion data for the asynchronous table update; reading Result after a failure or
    /// cancellation throws instead.
    /// </summary>
    internal class UpdateReportTableCompletedEventArgs : AsyncCompletedEventArgs
        {
            private readonly ReportTable _ReportTable;

            /// <summary>
            /// Initializes a new instance of <see cref="UpdateReportTableCompletedEventArgs"/>.
            /// </summary>
            /// <param name="reportTable">The result of the operation.</param>
            /// <param name="error">An <see cref="Exception"/> instance containing an error - if any. <see langword="null"/> otherwise.</param>
            /// <param name="canceled">A value indicating whether the asynchronous operation was canceled.</param>
            /// <param name="userState">The optional user-supplied state object passed to the <see cref="ReportingManager.UpdateReportTableAsync"/> method.</param>
            public UpdateReportTableCompletedEventArgs(ReportTable reportTable, Exception error, bool canceled, object userState) : base(error, canceled, userState)
            {
                try
                {
                    // A table is required only on success; a failed or cancelled call may pass
                    // null.
                    if (!canceled && error == null)
                    {
                        Guard.ArgumentNotNull(reportTable, "reportTable");
                    }

                    _ReportTable = reportTable;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }

            /// <summary>
            /// Gets the result of the corrsponding <see cref="ReportingManager.UpdateReportTableAsync"/> operation.
            /// </summary>
            public ReportTable Result
            {
                get
                {
                    // Rethrows the stored error, or throws for cancellation, before the table is
                    // returned.
                    RaiseExceptionIfNecessary();
                    return _ReportTable;
                }
            }
        }
	
}
