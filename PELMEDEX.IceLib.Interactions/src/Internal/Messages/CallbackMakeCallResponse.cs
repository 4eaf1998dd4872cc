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
    /// Reply to CallbackMakeCallRequest. On success it carries the WireId of the call that was
    /// placed.
    /// </summary>
    internal class CallbackMakeCallResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        #region fields

        /// <summary>
        /// The set flag records whether WireId was assigned, since zero could be a real value.
        /// </summary>
        protected uint _WireId;
        protected bool _InternalUseOnlyHasSetWireId;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new CallbackMakeCallResponse
        /// </summary>
        public CallbackMakeCallResponse()
       {
        }

        #endregion
        #region properties

        public uint WireId
        {
            get
            {
                return _WireId;
            }

            set
            {
                _WireId = value;
                _InternalUseOnlyHasSetWireId = true;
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
                // This id is shared with the request so the reply can be paired with it.
                return 429;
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

            // Sending the reply without assigning WireId fails this assertion.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
            writer.Write(WireId);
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
            return ReadFromAfterResponse(session, reader);
        }

        internal CallbackMakeCallResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // An error reply has no WireId, so the read stops here and WireId keeps its default
            // with the flag false.
            if (Error.IsInError)
                return this;

            // WireId is read as an unsigned 32-bit value, matching the uint written by the send
            // side.
            WireId = reader.ReadUInt32();
            return this;
        }

        #endregion
    }
}
