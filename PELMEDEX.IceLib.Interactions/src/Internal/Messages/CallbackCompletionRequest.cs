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
    /// Request that completes a callback. The wire layout is Completion, then CallbackCompletion,
    /// then an optional CustomParams block, always in that order.
    /// </summary>
    internal class CallbackCompletionRequest : InteractionRequest
    {
        #region fields

        protected bool _Completion;
        protected bool _InternalUseOnlyHasSetCompletion;
        protected ServerCallbackCompletion _CallbackCompletion;
        protected bool _InternalUseOnlyHasSetCallbackCompletion;
        /// <summary>
        /// CustomParams starts as an empty dictionary, so Count can be read before anything is set,
        /// but setting it to null would break the send.
        /// </summary>
        protected Dictionary<string, string> _CustomParams = new Dictionary<string, string>();
        protected bool _InternalUseOnlyHasSetCustomParams;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new CallbackCompletionRequest
        /// </summary>
        public CallbackCompletionRequest()
        {
        }

        #endregion
        #region properties

        public bool Completion
        {
            get
            {
                return _Completion;
            }

            set
            {
                _Completion = value;
                _InternalUseOnlyHasSetCompletion = true;
            }
        }

        public ServerCallbackCompletion CallbackCompletion
        {
            get
            {
                return _CallbackCompletion;
            }

            set
            {
                _CallbackCompletion = value;
                _InternalUseOnlyHasSetCallbackCompletion = true;
            }
        }

        /// <summary>
        /// Gets/sets the custom parameters on this request.
        /// </summary>
        public Dictionary<string, string> CustomParams
        {
            get
            {
                return _CustomParams;
            }

            set
            {
                _CustomParams = value;
                _InternalUseOnlyHasSetCustomParams = true;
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
                // The same id is used by CallbackCompletionResponse, which pairs the request with
                // its reply.
                return 431;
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

            // Completion is required. A bool defaults to false, so only the flag shows whether it
            // was assigned.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCompletion, "Completion");
            writer.Write(Completion);
            // This tracks whether every earlier field was written. An optional field may only
            // follow written fields, or the reader would take its bytes for the wrong field.
            bool theLastFieldWritten = true;

            // CallbackCompletion is written without a set check, so an unassigned value goes out
            // as the enum's default.
            writer.Write((int)CallbackCompletion);
            // The block is sent when CustomParams was assigned, even an empty one, or when it
            // holds entries. Each entry goes out as a count followed by key and value pairs.
            if (_InternalUseOnlyHasSetCustomParams || CustomParams.Count > 0)
            {
                AssertIsAllowedToSendOptionalField(theLastFieldWritten, "CustomParams");
                writer.Write(CustomParams.Count);
                foreach (KeyValuePair<string, string> keyValuePair in CustomParams)
                {
                    writer.Write(keyValuePair.Key);
                    writer.Write(keyValuePair.Value);
                }
            }
            else
                theLastFieldWritten = false;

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

        internal CallbackCompletionRequest ReadFromAfterInteractionRequest(Session session, NotifierReader reader)
        {
            // After Completion, each further field is read only if bytes remain, so an older,
            // shorter message still parses.
            Completion = reader.ReadBoolean();

            // A missing CallbackCompletion leaves the default value and keeps its set flag false.
            if (reader.BaseStream.Position != reader.BaseStream.Length)
                CallbackCompletion = (ServerCallbackCompletion)reader.ReadInt32();

            if (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                // The count comes from the stream and is not checked. A zero or negative count
                // gives an empty dictionary.
                int customParamsCount = reader.ReadInt32();
                Dictionary<string, string> customParams = new Dictionary<string, string>();
                for (int i = 0; i < customParamsCount; ++i)
                {
                    string customParamsKey = reader.ReadString();
                    string customParamsValue = reader.ReadString();
                    // The indexer is used so that a repeated key keeps its last value instead of
                    // throwing.
                    customParams[customParamsKey] = customParamsValue;
                }
                // Assigning through the property raises the set flag, so re-sending includes the
                // block even when it is empty.
                CustomParams = customParams;
            }
            return this;
        }

        #endregion
    }
}
