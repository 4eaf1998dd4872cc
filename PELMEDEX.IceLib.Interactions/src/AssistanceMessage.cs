using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents an assistance message.
    /// </summary>
    public class AssistanceMessage
    {
        readonly AssistanceParticipant _Participant;
        readonly DateTime _TimeAdded;
        readonly string _Message;

        /// <summary>
        /// Gets the <see cref="AssistanceParticipant"/> of the <see cref="AssistanceItem"/>.
        /// </summary>
        public AssistanceParticipant Participant { get { return _Participant; } }

        /// <summary>
        /// Gets the time added.
        /// </summary>
        public DateTime TimeAdded { get { return _TimeAdded; } }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get { return _Message; } }

        /// <summary>
        /// No arguments are checked; the participant may be null when history names a user not
        /// among the participants.
        /// </summary>
        internal AssistanceMessage(string message, DateTime timeAdded, AssistanceParticipant assistanceParticipant)
        {
            _Message = message;
            _TimeAdded = timeAdded;
            _Participant = assistanceParticipant;
        }

        /// <summary>
        /// Returns a formatted string that describes the current <see cref="AssistanceMessage"/> object.
        /// </summary>
        /// <returns>A string that describes the current <see cref="AssistanceMessage"/> object.</returns>
        public override string ToString()
        {
            // A null _Participant is formatted as an empty string.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "AssistanceParticipant={0}, TimeAdded={1}, Message={2}", _Participant, 
                _TimeAdded.ToString(), _Message);
        }
    }
}
