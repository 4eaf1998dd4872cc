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
    /// Request that asks the server to disconnect an interaction. The capability id is fixed to
    /// Disconnect in the constructor and no fields are added after the base action request payload.
    /// </summary>
    internal class ExecuteDisconnectActionRequest : ExecuteActionRequest
    {

        #region constructors

        /// <summary>
        /// Creates a new ExecuteDisconnectActionRequest
        /// </summary>
        public ExecuteDisconnectActionRequest()
        {
            // The constructor pins the capability id to Disconnect, so a new instance already
            // satisfies the check in the overridden property below.
            base.InteractionCapabilityId = (int)(InteractionCapability.Disconnect);
        }

        #endregion
        #region properties

        /// <summary>
        /// Gets or sets the type of action that will be executed.
        /// </summary>
        public override int InteractionCapabilityId
        {
            // The getter reads the base value and asserts that it still equals Disconnect before
            // it is returned.
            get
            {
                int value = base.InteractionCapabilityId;
                AssertFieldValueOnGet((int)(InteractionCapability.Disconnect), value, "InteractionCapabilityId");
                return value;
            }

            set
            {
                // Setting any value other than Disconnect fails the assertion, because this
                // message type stands for one capability only.
                AssertFieldValueOnSet((int)(InteractionCapability.Disconnect), value, "InteractionCapabilityId");
                base.InteractionCapabilityId = value;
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
            // A false result from the base means the send is completing asynchronously, and that
            // result is passed on as is.
            if (!base.SendTo(session, writer))
                return false;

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
            // No fields follow the base action payload, so the tail read returns this same
            // instance unchanged.
            return ReadFromAfterExecuteActionRequest(session, reader);
        }

        internal ExecuteDisconnectActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
        {
            return this;
        }

        #endregion
    }
}
