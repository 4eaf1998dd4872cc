namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The request ids of conversation (chat) requests, taken from
    /// <see cref="InternalThinManagerEventIds"/>.
    /// </summary>
    internal enum ConversationRequests
    {
        Chat_SetConversationWatch = InternalThinManagerEventIds.eThinManagerReq_ChatSetConversationWatch
    }
}
