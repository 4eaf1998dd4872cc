using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Provides event args for session watch operations.
    /// </summary>
    public class SessionWatchAsyncEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Null when the operation failed or was cancelled.
        /// </summary>
        private readonly ReadOnlyCollection<SessionWatchSettings> _SessionWatchSettings;

        #region SessionWatchAsyncEventArgs methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sessionWatchSettings">The list of SessionWatchSettings</param>
        /// <param name="error">Information that occurred, if any, as a result of this asynchronous operation.</param>
        /// <param name="cancelled">Flag to indicate if the operation was cancelled.</param>
        /// <param name="userState">Opaque object that is defined by the user.</param>
        public SessionWatchAsyncEventArgs(ReadOnlyCollection<SessionWatchSettings> sessionWatchSettings,
            Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The settings are required only on success. When the operation fails or is cancelled,
            // a null collection is accepted, so handlers should check Error and Cancelled before
            // reading SessionWatchSettings.
            if (!cancelled && error == null)
            {
                // Validate arguments
                Guard.ArgumentNotNull(sessionWatchSettings, "sessionWatchSettings");
            }
            // Stored as given, so it may be null after an error or cancellation.
            _SessionWatchSettings = sessionWatchSettings;
        }
        #endregion

        #region SessionWatchAsyncEventArgs properties

        /// <summary>
        /// Gets the list of SessionWatchSettings object.
        /// </summary>
        public ReadOnlyCollection<SessionWatchSettings> SessionWatchSettings
        {
            // Returns the stored collection, which may be null when Error is set or Cancelled is
            // true.
            get { return _SessionWatchSettings; }
        }
        #endregion
    }
}
