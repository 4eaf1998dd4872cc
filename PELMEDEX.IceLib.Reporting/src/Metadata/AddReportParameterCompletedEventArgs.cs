/*
 * Wraps the result of an asynchronous ReportParameter add together with the standard error,
 * cancellation and user-state data. Result hands back the parameter only when the operation
 * neither failed nor was canceled.
 */
using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
    /// <summary>
    /// Contains the data returned from an add operation for a <see cref="ReportParameter"/>.
    /// </summary>
    internal class AddReportParameterCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ReportParameter _ReportParameter;

        public AddReportParameterCompletedEventArgs(ReportParameter reportParameter, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            try
            {
                // Only a successful add must supply a parameter. For an errored or canceled add a
                // null is stored.
                if (!canceled && error == null)
                {
                    Guard.ArgumentNotNull(reportParameter, "reportParameter");
                }

                _ReportParameter = reportParameter;
            }
            catch (Exception e)
            {
                // The failure is traced under the Reporting topic, then rethrown with its original
                // stack intact.
                TraceTopics.Reporting.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Gets the new <see cref="ReportParameter"/>.
        /// </summary>
        public ReportParameter Result
        {
            get
            {
                // Reading Result after an error or cancel throws here rather than returning the
                // possibly null field.
                RaiseExceptionIfNecessary();
                return _ReportParameter;
            }
        }
    }
}
