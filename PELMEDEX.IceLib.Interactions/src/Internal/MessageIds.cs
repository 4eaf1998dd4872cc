/*
 * Gives the interaction code its own names for the numeric ids of server events and requests,
 * grouped into static classes by feature, and defines the e-mail type values. Every constant in
 * the static classes is copied from the shared id tables, so the numbers live in one place.
 * Because these are const fields, each value is fixed into the code that uses it when that code is
 * compiled; a change to the tables only takes effect after a rebuild. Several names differ from
 * the id they hold, so trust the right-hand side, not the name, to tell which message is meant.
 * The classes hold no state and need no particular order of use.
 */
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions.Internal
{
    // The ids that the interaction code sends and listens for, under the names it uses. Every
    // value comes from InternalThinSessionEventIds (events) or InternalThinManagerEventIds
    // (requests), which also give the typed messages their ThinBridgeMessageId.

    /// <summary>
    /// Interaction, queue, attribute monitor, e-mail and assistance events.
    /// </summary>
    internal static class InteractionMessages
    {
        /// <summary>
        /// Queue events cover whole-queue changes to contents or attributes, single items removed
        /// or added, and loss of rights on the queue.
        /// </summary>
        internal const int IMQueueContentsChangedEvent = InternalThinSessionEventIds.eThinSessionEvt_QueueContentsChanged;
        internal const int IMQueueAttributesChangedEvent = InternalThinSessionEventIds.eThinSessionEvt_QueueAttributesChanged;
        internal const int IMQueueItemRemovedEvent = InternalThinSessionEventIds.eThinSessionEvt_QueueItemRemoved;
        internal const int IMQueueItemAddedEvent = InternalThinSessionEventIds.eThinSessionEvt_QueueItemAdded;
        internal const int IMQueueLostRightsEvent = InternalThinSessionEventIds.eThinSessionEvt_QueueLostRights;
        /// <summary>
        /// Despite the Response suffix, these three hold session event ids for conference items,
        /// not request ids.
        /// </summary>
        internal const int IMQueueConferenceItemUpdatedResponse = InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemUpdated;
        internal const int IMQueueConferenceItemRemovedResponse = InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemRemoved;
        internal const int IMQueueConferenceItemAddedResponse = InternalThinSessionEventIds.eThinSessionEvt_QueueConferenceItemAdded;
        internal const int IMInteractionUpdatedEvent = InternalThinSessionEventIds.eThinSessionEvt_InteractionUpdated;
        /// <summary>
        /// Interaction events follow: update, deallocation, lost rights, and the consult-morphed
        /// event held by IMInteractionMorphedEvent.
        /// </summary>
        internal const int IMInteractionDeallocatedEvent = InternalThinSessionEventIds.eThinSessionEvt_InteractionDeallocated;
        internal const int IMInteractionLostRightsEvent = InternalThinSessionEventIds.eThinSessionEvt_InteractionLostRights;
        internal const int IMInteractionMorphedEvent = InternalThinSessionEventIds.eThinSessionEvt_InteractionConsultMorphed;
        /// <summary>The auto-answer event, the one manager-level interaction event.</summary>
        internal const int IMInteraction = InternalThinSessionEventIds.eThinSessionEvt_InteractionAutoAnswer;
        /// <summary>
        /// Holds the event for a new call history item.
        /// </summary>
        internal const int IMInteractionHistoryNewInteractionEvent = InternalThinSessionEventIds.eThinSessionEvt_HistNewCallHistoryItem;
        /// <summary>
        /// The screen pop and alerting events are listened for under these names.
        /// </summary>
        internal const int IMScreenPop = InternalThinSessionEventIds.eThinSessionEvt_ScreenPop;
        internal const int IMInteractionAlertingEvent = InternalThinSessionEventIds.eThinSessionEvt_InteractionAlert;
        /// <summary>
        /// The four attribute monitor constants map Added to the attribute-set event, Removed to
        /// the attribute-unset event, Updated to the update event and LostRights to the lost-rights
        /// event.
        /// </summary>
        internal const int IMMonitoredAttrAdded = InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorAttributeSet;
        internal const int IMMonitoredAttrRemoved = InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorAttributeUnset;
        internal const int IMMonitoredAttrUpdated = InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorUpdate;
        internal const int IMMonitoredAttrLostRights = InternalThinSessionEventIds.eThinSessionEvt_AttributeMonitorLostRights;
        /// <summary>
        /// Holds the result event of playing a wave file on a call.
        /// </summary>
        internal const int IMInteractionPlayWaveResultEvent = InternalThinSessionEventIds.eThinSessionEvt_PlayWavAudioResult;
        /// <summary>
        /// The e-mail events carry the result of resolving an address and the notice that an
        /// e-mail's content was updated.
        /// </summary>
        internal const int IMEmailResolveToAddressResult = InternalThinSessionEventIds.eThinSessionEvt_EmailResolveResult;
        internal const int IMEMailContent = InternalThinSessionEventIds.eThinSessionEvt_EmailContentUpdated;
        /// <summary>A help request sent to this user, handled by AgentHelpResponse.HandleAgentHelpRequest.</summary>
        internal const int IMAgentHelpResponse = InternalThinSessionEventIds.eThinSessionEvt_AgentHelpRequest;
        /// <summary>
        /// Holds the same event id as ThinBridgeMessageType.AgentHelpSupvResponseEvent.
        /// </summary>
        internal const int IMAgentHelpSupvResponse = InternalThinSessionEventIds.eThinSessionEvt_AgentHelpSupvResponse;
        /// <summary>
        /// IMAssistanceList holds the list-item-added event, IMAssistanceListChanged the list
        /// item's state change, and IMAssistanceListReset the list-item-removed event, not a reset
        /// of the whole list.
        /// </summary>
        internal const int IMAssistanceList = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemAdded;
        internal const int IMAssistanceListChanged = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemStateChanged;
        internal const int IMAssistanceListReset = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestListItemRemoved;
        /// <summary>
        /// IMAssistanceItem holds the event for a message added to an assistance request item.
        /// </summary>
        internal const int IMAssistanceItem = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemMessageAdded;
        internal const int IMAssistanceItemStateChanged = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemStateChanged;
        internal const int IMAssistanceParticipantAdded = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemParticipantAdded;
        internal const int IMAssistanceParticipantRemoved = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemParticipantRemoved;
        /// <summary>
        /// IMAssistanceItemParticipantChanged holds the item-updated event, whereas
        /// IMAssistanceParticipantUpdated below holds the participant-updated event.
        /// </summary>
        internal const int IMAssistanceItemParticipantChanged = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemUpdated;
        internal const int IMAssistanceParticipantUpdated = InternalThinSessionEventIds.eThinSessionEvt_AssistanceRequestItemParticipantUpdated;
        /// <summary>
        /// Holds the event raised when a recording snippet is created.
        /// </summary>
        internal const int IMInteractionRecordingSnippetCreated = InternalThinSessionEventIds.eThinSessionEvt_RecordingSnippetCreated;
    }

    /// <summary>
    /// Chat events.
    /// </summary>
    internal static class ChatMessages
    {
        /// <summary>
        /// New text, a URL and a file each arrive as their own chat event.
        /// </summary>
        internal const int IM_InteractionNewTextEvent = InternalThinSessionEventIds.eThinSessionEvt_ChatNewText;
        internal const int IM_InteractionNewUrlEvent = InternalThinSessionEventIds.eThinSessionEvt_ChatNewURL;
        internal const int IM_InteractionNewFileEvent = InternalThinSessionEventIds.eThinSessionEvt_ChatNewFile;
        /// <summary>
        /// Party added and party removed are separate events.
        /// </summary>
        internal const int IM_InteractionPartyAddedEvent = InternalThinSessionEventIds.eThinSessionEvt_ChatPartyAdded;
        internal const int IM_InteractionPartyRemovedEvent = InternalThinSessionEventIds.eThinSessionEvt_ChatPartyRemoved;
        /// <summary>
        /// Holds the typing indicator event; ChatMessageType.UpdateTyping is the request that sets
        /// it.
        /// </summary>
        internal const int IM_InteractionTypingIndicatorEvent = InternalThinSessionEventIds.eThinSessionEvt_ChatTypingIndicator;
    }

    /// <summary>
    /// e-FAQ events.
    /// </summary>
    internal static class EFaqMessages
    {
        /// <summary>
        /// Holds the event for a change to the e-FAQ list; ResponseType.EFaqEntryIUsed is the
        /// matching request.
        /// </summary>
        internal const int IMListChanged = InternalThinSessionEventIds.eThinSessionEvt_EFaqListChanged;
    }

    /// <summary>
    /// Agent help requests and events of the typed assistance messages.
    /// </summary>
    internal static class ThinBridgeMessageType
    {
        /// <summary>
        /// This class mixes both tables: AgentHelpResponse, CompleteAgentAssistanceRequest and
        /// GetAgentAssistanceRequestList are request ids, while AgentHelpSupvResponseEvent is an
        /// event id.
        /// </summary>
        internal const int AgentHelpResponse = InternalThinManagerEventIds.eThinManagerReq_AgentHelpResponse;
        internal const int AgentHelpSupvResponseEvent = InternalThinSessionEventIds.eThinSessionEvt_AgentHelpSupvResponse;
        internal const int CompleteAgentAssistanceRequest = InternalThinManagerEventIds.eThinManagerReq_CompleteAgentAssistanceRequest;
        internal const int GetAgentAssistanceRequestList = InternalThinManagerEventIds.eThinManagerReq_GetAgentAssistanceRequestList;
    }

    /// <summary>
    /// Chat requests.
    /// </summary>
    internal static class ChatMessageType
    {
        /// <summary>
        /// Sending text, a URL or a file to a chat each uses its own request.
        /// </summary>
        internal const int SendChatText = InternalThinManagerEventIds.eThinManagerReq_ChatSendText;
        internal const int SendChatUrl = InternalThinManagerEventIds.eThinManagerReq_ChatSendURL;
        internal const int SendChatFile = InternalThinManagerEventIds.eThinManagerReq_ChatSendFile;
        /// <summary>
        /// AddMemberToChat holds the modify-members request and AddUserToChat the modify-users
        /// request; the two are separate ids.
        /// </summary>
        internal const int AddMemberToChat = InternalThinManagerEventIds.eThinManagerReq_ChatModifyMembers;
        /// <summary>
        /// Holds the request that sets this user's typing indicator.
        /// </summary>
        internal const int UpdateTyping = InternalThinManagerEventIds.eThinManagerReq_ChatSetTypingIndicator;
        internal const int AddUserToChat = InternalThinManagerEventIds.eThinManagerReq_ChatModifyUsers;
    }

    /// <summary>
    /// Chat cache requests.
    /// </summary>
    internal static class RequestCodes
    {
        /// <summary>Starts or stops watching a chat's conversation and returns its history.</summary>
        internal const int ChatInteraction_GetChats = InternalThinManagerEventIds.eThinManagerReq_ChatSetConversationWatch;
        /// <summary>
        /// Holds the request for a chat's member list.
        /// </summary>
        internal const int ChatInteraction_GetMembers = InternalThinManagerEventIds.eThinManagerReq_ChatGetMembers;
    }

    /// <summary>
    /// Interaction attribute requests.
    /// </summary>
    internal static class InteractionsMethod
    {
        /// <summary>
        /// Starting and stopping a watch are separate requests, and GetInteractionAttributes has
        /// its own request id.
        /// </summary>
        internal const int WatchInteractionAttributes = InternalThinManagerEventIds.eThinManagerReq_InteractionStartWatch;
        internal const int UnwatchInteractionAttributes = InternalThinManagerEventIds.eThinManagerReq_InteractionStopWatch;
        internal const int GetInteractionAttributes = InternalThinManagerEventIds.eThinManagerReq_GetInteractionAttributes;
    }

    /// <summary>
    /// Attribute monitor requests.
    /// </summary>
    internal static class SessionProtocolMessageType
    {
        /// <summary>
        /// Shares its name with InteractionsMethod.WatchInteractionAttributes but holds the
        /// attribute monitor request, so the class name must always be written out to pick the
        /// right id.
        /// </summary>
        internal const int WatchInteractionAttributes = InternalThinManagerEventIds.eThinManagerReq_AttributeMonitor;
    }

    /// <summary>
    /// E-mail content and name resolution requests.
    /// </summary>
    internal static class InteractionsRequestType
    {
        /// <summary>
        /// Name resolution, reading content and saving content are three separate e-mail requests.
        /// </summary>
        internal const int ResolveName = InternalThinManagerEventIds.eThinManagerReq_EmailResolveName;
        internal const int GetEmailContent = InternalThinManagerEventIds.eThinManagerReq_EmailGetContents;
        internal const int SetEmailContent = InternalThinManagerEventIds.eThinManagerReq_EmailSave;
    }

    /// <summary>
    /// E-mail send and attachment requests.
    /// </summary>
    internal static class RequestId
    {
        /// <summary>
        /// SendEmail holds the EmailSend2 request.
        /// </summary>
        internal const int SendEmail = InternalThinManagerEventIds.eThinManagerReq_EmailSend2;
        /// <summary>
        /// Holds the download of an attached message; CopyEmailAttachment below is the download of
        /// an attachment.
        /// </summary>
        internal const int GetEmailMessageAttachment = InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachedMessage;
        /// <summary>Copies an attachment to the user's personal storage and returns its path.</summary>
        internal const int CopyEmailAttachment = InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachment;
        /// <summary>
        /// Uploading and removing an attachment are separate requests.
        /// </summary>
        internal const int UploadEmailAttachment = InternalThinManagerEventIds.eThinManagerReq_EmailUploadAttachment;
        internal const int RemoveEmailAttachment = InternalThinManagerEventIds.eThinManagerReq_EmailRemoveAttachment;
        /// <summary>
        /// Holds the HTTP variant of the attachment download request.
        /// </summary>
        internal const int GetEmailAttachmentUri = InternalThinManagerEventIds.eThinManagerReq_EmailDownloadAttachmentHttp;
    }

    /// <summary>
    /// e-FAQ requests.
    /// </summary>
    internal static class ResponseType
    {
        /// <summary>
        /// Despite the class name, this holds a request id: it marks an e-FAQ entry as used.
        /// </summary>
        internal const int EFaqEntryIUsed = InternalThinManagerEventIds.eThinManagerReq_EFaqMarkUsed;
    }

    /// <summary>
    /// Call control requests.
    /// </summary>
    internal static class MessageType
    {
        /// <summary>
        /// All three hold request ids: play digits, play a wave file, and stop wave audio.
        /// </summary>
        internal const int ControlCallInteractionDigitsRequestResponse = InternalThinManagerEventIds.eThinManagerReq_PlayDigits;
        internal const int ControlCallInteractionWavRequestResponse = InternalThinManagerEventIds.eThinManagerReq_PlayWavAudio;
        internal const int ControlCallInteractionWavStopRequest = InternalThinManagerEventIds.eThinManagerReq_StopWavAudio;
    }

    /// <summary>
    /// Values of the Eic_EmailType attribute. The server has none of its own here; they follow
    /// the wire order of Messages.EmailResponseType, with New where that has None.
    /// </summary>
    internal enum EmailType
    {
        /// <summary>
        /// The explicit values keep the wire order even if members are rearranged. New is 0, so
        /// default(EmailType) is New.
        /// </summary>
        New = 0,
        Forward = 1,
        Reply = 2,
        ReplyAll = 3
    }
}
