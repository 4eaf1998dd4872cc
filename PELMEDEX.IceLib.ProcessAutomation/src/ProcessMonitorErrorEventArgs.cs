using System;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Contains the information about a process monitor error event.
    /// </summary>
    internal class ProcessMonitorErrorEventArgs : EventArgs
    {
        private readonly uint _errorResult;
        /// <summary>
        /// These initializers are always overwritten by the constructor, so a null argument leaves
        /// the property null rather than empty.
        /// </summary>
        private readonly string _localizedError = String.Empty;
        private readonly string _internalErrorCode = String.Empty;
        private readonly string _internalErrorMessage = String.Empty;

        /// <summary>
        /// Creates a new instance of this object.
        /// </summary>
        /// <param name="errorResult">The integer that represents the error that occurred<br/>
        /// in the process monitor.</param>
        /// <param name="localizedError">The localized version of the error that the <see cref="ProcessMonitorErrorEventArgs.ErrorResult"/><br/>
        /// integer represents.</param>
        /// <param name="internalErrorCode">Diagnostic data specifying the internal error code value reported by InteractionClient.</param>
        /// <param name="internalErrorMessage">Diagnostic data specifying the internal error description reported by InteractionClient.</param>
        internal ProcessMonitorErrorEventArgs(uint errorResult, string localizedError, string internalErrorCode, string internalErrorMessage)
        {
            // The values are stored as given, with no validation, and the readonly fields keep
            // them fixed for the life of the event.
            _errorResult = errorResult;
            // LocalizedError is meant for display, while the two internal fields below carry
            // diagnostics only.
            _localizedError = localizedError;
            _internalErrorCode = internalErrorCode;
            _internalErrorMessage = internalErrorMessage;
        }

        /// <summary>
        /// Gets the integer that represents the error that occurred
        /// in the process monitor.
        /// </summary>
        public uint ErrorResult
        {
            // ErrorResult is unsigned, so a negative code passed in by a caller must be converted
            // before it reaches the constructor.
            get { return _errorResult; }
        }

        /// <summary>
        /// Gets the localized version of the error that the <see cref="ErrorResult"/>
        /// integer represents.
        /// </summary>
        public string LocalizedError
        {
            get { return _localizedError; }
        }

        /// <summary>
        /// Diagnostic data specifying the internal error code value reported by InteractionClient.
        /// </summary>
        public string InternalErrorCode
        {
            // InternalErrorCode is a string, not a number, so it is passed on without parsing.
            get { return _internalErrorCode; }
        }

        /// <summary>
        /// Diagnostic data specifying the internal error description reported by InteractionClient.
        /// </summary>
        public string InternalErrorMessage
        {
            get { return _internalErrorMessage; }
        }
    }
}
