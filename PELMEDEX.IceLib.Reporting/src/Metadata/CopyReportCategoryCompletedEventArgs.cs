/*
 * Carries the result of an asynchronous report-category copy to its completion handler, alongside
 * the standard error, cancellation and user-state fields.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class CopyReportCategoryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ReportCategory _ReportCategory;

        public CopyReportCategoryCompletedEventArgs(ReportCategory reportCategory, Exception error, bool canceled,
                                                    Object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // A null category is allowed only when the copy was canceled or failed, since then
                // there is no result to hand back.
                if (!canceled && error == null) Guard.ArgumentNotNull(reportCategory, "reportCategory");

                _ReportCategory = reportCategory;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        public ReportCategory Result
        {
            get
            {
                // Throws if the copy failed or was canceled, so a null category is never returned
                // that way.
                RaiseExceptionIfNecessary();
                return _ReportCategory;
            }
        }
    }
}
