/*
 * Delivers the reporting system settings returned by an asynchronous request to its completion
 * handler. The constructor hands error, cancellation and user state to AsyncCompletedEventArgs and
 * keeps the settings object. Result exposes that object only after the base class confirms the
 * request succeeded.
 */
using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    class GetReportSystemSettingsCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Fields
        
        private readonly ReportingSystemSettings _ReportingSystemSettings;
        
        #endregion

        #region Constructors
        
        public GetReportSystemSettingsCompletedEventArgs(ReportingSystemSettings reportingSystemSettings, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // When the request was cancelled or failed, a null settings object is accepted.
                if (!canceled && null == error)
                {
                    Guard.ArgumentNotNull(reportingSystemSettings, "reportingSystemSettings");
                }
                _ReportingSystemSettings = reportingSystemSettings;
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
                throw;
            }
        }
        
        #endregion

        #region Properties
        
        public ReportingSystemSettings Result
        {
            get
            {
                // Throws if the request failed or was cancelled.
                RaiseExceptionIfNecessary();
                return _ReportingSystemSettings;
            }
        }
        
        #endregion
    }
}
