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
    /// Messaging request aimed at one recipient. The wire layout is the messaging payload followed
    /// by the Target string, and the capability id comes from the base.
    /// </summary>
    internal class ExecuteTargetedMessagingActionRequest : ExecuteMessagingActionRequest
    {
        #region fields

        /// <summary>
        /// The flag beside Target records whether it was ever assigned, so a null set on purpose
        /// can be told apart from a value never set.
        /// </summary>
        protected string _Target;
        protected bool _InternalUseOnlyHasSetTarget;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new ExecuteTargetedMessagingActionRequest
        /// </summary>
        public ExecuteTargetedMessagingActionRequest()
            : base()
        {
        }

        #endregion
        #region properties

        /// <summary>
        /// Gets or sets who the directed message will be sent to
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
                // Any assignment marks the field as set, including null or an empty string.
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

            // Target is required, so sending without ever assigning it fails this assertion.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTarget, "Target");
            // Target is written after the base fields, and the read side must take it in that same
            // order.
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
            return ReadFromAfterExecuteMessagingActionRequest(session, reader);
        }

        internal ExecuteTargetedMessagingActionRequest ReadFromAfterExecuteMessagingActionRequest(Session session, NotifierReader reader)
        {
            // Assigning through the property also sets the flag, so a message that was read can be
            // sent again.
            Target = reader.ReadString();
            return this;
        }

        #endregion
    }
}
