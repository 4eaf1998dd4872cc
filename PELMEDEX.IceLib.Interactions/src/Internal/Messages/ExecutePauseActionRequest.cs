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
    /// Request that toggles pause on an interaction, using only the toggle payload.
    /// </summary>
    internal class ExecutePauseActionRequest : ExecuteToggleActionRequest
    {

        #region constructors

        /// <summary>
        /// Creates a new ExecutePauseActionRequest
        /// </summary>
        public ExecutePauseActionRequest()
        {
            // The constructor fixes the capability id to Pause, which the property assertions
            // expect.
            base.InteractionCapabilityId = (int)(InteractionCapability.Pause);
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
                // The getter asserts that the stored capability id is still Pause before it is
                // returned.
                AssertFieldValueOnGet((int)(InteractionCapability.Pause), value, "InteractionCapabilityId");
                return value;
            }

            set
            {
                // Setting any capability other than Pause fails the assertion.
                AssertFieldValueOnSet((int)(InteractionCapability.Pause), value, "InteractionCapabilityId");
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
            // No fields are added here, so the base send result is returned unchanged.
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
            // No fields follow the toggle payload, so the tail read returns this instance.
            return ReadFromAfterExecuteToggleActionRequest(session, reader);
        }

        internal ExecutePauseActionRequest ReadFromAfterExecuteToggleActionRequest(Session session, NotifierReader reader)
        {
            return this;
        }

        #endregion
    }
}
