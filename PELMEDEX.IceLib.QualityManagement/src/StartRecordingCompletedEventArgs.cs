using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Provides data for the StartRecordingCompleted event.
    /// </summary>
    public class StartRecordingCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Returns the RecordingIds that were recorded
        /// </summary>
        public IEnumerable<Guid> RecordingIds 
        {
            get 
            {
                // As with any AsyncCompletedEventArgs, this throws when Error is set or Cancelled
                // is true. Check those first.
                RaiseExceptionIfNecessary();
                return m_recordingIds;
            }
            private set { m_recordingIds = value; }
        }
        /// <summary>
        /// Defaults to an empty list, but the constructor always overwrites it, so a null argument
        /// is stored as null.
        /// </summary>
        private IEnumerable<Guid> m_recordingIds = new List<Guid>();
        /// <summary>
        /// Defines a new instance of StartRecordingCompletedEventArgs
        /// </summary>
        /// <param name="recordingIds">A collection of all the Guids representing recordings created.</param>
        /// <param name="error">An error that may have occurred in the async operation.</param>
        /// <param name="cancelled">Whether or not the async operation was cancelled</param>
        /// <param name="userState">The user state that was associated with the async operation</param>
        internal StartRecordingCompletedEventArgs(IEnumerable<Guid> recordingIds, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            RecordingIds = recordingIds;
        }
    }
}
