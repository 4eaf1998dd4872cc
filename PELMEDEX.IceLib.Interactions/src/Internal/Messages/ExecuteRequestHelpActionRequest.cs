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
    /// Request that asks for help on an interaction. The wire layout is the action payload followed
    /// by a required HelpMessage string.
    /// </summary>
    internal class ExecuteRequestHelpActionRequest : ExecuteActionRequest
    {
        #region fields

        /// <summary>
        /// The set flag records whether HelpMessage was assigned at all, since null alone cannot
        /// show that.
        /// </summary>
        protected string _HelpMessage;
        protected bool _InternalUseOnlyHasSetHelpMessage;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new ExecuteRequestHelpActionRequest
        /// </summary>
        public ExecuteRequestHelpActionRequest()
        {
            // The constructor fixes the capability id to RequestHelp, so the property assertions
            // pass for a new instance.
            base.InteractionCapabilityId = (int)(InteractionCapability.RequestHelp);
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
                // The getter asserts that the stored capability id is still RequestHelp before it
                // is returned.
                AssertFieldValueOnGet((int)(InteractionCapability.RequestHelp), value, "InteractionCapabilityId");
                return value;
            }

            set
            {
                // Setting any capability other than RequestHelp fails the assertion.
                AssertFieldValueOnSet((int)(InteractionCapability.RequestHelp), value, "InteractionCapabilityId");
                base.InteractionCapabilityId = value;
            }
        }

        /// <summary>
        /// Gets or sets the help message.
        /// </summary>
        public string HelpMessage
        {
            get
            {
                return _HelpMessage;
            }

            set
            {
                _HelpMessage = value;
                // Any assignment marks the field as set, including null or an empty string.
                _InternalUseOnlyHasSetHelpMessage = true;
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
            // If the base send is still completing asynchronously, HelpMessage is not written
            // here.
            if (!base.SendTo(session, writer))
                return false;

            // HelpMessage is required, so sending before it is assigned fails this assertion.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetHelpMessage, "HelpMessage");
            writer.Write(HelpMessage);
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

        internal ExecuteRequestHelpActionRequest ReadFromAfterExecuteActionRequest(Session session, NotifierReader reader)
        {
            // The read goes through the property, so the set flag is raised and the message can be
            // sent again.
            HelpMessage = reader.ReadString();
            return this;
        }

        #endregion
    }
}
