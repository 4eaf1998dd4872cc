/*
 * Delivers the copied ReportMaster, or the error or cancellation that replaced it, to the handler
 * of an asynchronous report-master copy.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    internal class CopyReportMasterCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ReportMaster _ReportMaster;

        public CopyReportMasterCompletedEventArgs(ReportMaster reportMaster, Exception error, bool canceled,
                                                  Object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // The null check runs only on success, because a failed or canceled copy may carry
                // no report.
                if (!canceled && error == null) Guard.ArgumentNotNull(reportMaster, "reportMaster");

                _ReportMaster = reportMaster;
            }
            catch (Exception ex)
            {
                TraceTopics.Reporting.exception(ex);
                throw;
            }
        }

        public ReportMaster Result
        {
            get
            {
                // Reading Result after a failure or cancellation throws instead of returning the
                // stored value.
                RaiseExceptionIfNecessary();
                return _ReportMaster;
            }
        }
    }
}
