/*
 * Carries the outcome of an asynchronous add of a ReportMaster. The base class holds the error,
 * cancellation flag and user state, and Result returns the stored object only after a successful
 * add.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains the data returned from an add operation for a <see cref="ReportMaster"/>.
    /// </summary>
    internal class AddReportMasterCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ReportMaster _ReportMaster;

        public AddReportMasterCompletedEventArgs(ReportMaster reportMaster, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // A null report master is accepted only when the add failed or was canceled,
                // because there is then no result to hold.
                if (!canceled && error == null)
                {
                    Guard.ArgumentNotNull(reportMaster, "reportMaster");
                }

                _ReportMaster = reportMaster;
            }
            catch (Exception e)
            {
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the new <see cref="ReportMaster"/>.
        /// </summary>
        public ReportMaster Result
        {
            get
            {
                // Throws the stored error, or InvalidOperationException if canceled, so a failed
                // add never yields a null Result.
                RaiseExceptionIfNecessary();
                return _ReportMaster;
            }
        }
    }
}
