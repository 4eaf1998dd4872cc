/*
 * Wraps the outcome of an asynchronous report-section request for completion handlers. Error,
 * cancellation flag and user state go to AsyncCompletedEventArgs. The section list is kept in a
 * readonly field, and Result hands it out once the base state has been checked.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    class GetReportSectionsCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields
        
        private readonly ReadOnlyCollection<ReportSection> _Result;
        
        #endregion

        #region Constructors
        
        public GetReportSectionsCompletedEventArgs(ReadOnlyCollection<ReportSection> result, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // Only a successful completion must supply a list; otherwise null is stored.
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
                // Throws if Error is set or the request was cancelled.
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
        
        #endregion
    }
}
