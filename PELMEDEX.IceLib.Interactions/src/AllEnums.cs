using System;
using System.Linq;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents the state of an assistance item.
    /// </summary>
    public enum AssistanceItemState
    {
        /// <summary>
        /// No value specified.
        /// </summary>
        None,
        /// <summary>
        /// Assistance item has been accepted.
        /// </summary>
        Accepted,
        /// <summary>
        /// Assistance item has been completed.
        /// </summary>
        Completed
    }

    /// <summary>
    /// Represents the state of an assistance participant action.
    /// </summary>
    public enum AssistanceParticipantAction
    {
        /// <summary>
        /// No value specified.
        /// </summary>
        None,
        /// <summary>
        /// The participant requested assistance.
        /// </summary>
        Initiated,
        /// <summary>
        /// The participant ignored an assistance request.
        /// </summary>
        Ignored,
        /// <summary>
        /// The participant accepted an assistance request.
        /// </summary>
        Accepted
    }

    /// <summary>
    /// Represents the state of a call analysis.
    /// </summary>
    public enum CallAnalysisType
    {
        /// <summary>
        /// Call analysis was not requested.
        /// </summary>
        Default,
        /// <summary>
        /// Call analysis was requested and positively identified the call.
        /// </summary>
        Yes,
        /// <summary>
        /// Call analysis was requested and did not positively identified the call.
        /// </summary>
        No
    }

    /// <summary>
    /// Represents the stage of a call made.
    /// </summary>
    public enum CallMadeStage
    {
        /// <summary>
        /// No value specified.
        /// </summary>
        None,
        /// <summary>
        /// The call made was allocated but not started.
        /// </summary>
        Allocated,
        /// <summary>
        /// The call made was started.
        /// </summary>
        Started,
        /// <summary>
        /// The call made was completed.
        /// </summary>
        Completed
    }

    /// <summary>
    /// Represents the results of attempting a callback using the telephony network.
    /// </summary>
    public enum CallbackCompletion
    {
        /// <summary>
        /// Callback completion is not specified.
        /// </summary>
        None,
        /// <summary>
        /// Callback completed successfully.
        /// </summary>
        Success,
        /// <summary>
        /// Callback failed.
        /// </summary>
        Failure,
        /// <summary>
        /// Callback completed and will be retried.
        /// </summary>
        Retry
    }

    /// <summary>
    /// Represents a chat member type.
    /// </summary>
    public enum ChatMemberType
    {
        /// <summary>
        /// No value specified.
        /// </summary>
        None,
        /// <summary>
        /// The chat interaction is a system message, such as Announce,
        /// Version, Prompter, TTS, and other messages that are not connected to a
        /// chat partner.
        /// </summary>
        SystemMember,
        /// <summary>
        /// The chat interaction is directed to a specific participant at the chat member id.
        /// </summary>
        ChatInteraction,
        /// <summary>
        /// An internal participant.
        /// </summary>
        Internal,
        /// <summary>
        /// An external participant.
        /// </summary>
        External
    }

    /// <summary>
    /// Specifies the status of a consult transfer.
    /// </summary>
    [Flags]
    public enum ConsultTransferParticipants
    {
        /// <summary>
        /// No consult transfers available.
        /// </summary>
        None = 0,
        /// <summary>
        /// Transfer agent.
        /// </summary>
        Agent = 1,
        /// <summary>
        /// Transfer caller.
        /// </summary>
        Caller = 2,
        /// <summary>
        /// Transfer consult call.
        /// </summary>
        Consult = 4,
        /// <summary>
        /// Transfer all.
        /// </summary>
        All = 7,
    }

    /// <summary>
    /// The types of attachment that are allowed on a cloned email interaction.
    /// </summary>
    public enum EmailCloneAttachmentType
    {
        /// <summary>
        /// No attachments.
        /// </summary>
        NoAttachments,
        /// <summary>
        /// Only inline attachments.
        /// </summary>
        InLineOnly,
        /// <summary>
        /// All attachments.
        /// </summary>
        AllAttachments
    }


    /// <summary>
    /// Represents the state of an email encryption.
    /// </summary>
    public enum EmailEncryptionStatus
    {
        /// <summary>
        /// No status specified.
        /// </summary>
        None,
        /// <summary>
        /// Message is encrypted.
        /// </summary>
        Ok,
        /// <summary>
        /// Message is not encrypted due to user credentials denied.
        /// </summary>
        Denied,
        /// <summary>
        /// Message is not encrypted due to failure.
        /// </summary>
        Failed
    }


    /// <summary>
    /// Represents the text interaction capabilities of an email interaction.
    /// </summary>
    [Flags]
    public enum EmailInteractionCapabilities
    {
        /// <summary>
        /// Capability is not supported.
        /// </summary>
        None = 0,
        /// <summary>
        /// Capable of Edit.
        /// </summary>
        Edit = 1,
        /// <summary>
        /// Capable of Reply.
        /// </summary>
        Reply = 2,
        /// <summary>
        /// Capable of Reply All.
        /// </summary>
        ReplyAll = 4,
        /// <summary>
        /// Capable of Forward.
        /// </summary>
        Forward = 8,
    }

    /// <summary>
    /// Specifies the priority of an email interaction.
    /// </summary>
    public enum EmailPriority
    {
        /// <summary>
        /// No priority specified.
        /// </summary>
        None,
        /// <summary>
        /// Normal priority.
        /// </summary>
        Normal,
        /// <summary>
        /// Low priority.
        /// </summary>
        Low,
        /// <summary>
        /// High priority.
        /// </summary>
        High,

    }

    /// <summary>
    /// Enumeration that represents the response types for an email interaction.
    /// </summary>
    public enum EmailResponseType
    {
        /// <summary>
        /// The response type is not specified.
        /// </summary>
        None,
        /// <summary>
        /// A new email is to be sent.
        /// </summary>
        New,
        /// <summary>
        /// A reply is to be sent.
        /// </summary>
        Reply,
        /// <summary>
        /// A reply to all is to be sent.
        /// </summary>
        ReplyAll,
        /// <summary>
        /// A forward is to be sent.
        /// </summary>
        Forward,
    }

    /// <summary>
    /// Represents the state of an email signature.
    /// </summary>
    [Flags]
    public enum EmailSignatureStatus
    {
        /// <summary>
        /// Signature status not specified.
        /// </summary>
        Unknown = 0xFF,
        /// <summary>
        /// Signature is verified.
        /// </summary>
        Ok = 0x00,
        /// <summary>
        /// Message content has been modified.
        /// </summary>
        MessageModified = 0x01,
        /// <summary>
        /// Message signing certificate is not trusted.
        /// </summary>
        CertificateNotTrusted = 0x02,
        /// <summary>
        /// Email header has been modified.
        /// </summary>
        EmailHeaderMismatch = 0x04,
    }

    /// <summary>
    /// Flags that provide additional information about a history item.
    /// </summary>
    [Flags]
    public enum HistoryItemFlags
    {
        /// <summary>
        /// No history item flags were specified.
        /// </summary>
        None = 0,
        /// <summary>
        /// Call was answered.
        /// </summary>
        BeenConnected = 1,
        /// <summary>
        /// Call was forwarded.
        /// </summary>
        Forwarded = 2,

    }

    /// <summary>
    /// Values that are used to specify a history item property.
    /// </summary>
    public enum HistoryItemProperty
    {
        /// <summary>
        /// No history property is specified.
        /// </summary>
        None,
        /// <summary>
        /// Specifies the begin time of the history item.
        /// </summary>
        BeginTime,
        /// <summary>
        /// Specifies the direction of the history item.
        /// </summary>
        Direction,
        /// <summary>
        /// Specifies the end time of the history item.
        /// </summary>
        EndTime,
        /// <summary>
        /// Specifies the server-specific InteractionId of the history item.
        /// </summary>
        InteractionId,
        /// <summary>
        /// Specifies the interaction log of the history item.
        /// </summary>
        InteractionLog,
        /// <summary>
        /// Specifies the HistoryItemFlags of the history item.
        /// </summary>
        ItemFlags,
        /// <summary>
        /// Specifies the local address of the history item.
        /// </summary>
        LocalAddress,
        /// <summary>
        /// Specifies the local id (either user, team, or queue) of the history item.
        /// </summary>
        LocalId,
        /// <summary>
        /// Specifies the local name (either user, team, or queue) of the history item.
        /// </summary>
        LocalName,
        /// <summary>
        /// Specifies the remote address of the history item.
        /// </summary>
        RemoteAddress,
        /// <summary>
        /// Specifies the remote id (either user, team, or queue) of the history item.
        /// </summary>
        RemoteId,
        /// <summary>
        /// Specifies the remote name (either user, team, or queue) of the history item.
        /// </summary>
        RemoteName,

    }

    /// <summary>
    /// Represents the state of an interaction alert.
    /// </summary>
    public enum InteractionAlertAction
    {
        /// <summary>
        /// No action specified.
        /// </summary>
        None,
        /// <summary>
        /// Alert is starting to alert.
        /// </summary>
        StartAlerting,
        /// <summary>
        /// Alert has stopped alerting.
        /// </summary>
        StopAlerting,
    }

    /// <summary>
    /// Represents the type of determinant that started an interaction alert.
    /// </summary>
    public enum InteractionAlertType
    {
        /// <summary>
        /// No type specified.
        /// </summary>
        None,
        /// <summary>
        /// Alert is a direct agent targeted alert.
        /// </summary>
        User,
        /// <summary>
        /// Alert is a direct station targeted alert.
        /// </summary>
        Station,
        /// <summary>
        /// Alert is an alert to all agents that are members of the specified work group.
        /// </summary>
        Workgroup,
        /// <summary>
        /// Alert is an alert is to all agents with stations in the specified station group.
        /// </summary>
        StationGroup,
        /// <summary>
        /// Alert is to all members of the specified ACD queue where the queue member is an agent.
        /// </summary>
        AcdUser,
        /// <summary>
        /// Alert is to all members of the specified ACD queue where the queue member is a station.
        /// </summary>
        AcdStation,
    }

    /// <summary>
    /// Specifies the party type of an interaction.
    /// </summary>
    public enum InteractionCallPartyType
    {
        /// <summary>
        /// Represents an unknown party type.
        /// </summary>
        Unknown,
        /// <summary>
        /// Represents an internal party type.
        /// </summary>
        Internal,
        /// <summary>
        /// Represents an external party type.
        /// </summary>
        External,
        /// <summary>
        /// Represents a system party type.
        /// </summary>
        System
    }

    /// <summary>
    /// Specifies the type of call.
    /// </summary>
    public enum InteractionCallType
    {
        /// <summary>
        /// Call type is not specified. By default, intercom calls are unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Intercom call.
        /// </summary>
        Intercom = 1,
        /// <summary>
        /// External call.
        /// </summary>
        External = 2
    }

    /// <summary>
    /// Specifies the capabilities of an interactions.
    /// </summary>
    [Flags]
    public enum InteractionCapabilities
    {
        /// <summary>
        /// No capabilities.
        /// </summary>
        None = 0,
        /// <summary>
        /// Can consult files, see Interaction.Consult()
        /// </summary>
        Consult = 1,
        /// <summary>
        /// Can disconnect, see Interaction.Disconnect()
        /// </summary>
        Disconnect = 2,
        /// <summary>
        /// Can hold, see Interaction.Hold()
        /// </summary>
        Hold = 4,
        /// <summary>
        /// Can listen, see Interaction.Listen()
        /// </summary>
        Listen = 8,
        /// <summary>
        /// Can message, see Interaction.Message()
        /// </summary>
        Messaging = 16,
        /// <summary>
        /// Can mute, see Interaction.Mute()
        /// </summary>
        Mute = 32,
        /// <summary>
        /// Can park, see Interaction.Park()
        /// </summary>
        Park = 64,
        /// <summary>
        /// Can pause, see Interaction.Pause()
        /// </summary>
        Pause = 128,
        /// <summary>
        /// Can pickup, see Interaction.Pickup()
        /// </summary>
        Pickup = 256,
        /// <summary>
        /// Can be private, see Interaction.Private()
        /// </summary>
        Private = 512,
        /// <summary>
        /// Can record, see Interaction.Record()
        /// </summary>
        Record = 1024,
        /// <summary>
        /// Can request help, see Interaction.RequestHelp()
        /// </summary>
        RequestHelp = 2048,
        /// <summary>
        /// Can be transferred, see Interaction.Transfer()
        /// </summary>
        Transfer = 4096,
        /// <summary>
        /// Can join, see Interaction.Conference()
        /// </summary>
        Join = 8192,
        /// <summary>
        /// Has object window apis, see Interaction.ObjectWindowViewContextsCount, etc.
        /// </summary>
        ObjectWindow = 16384,
        /// <summary>
        /// Can conference, see Interaction.Conference()
        /// </summary>
        Conference = 32768,
        /// <summary>
        /// Can coach, see Interaction.Coach()
        /// </summary>
        Coach = 65536,
        /// <summary>
        /// Can be suspended, see Interaction.Suspend() and Resume()
        /// </summary>
        Suspended = 131072,
        /// <summary>
        /// Can use secure recording pause, see Interaction.PauseSecureRecording()
        /// </summary>
        SecureRecordingPause = 262144,
        /// <summary>
        /// Can send secure DTMF input, see Interaction.GetSecureInput()
        /// </summary>
        SecureInput = 524288,
        /// <summary>
        /// Can snip recordings, see IRecording.Snip()
        /// </summary>
        RecordingSnip = 1 << 25,
        /// <summary>
        /// Can transfer this interaction to voicemail, see Interaction.TransferToVoicemail()
        /// </summary>
        TransferToVoicemail = 1 << 26,
    }

    /// <summary>
    /// Specifies the direction of an interaction.
    /// </summary>
    public enum InteractionDirection
    {
        /// <summary>
        /// The interaction direction is not specified. By default, the interaction is incoming.
        /// </summary>
        None,
        /// <summary>
        /// Incoming interaction.
        /// </summary>
        Incoming,
        /// <summary>
        /// Outgoing interaction.
        /// </summary>
        Outgoing,
    }

    /// <summary>
    /// Specifies monitoring operations that can be invoked on an interaction.
    /// </summary>
    public enum InteractionMonitorType
    {
        /// <summary>
        /// No monitoring operations are supported on the interaction.
        /// </summary>
        None,
        /// <summary>
        /// Coaching can be invoked on the interaction.
        /// </summary>
        Coach,
        /// <summary>
        /// Monitoring can be invoked on the interaction.
        /// </summary>
        Monitor,
    }

    /// <summary>
    /// Specifies the type of a interaction attribute party.
    /// </summary>
    public enum InteractionPartyType
    {
        /// <summary>
        /// Intercom party type.
        /// </summary>
        Internal = 1,
        /// <summary>
        /// External party type.
        /// </summary>
        External = 2
    }

    /// <summary>
    /// Specifies the level of security of an interaction.
    /// </summary>
    public enum InteractionSecurityLevel
    {
        /// <summary>
        /// Interaction security is unknown.
        /// </summary>
        None = 0,
        /// <summary>
        /// Interaction com path is trusted.
        /// </summary>
        Trusted = 1,
        /// <summary>
        /// Interaction com path is encrypted.
        /// </summary>
        Encrypted = 2,
    }

    /// <summary>
    /// Specifies the state of an interaction, such as Connected or Held.
    /// </summary>
    public enum InteractionState
    {
        /// <summary>
        /// Interaction state is not specified.
        /// </summary>
        None,
        /// <summary>
        /// Interaction is alerting.
        /// </summary>
        Alerting,
        /// <summary>
        /// Interaction is connected.
        /// </summary>
        Connected,
        /// <summary>
        /// Interaction is held.
        /// </summary>
        Held,
        /// <summary>
        /// Interaction is messaging state.
        /// </summary>
        Messaging,
        /// <summary>
        /// Interaction is offering.
        /// </summary>
        Offering,
        /// <summary>
        /// Interaction is parked.
        /// </summary>
        Parked,
        /// <summary>
        /// Interaction is proceeding.
        /// </summary>
        Proceeding,
        /// <summary>
        /// Interaction is a system interaction, not a user interaction.
        /// </summary>
        System,
        /// <summary>
        /// Interaction is disconnected and internal to the associated PBX.
        /// </summary>
        InternalDisconnect,
        /// <summary>
        /// Interaction is disconnected and external to the associated PBX.
        /// </summary>
        ExternalDisconnect,
        /// <summary>
        /// Interaction is suspended. See Suspend() and Resume()
        /// </summary>
        Suspended
    }

    /// <summary>
    /// Specifies the type of interaction.
    /// </summary>
    public enum InteractionType
    {
        /// <summary>
        /// No interaction.
        /// </summary>
        None,
        /// <summary>
        /// Call.
        /// </summary>
        Call,
        /// <summary>
        /// Callback.
        /// </summary>
        Callback,
        /// <summary>
        /// Chat.
        /// </summary>
        Chat,
        /// <summary>
        /// Email.
        /// </summary>
        Email,
        /// <summary>
        /// Generic interaction.
        /// </summary>
        Generic,
        /// <summary>
        /// Monitoring.
        /// </summary>
        Monitor,
        /// <summary>
        /// Recorder.
        /// </summary>
        Recorder,
        /// <summary>
        /// WorkItem.
        /// </summary>
        WorkItem,
        /// <summary>
        /// Social Conversation.
        /// </summary>
        SocialConversation,
        /// <summary>
        /// Social Direct Message.
        /// </summary>
        SocialDirectMessage
    }

    /// <summary>
    /// Represents ISDN cause codes returned via the interaction ConnectionSubState attribute.
    /// </summary>
    public enum IsdnCauseCode
    {
        /// <summary>
        /// No ISDN cause code is specified.
        /// </summary>
        None = 0,
        /// <summary>
        /// Unassigned Number (1).
        /// </summary>
        UnassignedNumber_001 = 1,
        /// <summary>
        /// No Route to Specified Transit Network (2).
        /// </summary>
        NoRouteToSpecifiedTransitNetwork_002 = 2,
        /// <summary>
        /// No Route to Destination (3).
        /// </summary>
        NoRouteToDestination_003 = 3,
        /// <summary>
        /// Channel Unacceptable (6).
        /// </summary>
        ChannelUnacceptable_006 = 6,
        /// <summary>
        /// Normal Call Clearing (16).
        /// </summary>
        NormalCallClearing_016 = 16,
        /// <summary>
        /// Remote Busy (17).
        /// </summary>
        RemoteBusy_017 = 17,
        /// <summary>
        /// No User Responding (18).
        /// </summary>
        NoUserResponding_018 = 18,
        /// <summary>
        /// User Alerting, No Answer (19).
        /// </summary>
        UserAlertingNoAnswer_019 = 19,
        /// <summary>
        /// Call Rejected (21).
        /// </summary>
        CallRejected_021 = 21,
        /// <summary>
        /// Number Changed (22).
        /// </summary>
        NumberChanged_022 = 22,
        /// <summary>
        /// Destination Out Of Order (27)
        /// </summary>
        DestinationOutOfOrder_027 = 27,
        /// <summary>
        /// Invalid Number Format (28).
        /// </summary>
        InvalidNumberFormat_028 = 28,
        /// <summary>
        /// Facility Rejected (29).
        /// </summary>
        FacilityRejected_029 = 29,
        /// <summary>
        /// Response to Status Inquiry (30).
        /// </summary>
        ResponseToStatusInquiry_030 = 30,
        /// <summary>
        /// Normal, Unspecified (31).
        /// </summary>
        NormalUnspecified_031 = 31,
        /// <summary>
        /// No Channel Available (34).
        /// </summary>
        NoChannelAvailable_034 = 34,
        /// <summary>
        /// Network Out Of Order (38).
        /// </summary>
        NetworkOutOfOrder_038 = 38,
        /// <summary>
        /// Temporary Failure (41).
        /// </summary>
        TemporaryFailure_041 = 41,
        /// <summary>
        /// Switching Equipment Congestion (42).
        /// </summary>
        SwitchingEquipmentCongestion_042 = 42,
        /// <summary>
        /// Access Information Discarded (43).
        /// </summary>
        AccessInformationDiscarded_043 = 43,
        /// <summary>
        /// Requested Channel Not Available (44).
        /// </summary>
        RequestedChannelNotAvailable_044 = 44,
        /// <summary>
        /// Pre-Empted (45).
        /// </summary>
        PreEmpted_045 = 45,
        /// <summary>
        /// Request Facility Not Subscribed (50).
        /// </summary>
        RequestFacilityNotSubscribed_050 = 50,
        /// <summary>
        /// Outgoing Calls Barred (52).
        /// </summary>
        OutgoingCallsBarred_052 = 52,
        /// <summary>
        /// Incoming Calls Barred (54).
        /// </summary>
        IncomingCallsBarred_054 = 54,
        /// <summary>
        /// Bearer Capability Not Authorized (57).
        /// </summary>
        BearerCapabilityNotAuthorized_057 = 57,
        /// <summary>
        /// Bearer Capability Not Available (58).
        /// </summary>
        BearerCapabilityNotAvailable_058 = 58,
        /// <summary>
        /// Service Not Available, Unspecified (63).
        /// </summary>
        ServiceNotAvailableUnspecified_063 = 63,
        /// <summary>
        /// Capability Not Implemented (65).
        /// </summary>
        CapabilityNotImplemented_065 = 65,
        /// <summary>
        /// Channel Type Not Implemented (66).
        /// </summary>
        ChannelTypeNotImplemented_066 = 66,
        /// <summary>
        /// Request Facility Not Implemented (69).
        /// </summary>
        RequestFacilityNotImplemented_069 = 69,
        /// <summary>
        /// Invalid Call Reference Value (81).
        /// </summary>
        InvalidCallReferenceValue_081 = 81,
        /// <summary>
        /// Identified Channel Does Not Exist (82).
        /// </summary>
        IdentifiedChannelDoesNotExist_082 = 82,
        /// <summary>
        /// Incompatible Destination (88).
        /// </summary>
        IncompatibleDestination_088 = 88,
        /// <summary>
        /// Invalid Message, Unspecified (95).
        /// </summary>
        InvalidMessageUnspecified_095 = 95,
        /// <summary>
        /// Mandatory Information Element Missing (96).
        /// </summary>
        MandatoryInformationElementMissing_096 = 96,
        /// <summary>
        /// Message Type Nonexistent (97).
        /// </summary>
        MessageTypeNonexistent_097 = 97,
        /// <summary>
        /// Message Not Compatible With Call State (98).
        /// </summary>
        MessageNotCompatibleWithCallState_098 = 98,
        /// <summary>
        /// Information Element Nonexistent (99).
        /// </summary>
        InformationElementNonexistent_099 = 99,
        /// <summary>
        /// Invalid Information Element Contents (100).
        /// </summary>
        InvalidInformationElementContents_100 = 100,
        /// <summary>
        /// Message Not Compatible With Call State (101).
        /// </summary>
        MessageNotCompatibleWithCallState_101 = 101,
        /// <summary>
        /// Recovery On Timer Expiry (102).
        /// </summary>
        RecoveryOnTimerExpiry_102 = 102,
        /// <summary>
        /// Mandatory Information Element Length Error (103).
        /// </summary>
        MandatoryInformationElementLengthError_103 = 103,
        /// <summary>
        /// Protocol Error, Unspecified (111).
        /// </summary>
        ProtocolErrorUnspecified_111 = 111,
        /// <summary>
        /// Interworking, Unspecified (127).
        /// </summary>
        InterworkingUnspecified_127 = 127
    }

    /// <summary>
    /// Represents a make call failure code.
    /// </summary>
    public enum MakeCallFailureCode
    {
        /// <summary>
        /// Indicates that no MakeCall error was specified.
        /// </summary>
        None = 0,
        /// <summary>
        /// Indicates that request to the managed telephony subsystem was invalid or misformatted.
        /// </summary>
        UnexpectedMessageFormat,
        /// <summary>
        /// Indicates that the subsystem failed to authenticate the request.
        /// </summary>
        Authentication,
        /// <summary>
        /// Indicates that the MakeCall request was cancelled by the client.
        /// </summary>
        Cancelled,
        /// <summary>
        /// Indicates MakeCall request timeout.
        /// </summary>
        Timeout,
        /// <summary>
        /// Indicates incorrect version of the managed telephony call control protocol.
        /// </summary>
        InvalidVersion,
        /// <summary>
        /// Reserved
        /// </summary>
        InvalidApiVersion,
        /// <summary>
        /// Indicates the Make Call (blind) transfer was requested asynchronously, but
        /// the managed telephony subsystem can not complete the request asynchronously.
        /// The MakeCall (blind) transfer request must complete synchronously in this
        /// case.
        /// </summary>
        NoneRunningAsync,
        /// <summary>
        /// The call specified in the request does not exist.
        /// </summary>
        CallDoesNotExist,
        /// <summary>
        /// Specified ACD queue not found.
        /// </summary>
        QueueNotFound,
        /// <summary>
        /// Invalid ACD queue specified.
        /// </summary>
        InvalidQueue,
        /// <summary>
        /// Invalid station specified.
        /// </summary>
        InvalidStation,
        /// <summary>
        /// Specified station not active.
        /// </summary>
        StationNotActive,
        /// <summary>
        /// MakeConference target does not exist.
        /// </summary>
        ConferenceDoesNotExist,
        /// <summary>
        /// MakeConference target is not empty.
        /// </summary>
        ConferenceNotEmpty,
        /// <summary>
        /// Attempt was made to perform a MakeCall-type operation on an
        /// active call instead of an interrupted call.
        /// </summary>
        ActiveNotInterrupted,
        /// <summary>
        /// Invalid PBX line specified.
        /// </summary>
        InvalidLine,
        /// <summary>
        /// Specified PBX line is not active.
        /// </summary>
        LineNotActive,
        /// <summary>
        /// Line specified is already used by another station.
        /// </summary>
        LineAlreadyUsedByStation,
        /// <summary>
        /// Station has no volume.
        /// </summary>
        NoStationVolume,
        /// <summary>
        /// PBX line has reached max number of call appearances.
        /// </summary>
        MaximumNumberOfCallAppearancesReached,
        /// <summary>
        /// PBX has no voice resource.
        /// </summary>
        NoVoiceResource,
        /// <summary>
        /// PBX has no conference resource.
        /// </summary>
        NoConferenceResource,
        /// <summary>
        /// PBX has no IP resource.
        /// </summary>
        NoIpResource,
        /// <summary>
        /// Invalid call state.
        /// </summary>
        InvalidCallState,
        /// <summary>
        /// Invalid PBX line state.
        /// </summary>
        InvalidLineState,
        /// <summary>
        /// Invalid call type.
        /// </summary>
        InvalidCallType,
        /// <summary>
        /// MakeCall tried to transfer back to originating station.
        /// </summary>
        TargetSelf,
        /// <summary>
        /// Invalid station state.
        /// </summary>
        InvalidStationState,
        /// <summary>
        /// PBX detected invalid number.
        /// </summary>
        InvalidNumber,
        /// <summary>
        /// MakeCall would exceed calls allowed per second max, per the pbx.
        /// </summary>
        OutboundCallLimitExceeded,
        /// <summary>
        /// PBX reported "No Answer."
        /// </summary>
        NoAnswer,
        /// <summary>
        /// PBX reported "No Ringback."
        /// </summary>
        NoRingback,
        /// <summary>
        /// PBX reported "No Dial tone."
        /// </summary>
        NoDialTone,
        /// <summary>
        /// PBX reported "Normal Busy."
        /// </summary>
        NormalBusy,
        /// <summary>
        /// PBX reported "No Circuit Available."
        /// </summary>
        NoCircuitAvailable,
        /// <summary>
        /// PBX reported "Operator Intercept."
        /// </summary>
        OperatorIntercept,
        /// <summary>
        /// PBX reported "Answering Machine Connection."
        /// </summary>
        AnsweringMachineConnection,
        /// <summary>
        /// PBX reported "General."
        /// </summary>
        DestinationNotReachedUnknown,
        /// <summary>
        /// PBX reported "No Remote Fax Tone."
        /// </summary>
        NoRemoteFaxTone,
        /// <summary>
        /// No voicemail session is available.
        /// </summary>
        NoAvailableVMSession,
        /// <summary>
        /// PBX reported "No Lines Available."
        /// </summary>
        NoLinesAvailable,
        /// <summary>
        /// Station not reached
        /// </summary>
        StationNotReached,
        /// <summary>
        /// Station not reached, no answer
        /// </summary>
        StationNotReachedNoAnswer,
        /// <summary>
        /// Station not answered
        /// </summary>
        [Obsolete("Use StationNotReachedNoAnswer instead.")]
        StationNotAnswered = StationNotReachedNoAnswer,
        /// <summary>
        /// Station not reached, no ring back
        /// </summary>
        StationNotReachedNoRingback,
        /// <summary>
        /// Station not reached, no dial tone
        /// </summary>
        StationNotReachedNoDialTone,
        /// <summary>
        /// Station not reached, busy
        /// </summary>
        StationNotReachedBusy,
        /// <summary>
        /// Station busy
        /// </summary>
        [Obsolete("Use StationNotReachedBusy instead.")]
        StationBusy = StationNotReachedBusy,
        /// <summary>
        /// Station not reached, sit tone detected
        /// </summary>
        StationNotReachedSitToneDetected,
        /// <summary>
        /// Station not reached, no circuits available
        /// </summary>
        StationNotReachedNoCircuitsAvailable,
        /// <summary>
        /// Station not reached, operator intercept
        /// </summary>
        StationNotReachedOperatorIntercept,
        /// <summary>
        /// Station not reached, no IP response.
        /// </summary>
        StationNotReachedNoIpResponse,
        /// <summary>
        /// PBX reported "No IPResponse."
        /// </summary>
        [Obsolete("Use StationNotReachedNoIpResponse instead.")]
        NoIpResponse = 51,
        /// <summary>
        /// Station not reached, no lines available
        /// </summary>
        StationNotReachedNoLinesAvailable,
        /// <summary>
        /// Private unavailable.
        /// </summary>
        Private,
        /// <summary>
        /// Not private.
        /// </summary>
        NotPrivate,
        /// <summary>
        /// Already private.
        /// </summary>
        AlreadyPrivate,
        /// <summary>
        /// PBX reported not muted.
        /// </summary>
        NotMuted,
        /// <summary>
        /// PBX reported already muted.
        /// </summary>
        AlreadyMuted,
        /// <summary>
        /// PBX could not mute intercom.
        /// </summary>
        MuteIntercom,
        /// <summary>
        /// PBX reported general.
        /// </summary>
        General,
        /// <summary>
        /// PBX reported ORBIT in use.
        /// </summary>
        OrbitInUse,
        /// <summary>
        /// PBX reported "Re-Order"
        /// </summary>
        ReOrder,
        /// <summary>
        /// PBX requires RFC 2833 to make a call to the specified phone number.
        /// </summary>
        Rfc2833Required,
        /// <summary>
        /// PBX detected Sit Tone.
        /// </summary>
        SitToneDetected,
        /// <summary>
        /// Subsystem failure.
        /// </summary>
        SubsystemFailure,
        /// <summary>
        /// RTP codec not supported.
        /// </summary>
        [Obsolete("Never returned as an error code.")]
        RtpCodecNotSupported,
        /// <summary>
        /// Dialplan error.
        /// </summary>
        [Obsolete("Never returned as an error code. Set as call state for disconnected interaction.")]
        DialplanError,
        /// <summary>
        /// Binding lacks necessary dialing privileges.
        /// </summary>
        [Obsolete("Never returned as an error code. Set as call state for disconnected interaction.")]
        InsufficientDialingPrivileges,
        /// <summary>
        /// Unrecognized error code from telephony services.
        /// </summary>
        UnrecognizedError
    }

    /// <summary>
    /// Specifies the behavior of the telephony system when an alert appears
    /// on the monitored queue.
    /// </summary>
    public enum MonitoredQueueAlertMode
    {
        /// <summary>
        /// Display silently.
        /// </summary>
        AlertSilently,
        /// <summary>
        /// Ring telephone.
        /// </summary>
        RingTelephone,
    }

    /// <summary>
    /// Specifies the type of queue to be available for adding to the list of monitored
    /// queues.
    /// </summary>
    public enum QueueType
    {
        /// <summary>
        /// No queue type is specified.
        /// </summary>
        None,
        /// <summary>
        /// A queue that represents the signed-in user.
        /// </summary>
        MyInteractions,
        /// <summary>
        /// A per-user interaction queue, representing a phone associated with the user.
        /// </summary>
        User,
        /// <summary>
        /// A per-station interaction queue, representing a station. Stations in this
        /// case are not the same as users. However, the telephony system tends to
        /// blend this concept with that of users.
        /// </summary>
        Station,
        /// <summary>
        /// A per-workgroup interaction queue, representing a workgroup.
        /// </summary>
        Workgroup,
        /// <summary>
        /// An Orbit.
        /// </summary>
        Orbit,
        /// <summary>
        /// A telephony line.
        /// </summary>
        Line
    }

    /// <summary>
    /// Defines an action to be used in calling the InteractionRecording's SecureRecordingPause method.
    /// </summary>
    public enum SecureRecordingPauseAction
    {
        /// <summary>
        /// No action was specified.
        /// </summary>
        None,

        /// <summary>
        /// Action will pause recording with the default timeout provided by Policy or the vendor adapter's
        /// default timeout.
        /// </summary>
        PauseWithDefaultTimeout,
        /// <summary>
        /// Action will pause recording with an infinite timeout. No automatic resume will occur. The recording
        /// will remain paused until the call's disconnect or a new active action is sent.
        /// </summary>
        PauseWithInfiniteTimeout,
        /// <summary>
        /// Action will pause recording with the timeout (in seconds) specified by the SecureRecordingPauseTimeout
        /// property of the InteractionRecording cast from the Interaction.
        /// </summary>
        PauseWithSpecifiedTimeout,
        /// <summary>
        /// Action will direct the media coordinator to resume recording on a given call.
        /// </summary>
        ResumeRecording
    }
}
