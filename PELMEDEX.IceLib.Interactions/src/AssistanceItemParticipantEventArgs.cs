using System;
using System.Globalization;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Event arguments for participant added and participant changed events.
    /// </summary>
    public class AssistanceItemParticipantEventArgs : EventArgs
    {
        #region Private Members
        /// <summary>
        /// Never null or empty once the constructor returns.
        /// </summary>
        private readonly string _AssistanceItemId;
        /// <summary>
        /// Never null once the constructor returns. For changed events, this is the watcher's live
        /// participant instance.
        /// </summary>
        private readonly AssistanceParticipant _Participant;

        #endregion

        #region Properties
        /// <summary>
        /// Gets the AssistanceItemId to tie specific event to the correct AssistanceItem.
        /// </summary>
        public string AssistanceItemId
        {
            get { return _AssistanceItemId; }
        }

        /// <summary>
        /// Gets the properties of the AssistanceParticipant.
        /// </summary>
        public AssistanceParticipant Participant
        {
            get { return _Participant; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws on a null or empty id or a null participant, so ToString needs no null checks.
        /// </summary>
        internal AssistanceItemParticipantEventArgs(string assistanceItemId, AssistanceParticipant participant)
        {
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
            PELMEDEX.Guard.ArgumentNotNull(participant, "participant");

            _AssistanceItemId = assistanceItemId;
            _Participant = participant;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Provides the String representation of the AssistanceItemParticipantEventArgs.
        /// </summary>
        /// <returns> String representing the AssistanceParticipantEventArgs. </returns>
        public override string ToString()
        {
            // The string array fills the params object[] argument, so {0} and {1} line up with the
            // array elements.
            return String.Format(CultureInfo.InvariantCulture,
                                 "AssistanceItemId={0}, AssistanceParticipant={1}",
                                 new [] { _AssistanceItemId, _Participant.ToString() });
        }
        #endregion
    }

    /// <summary>
    /// Event arguments for participant removed events.
    /// </summary>
    public class AssistanceItemParticipantRemovedEventArgs : EventArgs
    {
        #region Private Members
        /// <summary>
        /// Never null or empty once the constructor returns.
        /// </summary>
        private readonly string _AssistanceItemId;
        /// <summary>
        /// The participant instance that was taken out of the watcher's list. It is never null.
        /// </summary>
        private readonly AssistanceParticipant _Participant;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the AssistanceItemId to tie specific event to the correct AssistanceItem.
        /// </summary>
        public string AssistanceItemId
        {
            get { return _AssistanceItemId; }
        }

        /// <summary>
        /// Gets the properties of the AssistanceParticipant.
        /// </summary>
        public AssistanceParticipant Participant
        {
            get { return _Participant; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws on a null or empty id or a null participant, so ToString needs no null checks.
        /// </summary>
        internal AssistanceItemParticipantRemovedEventArgs(string assistanceItemId, AssistanceParticipant participant)
        {
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(assistanceItemId, "assistanceItemId");
            PELMEDEX.Guard.ArgumentNotNull(participant, "participant");
            _AssistanceItemId = assistanceItemId;
            _Participant = participant;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Provides the String representation of the AssistanceItemParticipantRemovedEventArgs.
        /// </summary>
        /// <returns> String representing the AssistanceItemParticipantRemovedEventArgs object. </returns>
        public override string ToString()
        {
            // The string array fills the params object[] argument, so {0} and {1} line up with the
            // array elements.
            return String.Format(CultureInfo.InvariantCulture,
                                 "AssistanceItemId={0}, AssistanceParticipant={1}",
                                 new [] { _AssistanceItemId, _Participant.ToString() });
        }
        #endregion
    }
}
