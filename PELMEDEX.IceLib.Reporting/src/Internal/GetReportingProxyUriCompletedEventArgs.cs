namespace PELMEDEX.IceLib.Reporting.Internal
{
    using System;
    using System.ComponentModel;
    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Class that holds the results when
    /// <see cref="ReportingManager.GetReportingProxyUriAsync"/> completes.
    /// </summary>
    internal class GetReportingProxyUriCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly String _BaseUri;

        /// <summary>
        /// Constructor for <see cref="GetReportingProxyUriCompletedEventArgs"/>.
        /// </summary>
        /// <param name="baseUri">The <see cref="String"/> representation of a URI</param>
        /// <param name="error">If the operation succeeded, null; otherwise, the error that occured.</param>
        /// <param name="cancelled">A value indicating whether the operation was cancelled.</param>
        public GetReportingProxyUriCompletedEventArgs(String baseUri, Exception error, Boolean cancelled, Object userState)
            : base(error, cancelled, userState)
        {
            // The URI is required only on success; on error or cancellation it may be null.
            if(!cancelled && error == null) 
            {
                Guard.ArgumentNotNull(baseUri, "baseUri");
            }

            _BaseUri = baseUri;
        }

        /// <summary>
        /// The <see cref="System.Uri"/> string representing the base
        /// path of the service.
        /// </summary>
        public String BaseUri
        {
            get
            {
                // Reading the result after an error or cancellation throws, as
                // AsyncCompletedEventArgs defines.
                RaiseExceptionIfNecessary();
                return _BaseUri;
            }
        }
    }
}
