/*
 * Carries the result of an asynchronous request for report sections to its completion handler. The
 * constructor passes error, cancellation and user state to AsyncCompletedEventArgs and stores the
 * list, and Result checks that state before returning the list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    class GetReportSectionsByReportIdCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields
        
        private readonly ReadOnlyCollection<ReportSection> _Result;
        
        #endregion

        #region Constructors
        
        public GetReportSectionsByReportIdCompletedEventArgs(ReadOnlyCollection<ReportSection> result, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // Null is refused only on success, so a cancelled or failed request may carry a
                // null list.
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
        
        public ReadOnlyCollection<ReportSection> Result
        {
            get
            {
                // Throws if the request failed or was cancelled, so the list is read only after a
                // successful completion.
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
        
        #endregion
    }
}
