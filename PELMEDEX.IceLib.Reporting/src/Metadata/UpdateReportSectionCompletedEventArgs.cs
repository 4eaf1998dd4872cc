using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Completion data for the asynchronous section update; Result rethrows the operation's error
    /// or cancellation instead of returning.
    /// </summary>
    internal class UpdateReportSectionCompletedEventArgs : AsyncCompletedEventArgs
        {
            private readonly ReportSection _ReportSection;

            /// <summary>
            /// Initializes a new instance of <see cref="UpdateReportSectionCompletedEventArgs"/>.
            /// </summary>
            /// <param name="reportSection">The result of the operation.</param>
            /// <param name="error">An <see cref="Exception"/> instance containing an error - if any. <see langword="null"/> otherwise.</param>
            /// <param name="canceled">A value indicating whether the asynchronous operation was canceled.</param>
            /// <param name="userState">The optional user-supplied state object passed to the <see cref="ReportingManager.UpdateReportSectionAsync"/> method.</param>
            public UpdateReportSectionCompletedEventArgs(ReportSection reportSection, Exception error, bool canceled, object userState) : base(error, canceled, userState)
            {
                try
                {
                    // A section is required only on success; after an error or cancellation a null
                    // section is accepted.
                    if (!canceled && error == null)
                    {
                        Guard.ArgumentNotNull(reportSection, "reportSection");
                    }

                    _ReportSection = reportSection;
                }
                catch (Exception e)
                {
                    TraceTopics.Reporting.exception(e);
                    throw;
                }
            }

            /// <summary>
            /// Gets the result of the corrsponding <see cref="ReportingManager.UpdateReportSectionAsync"/> operation.
            /// </summary>
            public ReportSection Result
            {
                get
                {
                    // Throws when the operation failed or was cancelled, so a null section is
                    // never handed out as a result.
                    RaiseExceptionIfNecessary();
                    return _ReportSection;
                }
            }
        }
	
}
