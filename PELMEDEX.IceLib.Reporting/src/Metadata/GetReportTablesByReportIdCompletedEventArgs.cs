/*
 * Passes the list of report tables produced by an asynchronous request on to its completion
 * handler. AsyncCompletedEventArgs records error, cancellation and user state. The constructor
 * keeps the list, and Result releases it only after that state is checked.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    class GetReportTablesByReportIdCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields
        
        private readonly ReadOnlyCollection<ReportTable> _Result;
        
        #endregion

        #region Constructors
        
        public GetReportTablesByReportIdCompletedEventArgs(ReadOnlyCollection<ReportTable> result, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // Null is refused only for a successful completion.
                if (!canceled && null == error)
                {
                    Guard.ArgumentNotNull(result, "result");
                }
                _Result = result;
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        #endregion

        #region Properties
        
        public ReadOnlyCollection<ReportTable> Result
        {
            get
            {
                // Throws if the request failed or was cancelled, so a null list from such a
                // request is never returned.
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
        
        #endregion
    }
}
