using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Handles the notification of a recording snippet creation.
    /// </summary>
    public class RecordingSnippetCreatedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        ///  Constructs a RecordingSnippetCreatedEventArgs instance.
        /// </summary>
        /// <param name="recordingSnippetId">Unique session id.</param>
        public RecordingSnippetCreatedEventArgs(Guid recordingSnippetId)
        {
            try
            {
                // An all-zero Guid is rejected as a snippet id.
                if (recordingSnippetId == new Guid())
                {
                    throw new ArgumentException(
                        String.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"),
                                      "recordingSnippetId"));
                }

                RecordingSnippetId = recordingSnippetId;
            }
            catch (Exception e)
            {
                // Traced under the Session topic and then thrown again unchanged.
                TraceTopics.Session.exception(e);
                throw;
            }
        }

        /// <summary>
        /// Unique session id.
        /// </summary>
        public Guid RecordingSnippetId { get; private set; }

        #endregion
    }
}
