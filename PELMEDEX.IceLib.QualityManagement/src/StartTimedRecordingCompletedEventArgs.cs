using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Provides data for the StartTimedRecordingCompleted event handler.
    /// </summary>
    /// <seealso cref="ScreenRecordingManager.StartTimedRecordingAsync(System.String, PELMEDEX.IceLib.QualityManagement.ScreenRecordingMethod, System.Int32, System.String)"/>
    public class StartTimedRecordingCompletedEventArgs : AsyncCompletedEventArgs
    {
        private String _timedRecordingId;

        /// <summary>
        /// Initializes a new instance of the StartTimedRecordingCompletedEventArgs class.
        /// </summary>
        /// <param name="timedRecordingId">The ID for the timed recording.</param>
        /// <param name="error">
        /// An PELMEDEX.IceLib.IceLibException instance containing the exception that was raised, or null if no
        /// exception was raised.
        /// </param>
        /// <param name="cancelled">True if the asynchronous task was canceled, false otherwise.</param>
        /// <param name="userState">The user supplied state object to be passed to the completed event handler when an asynchronous operation completes.</param>
        public StartTimedRecordingCompletedEventArgs(String timedRecordingId, Exception error, bool cancelled, object userState) :
            base(error, cancelled, userState)
        {
            // A null ID is rejected only on success. Error and cancel results may carry null.
            if (cancelled == false && error == null)
            {
                PELMEDEX.Guard.ArgumentNotNull(timedRecordingId, "timedRecordingId");
            }

            // Stored in every case, so a failed result can still keep whatever ID was passed in.
            TimedRecordingId = timedRecordingId;
        }

        /// <summary>
        /// Gets the timed recording ID that was in each timerecording DS object.
        /// </summary>
        /// <remarks>
        /// If the async method was canceled, this is null until the task is completed.
        /// </remarks>
        /// <exception cref="System.ComponentModel.AsyncCompletedEventArgs.Error"/>
        public String TimedRecordingId
        {
            get
            {
                // Throws when Error is set or the operation was canceled. The ID is only returned
                // for a successful result.
                RaiseExceptionIfNecessary();

                return _timedRecordingId;
            }

            // Private setter keeps the value fixed after construction, even though the field is
            // not readonly.
            private set
            {
                _timedRecordingId = value;
            }
        }
    }
}
