using System.Timers;

using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

using InteractionsInternal = PELMEDEX.IceLib.Interactions.Internal;

using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
    /// <summary>
    /// Request that sends dial digits on an interaction. The wire layout is the interaction payload
    /// followed by the Digits string.
    /// </summary>
    internal class PlayDigitsRequest : InteractionRequest
    {
        #region fields

        /// <summary>
        /// The set flag records whether Digits was assigned, so an unassigned string can be told
        /// apart from an empty one.
        /// </summary>
        protected string _Digits;
        protected bool _InternalUseOnlyHasSetDigits;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new PlayDigitsRequest
        /// </summary>
        public PlayDigitsRequest()
        {
        }

        #endregion
        #region properties

        public string Digits
        {
            get
            {
                return _Digits;
            }

            set
            {
                _Digits = value;
                _InternalUseOnlyHasSetDigits = true;
            }
        }

        /// <summary>
        /// Gets the id of this message as it is perceived by ThinBridge. This is the id that would be used
        /// on an i3-message element.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get
            {
                // The same id is used by PlayDigitsResponse to pair the reply.
                return 94;
            }
        }
        #endregion
        #region serialization/deserialization

        /// <summary>
        /// Serializes the message and sends it to the socket connection.
        /// </summary>
        /// <param name="session">The session where the message is sent.</param>
        /// <param name="writer">The notifier writer where the message should be sent to.</param>
        /// <returns>Returns true if the message was sent synchronously, false if the callback will be called
        /// when the message is sent.</returns>
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
                return false;

            // Digits is required. Sending without assigning it fails this assertion, but an empty
            // string passes.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDigits, "Digits");
            writer.Write(Digits);
            return true;
        }

        /// <summary>
        /// Reads this message from the passed in websocket.
        /// </summary>
        /// <param name="session">Session that is wrapping the websocket.</param>
        /// <param name="reader">The reader where the message is readi from.</param>
        /// <returns>Message read from the passed in websocket.</returns>
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterInteractionRequest(session, reader);
        }

        internal PlayDigitsRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            // Reading through the property raises the set flag, so the message can be sent again.
            Digits = reader.ReadString();
            return this;
        }

        #endregion
    }
}
