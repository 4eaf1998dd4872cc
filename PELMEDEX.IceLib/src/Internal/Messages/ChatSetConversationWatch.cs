/*
 * Serializes the Chat_SetConversationWatch request and its response. The request carries a chat
 * wire id and two flags; before each one is written, its has-set flag is passed to
 * AssertFieldSetBeforeWriting, and the three are read back in the same order. The response adds a
 * single unsigned history size after the base Response part, and it is read only when the response
 * is not in error.
 */
#region

using PELMEDEX.IceLib.Connection;
using PELMEDEX.ThinBridge;

#endregion

namespace PELMEDEX.IceLib.Internal.Messages
{
    /// <summary>
    /// The request and the response report the same ThinBridgeMessageId, which is what pairs them.
    /// </summary>
    class ChatSetConversationWatchRequest : Request
    {
        // fields
        protected uint _ChatWireId;
        /// <summary>
        /// Each has-set flag is raised by its property setter. Values read from the wire therefore
        /// mark their fields as set, just as assignments by a caller do.
        /// </summary>
        protected bool _InternalUseOnlyHasSetChatWireId;
        protected bool _StartWatch;
        protected bool _InternalUseOnlyHasSetStartWatch;
        protected bool _WantHistory;
        protected bool _InternalUseOnlyHasSetWantHistory;
        // properties
        public uint ChatWireId
        {
            get { return _ChatWireId; }
            set { _ChatWireId = value; _InternalUseOnlyHasSetChatWireId = true; }
        }
        public bool StartWatch
        {
            get { return _StartWatch; }
            set { _StartWatch = value; _InternalUseOnlyHasSetStartWatch = true; }
        }
        public bool WantHistory
        {
            get { return _WantHistory; }
            set { _WantHistory = value; _InternalUseOnlyHasSetWantHistory = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)ConversationRequests.Chat_SetConversationWatch; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // The base part is written first. If it reports false, this request writes nothing
            // more and returns false.
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetChatWireId, "ChatWireId");
            writer.Write(ChatWireId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
            writer.Write(StartWatch);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWantHistory, "WantHistory");
            writer.Write(WantHistory);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// The field order here must match SendTo: the UInt32 id, then StartWatch, then
        /// WantHistory. Swapping any two would misread every byte that follows.
        /// </summary>
        internal ChatSetConversationWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            ChatWireId = reader.ReadUInt32();
            StartWatch = reader.ReadBoolean();
            WantHistory = reader.ReadBoolean();
            return this;
        }
    }
    class ChatSetConversationWatchResponse : Response
    {
        // fields
        protected uint _HistorySize;
        protected bool _InternalUseOnlyHasSetHistorySize;
        // properties
        public uint HistorySize
        {
            get { return _HistorySize; }
            set { _HistorySize = value; _InternalUseOnlyHasSetHistorySize = true; }
        }
        public override int ThinBridgeMessageId
        {
            get { return (int)ConversationRequests.Chat_SetConversationWatch; }
        }
        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer)) return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetHistorySize, "HistorySize");
            writer.Write(HistorySize);
            return true;
        }
        public override Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        internal ChatSetConversationWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // When Error.IsInError, HistorySize is not read, so it stays 0 and its has-set flag
            // stays false.
            if (Error.IsInError) return this;
            HistorySize = reader.ReadUInt32();
            return this;
        }
    }
}
