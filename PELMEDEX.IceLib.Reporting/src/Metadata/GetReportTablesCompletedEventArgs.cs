using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Holds the results of a completed asynchronous request.
    /// </summary>
    class GetReportTablesCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields
        
        private readonly ReadOnlyCollection<ReportTable> _Result;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor holds async request results.
        /// </summary>
        /// <param name="result">Async result.</param>
        /// <param name="error">Any errors that happened.</param>
        /// <param name="cancelled">If request was cancelled.</param>
        /// <param name="userState">User supplied state object.</param>
        public GetReportTablesCompletedEventArgs(ReadOnlyCollection<ReportTable> result, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A failed null check is logged to the reporting trace topic and then rethrown
            // unchanged.
            try
            {
                // The result may be null when the request failed or was canceled, because Result
                // throws first in that case.
                if (!cancelled && null == error)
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

        /// <summary>
        /// List of ReportTables that is the result of the async request.
        /// </summary>
        public ReadOnlyCollection<ReportTable> Result
        {
            get
            {
                // Throws the stored error, or signals cancellation, so a null collection is never
                // read as a successful result.
                RaiseExceptionIfNecessary();
                return _Result;
            }
        }
        
        #endregion
    }
}
