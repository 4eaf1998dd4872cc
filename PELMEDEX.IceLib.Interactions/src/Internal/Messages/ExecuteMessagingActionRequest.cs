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
    /// Request that runs the messaging capability. It is also the base of the targeted messaging
    /// request, which appends Target after this payload.
    /// </summary>
    internal class ExecuteMessagingActionRequest : ExecuteActionRequest
    {

        #region constructors

        /// <summary>
        /// Creates a new ExecuteMessagingActionRequest
        /// </summary>
        public ExecuteMessagingActionRequest()
        {
            // The constructor fixes the capability id to Messaging. Subclasses inherit this value
            // and this assertion.
            base.InteractionCapabilityId = (int)(InteractionCapability.Messaging);
        }

        #endregion
        #region properties

        /// <summary>
        /// Gets or sets the type of action that will be executed.
        /// </summary>
        public override int InteractionCapabilityId
        {
            get
            {
                int value = base.InteractionCapabilityId;
                // The getter asserts that the stored capability id is still Messaging before it is
                // returned.
                AssertFieldValueOnGet((int)(InteractionCapability.Messaging), value, "InteractionCapabilityId");
                return value;
            }

            set
            {
                // Setting any capability other than Messaging fails the assertion, and that holds
                // for subclasses too.
                AssertFieldValueOnSet((int)(InteractionCapability.Messaging), value, "InteractionCapabilityId");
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
            // This class writes nothing of its own, so a subclass's fields follow the base action
            // payload directly.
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
            // Subclasses read their own fields after this call returns.
            return ReadFromAfterExecuteActionRequest(session, reader);
        }

        internal ExecuteMessagingActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
        {
            return this;
        }

        #endregion
    }
}
