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
    /// Request that parks an interaction. The wire layout is the action payload followed by a
    /// required Target string.
    /// </summary>
    internal class ExecuteParkActionRequest : ExecuteActionRequest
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
        /// Creates a new ExecuteParkActionRequest
        /// </summary>
        public ExecuteParkActionRequest()
        {
            // The constructor fixes the capability id to Park, so the property assertions pass for
            // a new instance.
            base.InteractionCapabilityId = (int)(InteractionCapability.Park);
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
                // The getter asserts that the stored capability id is still Park before it is
                // returned.
                AssertFieldValueOnGet((int)(InteractionCapability.Park), value, "InteractionCapabilityId");
                return value;
            }

            set
            {
                // Setting any capability other than Park fails the assertion.
                AssertFieldValueOnSet((int)(InteractionCapability.Park), value, "InteractionCapabilityId");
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
                // Any assignment counts as set, even null, so the send-time assertion only checks
                // that a value was assigned.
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
            // If the base send is still completing asynchronously, Target is not written here.
            if (!base.SendTo(session, writer))
                return false;

            // Sending a park request without ever assigning Target fails this assertion.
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

        internal ExecuteParkActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
        {
            // Target is the only field after the base payload, read in the same place it is
            // written.
            Target = reader.ReadString();
            return this;
        }

        #endregion
    }
}
