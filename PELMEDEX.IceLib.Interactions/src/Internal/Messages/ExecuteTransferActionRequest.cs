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
    /// Request that transfers an interaction. The wire layout is the action payload followed by a
    /// required Target string.
    /// </summary>
    internal class ExecuteTransferActionRequest : ExecuteActionRequest
    {
        #region fields

        /// <summary>
        /// The set flag separates a Target that was never assigned from one set to null.
        /// </summary>
        protected string _Target;
        protected bool _InternalUseOnlyHasSetTarget;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new ExecuteTransferActionRequest
        /// </summary>
        public ExecuteTransferActionRequest()
        {
            // The constructor fixes the capability id to Transfer, which the property assertions
            // expect.
            base.InteractionCapabilityId = (int)(InteractionCapability.Transfer);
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
                // The getter asserts that the stored capability id is still Transfer before it is
                // returned.
                AssertFieldValueOnGet((int)(InteractionCapability.Transfer), value, "InteractionCapabilityId");
                return value;
            }

            set
            {
                // Setting any capability other than Transfer fails the assertion.
                AssertFieldValueOnSet((int)(InteractionCapability.Transfer), value, "InteractionCapabilityId");
                base.InteractionCapabilityId = value;
            }
        }

        /// <summary>
        /// Gets or sets the target of the action.
        /// </summary>
        public string Target
        {
            get
            {
                return _Target;
            }

            set
            {
                _Target = value;
                // Any assignment counts as set, even null or an empty string.
                _InternalUseOnlyHasSetTarget = true;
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

            // Sending a transfer request without ever assigning Target fails this assertion.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTarget, "Target");
            writer.Write(Target);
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
            return ReadFromAfterExecuteActionRequest(session, reader);
        }

        internal ExecuteTransferActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
        {
            // Target is read right after the base payload, matching the order in which it is
            // written.
            Target = reader.ReadString();
            return this;
        }

        #endregion
    }
}
