using System;
using System.Collections.Generic;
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
    /// Request that places a callback call. The wire layout is Target, then a count, then that many
    /// key and value pairs of Attributes.
    /// </summary>
    internal class CallbackMakeCallRequest : InteractionRequest
    {
        #region fields

        /// <summary>
        /// Attributes has no set flag and is always written, so it starts empty rather than null.
        /// Setting it to null would fail at send time.
        /// </summary>
        protected Dictionary<string, string> _Attributes = new Dictionary<string, string>();
        protected string _Target;
        protected bool _InternalUseOnlyHasSetTarget;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new CallbackMakeCallRequest
        /// </summary>
        public CallbackMakeCallRequest()
        {
        }

        #endregion
        #region properties

        public string Target
        {
            get
            {
                return _Target;
            }

            set
            {
                _Target = value;
                _InternalUseOnlyHasSetTarget = true;
            }
        }

        /// <summary>
        /// Gets or sets the attributes sent with the request.
        /// </summary>
        public Dictionary<string, string> Attributes
        {
            get
            {
                return _Attributes;
            }

            set
            {
                _Attributes = value;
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
                // The same id is used by CallbackMakeCallResponse.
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

            // Target is required. Sending without ever assigning it fails this assertion.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTarget, "Target");
            writer.Write(Target);
            // The count is always written, even when it is zero, so the reader can read it without
            // checking the length.
            writer.Write(Attributes.Count);
            foreach (KeyValuePair<string, string> keyValuePair in Attributes)
            {
                    writer.Write(keyValuePair.Key);
                    writer.Write(keyValuePair.Value);
            }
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

        internal CallbackMakeCallRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            Target = reader.ReadString();
            // The count is not checked. A zero or negative count gives an empty dictionary.
            int attributesCount = reader.ReadInt32();
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            for (int i = 0; i < attributesCount; ++i)
            {
                string attributesKey = reader.ReadString();
                string attributesValue = reader.ReadString();
                // The indexer keeps the last value for a repeated key instead of throwing.
                attributes[attributesKey] = attributesValue;
            }
            Attributes = attributes;
            return this;
        }

        #endregion
    }
}
