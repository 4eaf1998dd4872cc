/*
 * Holds the outcome of an asynchronous ReportSection add. The constructor requires a section only
 * on success, and the Result getter rethrows any recorded failure before returning the section.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains the data returned from an add operation for a <see cref="ReportSection"/>.
    /// </summary>
    internal class AddReportSectionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ReportSection _ReportSection;

        public AddReportSectionCompletedEventArgs(ReportSection reportSection, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // If canceled is true or error is set, the null check is skipped and whatever was
                // passed, including null, is kept.
                if (!canceled && error == null)
                {
                    Guard.ArgumentNotNull(reportSection, "reportSection");
                }

                _ReportSection = reportSection;
            }
            catch (Exception e)
            {
                // Guard failures are logged to the Reporting trace before propagating to the
                // caller.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the new <see cref="ReportSection"/>.
        /// </summary>
        public ReportSection Result
        {
            get
            {
                // For an errored or canceled add this throws, so Result is read only for a
                // completed add.
                RaiseExceptionIfNecessary();
                return _ReportSection;
            }
        }
    }
}
