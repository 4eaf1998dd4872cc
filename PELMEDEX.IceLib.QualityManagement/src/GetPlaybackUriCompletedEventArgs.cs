using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Provides data for the GetPlaybackUri event.
    /// </summary>
    internal class GetPlaybackUriCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly RecordingUriData _UriData;

        /// <summary>
        /// Defines a new instance of GetPlaybackUriCompletedEventArgs
        /// </summary>
        /// <param name="uriData">The object containing Recording URI data</param>
        /// <param name="error">An error that may have occurred in the async operation</param>
        /// <param name="cancelled">Whether or not the async operation was cancelled</param>
        /// <param name="userState">The user state that was associated with the async operation</param>
        public GetPlaybackUriCompletedEventArgs(RecordingUriData uriData, Exception error,
            bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // If the operation completed and there was no error, then throw if the URI data is null.
            if (!cancelled && (error == null) && (uriData == null))
            {
                // Null URI data is allowed only when the operation was cancelled or failed.
                throw new ArgumentNullException("uriData");
            }

            // Assign the member variable.
            _UriData = uriData;
        }

        /// <summary>
        /// Recording URI data.
        /// </summary>
        public RecordingUriData UriData
        {
            get
            {
                // This getter does not call RaiseExceptionIfNecessary, so callers must check Error
                // and Cancelled themselves.
                return _UriData;
            }
        }
    }
}
