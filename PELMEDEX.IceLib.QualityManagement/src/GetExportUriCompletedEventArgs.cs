using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Provides data for the GetExportUri event.
    /// </summary>
    public class GetExportUriCompletedEventArgs : AsyncCompletedEventArgs
    {
        // Member variables.
        private readonly Uri _Uri;

        /// <summary>
        /// Defines a new instance of a GetExportUriCompletedEventArgs
        /// </summary>
        /// <param name="uri">The uri to export</param>
        /// <param name="error">An error that may have occurred in the async operation.</param>
        /// <param name="cancelled">Whether or not the async operation was cancelled</param>
        /// <param name="userState">The user state that was associated with the async operation</param>
        public GetExportUriCompletedEventArgs(Uri uri, Exception error,
            bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // If the operation completed and there was no error, then throw if the URI is null.
            if (!cancelled && (error == null) && (uri == null))
            {
                // A null URI is accepted only for cancelled or failed operations. A successful
                // completion must carry one.
                throw new ArgumentNullException("uri");
            }

            // Assign the member variable.
            _Uri = uri;
        }

        /// <summary>
        /// URI for the recording to export.
        /// </summary>
        public Uri Uri
        {
            get
            {
                // Unlike RecordingIds on the start-recording args, this getter does not rethrow
                // the stored error. It simply returns null after a failure.
                return _Uri;
            }
        }
    }
}
