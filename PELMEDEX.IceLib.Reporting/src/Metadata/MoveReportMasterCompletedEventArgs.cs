/*
 * Returns the report master produced by an asynchronous move request to its completion handler.
 * The base AsyncCompletedEventArgs holds error, cancellation and user state. The constructor keeps
 * the report master, which Result returns after the base check.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    class MoveReportMasterCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields

        private readonly ReportMaster _ReportMaster;

        #endregion

        #region Constructors
        
        public MoveReportMasterCompletedEventArgs(ReportMaster reportMaster, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // A null report master is allowed only if the move failed or was cancelled.
                if (!canceled && null == error)
                {
                    Guard.ArgumentNotNull(reportMaster, "reportMaster");
                }
                _ReportMaster = reportMaster;
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        #endregion

        #region Properties

        public ReportMaster Result
        {
            get
            {
                // Throws on error or cancellation.
                RaiseExceptionIfNecessary();
                return _ReportMaster;
            }
        }
        
        #endregion
    }
}
