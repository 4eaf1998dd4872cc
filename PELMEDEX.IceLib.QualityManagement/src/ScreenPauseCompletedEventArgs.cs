using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Provides data for the ScreenPauseCompleted event handler.
    /// </summary>
    /// <seealso cref="ScreenPauseManager.ScreenPauseAsync(System.String)"/>
    /// <seealso cref="ScreenPauseManager.ScreenPauseAsync(System.String, System.UInt32, System.EventHandler{PELMEDEX.IceLib.QualityManagement.ScreenPauseCompletedEventArgs}, System.Object)"/>
    /// <seealso cref="ScreenPauseManager.ScreenPauseCompleted"/>
    /// <preliminary/>
    public class ScreenPauseCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Only called from within the library; results are built once the operation has finished.
        /// </summary>
        internal ScreenPauseCompletedEventArgs(IList<string> recordingIds, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The ID list is only required on success. A failed or canceled result may pass null,
            // and the property then stays null.
            if (cancelled == false && error == null)
            {
                PELMEDEX.Guard.ArgumentNotNull(recordingIds, "recordingIds");

                // Wraps the caller's list without copying it. Later changes to that list show
                // through this view.
                _RecordingIds = new ReadOnlyCollection<String>(recordingIds);
            }
        }

        /// <summary>
        /// Gets the recording IDs of the recordings that have been paused or resumed.
        /// </summary>
        /// <remarks>
        /// If the async method was canceled, this is null until the task is completed.
        /// </remarks>
        /// <exception cref="System.ComponentModel.AsyncCompletedEventArgs.Error"/>
        public ReadOnlyCollection<String> RecordingIds
        {
            get
            {
                // Throws the stored error when the operation failed or was canceled, so the IDs
                // are only readable after success.
                RaiseExceptionIfNecessary();

                return _RecordingIds;
            }
        }

        private readonly ReadOnlyCollection<String> _RecordingIds;
    }
}
