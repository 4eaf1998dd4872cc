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
    /// Response to an execute action request. It has no body beyond the base response.
    /// </summary>
    internal class ExecuteActionResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        #region properties

        /// <summary>
        /// Gets the id of this message as it is perceived by ThinBridge. This is the id that would be used
        /// on an i3-message element.
        /// </summary>
        public override int ThinBridgeMessageId
        {
            get
            {
                // This id must match the one the server uses for this message, or replies will not
                // be matched to it.
                return 90;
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
            return ReadFromAfterResponse(session, reader);
        }

        internal ExecuteActionResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // On an error reply the body is not read. Here both branches return the same instance
            // because there is no body to read.
            if (Error.IsInError)
                return this;

            return this;
        }

        #endregion
    }
}
