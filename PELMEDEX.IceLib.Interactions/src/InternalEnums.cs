using System;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
    // Wire values that the interaction code sends or reads. Members follow their public twins;
    // where the server's table (InternalInteractionCapability) has none, the values are picked
    // here once, in the twins' order.

    /// <summary>
    /// The capability that an action request executes; a single bit of InternalInteractionCapability.
    /// </summary>
    internal enum InteractionCapability
    {
        Disconnect = InternalInteractionCapability.CAPABILITY_DISCONNECT,
        Hold = InternalInteractionCapability.CAPABILITY_HOLD,
        Listen = InternalInteractionCapability.CAPABILITY_LISTEN,
        Messaging = InternalInteractionCapability.CAPABILITY_MESSAGING,
        Mute = InternalInteractionCapability.CAPABILITY_MUTE,
        Park = InternalInteractionCapability.CAPABILITY_PARK,
        Pause = InternalInteractionCapability.CAPABILITY_PAUSE,
        Pickup = InternalInteractionCapability.CAPABILITY_PICKUP,
        Private = InternalInteractionCapability.CAPABILITY_PRIVATE,
        Record = InternalInteractionCapability.CAPABILITY_RECORD,
        RequestHelp = InternalInteractionCapability.CAPABILITY_REQUEST_HELP,
        Transfer = InternalInteractionCapability.CAPABILITY_TRANSFER,
        Join = InternalInteractionCapability.CAPABILITY_JOIN,
        Coach = InternalInteractionCapability.CAPABILITY_COACHING,
        RecordingSnippet = InternalInteractionCapability.CAPABILITY_RECORDING_SNIPPET
    }

    /// <summary>
    /// The capability bits of the Eic_Capabilities attribute, as the server sets them.
    /// </summary>
    [Flags]
    internal enum InternalInteractionCapabilities : uint
    {
        Consult = InternalInteractionCapability.CAPABILITY_CONSULT,
        Disconnect = InternalInteractionCapability.CAPABILITY_DISCONNECT,
        Hold = InternalInteractionCapability.CAPABILITY_HOLD,
        Listen = InternalInteractionCapability.CAPABILITY_LISTEN,
        Messaging = InternalInteractionCapability.CAPABILITY_MESSAGING,
        Mute = InternalInteractionCapability.CAPABILITY_MUTE,
        Park = InternalInteractionCapability.CAPABILITY_PARK,
        Pause = InternalInteractionCapability.CAPABILITY_PAUSE,
        Pickup = InternalInteractionCapability.CAPABILITY_PICKUP,
        Private = InternalInteractionCapability.CAPABILITY_PRIVATE,
        Record = InternalInteractionCapability.CAPABILITY_RECORD,
        RequestHelp = InternalInteractionCapability.CAPABILITY_REQUEST_HELP,
        Transfer = InternalInteractionCapability.CAPABILITY_TRANSFER,
        Join = InternalInteractionCapability.CAPABILITY_JOIN,
        ObjectWindow = InternalInteractionCapability.CAPABILITY_OBJECTWINDOW,
        Conference = InternalInteractionCapability.CAPABILITY_CONFERENCEABLE,
        SecureRecordingPause = InternalInteractionCapability.CAPABILITY_SECURE_RECORDING_PAUSE,
        SecureInput = InternalInteractionCapability.CAPABILITY_SECURE_INPUT,
        Coach = unchecked((uint)InternalInteractionCapability.CAPABILITY_COACHING),
        RecordingSnippets = InternalInteractionCapability.CAPABILITY_RECORDING_SNIPPET,
        TransferToVoicemail = InternalInteractionCapability.CAPABILITY_TRANSFER_MSG
    }

    /// <summary>
    /// How a set-attribute request applies each value; AddWithDelimiter also sends the delimiter.
    /// </summary>
    internal enum InternalAppendMode
    {
        None = 0,
        Add = 1,
        AddWithDelimiter = 2
    }

    /// <summary>
    /// Server state of an assistance request (public twin: AssistanceItemState).
    /// </summary>
    internal enum InternalAssistanceRequestState
    {
        NONE = 0,
        ACCEPTED = 1,
        COMPLETED = 2
    }

    /// <summary>
    /// Server status of an assistance participant (public twin: AssistanceParticipantAction).
    /// </summary>
    internal enum InternalAssistanceRequestParticipantStatus
    {
        NONE = 0,
        INITIATED = 1,
        IGNORED = 2,
        ACCEPTED = 3
    }

    /// <summary>
    /// The parties that a consult transfer speaks to (public twin: ConsultTransferParticipants,
    /// with Customer for its Agent bit).
    /// </summary>
    [Flags]
    internal enum InternalConsultTransferParticipant
    {
        None = 0,
        Customer = 1,
        Caller = 2,
        Consult = 4
    }

    /// <summary>
    /// Call analysis of a callback call (public twin: CallAnalysisType).
    /// </summary>
    internal enum InternalCallAnalysisType
    {
        DEFAULT = 0,
        YES = 1,
        NO = 2
    }

    /// <summary>
    /// The toggle word of a toggle action: SENDEVENT with MAKECHANGE turns on, with UNDOCHANGE off.
    /// </summary>
    [Flags]
    internal enum InternalInteractionFlags : uint
    {
        SENDEVENT = 1,
        MAKECHANGE = 2,
        UNDOCHANGE = 4
    }

    /// <summary>
    /// The response type of a new e-mail, in the wire order of Messages.EmailResponseType (public
    /// twin: EmailResponseType).
    /// </summary>
    internal enum InternalEmailResponseType
    {
        None = 0,
        Forward = 1,
        Reply = 2,
        ReplyAll = 3
    }

    /// <summary>
    /// The role with which a party joins a chat.
    /// </summary>
    internal enum ChatParticipantRole
    {
        Normal = 0
    }
}

namespace PELMEDEX.IceLib.EFaq
{
    /// <summary>
    /// The query mode sent with an e-FAQ query; the modes keep the numbers of EFaqQueryMode, and
    /// None, sent for a mode without a case, is outside them.
    /// </summary>
    internal enum InternalEFaqQueryMode
    {
        EFaqQueryModeNone = -1,
        EFaqQueryModeNatural = 0,
        EFaqQueryModeBoolean = 1,
        EFaqQueryModeWildcard = 2,
        EFaqQueryModeAutoDetect = 3,
        EFaqQueryModeFetchEntries = 4
    }
}
