using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Provides data for the event handler for starting Station Audio Playback.
    /// </summary>
    /// <seealso cref="ScreenRecordingManager.StartStationAudioPlaybackAsync(InteractionId, String)"/>
    public class StartStationAudioPlaybackCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartStationAudioPlaybackCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="callId">The Call Id of the call to record for Station Audio Playback.</param>
        /// <param name="error">
        /// An PELMEDEX.IceLib.IceLibException instance containing the exception that was raised, or null if no
        /// exception was raised.
        /// </param>
        /// <param name="cancelled">True if the asynchronous task was canceled, false otherwise.</param>
        /// <param name="userState">The user supplied state object to be passed to the completed event handler when an asynchronous operation completes.</param>
        public StartStationAudioPlaybackCompletedEventArgs(InteractionId callId, Exception error, bool cancelled, object userState) :
            base(error, cancelled, userState)
        {
            // The null check applies only to a successful result. Error and cancel results may
            // carry a null call ID.
            if (cancelled == false && error == null && callId == null)
            {
                throw new ArgumentNullException("callId");
            }
            _CallId = callId;
        }

        /// <summary>
        /// Gets the Interaction Id for the call that recording was performed on.
        /// </summary>
        /// <remarks>
        /// If the async method was canceled, this is null until the task is completed.
        /// </remarks>
        public InteractionId CallId
        {
            get
            {
                // Unlike the other result types here, this getter does not call
                // RaiseExceptionIfNecessary. It returns the stored ID even after an error or
                // cancel, without throwing.
                return _CallId;
            }
        }

        private readonly InteractionId _CallId;
    }
}
