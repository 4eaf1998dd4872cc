/*
 * Hands one report table from a completed asynchronous lookup to its handler. Error, cancellation
 * and user state are held by AsyncCompletedEventArgs, and the table is stored once and returned by
 * Result after the base state check.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    class GetReportTableByIdCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields
        
        private readonly ReportTable _ReportTable;
        
        #endregion

        #region Constructors
        
        public GetReportTableByIdCompletedEventArgs(ReportTable reportTable, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            try
            {
                // The table is required only when the request neither failed nor was cancelled.
                if (!cancelled && null == error)
                {
                    Guard.ArgumentNotNull(reportTable, "reportTable");
                }
                _ReportTable = reportTable;
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        #endregion

        #region Properties
        
        public ReportTable Result
        {
            get
            {
                // An error or cancellation surfaces here as an exception.
                RaiseExceptionIfNecessary();
                return _ReportTable;
            }
        }
        
        #endregion
    }
}
