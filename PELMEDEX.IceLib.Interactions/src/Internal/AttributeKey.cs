/*
 * Maps interaction attribute names to fixed numeric ids, and turns attribute keys and values into
 * and out of wire messages, a binary notifier stream and trace text. Field initialisers build the
 * catalogue of static keys, and the static constructor then registers each one in a name map and
 * an id map, so any lookup runs only after both maps are filled. GetKey(string) returns the
 * catalogue instance for a known name, or creates and remembers a key with id -1 for a new one.
 * GetKey(int) returns only catalogue keys, or null. The readers and converters resolve keys
 * through these GetKey overloads, and the trace helpers pass each value through a
 * SensitiveAttributeDataContext before appending it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELMEDEX.IceLib.Interactions.Internal.Messages;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Interactions.Internal
{
    /// <summary>
    /// A simie of the interaction attribute keys.
    /// </summary>
    internal class AttributeKey : IComparable, IComparable<AttributeKey>
    {
        /// <summary>
        /// The name lookup ignores case with the invariant culture, so "eic_callid" and
        /// "Eic_CallId" find the same key. GetKey(string) also adds run-time keys to this map.
        /// </summary>
        public static Dictionary<string, AttributeKey> AttributeNameMap = new Dictionary<string, AttributeKey>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// This map holds only the catalogue keys. Run-time keys with id -1 are never added, so a
        /// lookup by id only finds keys declared in this class.
        /// </summary>
        public static Dictionary<int, AttributeKey> AttributeIntMap = new Dictionary<int, AttributeKey>();
        /// <summary>
        /// Guards the name map, which GetKey(string) adds to on first sight of an unknown name. The
        /// id map is written only in the static constructor.
        /// </summary>
        private static readonly object _SyncRoot = new object();

        /// <summary>
        /// This is the id that is defined for this key.
        /// </summary>
        public int Id { get { return _Id; } }

        /// <summary>
        /// This is the name that is defined for this key.
        /// </summary>
        public string Name { get { return _Name; } }

        #region Attribute Keys
            
        /// <summary>
        /// Every catalogue key needs a unique id and a unique name. The static constructor adds
        /// both to maps with Add, so a duplicate of either throws during type initialisation and
        /// makes the whole class unusable.
        /// </summary>
        public static AttributeKey AcdCategory = new AttributeKey(0, "Eic_AcdCategory");
        /// <summary>
        /// A lookup by name needs this exact text, though case is ignored.
        /// GetKey("eic_acdworkgroup") returns this instance. GetKey("AcdWorkgroup"), without the
        /// prefix, finds nothing and creates a separate key with id -1 that never equals this one.
        /// </summary>
        public static AttributeKey AcdWorkgroup = new AttributeKey(1, "Eic_AcdWorkgroup");
        /// <summary>
        /// Declaration order does not follow id order: id 71 sits here between ids 1 and 2. Sorting
        /// with CompareTo uses the id, so a sorted list places this key by its number, not by where
        /// it is declared.
        /// </summary>
        public static AttributeKey AnswerTime = new AttributeKey(71, "Eic_AnswerTime");
        public static AttributeKey AssignedWorkgroup = new AttributeKey(2, "Eic_AssignedWorkgroup");
        public static AttributeKey AccountCode = new AttributeKey(3, "Eic_AccountCode");
        public static AttributeKey AlertingAction = new AttributeKey(4, "Eic_AlertingAction");
        public static AttributeKey CallDirection = new AttributeKey(5, "Eic_CallDirection");
        /// <summary>
        /// CallId (6) and CallIdKey (7) are separate keys with separate names. Equality uses the
        /// id, so a key read back from the stream with id 6 equals this field and finds the same
        /// entry when used to index a dictionary.
        /// </summary>
        public static AttributeKey CallId = new AttributeKey(6, "Eic_CallId");
        public static AttributeKey CallIdKey = new AttributeKey(7, "Eic_CallIdKey");
        public static AttributeKey CallInitiationContext = new AttributeKey(66, "Eic_CallInitiationContext");
        /// <summary>
        /// No field in this catalogue uses id 8. An incoming id of 8 therefore resolves through
        /// GetKey(int) to null, and the dictionary readers drop that attribute.
        /// </summary>
        public static AttributeKey CallPurpose = new AttributeKey(9, "Eic_CallPurpose");
        public static AttributeKey CallStateString = new AttributeKey(10, "Eic_CallStateString");
        public static AttributeKey CallType = new AttributeKey(11, "Eic_CallType");
        public static AttributeKey ConferenceId = new AttributeKey(46, "Eic_ConferenceId");
        public static AttributeKey ConferenceMembers = new AttributeKey(53, "Eic_ConferenceMembers");
        public static AttributeKey ConnectedAddress = new AttributeKey(80, "Eic_ConnectedAddress");
        public static AttributeKey ConnectTime = new AttributeKey(12, "Eic_ConnectTime");
        public static AttributeKey ConsultTransferCallId = new AttributeKey(67, "Eic_ConsultTransferCallId");
        public static AttributeKey ContinueRecordOnExternalTransfer = new AttributeKey(82, "Eic_ContinueRecordOnExternalTransfer");
        public static AttributeKey DeallocationTime = new AttributeKey(70, "Eic_DeallocationTime");
        public static AttributeKey DispositionCode = new AttributeKey(13, "Eic_DispositionCode");
        public static AttributeKey Encryption = new AttributeKey(91, "Eic_Encryption");
        public static AttributeKey EncryptionAlgorithm = new AttributeKey(92, "Eic_EncryptionAlgorithm");
        public static AttributeKey EncryptionCertificateSubject = new AttributeKey(93, "Eic_EncryptionCertificateSubject");
        public static AttributeKey EncryptionCertificateIssuer = new AttributeKey(94, "Eic_EncryptionCertificateIssuer");
        /// <summary>
        /// This name has no Eic_ prefix, so only "CallLog" in some casing finds it. A request for
        /// "Eic_Log" or "Eic_CallLog" creates an unrelated key with id -1.
        /// </summary>
        public static AttributeKey Log = new AttributeKey(14, "CallLog");
        public static AttributeKey FaxEnvelopeId = new AttributeKey(15, "Eic_FaxEnvelopeId");
        public static AttributeKey FaxUserExt = new AttributeKey(73, "Eic_FaxUserExt");
        public static AttributeKey Forwarded = new AttributeKey(86, "Eic_Forwarded");
        public static AttributeKey HeldTimeout = new AttributeKey(89, "Eic_HeldTimeout");
        public static AttributeKey InitialConnectTime = new AttributeKey(58, "Eic_InitialConnectTime");
        public static AttributeKey InitiationTime = new AttributeKey(57, "Eic_InitiationTime");
        public static AttributeKey IntercomParty = new AttributeKey(60, "Eic_IntercomParty");
        /// <summary>
        /// The field is spelled Ivr but the name uses IVR. Because name lookup ignores case,
        /// "Eic_IvrCurrentNode" still finds this key, while ToString returns the catalogue spelling
        /// "Eic_IVRCurrentNode".
        /// </summary>
        public static AttributeKey IvrCurrentNode = new AttributeKey(68, "Eic_IVRCurrentNode");
        public static AttributeKey IvrPreviousNode = new AttributeKey(69, "Eic_IVRPreviousNode");
        public static AttributeKey Language = new AttributeKey(16, "Eic_Language");
        public static AttributeKey LastConnectedUser = new AttributeKey(83, "Eic_LastConnectedUser");
        public static AttributeKey LastInsertionQueues = new AttributeKey(87, "Eic_LastInsertionQueues");
        public static AttributeKey LastRemovalQueues = new AttributeKey(88, "Eic_LastRemovalQueues");
        public static AttributeKey LineName = new AttributeKey(17, "Eic_LineName");
        public static AttributeKey LineQueueTimestamp = new AttributeKey(49, "Eic_LineQueueTimestamp");
        public static AttributeKey LocalAddress = new AttributeKey(18, "Eic_LocalAddress");
        public static AttributeKey LocalEndpointImmutable = new AttributeKey(98, "Eic_LocalEndpointImmutable");
        public static AttributeKey LocalId = new AttributeKey(19, "Eic_LocalId");
        public static AttributeKey LocalName = new AttributeKey(20, "Eic_LocalName");
        public static AttributeKey LocalPartyType = new AttributeKey(21, "Eic_LocalPartyType");
        /// <summary>
        /// Ids are not contiguous; the catalogue uses separate ranges such as 0–180, 200–245,
        /// 300–327, 400–467, 500–562, 600–614, 700–746, 800–804 and 900–906.
        /// </summary>
        public static AttributeKey LocalSecurityLevelRequested = new AttributeKey(703, "Eic_LocalSecurityLevelRequested");
        /// <summary>
        /// Ids 19 to 22 are split by the 703 entry just above. Both maps are keyed lookups, so
        /// where a field sits among these declarations has no effect on finding it.
        /// </summary>
        public static AttributeKey LocalUserId = new AttributeKey(22, "Eic_LocalUserId");
        public static AttributeKey MonitoredObjectId = new AttributeKey(23, "Eic_MonitoredObjectId");
        public static AttributeKey Monitors = new AttributeKey(24, "Eic_Monitors");
        public static AttributeKey MonitorsSupv = new AttributeKey(25, "Eic_MonitorsSupv");
        public static AttributeKey MonitorType = new AttributeKey(59, "Eic_MonitorType");
        public static AttributeKey Muted = new AttributeKey(55, "Eic_Muted");
        public static AttributeKey NoEnteredStats = new AttributeKey(72, "Eic_NoEnteredStats");
        public static AttributeKey NoStatistics = new AttributeKey(26, "Eic_NoStatistics");
        public static AttributeKey Note = new AttributeKey(27, "Eic_Note");
        public static AttributeKey OnHoldAudioFile = new AttributeKey(65, "Eic_OnHoldAudioFile");
        public static AttributeKey OrbitName = new AttributeKey(84, "Eic_OrbitName");
        public static AttributeKey OrbitQueueTimestamp = new AttributeKey(85, "Eic_OrbitQueueTimestamp");
        public static AttributeKey ParkTimeout = new AttributeKey(90, "Eic_ParkTimeout");
        public static AttributeKey Paused = new AttributeKey(47, "Eic_Paused");
        public static AttributeKey PausedSupv = new AttributeKey(54, "Eic_PausedSupv");
        public static AttributeKey Private = new AttributeKey(48, "Eic_Private");
        public static AttributeKey ProtocolId = new AttributeKey(44, "Eic_ProtocolId");
        public static AttributeKey RecoInputModes = new AttributeKey(45, "Eic_RecoInputModes");
        public static AttributeKey RecordFileName = new AttributeKey(28, "Eic_RecordFileName");
        public static AttributeKey RecordedObjectId = new AttributeKey(29, "Eic_RecordedObjectId");
        public static AttributeKey Recorders = new AttributeKey(30, "Eic_Recorders");
        public static AttributeKey RecordersSupv = new AttributeKey(31, "Eic_RecordersSupv");
        public static AttributeKey RecordingInterrupted = new AttributeKey(61, "Eic_RecordingInterrupted");
        public static AttributeKey RemoteAddress = new AttributeKey(32, "Eic_RemoteAddress");
        /// <summary>
        /// The Copy and Priority variants have their own ids and names, so in every map and
        /// dictionary they are keys distinct from RemoteAddress (32). A value stored under one is
        /// not found under another.
        /// </summary>
        public static AttributeKey RemoteAddressCopy = new AttributeKey(77, "Eic_RemoteAddressCopy");
        public static AttributeKey RemoteAddressPriority = new AttributeKey(76, "Eic_RemoteAddressPriority");
        public static AttributeKey RemoteEndpointImmutable = new AttributeKey(99, "Eic_RemoteEndpointImmutable");
        public static AttributeKey RemoteId = new AttributeKey(33, "Eic_RemoteId");
        public static AttributeKey RemoteIdPriority = new AttributeKey(78, "Eic_RemoteIdPriority");
        public static AttributeKey RemoteIdCopy = new AttributeKey(79, "Eic_RemoteIdCopy");
        public static AttributeKey RemoteName = new AttributeKey(34, "Eic_RemoteName");
        public static AttributeKey RemoteNameCopy = new AttributeKey(75, "Eic_RemoteNameCopy");
        public static AttributeKey RemoteNamePriority = new AttributeKey(74, "Eic_RemoteNamePriority");
        public static AttributeKey RemotePartyType = new AttributeKey(35, "Eic_RemotePartyType");
        public static AttributeKey RemoteSecurityLevelRequested = new AttributeKey(704, "Eic_RemoteSecurityLevelRequested");
        public static AttributeKey ReportGroup = new AttributeKey(37, "Eic_ReportGroup");
        public static AttributeKey SecurityLevelActual = new AttributeKey(705, "Eic_SecurityLevelActual");
        public static AttributeKey SecurityLevelViolation = new AttributeKey(706, "Eic_SecurityLevelViolation");
        public static AttributeKey Signature = new AttributeKey(95, "Eic_Signature");
        public static AttributeKey SignatureCertificateSubject = new AttributeKey(96, "Eic_SignatureCertificateSubject");
        public static AttributeKey SignatureCertificateIssuer = new AttributeKey(97, "Eic_SignatureCertificateIssuer");
        /// <summary>
        /// State (38), CallStateString (10) and CallState (105) are three distinct keys, and none
        /// of their names differs from another only in case. Each resolves to its own instance.
        /// </summary>
        public static AttributeKey State = new AttributeKey(38, "Eic_State");
        public static AttributeKey StateTimestamp = new AttributeKey(64, "Eic_StateTimestamp");
        public static AttributeKey StationName = new AttributeKey(39, "Eic_StationName");
        public static AttributeKey StationQueueTimestamp = new AttributeKey(50, "Eic_StationQueueTimestamp");
        public static AttributeKey TargetMediaType = new AttributeKey(63, "Eic_TargetMediaType");
        public static AttributeKey TerminationTime = new AttributeKey(56, "Eic_TerminationTime");
        public static AttributeKey TotalHeldTime = new AttributeKey(81, "Eic_TotalHeldTime");
        public static AttributeKey UserName = new AttributeKey(40, "Eic_UserName");
        public static AttributeKey UserQueueTimestamp = new AttributeKey(51, "Eic_UserQueueTimestamp");
        /// <summary>
        /// This field opens the 700 block. The name uses "UW" in capitals, but lookups ignore case,
        /// so "eic_uwsegmentid" finds the same instance.
        /// </summary>
        public static AttributeKey UwSegmentId = new AttributeKey(700, "Eic_UWSegmentId");
        public static AttributeKey Workgroup = new AttributeKey(41, "Eic_Workgroup");
        public static AttributeKey WorkgroupName = new AttributeKey(42, "Eic_WorkgroupName");
        public static AttributeKey WorkgroupQueueTimestamp = new AttributeKey(52, "Eic_WorkgroupQueueTimestamp");
        public static AttributeKey WrapUpCode = new AttributeKey(43, "Eic_WrapUpCode");
        /// <summary>
        /// "Wrapup" here and "WrapUp" in WrapUpCode differ only in case, which name lookup ignores.
        /// The full names still differ in more than case, so the two keys do not collide in the
        /// case-insensitive name map.
        /// </summary>
        public static AttributeKey WrapupWorkgroupUserSegments = new AttributeKey(701, "Eic_WrapupWorkgroupUserSegments");
        public static AttributeKey WrapupConnectionSegments = new AttributeKey(702, "Eic_WrapupConnectionSegments");
        public static AttributeKey WrapUpCodeSet = new AttributeKey(743, "Eic_WrapUpCodeSet");
        public static AttributeKey AcdWaitReason = new AttributeKey(707, "Eic_AcdWaitReason");
        public static AttributeKey RecordSingleSide = new AttributeKey(708, "Eic_RecordSingleSide");
        public static AttributeKey CsSurveyId = new AttributeKey(709, "Eic_CSSurveyId");
        public static AttributeKey CsSurveyState = new AttributeKey(710, "Eic_CSSurveyState");
        /// <summary>
        /// The declared ids jump from 710 to 719. No field in this catalogue fills the ids in
        /// between, so GetKey(int) traces an error and returns null for any of them.
        /// </summary>
        public static AttributeKey CsSurveyOrgCallIdKey = new AttributeKey(719, "Eic_CSSurveyOrgCallIdKey");
        public static AttributeKey MediaServerLocation = new AttributeKey(720, "Eic_MediaServerLocation");
        public static AttributeKey RecordLengthMillisec = new AttributeKey(721, "Eic_RecordLengthMillisec");
        public static AttributeKey IvrAppName = new AttributeKey(722, "Eic_IVRAppName");
        public static AttributeKey MctActivationTime = new AttributeKey(744, "Eic_MCTActivationTime");
        public static AttributeKey CsSurveyIntercomId = new AttributeKey(745, "Eic_CSSurveyIntercomId");
        public static AttributeKey WrapupCodeExpected = new AttributeKey(746, "Eic_WrapupCodeExpected");
        public static AttributeKey Capabilities = new AttributeKey(723, "Eic_Capabilities");
        public static AttributeKey ObjectType = new AttributeKey(724, "Eic_ObjectType");
        public static AttributeKey ImmediateAccess = new AttributeKey(725, "Eic_ImmediateAccess");
        public static AttributeKey RecordersCombinedCount = new AttributeKey(726, "Eic_RecordersCombinedCount");
        public static AttributeKey MonitorsCombinedCount = new AttributeKey(727, "Eic_MonitorsCombinedCount");
        public static AttributeKey VmPlayerReuseKey = new AttributeKey(728, "Eic_VMPlayerReuseKey");
        public static AttributeKey StationLocationDescription = new AttributeKey(729, "Eic_StationLocationDescription");
        public static AttributeKey StationEmergencyOutboundAni = new AttributeKey(730, "Eic_StationEmergencyOutboundANI");
        public static AttributeKey StationEmergencyCustomerLocationDescription = new AttributeKey(731, "Eic_StationEmergencyCustomerLocationDescription");
        public static AttributeKey StationEmergencyCustomerName = new AttributeKey(732, "Eic_StationEmergencyCustomerName");
        /// <summary>
        /// ProcessInstanceId (733) and IPA_ProcessInstanceDisplayName (903) have different names
        /// and ids. A lookup of "Eic_ProcessInstanceId" returns only this one.
        /// </summary>
        public static AttributeKey ProcessInstanceId = new AttributeKey(733, "Eic_ProcessInstanceId");
        public static AttributeKey WorkItemCategory = new AttributeKey(734, "Eic_WorkItemCategory");
        public static AttributeKey WorkItemDescription = new AttributeKey(735, "Eic_WorkItemDescription");
        public static AttributeKey DueDate = new AttributeKey(736, "Eic_DueDate");
        public static AttributeKey WorkItemInitiationTime = new AttributeKey(737, "Eic_WorkItemInitiationTime");
        public static AttributeKey DueDateReminder = new AttributeKey(738, "Eic_DueDateReminder");
        public static AttributeKey IpaPriority = new AttributeKey(739, "Eic_IpaPriority");
        public static AttributeKey WorkItemError = new AttributeKey(740, "Eic_WorkItemError");
        /// <summary>
        /// Id 742 follows 740 in the declarations, and no field here uses 741. GetKey(741)
        /// therefore traces an error and returns null.
        /// </summary>
        public static AttributeKey UwSegmentQueues = new AttributeKey(742, "Eic_UWSegmentQueues");
        /// <summary>
        /// This field starts the ids above 100 that are declared in this stretch. Ids 100 and 101
        /// are not used by any field, so they also resolve to null by id.
        /// </summary>
        public static AttributeKey AdviceOfChargeEnd = new AttributeKey(107, "Eic_AdviceOfChargeEnd");
        public static AttributeKey AniDnisString = new AttributeKey(102, "Eic_AniDnisString");
        /// <summary>
        /// Id 105 sits between 102 and 107 in numeric order, but the declarations are not sorted.
        /// The catalogue only needs each id to appear once.
        /// </summary>
        public static AttributeKey CallState = new AttributeKey(105, "Eic_CallState");
        public static AttributeKey CallingPnNumberDigits = new AttributeKey(116, "Eic_CallingPnNumberDigits");
        public static AttributeKey CallingPnNumberingPlan = new AttributeKey(113, "Eic_CallingPnNumberingPlan");
        public static AttributeKey CallingPnTypeOfNumber = new AttributeKey(114, "Eic_CallingPnTypeOfNumber");
        public static AttributeKey CallingPnScreeningInd = new AttributeKey(115, "Eic_CallingPnScreeningInd");
        public static AttributeKey ConnectedNumberIe = new AttributeKey(125, "Eic_ConnectedNumberIe");
        public static AttributeKey ConnectionCallBaseCall = new AttributeKey(126, "Eic_ConnectionCallBaseCall");
        public static AttributeKey FacilityDisplay = new AttributeKey(127, "Eic_FacilityDisplay");
        public static AttributeKey IsdnCauseValue = new AttributeKey(117, "Eic_IsdnCauseValue");
        public static AttributeKey LocalTnRaw = new AttributeKey(109, "Eic_LocalTnRaw");
        public static AttributeKey MonitoredCall = new AttributeKey(118, "Eic_MonitoredCall");
        public static AttributeKey MonitoringUserId = new AttributeKey(104, "Eic_MonitoringUserId");
        public static AttributeKey OwnershipToken = new AttributeKey(121, "Eic_OwnershipToken");
        public static AttributeKey PresentationIndicator = new AttributeKey(108, "Eic_PresentationIndicator");
        public static AttributeKey ReasonForCall = new AttributeKey(106, "Eic_ReasonForCall");
        public static AttributeKey ReasonForCallString = new AttributeKey(128, "Eic_ReasonForCallString");
        public static AttributeKey RecordingUserId = new AttributeKey(103, "Eic_RecordingUserId");
        public static AttributeKey RecordingRequestedBy = new AttributeKey(120, "Eic_RecordingRequestedBy");
        public static AttributeKey RedirectingTn = new AttributeKey(129, "Eic_RedirectingTn");
        public static AttributeKey RedirectionTn = new AttributeKey(130, "Eic_RedirectionTn");
        public static AttributeKey RemoteNameRaw = new AttributeKey(110, "Eic_RemoteNameRaw");
        public static AttributeKey RemoteTnNormalized = new AttributeKey(112, "Eic_RemoteTnNormalized");
        public static AttributeKey RemoteTnRaw = new AttributeKey(111, "Eic_RemoteTnRaw");
        public static AttributeKey StationAudio = new AttributeKey(131, "Eic_StationAudio");
        public static AttributeKey TddSessionActive = new AttributeKey(132, "Eic_TddSessionActive");
        public static AttributeKey ConnectedTn = new AttributeKey(133, "Eic_ConnectedTn");
        public static AttributeKey CallerTn = new AttributeKey(134, "Eic_CallerTn");
        public static AttributeKey CalledTn = new AttributeKey(135, "Eic_CalledTn");
        /// <summary>
        /// The name ends in "TAPICallID". Name lookup ignores case, so "Eic_TapiCallId" returns
        /// this instance, and ToString still gives the catalogue spelling.
        /// </summary>
        public static AttributeKey TapiCallId = new AttributeKey(136, "Eic_TAPICallID");
        public static AttributeKey RecordFilePath = new AttributeKey(137, "Eic_RecordFilePath");
        public static AttributeKey ListeningFrom = new AttributeKey(138, "Eic_ListeningFrom");
        /// <summary>
        /// This name and the next use the "I3Reserved_" prefix instead of "Eic_", so a lookup must
        /// use that prefix, in any case, to find them rather than create a new key with id -1.
        /// </summary>
        public static AttributeKey ReservedTransmitTimeslot = new AttributeKey(139, "I3Reserved_TransmitTimeslot");
        public static AttributeKey ReservedReceiveTimeslot = new AttributeKey(140, "I3Reserved_ReceiveTimeslot");
        public static AttributeKey UserToUserData = new AttributeKey(141, "Eic_UserToUserData");
        public static AttributeKey OriginalCalledNumber = new AttributeKey(142, "Eic_OriginalCalledNumber");
        public static AttributeKey RedirectingName = new AttributeKey(143, "Eic_RedirectingName");
        public static AttributeKey OriginalCalledName = new AttributeKey(144, "Eic_OriginalCalledName");
        public static AttributeKey DivertingNumber = new AttributeKey(145, "Eic_DivertingNumber");
        public static AttributeKey BearerTransferCapability = new AttributeKey(146, "Eic_BearerTransferCapability");
        public static AttributeKey SitTypeDetected = new AttributeKey(147, "Eic_SitTypeDetected");
        public static AttributeKey ContactAddress = new AttributeKey(148, "Eic_ContactAddress");
        public static AttributeKey InfoMsgContents = new AttributeKey(149, "Eic_InfoMsgContents");
        public static AttributeKey IsdnRawCauseValue = new AttributeKey(150, "Eic_IsdnRawCauseValue");
        public static AttributeKey ConnectedName = new AttributeKey(151, "Eic_ConnectedName");
        public static AttributeKey ConnectedNameIn = new AttributeKey(152, "Eic_ConnectedNameIn");
        public static AttributeKey DestinationSubAddress = new AttributeKey(153, "Eic_DestinationSubAddress");
        public static AttributeKey OriginatingSubAddress = new AttributeKey(154, "Eic_OriginatingSubAddress");
        public static AttributeKey ConnectDurationTime = new AttributeKey(155, "Eic_ConnectDurationTime");
        public static AttributeKey ConnectEvtTime = new AttributeKey(156, "Eic_ConnectEvtTime");
        public static AttributeKey IpInfo = new AttributeKey(157, "Eic_IpInfo");
        public static AttributeKey MediaServerEngineTracingBias = new AttributeKey(158, "Eic_MediaServerEngineTracingBias");
        public static AttributeKey SipRemoteNumber = new AttributeKey(159, "Eic_SipRemoteNumber");
        public static AttributeKey SipLocalNumber = new AttributeKey(160, "Eic_SipLocalNumber");
        public static AttributeKey IsdnuUiData = new AttributeKey(161, "Eic_ISDNUUIData");
        public static AttributeKey AnsweringDevice = new AttributeKey(162, "Eic_AnsweringDevice");
        public static AttributeKey ProactivelyRecorded = new AttributeKey(163, "Eic_ProactivelyRecorded");
        public static AttributeKey ConsultingCallId = new AttributeKey(164, "Eic_ConsultingCallId");
        public static AttributeKey ConsultCallId = new AttributeKey(165, "Eic_ConsultCallId");
        public static AttributeKey ConsultCallSpeakTo = new AttributeKey(166, "Eic_ConsultCallSpeakTo");
        public static AttributeKey RecordingsAutoResumeTime = new AttributeKey(167, "Eic_RecordingsAutoResumeTime");
        public static AttributeKey KwsAgentPositiveScore = new AttributeKey(169, "Eic_KwsAgentPositiveScore");
        public static AttributeKey KwsAgentNegativeScore = new AttributeKey(170, "Eic_KwsAgentNegativeScore");
        public static AttributeKey KwsCustomerPositiveScore = new AttributeKey(171, "Eic_KwsCustomerPositiveScore");
        public static AttributeKey KwsCustomerNegativeScore = new AttributeKey(172, "Eic_KwsCustomerNegativeScore");
        public static AttributeKey KwsAgentKeywords = new AttributeKey(173, "Eic_KwsAgentKeywords");
        public static AttributeKey KwsAgentLastKeyword = new AttributeKey(174, "Eic_KwsAgentLastKeyword");
        public static AttributeKey KwsCustomerKeywords = new AttributeKey(175, "Eic_KwsCustomerKeywords");
        public static AttributeKey KwsCustomerLastKeyword = new AttributeKey(176, "Eic_KwsCustomerLastKeyword");
        public static AttributeKey RegionOriginatedFrom = new AttributeKey(177, "Eic_RegionOriginatedFrom");
        public static AttributeKey StationAnsweredAnotherCall = new AttributeKey(178, "Eic_StationAnsweredAnotherCall");
        public static AttributeKey KwsAgentNumSpotted = new AttributeKey(179, "Eic_KwsAgentNumSpotted");
        public static AttributeKey KwsCustomerNumSpotted = new AttributeKey(180, "Eic_KwsCustomerNumSpotted");
        /// <summary>
        /// Id 168 is declared after 180. This has no effect on lookups, but it is the one place the
        /// ids between 162 and 180 leave numeric order.
        /// </summary>
        public static AttributeKey CallClassification = new AttributeKey(168, "Eic_CallClassification");
        /// <summary>
        /// "Eic_Subject" (200) and "Eic_EmailSubject" (611) are different names with different ids,
        /// so lookups of one never return the other.
        /// </summary>
        public static AttributeKey Subject = new AttributeKey(200, "Eic_Subject");
        public static AttributeKey DisplayName = new AttributeKey(204, "Eic_DisplayName");
        public static AttributeKey UserRecord = new AttributeKey(205, "Eic_UserRecord");
        public static AttributeKey DisplayAttributes = new AttributeKey(206, "Eic_DisplayAttributes");
        public static AttributeKey CallbackCompletion = new AttributeKey(209, "Eic_CallbackCompletion");
        public static AttributeKey CoBrowserStartUrl = new AttributeKey(210, "Eic_CoBrowserStartUrl");
        public static AttributeKey ExternalWebId = new AttributeKey(211, "Eic_ExternalWebId");
        public static AttributeKey ConferenceChat = new AttributeKey(212, "Eic_ConferenceChat");
        public static AttributeKey UserRecordAttributes = new AttributeKey(213, "Eic_UserRecordAttributes");
        public static AttributeKey CurrentUrl = new AttributeKey(214, "Eic_CurrentURL");
        public static AttributeKey OwnerWebSession = new AttributeKey(215, "Eic_OwnerWebSession");
        public static AttributeKey DotNetAvailable = new AttributeKey(216, "Eic_DotNetAvailable");
        public static AttributeKey CallbackPhone = new AttributeKey(217, "Eic_CallbackPhone");
        public static AttributeKey IntcPushAvailable = new AttributeKey(218, "Eic_IntcPushAvailable");
        public static AttributeKey AssociatedClbId = new AttributeKey(219, "Eic_AssociatedClbId");
        public static AttributeKey AssociatedChatId = new AttributeKey(220, "Eic_AssociatedChatId");
        public static AttributeKey CustomInfo = new AttributeKey(221, "Eic_CustomInfo");
        public static AttributeKey OnHoldMsg = new AttributeKey(222, "Eic_OnHoldMsg");
        public static AttributeKey VisitorConnectedMsg = new AttributeKey(223, "Eic_VisitorConnectedMsg");
        public static AttributeKey VisitorDisconnectedMsg = new AttributeKey(224, "Eic_VisitorDisconnectedMsg");
        public static AttributeKey AgentConnectedMsg = new AttributeKey(225, "Eic_AgentConnectedMsg");
        public static AttributeKey AgentDisconnectedMsg = new AttributeKey(226, "Eic_AgentDisconnectedMsg");
        public static AttributeKey ParentConferenceId = new AttributeKey(227, "Eic_ParentConferenceId");
        public static AttributeKey SidebarChatId = new AttributeKey(228, "Eic_SidebarChatId");
        public static AttributeKey CallbackAssociatedCallId = new AttributeKey(229, "Eic_CallbackAssociatedCallId");
        public static AttributeKey WSIdleWarningMessage = new AttributeKey(230, "Eic_WSIdleWarningMessage");
        public static AttributeKey WSIdleDisconnectMessage = new AttributeKey(231, "Eic_WSIdleDisconnectMessage");
        public static AttributeKey WSEnableIdleTimeout = new AttributeKey(232, "Eic_WSEnableIdleTimeout");
        public static AttributeKey WSPartyIdleTime = new AttributeKey(233, "Eic_WSPartyIdleTime");
        public static AttributeKey WSPartyIdleGraceTime = new AttributeKey(234, "Eic_WSPartyIdleGraceTime");
        /// <summary>
        /// The email keys take ids 600 to 614, one field per id, declared in order.
        /// </summary>
        public static AttributeKey EmailMessage = new AttributeKey(600, "Eic_EmailMessage");
        public static AttributeKey EmailMessageMoniker = new AttributeKey(601, "Eic_EmailMessageMoniker");
        public static AttributeKey EmailOutlookMode = new AttributeKey(602, "Eic_EmailOutlookMode");
        public static AttributeKey EmailMailbox = new AttributeKey(603, "Eic_EmailMailbox");
        public static AttributeKey EmailConversationId = new AttributeKey(604, "Eic_EmailConversationID");
        public static AttributeKey EmailConversationAttr = new AttributeKey(605, "Eic_EmailConversationAttr");
        public static AttributeKey EmailExternalConversationId = new AttributeKey(606, "Eic_EmailExternalConversationID");
        public static AttributeKey EmailParent = new AttributeKey(607, "Eic_EmailParent");
        public static AttributeKey EmailChildren = new AttributeKey(608, "Eic_EmailChildren");
        public static AttributeKey EmailType = new AttributeKey(609, "Eic_EmailType");
        public static AttributeKey EmailMailboxName = new AttributeKey(610, "Eic_EmailMailboxName");
        public static AttributeKey EmailSubject = new AttributeKey(611, "Eic_EmailSubject");
        public static AttributeKey EmailAttachments = new AttributeKey(612, "Eic_EmailAttachments");
        public static AttributeKey EmailImportance = new AttributeKey(613, "Eic_EmailImportance");
        public static AttributeKey EmailCapabilitiesUpdate = new AttributeKey(614, "Eic_EmailCapabilitiesUpdate");
        /// <summary>
        /// The 500 block begins here. Its ids are declared out of order (556 and 557 come before
        /// 530), which has no effect because both maps are keyed.
        /// </summary>
        public static AttributeKey AcdStateString = new AttributeKey(500, "Eic_AcdStateString");
        public static AttributeKey BeenTransferred = new AttributeKey(501, "Eic_BeenTransferred");
        public static AttributeKey ByPassCallForwarding = new AttributeKey(502, "Eic_ByPassCallForwarding");
        public static AttributeKey DndStatus = new AttributeKey(503, "Eic_DNDStatus");
        public static AttributeKey DnisRoutedCall = new AttributeKey(504, "Eic_DNISRoutedCall");
        /// <summary>
        /// EmsTargetExtension (556) and EmsTargetQueue (557) sit among ids near 505, while ForQueue
        /// (554) and IgnoreDndStatus (555) appear further down. Registration reads each field's own
        /// id, so order here is free.
        /// </summary>
        public static AttributeKey EmsTargetExtension = new AttributeKey(556, "Eic_EMSTargetExtension");
        public static AttributeKey EmsTargetQueue = new AttributeKey(557, "Eic_EMSTargetQueue");
        public static AttributeKey ForExtension = new AttributeKey(530, "Eic_ForExtension");
        public static AttributeKey ForQueue = new AttributeKey(554, "Eic_ForQueue");
        public static AttributeKey ForwardExtensions = new AttributeKey(505, "Eic_ForwardExtensions");
        public static AttributeKey CallFwdVmDestination = new AttributeKey(506, "Eic_CallFwdVMDestination");
        public static AttributeKey CallFwdVmDestinationQueues = new AttributeKey(507, "Eic_CallFwdVMDestinationQueues");
        public static AttributeKey ForwardVoicemail = new AttributeKey(508, "Eic_ForwardVoicemail");
        public static AttributeKey IgnoreDndStatus = new AttributeKey(555, "Eic_IgnoreDNDStatus");
        public static AttributeKey LastQueueExtension = new AttributeKey(510, "Eic_LastQueueExtension");
        public static AttributeKey OnPhone = new AttributeKey(511, "Eic_OnPhone");
        public static AttributeKey OperatorEscape = new AttributeKey(512, "Eic_OperatorEscape");
        public static AttributeKey OriginalCalledExtension = new AttributeKey(513, "Eic_OriginalCalledExtension");
        public static AttributeKey SendToVoicemail = new AttributeKey(515, "Eic_SendToVoicemail");
        public static AttributeKey SenderName = new AttributeKey(516, "Eic_SenderName");
        public static AttributeKey SystemRouting = new AttributeKey(517, "Eic_SystemRouting");
        /// <summary>
        /// From here the IntAtt_ names start. The prefix is part of the name, so "IntAtt_Direct"
        /// and "Eic_Direct" resolve to different keys, and only the first is in the catalogue.
        /// </summary>
        public static AttributeKey DefaultMenuTransferFlag = new AttributeKey(518, "IntAtt_DefaultMenuTransferFlag");
        public static AttributeKey Direct = new AttributeKey(519, "IntAtt_Direct");
        public static AttributeKey InitialProfilePath = new AttributeKey(520, "IntAtt_InitialProfilePath");
        public static AttributeKey KeyPath = new AttributeKey(521, "IntAtt_KeyPath");
        /// <summary>
        /// AttLineName ("IntAtt_LineName", 522) and LineName ("Eic_LineName", 17) differ by prefix
        /// and id. They are separate keys in both maps, so a value stored under one is not found
        /// under the other.
        /// </summary>
        public static AttributeKey AttLineName = new AttributeKey(522, "IntAtt_LineName");
        public static AttributeKey AttLocalName = new AttributeKey(547, "IntAtt_LocalName");
        /// <summary>
        /// LocalTn uses "IntAtt_LocalTn" (523). LocalTnRaw uses "Eic_LocalTnRaw" (109). They share
        /// no entry in either map.
        /// </summary>
        public static AttributeKey LocalTn = new AttributeKey(523, "IntAtt_LocalTn");
        public static AttributeKey AttRemoteName = new AttributeKey(524, "IntAtt_RemoteName");
        /// <summary>
        /// RemoteTn ("IntAtt_RemoteTn", 525) is separate from RemoteTnRaw (111) and
        /// RemoteTnNormalized (112), which use the Eic_ prefix.
        /// </summary>
        public static AttributeKey RemoteTn = new AttributeKey(525, "IntAtt_RemoteTn");
        public static AttributeKey TransferFlag = new AttributeKey(526, "IntAtt_TransferFlag");
        public static AttributeKey WorkgroupTransfer = new AttributeKey(532, "IntAtt_WorkgroupTransfer");
        public static AttributeKey AcdConfiguration = new AttributeKey(533, "IntAtt_AcdConfiguration");
        public static AttributeKey QNodePath = new AttributeKey(534, "IntAtt_QNodePath");
        public static AttributeKey QNodeFlag = new AttributeKey(535, "IntAtt_QNodeFlag");
        public static AttributeKey OptionIndex = new AttributeKey(536, "IntAtt_OptionIndex");
        public static AttributeKey VendorSupport = new AttributeKey(537, "IntAtt_VendorSupport");
        public static AttributeKey OutboundCallType = new AttributeKey(538, "IntAtt_OutboundCallType");
        public static AttributeKey OutboundWorkflowId = new AttributeKey(539, "IntAtt_OutboundWorkflowId");
        public static AttributeKey OutboundCampaignId = new AttributeKey(540, "IntAtt_OutboundCampaignId");
        public static AttributeKey ExitLevelFlag = new AttributeKey(541, "IntAtt_ExitLevelFlag");
        public static AttributeKey DirectTimeout = new AttributeKey(542, "IntAtt_DirectTimeout");
        public static AttributeKey TransferKeyPath = new AttributeKey(543, "IntAtt_TransferKeyPath");
        public static AttributeKey LastOutboundProfile = new AttributeKey(544, "IntAtt_LastOutboundProfile");
        /// <summary>
        /// This and the following Eic_ names take ids 529, 531 and 545 to 553, between IntAtt_ ids.
        /// Prefix and id range are independent of each other.
        /// </summary>
        public static AttributeKey OTQueue = new AttributeKey(529, "Eic_OTQueue");
        public static AttributeKey DisconnectRingNoAnswer = new AttributeKey(531, "Eic_DisconnectRingNoAnswer");
        public static AttributeKey IntercomPartnerCallId = new AttributeKey(545, "Eic_IntercomPartnerCallId");
        public static AttributeKey StatusForward = new AttributeKey(546, "Eic_StatusForward");
        public static AttributeKey SIPStationCall = new AttributeKey(548, "Eic_SIPStationCall");
        public static AttributeKey Hold = new AttributeKey(549, "Eic_Hold");
        public static AttributeKey CallSimulation = new AttributeKey(550, "Eic_CallSimulation");
        public static AttributeKey AcdSkillSet = new AttributeKey(551, "Eic_AcdSkillSet");
        public static AttributeKey SpeechTUI = new AttributeKey(552, "Eic_SpeechTUI");
        public static AttributeKey VoiceTUIUser = new AttributeKey(553, "Eic_VoiceTUIUser");
        public static AttributeKey RegionOverride = new AttributeKey(558, "Eic_RegionOverride");
        public static AttributeKey TuiSessionId = new AttributeKey(559, "Eic_TuiSessionId");
        /// <summary>
        /// An IntAtt_ name with id 560 sits among Eic_ names at 558 to 562. The prefix does not
        /// decide the range.
        /// </summary>
        public static AttributeKey AcdPriorityOverride = new AttributeKey(560, "IntAtt_AcdPriorityOverride");
        public static AttributeKey ParkedTimeoutTarget = new AttributeKey(561, "Eic_ParkedTimeoutTarget");
        public static AttributeKey StationOnlyEscape = new AttributeKey(562, "Eic_StationOnlyEscape");
        /// <summary>
        /// The 400 block holds two runs: 400 to 406 and 450 to 467. Ids 407 to 449 are not assigned
        /// by any field here.
        /// </summary>
        public static AttributeKey TrackerRWPInfo = new AttributeKey(400, "Eic_TrackerRWPInfo");
        public static AttributeKey TrackerAppIncidentId = new AttributeKey(401, "Eic_TrackerAppIncidentId");
        public static AttributeKey TrackerDoNotTrack = new AttributeKey(402, "Eic_TrackerDoNotTrack");
        public static AttributeKey TrackerAppIndivId = new AttributeKey(403, "Eic_TrackerAppIndivId");
        public static AttributeKey TrackerRWPPrivateInfo = new AttributeKey(404, "Eic_TrackerRWPPrivateInfo");
        public static AttributeKey MultipartAccountCode = new AttributeKey(405, "Eic_MultipartAccountCode");
        public static AttributeKey TrackerSegVMDuration = new AttributeKey(406, "Eic_TrackerSegVMDuration");
        /// <summary>
        /// The recording fields take ids 450 to 467, one per id, declared in order.
        /// </summary>
        public static AttributeKey RecordingTargetingIR = new AttributeKey(450, "Eic_RecordingTargetingIR");
        public static AttributeKey IRRecordingId = new AttributeKey(451, "Eic_IRRecordingId");
        public static AttributeKey RecordingCandidate = new AttributeKey(452, "Eic_RecordingCandidate");
        public static AttributeKey IRRecordingTags = new AttributeKey(453, "Eic_IRRecordingTags");
        public static AttributeKey IRRecordingFlags = new AttributeKey(454, "Eic_IRRecordingFlags");
        public static AttributeKey IRScreenScreenIntxs = new AttributeKey(455, "Eic_IRScreenScreenIntxs");
        public static AttributeKey IRRecordingInitiatedFor = new AttributeKey(456, "Eic_IRRecordingInitiatedFor");
        public static AttributeKey IRKeywordNames = new AttributeKey(457, "Eic_IRKeywordNames");
        public static AttributeKey IRKeywordChannels = new AttributeKey(458, "Eic_IRKeywordChannels");
        public static AttributeKey IRKeywordStartTimes = new AttributeKey(459, "Eic_IRKeywordStartTimes");
        public static AttributeKey IRKeywordTags = new AttributeKey(460, "Eic_IRKeywordTags");
        public static AttributeKey IRAttrWatches = new AttributeKey(461, "Eic_IRAttrWatches");
        public static AttributeKey IRRecordingIntx = new AttributeKey(462, "Eic_IRRecordingIntx");
        public static AttributeKey IRIntxState = new AttributeKey(463, "Eic_IRIntxState");
        public static AttributeKey IRKeywordCustomerScores = new AttributeKey(464, "Eic_IRKeywordCustomerScores");
        public static AttributeKey IRKeywordAgentScores = new AttributeKey(465, "Eic_IRKeywordAgentScores");
        public static AttributeKey IRProactivePoliciesChecked = new AttributeKey(466, "Eic_IRProactivePoliciesChecked");
        public static AttributeKey IRKeywordDurations = new AttributeKey(467, "Eic_IRKeywordDurations");
        /// <summary>
        /// These fields carry "Att" in their field names, but their wire names use the Eic_ prefix.
        /// Only the wire name matters for lookup.
        /// </summary>
        public static AttributeKey AttDynamicWorkgroupName = new AttributeKey(800, "Eic_AttDynamicWorkgroupName");
        public static AttributeKey AttDynamicWorkgroupSkills = new AttributeKey(801, "Eic_AttDynamicWorkgroupSkills");
        public static AttributeKey AttDynamicWorkgroupPriority = new AttributeKey(802, "Eic_AttDynamicWorkgroupPriority");
        public static AttributeKey AttDynamicAgentName = new AttributeKey(803, "Eic_AttDynamicAgentName");
        public static AttributeKey AttDynamicExternalNumber = new AttributeKey(804, "Eic_AttDynamicExternalNumber");
        /// <summary>
        /// The SMS fields keep the underscore in both the field name and the wire name, for example
        /// "Eic_SMS_DateBroker". Lookup needs the underscores.
        /// </summary>
        public static AttributeKey SMS_DateBroker = new AttributeKey(300, "Eic_SMS_DateBroker");
        public static AttributeKey SMS_DateReceived = new AttributeKey(301, "Eic_SMS_DateReceived");
        public static AttributeKey SMS_DateDelivered = new AttributeKey(302, "Eic_SMS_DateDelivered");
        public static AttributeKey SMS_LocalAlias = new AttributeKey(303, "Eic_SMS_LocalAlias");
        public static AttributeKey SMS_LocalAccount = new AttributeKey(304, "Eic_SMS_LocalAccount");
        public static AttributeKey SMS_MobileCountryCode = new AttributeKey(305, "Eic_SMS_MobileCountryCode");
        public static AttributeKey SMS_MobileNetworkCode = new AttributeKey(306, "Eic_SMS_MobileNetworkCode");
        public static AttributeKey SMS_Event = new AttributeKey(307, "Eic_SMS_Event");
        public static AttributeKey SMS_Reason = new AttributeKey(308, "Eic_SMS_Reason");
        public static AttributeKey SMS_ExternalId = new AttributeKey(309, "Eic_SMS_ExternalId");
        public static AttributeKey SMS_TicketIds = new AttributeKey(310, "Eic_SMS_TicketIds");
        public static AttributeKey SMS_Texts = new AttributeKey(311, "Eic_SMS_Texts");
        public static AttributeKey SMS_ReturnCodes = new AttributeKey(312, "Eic_SMS_ReturnCodes");
        public static AttributeKey SMS_Results = new AttributeKey(313, "Eic_SMS_Results");
        public static AttributeKey SMS_Binary = new AttributeKey(314, "Eic_SMS_Binary");
        public static AttributeKey SMS_Truncate = new AttributeKey(315, "Eic_SMS_Truncate");
        public static AttributeKey SMS_Priority = new AttributeKey(316, "Eic_SMS_Priority");
        public static AttributeKey SMS_ClassType = new AttributeKey(317, "Eic_SMS_ClassType");
        public static AttributeKey SMS_NotificationType = new AttributeKey(318, "Eic_SMS_NotificationType");
        public static AttributeKey SMS_Timeout = new AttributeKey(319, "Eic_SMS_Timeout");
        public static AttributeKey SMS_Tries = new AttributeKey(320, "Eic_SMS_Tries");
        public static AttributeKey SMS_Delay = new AttributeKey(321, "Eic_SMS_Delay");
        public static AttributeKey SMS_Validity = new AttributeKey(322, "Eic_SMS_Validity");
        public static AttributeKey SMS_Destinations = new AttributeKey(323, "Eic_SMS_Destinations");
        public static AttributeKey SMS_SerialPortSelection = new AttributeKey(324, "Eic_SMS_SerialPortSelection");
        public static AttributeKey SMS_Codepage = new AttributeKey(325, "Eic_SMS_Codepage");
        public static AttributeKey SMS_SelectSleep = new AttributeKey(326, "Eic_SMS_SelectSleep");
        public static AttributeKey SMS_Reference = new AttributeKey(327, "Eic_SMS_Reference");
        /// <summary>
        /// These continue the 200 block from 235, after WSPartyIdleGraceTime (234), even though
        /// they are declared after the 300 block.
        /// </summary>
        public static AttributeKey WSLastExternalUserText = new AttributeKey(235, "Eic_WSLastExternalUserText");
        public static AttributeKey WSLastTypedExternalUser = new AttributeKey(236, "Eic_WSLastTypedExternalUser");
        public static AttributeKey WSLastExternalUserTextTime = new AttributeKey(237, "Eic_WSLastExternalUserTextTime");
        public static AttributeKey WSLastInternalUserText = new AttributeKey(238, "Eic_WSLastInternalUserText");
        public static AttributeKey WSLastTypedInternalUser = new AttributeKey(239, "Eic_WSLastTypedInternalUser");
        public static AttributeKey WSLastInternalUserTextTime = new AttributeKey(240, "Eic_WSLastInternalUserTextTime");
        public static AttributeKey WSLastSystemText = new AttributeKey(241, "Eic_WSLastSystemText");
        public static AttributeKey WSSystemName = new AttributeKey(242, "Eic_WSSystemName");
        public static AttributeKey WSLastSystemTextTime = new AttributeKey(243, "Eic_WSLastSystemTextTime");
        public static AttributeKey WSLastTypedUserType = new AttributeKey(244, "Eic_WSLastTypedUserType");
        public static AttributeKey WSAnyChatUserTyping = new AttributeKey(245, "Eic_WSAnyChatUserTyping");
        /// <summary>
        /// The IPA_ part of these field names is not in their wire names: this key is found by
        /// "Eic_WiiSegmentId", and a lookup of "IPA_WiiSegmentId" creates a new key with id -1.
        /// </summary>
        public static AttributeKey IPA_WiiSegmentId = new AttributeKey(900, "Eic_WiiSegmentId");
        public static AttributeKey IPA_WiiIsTest = new AttributeKey(901, "Eic_WiiIsTest");
        public static AttributeKey IPA_IpaProcessed = new AttributeKey(902, "Eic_IpaProcessed");
        public static AttributeKey IPA_ProcessInstanceDisplayName = new AttributeKey(903, "Eic_ProcessInstanceDisplayName");
        public static AttributeKey IPA_ProcessNumericId = new AttributeKey(904, "Eic_ProcessNumericId");
        public static AttributeKey IPA_ProcessDefinitionId = new AttributeKey(905, "Eic_ProcessDefinitionId");
        public static AttributeKey IPA_WorkItemIsTransferable = new AttributeKey(906, "Eic_WorkItemIsTransferable");

        #endregion

        /// <summary>
        /// The only constructor assigns this field, so the initial value of 0 never survives into a
        /// built key.
        /// </summary>
        private readonly int _Id = 0;
        /// <summary>
        /// Cached once in the constructor. Name is readonly, so the hash never changes while the
        /// key sits in a dictionary.
        /// </summary>
        private readonly int _HashCode;
        /// <summary>
        /// Kept exactly as passed in, without trimming or case change. For a key with id -1 this is
        /// the spelling of the first GetKey(string) request for that name.
        /// </summary>
        private readonly string _Name;

        /// <summary>
        /// Private, so new keys can only come from the catalogue fields or from GetKey(string),
        /// which uses id -1 for names it does not know.
        /// </summary>
        private AttributeKey(int id, string name)
        {
            // Catalogue ids are 0 or more. Only GetKey(string) passes -1.
            this._Id = id;
            // A null name would throw when the hash is computed on the next line. GetKey(string)
            // never gets that far with null, because its dictionary lookup throws first.
            _Name = name;
            // The hash comes from the lower-cased name so that it fits the case-insensitive name
            // comparison in Equals. Two spellings that differ only in case, such as "Eic_CallId"
            // and "EIC_CALLID", give the same hash and land in the same bucket.
            _HashCode = _Name.ToLower().GetHashCode();
        }

        /// <summary>
        /// Registers every catalogue field in both maps. The fields are assigned first because
        /// static field initialisers run before the static constructor body. A key declared above
        /// but not added here cannot be found by name or id, and GetKey(string) would then create a
        /// second key with id -1 for its name.
        /// </summary>
        static AttributeKey()
        {
            // The runtime runs type initialisation once and makes other threads wait until it
            // finishes, so these Adds need no lock, even though GetKey(string) later locks the
            // same name map.
            AttributeNameMap.Add(AcdCategory.Name, AcdCategory);
            // Each field goes into the name map first and the id map second. If either Add throws,
            // the type initializer fails with a TypeInitializationException around the
            // ArgumentException, and every later use of the class rethrows it.
            AttributeIntMap.Add(AcdCategory.Id, AcdCategory);
            // The name map ignores case, so a new catalogue name that differs from an existing one
            // only in case also throws here, not just an exact repeat.
            AttributeNameMap.Add(AcdWorkgroup.Name, AcdWorkgroup);
            AttributeIntMap.Add(AcdWorkgroup.Id, AcdWorkgroup);
            AttributeNameMap.Add(AnswerTime.Name, AnswerTime);
            AttributeIntMap.Add(AnswerTime.Id, AnswerTime);
            AttributeNameMap.Add(AssignedWorkgroup.Name, AssignedWorkgroup);
            AttributeIntMap.Add(AssignedWorkgroup.Id, AssignedWorkgroup);
            AttributeNameMap.Add(AccountCode.Name, AccountCode);
            AttributeIntMap.Add(AccountCode.Id, AccountCode);
            AttributeNameMap.Add(AlertingAction.Name, AlertingAction);
            AttributeIntMap.Add(AlertingAction.Id, AlertingAction);
            AttributeNameMap.Add(CallDirection.Name, CallDirection);
            AttributeIntMap.Add(CallDirection.Id, CallDirection);
            AttributeNameMap.Add(CallId.Name, CallId);
            AttributeIntMap.Add(CallId.Id, CallId);
            AttributeNameMap.Add(CallIdKey.Name, CallIdKey);
            AttributeIntMap.Add(CallIdKey.Id, CallIdKey);
            AttributeNameMap.Add(CallInitiationContext.Name, CallInitiationContext);
            AttributeIntMap.Add(CallInitiationContext.Id, CallInitiationContext);
            AttributeNameMap.Add(CallPurpose.Name, CallPurpose);
            AttributeIntMap.Add(CallPurpose.Id, CallPurpose);
            AttributeNameMap.Add(CallStateString.Name, CallStateString);
            AttributeIntMap.Add(CallStateString.Id, CallStateString);
            AttributeNameMap.Add(CallType.Name, CallType);
            AttributeIntMap.Add(CallType.Id, CallType);
            AttributeNameMap.Add(ConferenceId.Name, ConferenceId);
            AttributeIntMap.Add(ConferenceId.Id, ConferenceId);
            AttributeNameMap.Add(ConferenceMembers.Name, ConferenceMembers);
            AttributeIntMap.Add(ConferenceMembers.Id, ConferenceMembers);
            AttributeNameMap.Add(ConnectedAddress.Name, ConnectedAddress);
            AttributeIntMap.Add(ConnectedAddress.Id, ConnectedAddress);
            AttributeNameMap.Add(ConnectTime.Name, ConnectTime);
            AttributeIntMap.Add(ConnectTime.Id, ConnectTime);
            AttributeNameMap.Add(ConsultTransferCallId.Name, ConsultTransferCallId);
            AttributeIntMap.Add(ConsultTransferCallId.Id, ConsultTransferCallId);
            AttributeNameMap.Add(ContinueRecordOnExternalTransfer.Name, ContinueRecordOnExternalTransfer);
            AttributeIntMap.Add(ContinueRecordOnExternalTransfer.Id, ContinueRecordOnExternalTransfer);
            AttributeNameMap.Add(DeallocationTime.Name, DeallocationTime);
            AttributeIntMap.Add(DeallocationTime.Id, DeallocationTime);
            AttributeNameMap.Add(DispositionCode.Name, DispositionCode);
            AttributeIntMap.Add(DispositionCode.Id, DispositionCode);
            AttributeNameMap.Add(Encryption.Name, Encryption);
            AttributeIntMap.Add(Encryption.Id, Encryption);
            AttributeNameMap.Add(EncryptionAlgorithm.Name, EncryptionAlgorithm);
            AttributeIntMap.Add(EncryptionAlgorithm.Id, EncryptionAlgorithm);
            AttributeNameMap.Add(EncryptionCertificateSubject.Name, EncryptionCertificateSubject);
            AttributeIntMap.Add(EncryptionCertificateSubject.Id, EncryptionCertificateSubject);
            AttributeNameMap.Add(EncryptionCertificateIssuer.Name, EncryptionCertificateIssuer);
            AttributeIntMap.Add(EncryptionCertificateIssuer.Id, EncryptionCertificateIssuer);
            // Log is registered under "CallLog", so both maps point at this field under that name
            // and under id 14.
            AttributeNameMap.Add(Log.Name, Log);
            AttributeIntMap.Add(Log.Id, Log);
            AttributeNameMap.Add(FaxEnvelopeId.Name, FaxEnvelopeId);
            AttributeIntMap.Add(FaxEnvelopeId.Id, FaxEnvelopeId);
            AttributeNameMap.Add(FaxUserExt.Name, FaxUserExt);
            AttributeIntMap.Add(FaxUserExt.Id, FaxUserExt);
            AttributeNameMap.Add(Forwarded.Name, Forwarded);
            AttributeIntMap.Add(Forwarded.Id, Forwarded);
            AttributeNameMap.Add(HeldTimeout.Name, HeldTimeout);
            AttributeIntMap.Add(HeldTimeout.Id, HeldTimeout);
            AttributeNameMap.Add(InitialConnectTime.Name, InitialConnectTime);
            AttributeIntMap.Add(InitialConnectTime.Id, InitialConnectTime);
            AttributeNameMap.Add(InitiationTime.Name, InitiationTime);
            AttributeIntMap.Add(InitiationTime.Id, InitiationTime);
            AttributeNameMap.Add(IntercomParty.Name, IntercomParty);
            AttributeIntMap.Add(IntercomParty.Id, IntercomParty);
            AttributeNameMap.Add(IvrCurrentNode.Name, IvrCurrentNode);
            AttributeIntMap.Add(IvrCurrentNode.Id, IvrCurrentNode);
            AttributeNameMap.Add(IvrPreviousNode.Name, IvrPreviousNode);
            AttributeIntMap.Add(IvrPreviousNode.Id, IvrPreviousNode);
            AttributeNameMap.Add(Language.Name, Language);
            AttributeIntMap.Add(Language.Id, Language);
            AttributeNameMap.Add(LastConnectedUser.Name, LastConnectedUser);
            AttributeIntMap.Add(LastConnectedUser.Id, LastConnectedUser);
            AttributeNameMap.Add(LastInsertionQueues.Name, LastInsertionQueues);
            AttributeIntMap.Add(LastInsertionQueues.Id, LastInsertionQueues);
            AttributeNameMap.Add(LastRemovalQueues.Name, LastRemovalQueues);
            AttributeIntMap.Add(LastRemovalQueues.Id, LastRemovalQueues);
            AttributeNameMap.Add(LineName.Name, LineName);
            AttributeIntMap.Add(LineName.Id, LineName);
            AttributeNameMap.Add(LineQueueTimestamp.Name, LineQueueTimestamp);
            AttributeIntMap.Add(LineQueueTimestamp.Id, LineQueueTimestamp);
            AttributeNameMap.Add(LocalAddress.Name, LocalAddress);
            AttributeIntMap.Add(LocalAddress.Id, LocalAddress);
            AttributeNameMap.Add(LocalEndpointImmutable.Name, LocalEndpointImmutable);
            AttributeIntMap.Add(LocalEndpointImmutable.Id, LocalEndpointImmutable);
            AttributeNameMap.Add(LocalId.Name, LocalId);
            AttributeIntMap.Add(LocalId.Id, LocalId);
            AttributeNameMap.Add(LocalName.Name, LocalName);
            AttributeIntMap.Add(LocalName.Id, LocalName);
            AttributeNameMap.Add(LocalPartyType.Name, LocalPartyType);
            AttributeIntMap.Add(LocalPartyType.Id, LocalPartyType);
            // Id 703 enters the id map here, long before the rest of the 700 block. Order does not
            // matter for keyed maps.
            AttributeNameMap.Add(LocalSecurityLevelRequested.Name, LocalSecurityLevelRequested);
            AttributeIntMap.Add(LocalSecurityLevelRequested.Id, LocalSecurityLevelRequested);
            AttributeNameMap.Add(LocalUserId.Name, LocalUserId);
            AttributeIntMap.Add(LocalUserId.Id, LocalUserId);
            AttributeNameMap.Add(MonitoredObjectId.Name, MonitoredObjectId);
            AttributeIntMap.Add(MonitoredObjectId.Id, MonitoredObjectId);
            AttributeNameMap.Add(Monitors.Name, Monitors);
            AttributeIntMap.Add(Monitors.Id, Monitors);
            AttributeNameMap.Add(MonitorsSupv.Name, MonitorsSupv);
            AttributeIntMap.Add(MonitorsSupv.Id, MonitorsSupv);
            AttributeNameMap.Add(MonitorType.Name, MonitorType);
            AttributeIntMap.Add(MonitorType.Id, MonitorType);
            AttributeNameMap.Add(Muted.Name, Muted);
            AttributeIntMap.Add(Muted.Id, Muted);
            AttributeNameMap.Add(NoEnteredStats.Name, NoEnteredStats);
            AttributeIntMap.Add(NoEnteredStats.Id, NoEnteredStats);
            AttributeNameMap.Add(NoStatistics.Name, NoStatistics);
            AttributeIntMap.Add(NoStatistics.Id, NoStatistics);
            AttributeNameMap.Add(Note.Name, Note);
            AttributeIntMap.Add(Note.Id, Note);
            AttributeNameMap.Add(OnHoldAudioFile.Name, OnHoldAudioFile);
            AttributeIntMap.Add(OnHoldAudioFile.Id, OnHoldAudioFile);
            AttributeNameMap.Add(OrbitName.Name, OrbitName);
            AttributeIntMap.Add(OrbitName.Id, OrbitName);
            AttributeNameMap.Add(OrbitQueueTimestamp.Name, OrbitQueueTimestamp);
            AttributeIntMap.Add(OrbitQueueTimestamp.Id, OrbitQueueTimestamp);
            AttributeNameMap.Add(ParkTimeout.Name, ParkTimeout);
            AttributeIntMap.Add(ParkTimeout.Id, ParkTimeout);
            AttributeNameMap.Add(Paused.Name, Paused);
            AttributeIntMap.Add(Paused.Id, Paused);
            AttributeNameMap.Add(PausedSupv.Name, PausedSupv);
            AttributeIntMap.Add(PausedSupv.Id, PausedSupv);
            AttributeNameMap.Add(Private.Name, Private);
            AttributeIntMap.Add(Private.Id, Private);
            AttributeNameMap.Add(ProtocolId.Name, ProtocolId);
            AttributeIntMap.Add(ProtocolId.Id, ProtocolId);
            AttributeNameMap.Add(RecoInputModes.Name, RecoInputModes);
            AttributeIntMap.Add(RecoInputModes.Id, RecoInputModes);
            AttributeNameMap.Add(RecordFileName.Name, RecordFileName);
            AttributeIntMap.Add(RecordFileName.Id, RecordFileName);
            AttributeNameMap.Add(RecordedObjectId.Name, RecordedObjectId);
            AttributeIntMap.Add(RecordedObjectId.Id, RecordedObjectId);
            AttributeNameMap.Add(Recorders.Name, Recorders);
            AttributeIntMap.Add(Recorders.Id, Recorders);
            AttributeNameMap.Add(RecordersSupv.Name, RecordersSupv);
            AttributeIntMap.Add(RecordersSupv.Id, RecordersSupv);
            AttributeNameMap.Add(RecordingInterrupted.Name, RecordingInterrupted);
            AttributeIntMap.Add(RecordingInterrupted.Id, RecordingInterrupted);
            AttributeNameMap.Add(RemoteAddress.Name, RemoteAddress);
            AttributeIntMap.Add(RemoteAddress.Id, RemoteAddress);
            AttributeNameMap.Add(RemoteAddressCopy.Name, RemoteAddressCopy);
            AttributeIntMap.Add(RemoteAddressCopy.Id, RemoteAddressCopy);
            AttributeNameMap.Add(RemoteAddressPriority.Name, RemoteAddressPriority);
            AttributeIntMap.Add(RemoteAddressPriority.Id, RemoteAddressPriority);
            AttributeNameMap.Add(RemoteEndpointImmutable.Name, RemoteEndpointImmutable);
            AttributeIntMap.Add(RemoteEndpointImmutable.Id, RemoteEndpointImmutable);
            AttributeNameMap.Add(RemoteId.Name, RemoteId);
            AttributeIntMap.Add(RemoteId.Id, RemoteId);
            AttributeNameMap.Add(RemoteIdPriority.Name, RemoteIdPriority);
            AttributeIntMap.Add(RemoteIdPriority.Id, RemoteIdPriority);
            AttributeNameMap.Add(RemoteIdCopy.Name, RemoteIdCopy);
            AttributeIntMap.Add(RemoteIdCopy.Id, RemoteIdCopy);
            AttributeNameMap.Add(RemoteName.Name, RemoteName);
            AttributeIntMap.Add(RemoteName.Id, RemoteName);
            AttributeNameMap.Add(RemoteNameCopy.Name, RemoteNameCopy);
            AttributeIntMap.Add(RemoteNameCopy.Id, RemoteNameCopy);
            AttributeNameMap.Add(RemoteNamePriority.Name, RemoteNamePriority);
            AttributeIntMap.Add(RemoteNamePriority.Id, RemoteNamePriority);
            AttributeNameMap.Add(RemotePartyType.Name, RemotePartyType);
            AttributeIntMap.Add(RemotePartyType.Id, RemotePartyType);
            AttributeNameMap.Add(RemoteSecurityLevelRequested.Name, RemoteSecurityLevelRequested);
            AttributeIntMap.Add(RemoteSecurityLevelRequested.Id, RemoteSecurityLevelRequested);
            AttributeNameMap.Add(ReportGroup.Name, ReportGroup);
            AttributeIntMap.Add(ReportGroup.Id, ReportGroup);
            AttributeNameMap.Add(SecurityLevelActual.Name, SecurityLevelActual);
            AttributeIntMap.Add(SecurityLevelActual.Id, SecurityLevelActual);
            AttributeNameMap.Add(SecurityLevelViolation.Name, SecurityLevelViolation);
            AttributeIntMap.Add(SecurityLevelViolation.Id, SecurityLevelViolation);
            AttributeNameMap.Add(Signature.Name, Signature);
            AttributeIntMap.Add(Signature.Id, Signature);
            AttributeNameMap.Add(SignatureCertificateSubject.Name, SignatureCertificateSubject);
            AttributeIntMap.Add(SignatureCertificateSubject.Id, SignatureCertificateSubject);
            AttributeNameMap.Add(SignatureCertificateIssuer.Name, SignatureCertificateIssuer);
            AttributeIntMap.Add(SignatureCertificateIssuer.Id, SignatureCertificateIssuer);
            AttributeNameMap.Add(State.Name, State);
            AttributeIntMap.Add(State.Id, State);
            AttributeNameMap.Add(StateTimestamp.Name, StateTimestamp);
            AttributeIntMap.Add(StateTimestamp.Id, StateTimestamp);
            AttributeNameMap.Add(StationName.Name, StationName);
            AttributeIntMap.Add(StationName.Id, StationName);
            AttributeNameMap.Add(StationQueueTimestamp.Name, StationQueueTimestamp);
            AttributeIntMap.Add(StationQueueTimestamp.Id, StationQueueTimestamp);
            AttributeNameMap.Add(TargetMediaType.Name, TargetMediaType);
            AttributeIntMap.Add(TargetMediaType.Id, TargetMediaType);
            AttributeNameMap.Add(TerminationTime.Name, TerminationTime);
            AttributeIntMap.Add(TerminationTime.Id, TerminationTime);
            AttributeNameMap.Add(TotalHeldTime.Name, TotalHeldTime);
            AttributeIntMap.Add(TotalHeldTime.Id, TotalHeldTime);
            AttributeNameMap.Add(UserName.Name, UserName);
            AttributeIntMap.Add(UserName.Id, UserName);
            AttributeNameMap.Add(UserQueueTimestamp.Name, UserQueueTimestamp);
            AttributeIntMap.Add(UserQueueTimestamp.Id, UserQueueTimestamp);
            // Id 700 registers here, in the middle of the lower ids. GetKey(700) returns this
            // field once construction finishes.
            AttributeNameMap.Add(UwSegmentId.Name, UwSegmentId);
            AttributeIntMap.Add(UwSegmentId.Id, UwSegmentId);
            AttributeNameMap.Add(Workgroup.Name, Workgroup);
            AttributeIntMap.Add(Workgroup.Id, Workgroup);
            AttributeNameMap.Add(WorkgroupName.Name, WorkgroupName);
            AttributeIntMap.Add(WorkgroupName.Id, WorkgroupName);
            AttributeNameMap.Add(WorkgroupQueueTimestamp.Name, WorkgroupQueueTimestamp);
            AttributeIntMap.Add(WorkgroupQueueTimestamp.Id, WorkgroupQueueTimestamp);
            AttributeNameMap.Add(WrapUpCode.Name, WrapUpCode);
            AttributeIntMap.Add(WrapUpCode.Id, WrapUpCode);
            AttributeNameMap.Add(WrapupWorkgroupUserSegments.Name, WrapupWorkgroupUserSegments);
            AttributeIntMap.Add(WrapupWorkgroupUserSegments.Id, WrapupWorkgroupUserSegments);
            AttributeNameMap.Add(WrapupConnectionSegments.Name, WrapupConnectionSegments);
            AttributeIntMap.Add(WrapupConnectionSegments.Id, WrapupConnectionSegments);
            AttributeNameMap.Add(WrapUpCodeSet.Name, WrapUpCodeSet);
            AttributeIntMap.Add(WrapUpCodeSet.Id, WrapUpCodeSet);
            AttributeNameMap.Add(AcdWaitReason.Name, AcdWaitReason);
            AttributeIntMap.Add(AcdWaitReason.Id, AcdWaitReason);
            AttributeNameMap.Add(RecordSingleSide.Name, RecordSingleSide);
            AttributeIntMap.Add(RecordSingleSide.Id, RecordSingleSide);
            AttributeNameMap.Add(CsSurveyId.Name, CsSurveyId);
            AttributeIntMap.Add(CsSurveyId.Id, CsSurveyId);
            AttributeNameMap.Add(CsSurveyState.Name, CsSurveyState);
            AttributeIntMap.Add(CsSurveyState.Id, CsSurveyState);
            AttributeNameMap.Add(CsSurveyOrgCallIdKey.Name, CsSurveyOrgCallIdKey);
            AttributeIntMap.Add(CsSurveyOrgCallIdKey.Id, CsSurveyOrgCallIdKey);
            AttributeNameMap.Add(MediaServerLocation.Name, MediaServerLocation);
            AttributeIntMap.Add(MediaServerLocation.Id, MediaServerLocation);
            AttributeNameMap.Add(RecordLengthMillisec.Name, RecordLengthMillisec);
            AttributeIntMap.Add(RecordLengthMillisec.Id, RecordLengthMillisec);
            AttributeNameMap.Add(IvrAppName.Name, IvrAppName);
            AttributeIntMap.Add(IvrAppName.Id, IvrAppName);
            AttributeNameMap.Add(MctActivationTime.Name, MctActivationTime);
            AttributeIntMap.Add(MctActivationTime.Id, MctActivationTime);
            AttributeNameMap.Add(CsSurveyIntercomId.Name, CsSurveyIntercomId);
            AttributeIntMap.Add(CsSurveyIntercomId.Id, CsSurveyIntercomId);
            AttributeNameMap.Add(WrapupCodeExpected.Name, WrapupCodeExpected);
            AttributeIntMap.Add(WrapupCodeExpected.Id, WrapupCodeExpected);
            AttributeNameMap.Add(Capabilities.Name, Capabilities);
            AttributeIntMap.Add(Capabilities.Id, Capabilities);
            AttributeNameMap.Add(ObjectType.Name, ObjectType);
            AttributeIntMap.Add(ObjectType.Id, ObjectType);
            AttributeNameMap.Add(ImmediateAccess.Name, ImmediateAccess);
            AttributeIntMap.Add(ImmediateAccess.Id, ImmediateAccess);
            AttributeNameMap.Add(RecordersCombinedCount.Name, RecordersCombinedCount);
            AttributeIntMap.Add(RecordersCombinedCount.Id, RecordersCombinedCount);
            AttributeNameMap.Add(MonitorsCombinedCount.Name, MonitorsCombinedCount);
            AttributeIntMap.Add(MonitorsCombinedCount.Id, MonitorsCombinedCount);
            AttributeNameMap.Add(VmPlayerReuseKey.Name, VmPlayerReuseKey);
            AttributeIntMap.Add(VmPlayerReuseKey.Id, VmPlayerReuseKey);
            AttributeNameMap.Add(StationLocationDescription.Name, StationLocationDescription);
            AttributeIntMap.Add(StationLocationDescription.Id, StationLocationDescription);
            AttributeNameMap.Add(StationEmergencyOutboundAni.Name, StationEmergencyOutboundAni);
            AttributeIntMap.Add(StationEmergencyOutboundAni.Id, StationEmergencyOutboundAni);
            AttributeNameMap.Add(StationEmergencyCustomerLocationDescription.Name, StationEmergencyCustomerLocationDescription);
            AttributeIntMap.Add(StationEmergencyCustomerLocationDescription.Id, StationEmergencyCustomerLocationDescription);
            AttributeNameMap.Add(StationEmergencyCustomerName.Name, StationEmergencyCustomerName);
            AttributeIntMap.Add(StationEmergencyCustomerName.Id, StationEmergencyCustomerName);
            AttributeNameMap.Add(ProcessInstanceId.Name, ProcessInstanceId);
            AttributeIntMap.Add(ProcessInstanceId.Id, ProcessInstanceId);
            AttributeNameMap.Add(WorkItemCategory.Name, WorkItemCategory);
            AttributeIntMap.Add(WorkItemCategory.Id, WorkItemCategory);
            AttributeNameMap.Add(WorkItemDescription.Name, WorkItemDescription);
            AttributeIntMap.Add(WorkItemDescription.Id, WorkItemDescription);
            AttributeNameMap.Add(DueDate.Name, DueDate);
            AttributeIntMap.Add(DueDate.Id, DueDate);
            AttributeNameMap.Add(WorkItemInitiationTime.Name, WorkItemInitiationTime);
            AttributeIntMap.Add(WorkItemInitiationTime.Id, WorkItemInitiationTime);
            AttributeNameMap.Add(DueDateReminder.Name, DueDateReminder);
            AttributeIntMap.Add(DueDateReminder.Id, DueDateReminder);
            AttributeNameMap.Add(IpaPriority.Name, IpaPriority);
            AttributeIntMap.Add(IpaPriority.Id, IpaPriority);
            AttributeNameMap.Add(WorkItemError.Name, WorkItemError);
            AttributeIntMap.Add(WorkItemError.Id, WorkItemError);
            AttributeNameMap.Add(UwSegmentQueues.Name, UwSegmentQueues);
            AttributeIntMap.Add(UwSegmentQueues.Id, UwSegmentQueues);
            // The ids above 100 that follow start here. Each is added under its own id, and none
            // repeats an earlier one.
            AttributeNameMap.Add(AdviceOfChargeEnd.Name, AdviceOfChargeEnd);
            AttributeIntMap.Add(AdviceOfChargeEnd.Id, AdviceOfChargeEnd);
            AttributeNameMap.Add(AniDnisString.Name, AniDnisString);
            AttributeIntMap.Add(AniDnisString.Id, AniDnisString);
            AttributeNameMap.Add(CallState.Name, CallState);
            AttributeIntMap.Add(CallState.Id, CallState);
            AttributeNameMap.Add(CallingPnNumberDigits.Name, CallingPnNumberDigits);
            AttributeIntMap.Add(CallingPnNumberDigits.Id, CallingPnNumberDigits);
            AttributeNameMap.Add(CallingPnNumberingPlan.Name, CallingPnNumberingPlan);
            AttributeIntMap.Add(CallingPnNumberingPlan.Id, CallingPnNumberingPlan);
            AttributeNameMap.Add(CallingPnTypeOfNumber.Name, CallingPnTypeOfNumber);
            AttributeIntMap.Add(CallingPnTypeOfNumber.Id, CallingPnTypeOfNumber);
            AttributeNameMap.Add(CallingPnScreeningInd.Name, CallingPnScreeningInd);
            AttributeIntMap.Add(CallingPnScreeningInd.Id, CallingPnScreeningInd);
            AttributeNameMap.Add(ConnectedNumberIe.Name, ConnectedNumberIe);
            AttributeIntMap.Add(ConnectedNumberIe.Id, ConnectedNumberIe);
            AttributeNameMap.Add(ConnectionCallBaseCall.Name, ConnectionCallBaseCall);
            AttributeIntMap.Add(ConnectionCallBaseCall.Id, ConnectionCallBaseCall);
            AttributeNameMap.Add(FacilityDisplay.Name, FacilityDisplay);
            AttributeIntMap.Add(FacilityDisplay.Id, FacilityDisplay);
            AttributeNameMap.Add(IsdnCauseValue.Name, IsdnCauseValue);
            AttributeIntMap.Add(IsdnCauseValue.Id, IsdnCauseValue);
            AttributeNameMap.Add(LocalTnRaw.Name, LocalTnRaw);
            AttributeIntMap.Add(LocalTnRaw.Id, LocalTnRaw);
            AttributeNameMap.Add(MonitoredCall.Name, MonitoredCall);
            AttributeIntMap.Add(MonitoredCall.Id, MonitoredCall);
            AttributeNameMap.Add(MonitoringUserId.Name, MonitoringUserId);
            AttributeIntMap.Add(MonitoringUserId.Id, MonitoringUserId);
            AttributeNameMap.Add(OwnershipToken.Name, OwnershipToken);
            AttributeIntMap.Add(OwnershipToken.Id, OwnershipToken);
            AttributeNameMap.Add(PresentationIndicator.Name, PresentationIndicator);
            AttributeIntMap.Add(PresentationIndicator.Id, PresentationIndicator);
            AttributeNameMap.Add(ReasonForCall.Name, ReasonForCall);
            AttributeIntMap.Add(ReasonForCall.Id, ReasonForCall);
            AttributeNameMap.Add(ReasonForCallString.Name, ReasonForCallString);
            AttributeIntMap.Add(ReasonForCallString.Id, ReasonForCallString);
            AttributeNameMap.Add(RecordingUserId.Name, RecordingUserId);
            AttributeIntMap.Add(RecordingUserId.Id, RecordingUserId);
            AttributeNameMap.Add(RecordingRequestedBy.Name, RecordingRequestedBy);
            AttributeIntMap.Add(RecordingRequestedBy.Id, RecordingRequestedBy);
            AttributeNameMap.Add(RedirectingTn.Name, RedirectingTn);
            AttributeIntMap.Add(RedirectingTn.Id, RedirectingTn);
            AttributeNameMap.Add(RedirectionTn.Name, RedirectionTn);
            AttributeIntMap.Add(RedirectionTn.Id, RedirectionTn);
            AttributeNameMap.Add(RemoteNameRaw.Name, RemoteNameRaw);
            AttributeIntMap.Add(RemoteNameRaw.Id, RemoteNameRaw);
            AttributeNameMap.Add(RemoteTnNormalized.Name, RemoteTnNormalized);
            AttributeIntMap.Add(RemoteTnNormalized.Id, RemoteTnNormalized);
            AttributeNameMap.Add(RemoteTnRaw.Name, RemoteTnRaw);
            AttributeIntMap.Add(RemoteTnRaw.Id, RemoteTnRaw);
            AttributeNameMap.Add(StationAudio.Name, StationAudio);
            AttributeIntMap.Add(StationAudio.Id, StationAudio);
            AttributeNameMap.Add(TddSessionActive.Name, TddSessionActive);
            AttributeIntMap.Add(TddSessionActive.Id, TddSessionActive);
            AttributeNameMap.Add(ConnectedTn.Name, ConnectedTn);
            AttributeIntMap.Add(ConnectedTn.Id, ConnectedTn);
            AttributeNameMap.Add(CallerTn.Name, CallerTn);
            AttributeIntMap.Add(CallerTn.Id, CallerTn);
            AttributeNameMap.Add(CalledTn.Name, CalledTn);
            AttributeIntMap.Add(CalledTn.Id, CalledTn);
            AttributeNameMap.Add(TapiCallId.Name, TapiCallId);
            AttributeIntMap.Add(TapiCallId.Id, TapiCallId);
            AttributeNameMap.Add(RecordFilePath.Name, RecordFilePath);
            AttributeIntMap.Add(RecordFilePath.Id, RecordFilePath);
            AttributeNameMap.Add(ListeningFrom.Name, ListeningFrom);
            AttributeIntMap.Add(ListeningFrom.Id, ListeningFrom);
            AttributeNameMap.Add(ReservedTransmitTimeslot.Name, ReservedTransmitTimeslot);
            AttributeIntMap.Add(ReservedTransmitTimeslot.Id, ReservedTransmitTimeslot);
            AttributeNameMap.Add(ReservedReceiveTimeslot.Name, ReservedReceiveTimeslot);
            AttributeIntMap.Add(ReservedReceiveTimeslot.Id, ReservedReceiveTimeslot);
            AttributeNameMap.Add(UserToUserData.Name, UserToUserData);
            AttributeIntMap.Add(UserToUserData.Id, UserToUserData);
            AttributeNameMap.Add(OriginalCalledNumber.Name, OriginalCalledNumber);
            AttributeIntMap.Add(OriginalCalledNumber.Id, OriginalCalledNumber);
            AttributeNameMap.Add(RedirectingName.Name, RedirectingName);
            AttributeIntMap.Add(RedirectingName.Id, RedirectingName);
            AttributeNameMap.Add(OriginalCalledName.Name, OriginalCalledName);
            AttributeIntMap.Add(OriginalCalledName.Id, OriginalCalledName);
            AttributeNameMap.Add(DivertingNumber.Name, DivertingNumber);
            AttributeIntMap.Add(DivertingNumber.Id, DivertingNumber);
            AttributeNameMap.Add(BearerTransferCapability.Name, BearerTransferCapability);
            AttributeIntMap.Add(BearerTransferCapability.Id, BearerTransferCapability);
            AttributeNameMap.Add(SitTypeDetected.Name, SitTypeDetected);
            AttributeIntMap.Add(SitTypeDetected.Id, SitTypeDetected);
            AttributeNameMap.Add(ContactAddress.Name, ContactAddress);
            AttributeIntMap.Add(ContactAddress.Id, ContactAddress);
            AttributeNameMap.Add(InfoMsgContents.Name, InfoMsgContents);
            AttributeIntMap.Add(InfoMsgContents.Id, InfoMsgContents);
            AttributeNameMap.Add(IsdnRawCauseValue.Name, IsdnRawCauseValue);
            AttributeIntMap.Add(IsdnRawCauseValue.Id, IsdnRawCauseValue);
            AttributeNameMap.Add(ConnectedName.Name, ConnectedName);
            AttributeIntMap.Add(ConnectedName.Id, ConnectedName);
            AttributeNameMap.Add(ConnectedNameIn.Name, ConnectedNameIn);
            AttributeIntMap.Add(ConnectedNameIn.Id, ConnectedNameIn);
            AttributeNameMap.Add(DestinationSubAddress.Name, DestinationSubAddress);
            AttributeIntMap.Add(DestinationSubAddress.Id, DestinationSubAddress);
            AttributeNameMap.Add(OriginatingSubAddress.Name, OriginatingSubAddress);
            AttributeIntMap.Add(OriginatingSubAddress.Id, OriginatingSubAddress);
            AttributeNameMap.Add(ConnectDurationTime.Name, ConnectDurationTime);
            AttributeIntMap.Add(ConnectDurationTime.Id, ConnectDurationTime);
            AttributeNameMap.Add(ConnectEvtTime.Name, ConnectEvtTime);
            AttributeIntMap.Add(ConnectEvtTime.Id, ConnectEvtTime);
            AttributeNameMap.Add(IpInfo.Name, IpInfo);
            AttributeIntMap.Add(IpInfo.Id, IpInfo);
            AttributeNameMap.Add(MediaServerEngineTracingBias.Name, MediaServerEngineTracingBias);
            AttributeIntMap.Add(MediaServerEngineTracingBias.Id, MediaServerEngineTracingBias);
            AttributeNameMap.Add(SipRemoteNumber.Name, SipRemoteNumber);
            AttributeIntMap.Add(SipRemoteNumber.Id, SipRemoteNumber);
            AttributeNameMap.Add(SipLocalNumber.Name, SipLocalNumber);
            AttributeIntMap.Add(SipLocalNumber.Id, SipLocalNumber);
            AttributeNameMap.Add(IsdnuUiData.Name, IsdnuUiData);
            AttributeIntMap.Add(IsdnuUiData.Id, IsdnuUiData);
            AttributeNameMap.Add(AnsweringDevice.Name, AnsweringDevice);
            AttributeIntMap.Add(AnsweringDevice.Id, AnsweringDevice);
            AttributeNameMap.Add(ProactivelyRecorded.Name, ProactivelyRecorded);
            AttributeIntMap.Add(ProactivelyRecorded.Id, ProactivelyRecorded);
            AttributeNameMap.Add(ConsultingCallId.Name, ConsultingCallId);
            AttributeIntMap.Add(ConsultingCallId.Id, ConsultingCallId);
            AttributeNameMap.Add(ConsultCallId.Name, ConsultCallId);
            AttributeIntMap.Add(ConsultCallId.Id, ConsultCallId);
            AttributeNameMap.Add(ConsultCallSpeakTo.Name, ConsultCallSpeakTo);
            AttributeIntMap.Add(ConsultCallSpeakTo.Id, ConsultCallSpeakTo);
            AttributeNameMap.Add(RecordingsAutoResumeTime.Name, RecordingsAutoResumeTime);
            AttributeIntMap.Add(RecordingsAutoResumeTime.Id, RecordingsAutoResumeTime);
            AttributeNameMap.Add(KwsAgentPositiveScore.Name, KwsAgentPositiveScore);
            AttributeIntMap.Add(KwsAgentPositiveScore.Id, KwsAgentPositiveScore);
            AttributeNameMap.Add(KwsAgentNegativeScore.Name, KwsAgentNegativeScore);
            AttributeIntMap.Add(KwsAgentNegativeScore.Id, KwsAgentNegativeScore);
            AttributeNameMap.Add(KwsCustomerPositiveScore.Name, KwsCustomerPositiveScore);
            AttributeIntMap.Add(KwsCustomerPositiveScore.Id, KwsCustomerPositiveScore);
            AttributeNameMap.Add(KwsCustomerNegativeScore.Name, KwsCustomerNegativeScore);
            AttributeIntMap.Add(KwsCustomerNegativeScore.Id, KwsCustomerNegativeScore);
            AttributeNameMap.Add(KwsAgentKeywords.Name, KwsAgentKeywords);
            AttributeIntMap.Add(KwsAgentKeywords.Id, KwsAgentKeywords);
            AttributeNameMap.Add(KwsAgentLastKeyword.Name, KwsAgentLastKeyword);
            AttributeIntMap.Add(KwsAgentLastKeyword.Id, KwsAgentLastKeyword);
            AttributeNameMap.Add(KwsCustomerKeywords.Name, KwsCustomerKeywords);
            AttributeIntMap.Add(KwsCustomerKeywords.Id, KwsCustomerKeywords);
            AttributeNameMap.Add(KwsCustomerLastKeyword.Name, KwsCustomerLastKeyword);
            AttributeIntMap.Add(KwsCustomerLastKeyword.Id, KwsCustomerLastKeyword);
            AttributeNameMap.Add(RegionOriginatedFrom.Name, RegionOriginatedFrom);
            AttributeIntMap.Add(RegionOriginatedFrom.Id, RegionOriginatedFrom);
            AttributeNameMap.Add(StationAnsweredAnotherCall.Name, StationAnsweredAnotherCall);
            AttributeIntMap.Add(StationAnsweredAnotherCall.Id, StationAnsweredAnotherCall);
            AttributeNameMap.Add(KwsAgentNumSpotted.Name, KwsAgentNumSpotted);
            AttributeIntMap.Add(KwsAgentNumSpotted.Id, KwsAgentNumSpotted);
            AttributeNameMap.Add(KwsCustomerNumSpotted.Name, KwsCustomerNumSpotted);
            AttributeIntMap.Add(KwsCustomerNumSpotted.Id, KwsCustomerNumSpotted);
            // Id 168 is registered after 180, matching its declaration. The id map is unaffected
            // by this order.
            AttributeNameMap.Add(CallClassification.Name, CallClassification);
            AttributeIntMap.Add(CallClassification.Id, CallClassification);
            AttributeNameMap.Add(Subject.Name, Subject);
            AttributeIntMap.Add(Subject.Id, Subject);
            AttributeNameMap.Add(DisplayName.Name, DisplayName);
            AttributeIntMap.Add(DisplayName.Id, DisplayName);
            AttributeNameMap.Add(UserRecord.Name, UserRecord);
            AttributeIntMap.Add(UserRecord.Id, UserRecord);
            AttributeNameMap.Add(DisplayAttributes.Name, DisplayAttributes);
            AttributeIntMap.Add(DisplayAttributes.Id, DisplayAttributes);
            AttributeNameMap.Add(CallbackCompletion.Name, CallbackCompletion);
            AttributeIntMap.Add(CallbackCompletion.Id, CallbackCompletion);
            AttributeNameMap.Add(CoBrowserStartUrl.Name, CoBrowserStartUrl);
            AttributeIntMap.Add(CoBrowserStartUrl.Id, CoBrowserStartUrl);
            AttributeNameMap.Add(ExternalWebId.Name, ExternalWebId);
            AttributeIntMap.Add(ExternalWebId.Id, ExternalWebId);
            AttributeNameMap.Add(ConferenceChat.Name, ConferenceChat);
            AttributeIntMap.Add(ConferenceChat.Id, ConferenceChat);
            AttributeNameMap.Add(UserRecordAttributes.Name, UserRecordAttributes);
            AttributeIntMap.Add(UserRecordAttributes.Id, UserRecordAttributes);
            AttributeNameMap.Add(CurrentUrl.Name, CurrentUrl);
            AttributeIntMap.Add(CurrentUrl.Id, CurrentUrl);
            AttributeNameMap.Add(OwnerWebSession.Name, OwnerWebSession);
            AttributeIntMap.Add(OwnerWebSession.Id, OwnerWebSession);
            AttributeNameMap.Add(DotNetAvailable.Name, DotNetAvailable);
            AttributeIntMap.Add(DotNetAvailable.Id, DotNetAvailable);
            AttributeNameMap.Add(CallbackPhone.Name, CallbackPhone);
            AttributeIntMap.Add(CallbackPhone.Id, CallbackPhone);
            AttributeNameMap.Add(IntcPushAvailable.Name, IntcPushAvailable);
            AttributeIntMap.Add(IntcPushAvailable.Id, IntcPushAvailable);
            AttributeNameMap.Add(AssociatedClbId.Name, AssociatedClbId);
            AttributeIntMap.Add(AssociatedClbId.Id, AssociatedClbId);
            AttributeNameMap.Add(AssociatedChatId.Name, AssociatedChatId);
            AttributeIntMap.Add(AssociatedChatId.Id, AssociatedChatId);
            AttributeNameMap.Add(CustomInfo.Name, CustomInfo);
            AttributeIntMap.Add(CustomInfo.Id, CustomInfo);
            AttributeNameMap.Add(OnHoldMsg.Name, OnHoldMsg);
            AttributeIntMap.Add(OnHoldMsg.Id, OnHoldMsg);
            AttributeNameMap.Add(VisitorConnectedMsg.Name, VisitorConnectedMsg);
            AttributeIntMap.Add(VisitorConnectedMsg.Id, VisitorConnectedMsg);
            AttributeNameMap.Add(VisitorDisconnectedMsg.Name, VisitorDisconnectedMsg);
            AttributeIntMap.Add(VisitorDisconnectedMsg.Id, VisitorDisconnectedMsg);
            AttributeNameMap.Add(AgentConnectedMsg.Name, AgentConnectedMsg);
            AttributeIntMap.Add(AgentConnectedMsg.Id, AgentConnectedMsg);
            AttributeNameMap.Add(AgentDisconnectedMsg.Name, AgentDisconnectedMsg);
            AttributeIntMap.Add(AgentDisconnectedMsg.Id, AgentDisconnectedMsg);
            AttributeNameMap.Add(ParentConferenceId.Name, ParentConferenceId);
            AttributeIntMap.Add(ParentConferenceId.Id, ParentConferenceId);
            AttributeNameMap.Add(SidebarChatId.Name, SidebarChatId);
            AttributeIntMap.Add(SidebarChatId.Id, SidebarChatId);
            AttributeNameMap.Add(CallbackAssociatedCallId.Name, CallbackAssociatedCallId);
            AttributeIntMap.Add(CallbackAssociatedCallId.Id, CallbackAssociatedCallId);
            AttributeNameMap.Add(WSIdleWarningMessage.Name, WSIdleWarningMessage);
            AttributeIntMap.Add(WSIdleWarningMessage.Id, WSIdleWarningMessage);
            AttributeNameMap.Add(WSIdleDisconnectMessage.Name, WSIdleDisconnectMessage);
            AttributeIntMap.Add(WSIdleDisconnectMessage.Id, WSIdleDisconnectMessage);
            AttributeNameMap.Add(WSEnableIdleTimeout.Name, WSEnableIdleTimeout);
            AttributeIntMap.Add(WSEnableIdleTimeout.Id, WSEnableIdleTimeout);
            AttributeNameMap.Add(WSPartyIdleTime.Name, WSPartyIdleTime);
            AttributeIntMap.Add(WSPartyIdleTime.Id, WSPartyIdleTime);
            AttributeNameMap.Add(WSPartyIdleGraceTime.Name, WSPartyIdleGraceTime);
            AttributeIntMap.Add(WSPartyIdleGraceTime.Id, WSPartyIdleGraceTime);
            // Ids 600 to 614 register in order. Every id in that span then resolves through
            // GetKey(int).
            AttributeNameMap.Add(EmailMessage.Name, EmailMessage);
            AttributeIntMap.Add(EmailMessage.Id, EmailMessage);
            AttributeNameMap.Add(EmailMessageMoniker.Name, EmailMessageMoniker);
            AttributeIntMap.Add(EmailMessageMoniker.Id, EmailMessageMoniker);
            AttributeNameMap.Add(EmailOutlookMode.Name, EmailOutlookMode);
            AttributeIntMap.Add(EmailOutlookMode.Id, EmailOutlookMode);
            AttributeNameMap.Add(EmailMailbox.Name, EmailMailbox);
            AttributeIntMap.Add(EmailMailbox.Id, EmailMailbox);
            AttributeNameMap.Add(EmailConversationId.Name, EmailConversationId);
            AttributeIntMap.Add(EmailConversationId.Id, EmailConversationId);
            AttributeNameMap.Add(EmailConversationAttr.Name, EmailConversationAttr);
            AttributeIntMap.Add(EmailConversationAttr.Id, EmailConversationAttr);
            AttributeNameMap.Add(EmailExternalConversationId.Name, EmailExternalConversationId);
            AttributeIntMap.Add(EmailExternalConversationId.Id, EmailExternalConversationId);
            AttributeNameMap.Add(EmailParent.Name, EmailParent);
            AttributeIntMap.Add(EmailParent.Id, EmailParent);
            AttributeNameMap.Add(EmailChildren.Name, EmailChildren);
            AttributeIntMap.Add(EmailChildren.Id, EmailChildren);
            AttributeNameMap.Add(EmailType.Name, EmailType);
            AttributeIntMap.Add(EmailType.Id, EmailType);
            AttributeNameMap.Add(EmailMailboxName.Name, EmailMailboxName);
            AttributeIntMap.Add(EmailMailboxName.Id, EmailMailboxName);
            AttributeNameMap.Add(EmailSubject.Name, EmailSubject);
            AttributeIntMap.Add(EmailSubject.Id, EmailSubject);
            AttributeNameMap.Add(EmailAttachments.Name, EmailAttachments);
            AttributeIntMap.Add(EmailAttachments.Id, EmailAttachments);
            AttributeNameMap.Add(EmailImportance.Name, EmailImportance);
            AttributeIntMap.Add(EmailImportance.Id, EmailImportance);
            AttributeNameMap.Add(EmailCapabilitiesUpdate.Name, EmailCapabilitiesUpdate);
            AttributeIntMap.Add(EmailCapabilitiesUpdate.Id, EmailCapabilitiesUpdate);
            AttributeNameMap.Add(AcdStateString.Name, AcdStateString);
            AttributeIntMap.Add(AcdStateString.Id, AcdStateString);
            AttributeNameMap.Add(BeenTransferred.Name, BeenTransferred);
            AttributeIntMap.Add(BeenTransferred.Id, BeenTransferred);
            AttributeNameMap.Add(ByPassCallForwarding.Name, ByPassCallForwarding);
            AttributeIntMap.Add(ByPassCallForwarding.Id, ByPassCallForwarding);
            AttributeNameMap.Add(DndStatus.Name, DndStatus);
            AttributeIntMap.Add(DndStatus.Id, DndStatus);
            AttributeNameMap.Add(DnisRoutedCall.Name, DnisRoutedCall);
            AttributeIntMap.Add(DnisRoutedCall.Id, DnisRoutedCall);
            AttributeNameMap.Add(EmsTargetExtension.Name, EmsTargetExtension);
            AttributeIntMap.Add(EmsTargetExtension.Id, EmsTargetExtension);
            AttributeNameMap.Add(EmsTargetQueue.Name, EmsTargetQueue);
            AttributeIntMap.Add(EmsTargetQueue.Id, EmsTargetQueue);
            AttributeNameMap.Add(ForExtension.Name, ForExtension);
            AttributeIntMap.Add(ForExtension.Id, ForExtension);
            AttributeNameMap.Add(ForQueue.Name, ForQueue);
            AttributeIntMap.Add(ForQueue.Id, ForQueue);
            AttributeNameMap.Add(ForwardExtensions.Name, ForwardExtensions);
            AttributeIntMap.Add(ForwardExtensions.Id, ForwardExtensions);
            AttributeNameMap.Add(CallFwdVmDestination.Name, CallFwdVmDestination);
            AttributeIntMap.Add(CallFwdVmDestination.Id, CallFwdVmDestination);
            AttributeNameMap.Add(CallFwdVmDestinationQueues.Name, CallFwdVmDestinationQueues);
            AttributeIntMap.Add(CallFwdVmDestinationQueues.Id, CallFwdVmDestinationQueues);
            AttributeNameMap.Add(ForwardVoicemail.Name, ForwardVoicemail);
            AttributeIntMap.Add(ForwardVoicemail.Id, ForwardVoicemail);
            AttributeNameMap.Add(IgnoreDndStatus.Name, IgnoreDndStatus);
            AttributeIntMap.Add(IgnoreDndStatus.Id, IgnoreDndStatus);
            AttributeNameMap.Add(LastQueueExtension.Name, LastQueueExtension);
            AttributeIntMap.Add(LastQueueExtension.Id, LastQueueExtension);
            AttributeNameMap.Add(OnPhone.Name, OnPhone);
            AttributeIntMap.Add(OnPhone.Id, OnPhone);
            AttributeNameMap.Add(OperatorEscape.Name, OperatorEscape);
            AttributeIntMap.Add(OperatorEscape.Id, OperatorEscape);
            AttributeNameMap.Add(OriginalCalledExtension.Name, OriginalCalledExtension);
            AttributeIntMap.Add(OriginalCalledExtension.Id, OriginalCalledExtension);
            AttributeNameMap.Add(SendToVoicemail.Name, SendToVoicemail);
            AttributeIntMap.Add(SendToVoicemail.Id, SendToVoicemail);
            AttributeNameMap.Add(SenderName.Name, SenderName);
            AttributeIntMap.Add(SenderName.Id, SenderName);
            AttributeNameMap.Add(SystemRouting.Name, SystemRouting);
            AttributeIntMap.Add(SystemRouting.Id, SystemRouting);
            AttributeNameMap.Add(DefaultMenuTransferFlag.Name, DefaultMenuTransferFlag);
            AttributeIntMap.Add(DefaultMenuTransferFlag.Id, DefaultMenuTransferFlag);
            AttributeNameMap.Add(Direct.Name, Direct);
            AttributeIntMap.Add(Direct.Id, Direct);
            AttributeNameMap.Add(InitialProfilePath.Name, InitialProfilePath);
            AttributeIntMap.Add(InitialProfilePath.Id, InitialProfilePath);
            AttributeNameMap.Add(KeyPath.Name, KeyPath);
            AttributeIntMap.Add(KeyPath.Id, KeyPath);
            // "IntAtt_LocalTn" (523) and "Eic_LocalTnRaw" (109, added earlier) take different
            // slots in both maps, because their names and their ids both differ.
            AttributeNameMap.Add(LocalTn.Name, LocalTn);
            AttributeIntMap.Add(LocalTn.Id, LocalTn);
            AttributeNameMap.Add(RemoteTn.Name, RemoteTn);
            AttributeIntMap.Add(RemoteTn.Id, RemoteTn);
            AttributeNameMap.Add(TransferFlag.Name, TransferFlag);
            AttributeIntMap.Add(TransferFlag.Id, TransferFlag);
            AttributeNameMap.Add(WorkgroupTransfer.Name, WorkgroupTransfer);
            AttributeIntMap.Add(WorkgroupTransfer.Id, WorkgroupTransfer);
            AttributeNameMap.Add(AcdConfiguration.Name, AcdConfiguration);
            AttributeIntMap.Add(AcdConfiguration.Id, AcdConfiguration);
            AttributeNameMap.Add(QNodePath.Name, QNodePath);
            AttributeIntMap.Add(QNodePath.Id, QNodePath);
            AttributeNameMap.Add(QNodeFlag.Name, QNodeFlag);
            AttributeIntMap.Add(QNodeFlag.Id, QNodeFlag);
            AttributeNameMap.Add(OptionIndex.Name, OptionIndex);
            AttributeIntMap.Add(OptionIndex.Id, OptionIndex);
            AttributeNameMap.Add(VendorSupport.Name, VendorSupport);
            AttributeIntMap.Add(VendorSupport.Id, VendorSupport);
            AttributeNameMap.Add(OutboundCallType.Name, OutboundCallType);
            AttributeIntMap.Add(OutboundCallType.Id, OutboundCallType);
            AttributeNameMap.Add(OutboundWorkflowId.Name, OutboundWorkflowId);
            AttributeIntMap.Add(OutboundWorkflowId.Id, OutboundWorkflowId);
            AttributeNameMap.Add(OutboundCampaignId.Name, OutboundCampaignId);
            AttributeIntMap.Add(OutboundCampaignId.Id, OutboundCampaignId);
            AttributeNameMap.Add(ExitLevelFlag.Name, ExitLevelFlag);
            AttributeIntMap.Add(ExitLevelFlag.Id, ExitLevelFlag);
            AttributeNameMap.Add(DirectTimeout.Name, DirectTimeout);
            AttributeIntMap.Add(DirectTimeout.Id, DirectTimeout);
            AttributeNameMap.Add(TransferKeyPath.Name, TransferKeyPath);
            AttributeIntMap.Add(TransferKeyPath.Id, TransferKeyPath);
            AttributeNameMap.Add(LastOutboundProfile.Name, LastOutboundProfile);
            AttributeIntMap.Add(LastOutboundProfile.Id, LastOutboundProfile);
            AttributeNameMap.Add(OTQueue.Name, OTQueue);
            AttributeIntMap.Add(OTQueue.Id, OTQueue);
            AttributeNameMap.Add(DisconnectRingNoAnswer.Name, DisconnectRingNoAnswer);
            AttributeIntMap.Add(DisconnectRingNoAnswer.Id, DisconnectRingNoAnswer);
            AttributeNameMap.Add(IntercomPartnerCallId.Name, IntercomPartnerCallId);
            AttributeIntMap.Add(IntercomPartnerCallId.Id, IntercomPartnerCallId);
            AttributeNameMap.Add(StatusForward.Name, StatusForward);
            AttributeIntMap.Add(StatusForward.Id, StatusForward);
            AttributeNameMap.Add(SIPStationCall.Name, SIPStationCall);
            AttributeIntMap.Add(SIPStationCall.Id, SIPStationCall);
            AttributeNameMap.Add(Hold.Name, Hold);
            AttributeIntMap.Add(Hold.Id, Hold);
            AttributeNameMap.Add(CallSimulation.Name, CallSimulation);
            AttributeIntMap.Add(CallSimulation.Id, CallSimulation);
            AttributeNameMap.Add(AcdSkillSet.Name, AcdSkillSet);
            AttributeIntMap.Add(AcdSkillSet.Id, AcdSkillSet);
            AttributeNameMap.Add(SpeechTUI.Name, SpeechTUI);
            AttributeIntMap.Add(SpeechTUI.Id, SpeechTUI);
            AttributeNameMap.Add(VoiceTUIUser.Name, VoiceTUIUser);
            AttributeIntMap.Add(VoiceTUIUser.Id, VoiceTUIUser);
            AttributeNameMap.Add(RegionOverride.Name, RegionOverride);
            AttributeIntMap.Add(RegionOverride.Id, RegionOverride);
            AttributeNameMap.Add(TuiSessionId.Name, TuiSessionId);
            AttributeIntMap.Add(TuiSessionId.Id, TuiSessionId);
            AttributeNameMap.Add(AcdPriorityOverride.Name, AcdPriorityOverride);
            AttributeIntMap.Add(AcdPriorityOverride.Id, AcdPriorityOverride);
            AttributeNameMap.Add(ParkedTimeoutTarget.Name, ParkedTimeoutTarget);
            AttributeIntMap.Add(ParkedTimeoutTarget.Id, ParkedTimeoutTarget);
            AttributeNameMap.Add(StationOnlyEscape.Name, StationOnlyEscape);
            AttributeIntMap.Add(StationOnlyEscape.Id, StationOnlyEscape);
            AttributeNameMap.Add(TrackerRWPInfo.Name, TrackerRWPInfo);
            AttributeIntMap.Add(TrackerRWPInfo.Id, TrackerRWPInfo);
            AttributeNameMap.Add(TrackerAppIncidentId.Name, TrackerAppIncidentId);
            AttributeIntMap.Add(TrackerAppIncidentId.Id, TrackerAppIncidentId);
            AttributeNameMap.Add(TrackerDoNotTrack.Name, TrackerDoNotTrack);
            AttributeIntMap.Add(TrackerDoNotTrack.Id, TrackerDoNotTrack);
            AttributeNameMap.Add(TrackerAppIndivId.Name, TrackerAppIndivId);
            AttributeIntMap.Add(TrackerAppIndivId.Id, TrackerAppIndivId);
            AttributeNameMap.Add(TrackerRWPPrivateInfo.Name, TrackerRWPPrivateInfo);
            AttributeIntMap.Add(TrackerRWPPrivateInfo.Id, TrackerRWPPrivateInfo);
            AttributeNameMap.Add(MultipartAccountCode.Name, MultipartAccountCode);
            AttributeIntMap.Add(MultipartAccountCode.Id, MultipartAccountCode);
            AttributeNameMap.Add(TrackerSegVMDuration.Name, TrackerSegVMDuration);
            AttributeIntMap.Add(TrackerSegVMDuration.Id, TrackerSegVMDuration);
            AttributeNameMap.Add(RecordingTargetingIR.Name, RecordingTargetingIR);
            AttributeIntMap.Add(RecordingTargetingIR.Id, RecordingTargetingIR);
            AttributeNameMap.Add(IRRecordingId.Name, IRRecordingId);
            AttributeIntMap.Add(IRRecordingId.Id, IRRecordingId);
            AttributeNameMap.Add(RecordingCandidate.Name, RecordingCandidate);
            AttributeIntMap.Add(RecordingCandidate.Id, RecordingCandidate);
            AttributeNameMap.Add(IRRecordingTags.Name, IRRecordingTags);
            AttributeIntMap.Add(IRRecordingTags.Id, IRRecordingTags);
            AttributeNameMap.Add(IRRecordingFlags.Name, IRRecordingFlags);
            AttributeIntMap.Add(IRRecordingFlags.Id, IRRecordingFlags);
            AttributeNameMap.Add(IRScreenScreenIntxs.Name, IRScreenScreenIntxs);
            AttributeIntMap.Add(IRScreenScreenIntxs.Id, IRScreenScreenIntxs);
            AttributeNameMap.Add(IRRecordingInitiatedFor.Name, IRRecordingInitiatedFor);
            AttributeIntMap.Add(IRRecordingInitiatedFor.Id, IRRecordingInitiatedFor);
            AttributeNameMap.Add(IRKeywordNames.Name, IRKeywordNames);
            AttributeIntMap.Add(IRKeywordNames.Id, IRKeywordNames);
            AttributeNameMap.Add(IRKeywordChannels.Name, IRKeywordChannels);
            AttributeIntMap.Add(IRKeywordChannels.Id, IRKeywordChannels);
            AttributeNameMap.Add(IRKeywordStartTimes.Name, IRKeywordStartTimes);
            AttributeIntMap.Add(IRKeywordStartTimes.Id, IRKeywordStartTimes);
            AttributeNameMap.Add(IRKeywordTags.Name, IRKeywordTags);
            AttributeIntMap.Add(IRKeywordTags.Id, IRKeywordTags);
            AttributeNameMap.Add(IRAttrWatches.Name, IRAttrWatches);
            AttributeIntMap.Add(IRAttrWatches.Id, IRAttrWatches);
            AttributeNameMap.Add(IRRecordingIntx.Name, IRRecordingIntx);
            AttributeIntMap.Add(IRRecordingIntx.Id, IRRecordingIntx);
            AttributeNameMap.Add(IRIntxState.Name, IRIntxState);
            AttributeIntMap.Add(IRIntxState.Id, IRIntxState);
            AttributeNameMap.Add(IRKeywordCustomerScores.Name, IRKeywordCustomerScores);
            AttributeIntMap.Add(IRKeywordCustomerScores.Id, IRKeywordCustomerScores);
            AttributeNameMap.Add(IRKeywordAgentScores.Name, IRKeywordAgentScores);
            AttributeIntMap.Add(IRKeywordAgentScores.Id, IRKeywordAgentScores);
            AttributeNameMap.Add(IRProactivePoliciesChecked.Name, IRProactivePoliciesChecked);
            AttributeIntMap.Add(IRProactivePoliciesChecked.Id, IRProactivePoliciesChecked);
            AttributeNameMap.Add(IRKeywordDurations.Name, IRKeywordDurations);
            AttributeIntMap.Add(IRKeywordDurations.Id, IRKeywordDurations);
            AttributeNameMap.Add(AttDynamicWorkgroupName.Name, AttDynamicWorkgroupName);
            AttributeIntMap.Add(AttDynamicWorkgroupName.Id, AttDynamicWorkgroupName);
            AttributeNameMap.Add(AttDynamicWorkgroupSkills.Name, AttDynamicWorkgroupSkills);
            AttributeIntMap.Add(AttDynamicWorkgroupSkills.Id, AttDynamicWorkgroupSkills);
            AttributeNameMap.Add(AttDynamicWorkgroupPriority.Name, AttDynamicWorkgroupPriority);
            AttributeIntMap.Add(AttDynamicWorkgroupPriority.Id, AttDynamicWorkgroupPriority);
            AttributeNameMap.Add(AttDynamicAgentName.Name, AttDynamicAgentName);
            AttributeIntMap.Add(AttDynamicAgentName.Id, AttDynamicAgentName);
            AttributeNameMap.Add(AttDynamicExternalNumber.Name, AttDynamicExternalNumber);
            AttributeIntMap.Add(AttDynamicExternalNumber.Id, AttDynamicExternalNumber);
            // The SMS fields fill ids 300 to 327 with no gaps, so GetKey(int) succeeds for every
            // id in that span.
            AttributeNameMap.Add(SMS_DateBroker.Name, SMS_DateBroker);
            AttributeIntMap.Add(SMS_DateBroker.Id, SMS_DateBroker);
            AttributeNameMap.Add(SMS_DateReceived.Name, SMS_DateReceived);
            AttributeIntMap.Add(SMS_DateReceived.Id, SMS_DateReceived);
            AttributeNameMap.Add(SMS_DateDelivered.Name, SMS_DateDelivered);
            AttributeIntMap.Add(SMS_DateDelivered.Id, SMS_DateDelivered);
            AttributeNameMap.Add(SMS_LocalAlias.Name, SMS_LocalAlias);
            AttributeIntMap.Add(SMS_LocalAlias.Id, SMS_LocalAlias);
            AttributeNameMap.Add(SMS_LocalAccount.Name, SMS_LocalAccount);
            AttributeIntMap.Add(SMS_LocalAccount.Id, SMS_LocalAccount);
            AttributeNameMap.Add(SMS_MobileCountryCode.Name, SMS_MobileCountryCode);
            AttributeIntMap.Add(SMS_MobileCountryCode.Id, SMS_MobileCountryCode);
            AttributeNameMap.Add(SMS_MobileNetworkCode.Name, SMS_MobileNetworkCode);
            AttributeIntMap.Add(SMS_MobileNetworkCode.Id, SMS_MobileNetworkCode);
            AttributeNameMap.Add(SMS_Event.Name, SMS_Event);
            AttributeIntMap.Add(SMS_Event.Id, SMS_Event);
            AttributeNameMap.Add(SMS_Reason.Name, SMS_Reason);
            AttributeIntMap.Add(SMS_Reason.Id, SMS_Reason);
            AttributeNameMap.Add(SMS_ExternalId.Name, SMS_ExternalId);
            AttributeIntMap.Add(SMS_ExternalId.Id, SMS_ExternalId);
            AttributeNameMap.Add(SMS_TicketIds.Name, SMS_TicketIds);
            AttributeIntMap.Add(SMS_TicketIds.Id, SMS_TicketIds);
            AttributeNameMap.Add(SMS_Texts.Name, SMS_Texts);
            AttributeIntMap.Add(SMS_Texts.Id, SMS_Texts);
            AttributeNameMap.Add(SMS_ReturnCodes.Name, SMS_ReturnCodes);
            AttributeIntMap.Add(SMS_ReturnCodes.Id, SMS_ReturnCodes);
            AttributeNameMap.Add(SMS_Results.Name, SMS_Results);
            AttributeIntMap.Add(SMS_Results.Id, SMS_Results);
            AttributeNameMap.Add(SMS_Binary.Name, SMS_Binary);
            AttributeIntMap.Add(SMS_Binary.Id, SMS_Binary);
            AttributeNameMap.Add(SMS_Truncate.Name, SMS_Truncate);
            AttributeIntMap.Add(SMS_Truncate.Id, SMS_Truncate);
            AttributeNameMap.Add(SMS_Priority.Name, SMS_Priority);
            AttributeIntMap.Add(SMS_Priority.Id, SMS_Priority);
            AttributeNameMap.Add(SMS_ClassType.Name, SMS_ClassType);
            AttributeIntMap.Add(SMS_ClassType.Id, SMS_ClassType);
            AttributeNameMap.Add(SMS_NotificationType.Name, SMS_NotificationType);
            AttributeIntMap.Add(SMS_NotificationType.Id, SMS_NotificationType);
            AttributeNameMap.Add(SMS_Timeout.Name, SMS_Timeout);
            AttributeIntMap.Add(SMS_Timeout.Id, SMS_Timeout);
            AttributeNameMap.Add(SMS_Tries.Name, SMS_Tries);
            AttributeIntMap.Add(SMS_Tries.Id, SMS_Tries);
            AttributeNameMap.Add(SMS_Delay.Name, SMS_Delay);
            AttributeIntMap.Add(SMS_Delay.Id, SMS_Delay);
            AttributeNameMap.Add(SMS_Validity.Name, SMS_Validity);
            AttributeIntMap.Add(SMS_Validity.Id, SMS_Validity);
            AttributeNameMap.Add(SMS_Destinations.Name, SMS_Destinations);
            AttributeIntMap.Add(SMS_Destinations.Id, SMS_Destinations);
            AttributeNameMap.Add(SMS_SerialPortSelection.Name, SMS_SerialPortSelection);
            AttributeIntMap.Add(SMS_SerialPortSelection.Id, SMS_SerialPortSelection);
            AttributeNameMap.Add(SMS_Codepage.Name, SMS_Codepage);
            AttributeIntMap.Add(SMS_Codepage.Id, SMS_Codepage);
            AttributeNameMap.Add(SMS_SelectSleep.Name, SMS_SelectSleep);
            AttributeIntMap.Add(SMS_SelectSleep.Id, SMS_SelectSleep);
            AttributeNameMap.Add(SMS_Reference.Name, SMS_Reference);
            AttributeIntMap.Add(SMS_Reference.Id, SMS_Reference);
            // These fill 235 to 245, continuing the WS ids registered earlier, which end at 234.
            AttributeNameMap.Add(WSLastExternalUserText.Name, WSLastExternalUserText);
            AttributeIntMap.Add(WSLastExternalUserText.Id, WSLastExternalUserText);
            AttributeNameMap.Add(WSLastTypedExternalUser.Name, WSLastTypedExternalUser);
            AttributeIntMap.Add(WSLastTypedExternalUser.Id, WSLastTypedExternalUser);
            AttributeNameMap.Add(WSLastExternalUserTextTime.Name, WSLastExternalUserTextTime);
            AttributeIntMap.Add(WSLastExternalUserTextTime.Id, WSLastExternalUserTextTime);
            AttributeNameMap.Add(WSLastInternalUserText.Name, WSLastInternalUserText);
            AttributeIntMap.Add(WSLastInternalUserText.Id, WSLastInternalUserText);
            AttributeNameMap.Add(WSLastTypedInternalUser.Name, WSLastTypedInternalUser);
            AttributeIntMap.Add(WSLastTypedInternalUser.Id, WSLastTypedInternalUser);
            AttributeNameMap.Add(WSLastInternalUserTextTime.Name, WSLastInternalUserTextTime);
            AttributeIntMap.Add(WSLastInternalUserTextTime.Id, WSLastInternalUserTextTime);
            AttributeNameMap.Add(WSLastSystemText.Name, WSLastSystemText);
            AttributeIntMap.Add(WSLastSystemText.Id, WSLastSystemText);
            AttributeNameMap.Add(WSSystemName.Name, WSSystemName);
            AttributeIntMap.Add(WSSystemName.Id, WSSystemName);
            AttributeNameMap.Add(WSLastSystemTextTime.Name, WSLastSystemTextTime);
            AttributeIntMap.Add(WSLastSystemTextTime.Id, WSLastSystemTextTime);
            AttributeNameMap.Add(WSLastTypedUserType.Name, WSLastTypedUserType);
            AttributeIntMap.Add(WSLastTypedUserType.Id, WSLastTypedUserType);
            AttributeNameMap.Add(WSAnyChatUserTyping.Name, WSAnyChatUserTyping);
            AttributeIntMap.Add(WSAnyChatUserTyping.Id, WSAnyChatUserTyping);
            // These three IntAtt_ keys are registered after the others, but that order has no
            // effect because the dictionaries are keyed lookups.
            AttributeNameMap.Add(AttLineName.Name, AttLineName);
            AttributeIntMap.Add(AttLineName.Id, AttLineName);
            AttributeNameMap.Add(AttLocalName.Name, AttLocalName);
            AttributeIntMap.Add(AttLocalName.Id, AttLocalName);
            AttributeNameMap.Add(AttRemoteName.Name, AttRemoteName);
            AttributeIntMap.Add(AttRemoteName.Id, AttRemoteName);
            // Ids 900 to 906 resolve by id from here on, and their Eic_ names resolve by name. The
            // IPA_ part of the field names appears in neither map.
            AttributeNameMap.Add(IPA_WiiSegmentId.Name, IPA_WiiSegmentId);
            AttributeIntMap.Add(IPA_WiiSegmentId.Id, IPA_WiiSegmentId);
            AttributeNameMap.Add(IPA_WiiIsTest.Name, IPA_WiiIsTest);
            AttributeIntMap.Add(IPA_WiiIsTest.Id, IPA_WiiIsTest);
            AttributeNameMap.Add(IPA_IpaProcessed.Name, IPA_IpaProcessed);
            AttributeIntMap.Add(IPA_IpaProcessed.Id, IPA_IpaProcessed);
            AttributeNameMap.Add(IPA_ProcessInstanceDisplayName.Name, IPA_ProcessInstanceDisplayName);
            AttributeIntMap.Add(IPA_ProcessInstanceDisplayName.Id, IPA_ProcessInstanceDisplayName);
            AttributeNameMap.Add(IPA_ProcessNumericId.Name, IPA_ProcessNumericId);
            AttributeIntMap.Add(IPA_ProcessNumericId.Id, IPA_ProcessNumericId);
            AttributeNameMap.Add(IPA_ProcessDefinitionId.Name, IPA_ProcessDefinitionId);
            AttributeIntMap.Add(IPA_ProcessDefinitionId.Id, IPA_ProcessDefinitionId);
            AttributeNameMap.Add(IPA_WorkItemIsTransferable.Name, IPA_WorkItemIsTransferable);
            AttributeIntMap.Add(IPA_WorkItemIsTransferable.Id, IPA_WorkItemIsTransferable);
        }

        /// <summary>
        /// Two keys are equal when their ids match; only keys created at run time with id -1 fall
        /// back to a case-insensitive name comparison. This agrees with the name-based hash code
        /// because each known id has exactly one name.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The argument is cast directly, so passing an object that is not an AttributeKey
            // throws an invalid-cast exception.
            var o = (AttributeKey)obj;

            // Attempts should be made to use only known keys.
            if (Id != -1)
            {
                // For example, CallId (6) equals any key whose id is 6. A name-only key never
                // equals it, because its id is -1. A null argument passes the cast and then throws
                // NullReferenceException here when o.Id is read.
                return Id == o.Id;
            }

            // Only this key's id is checked to reach this branch. GetKey(string) never creates a
            // -1 key for a catalogue name, so the result is false whenever the argument is a
            // catalogue key. A null argument gives false here rather than an exception.
            return string.Compare(Name, o.Name, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Returns the wire name, so tracing and string formatting show the server-side attribute
        /// name rather than the field name.
        /// </summary>
        public override string ToString()
        {
            // For a name-only key this is the spelling from the first GetKey(string) request, even
            // if later requests used different case.
            return Name;
        }

        /// <summary>
        /// Dictionaries keyed by AttributeKey use this together with Equals(object), because the
        /// class does not implement IEquatable&lt;AttributeKey&gt;.
        /// </summary>
        public override int GetHashCode()
        {
            // The cached value is returned, so the name is not lowered again on each lookup.
            return _HashCode;
        }

        #region IComparable Members

        /// <summary>
        /// The non-generic comparison puts null after every key and rejects any object that is not
        /// an AttributeKey, then hands off to the typed comparison.
        /// </summary>
        public int CompareTo(object obj)
        {
            // A positive result means this key sorts after null.
            if (obj == null)
            {
                // This matches the typed overload, which also returns 1 for null.
                return 1;
            }

            // The safe cast gives null for any other type, and that case is rejected with an
            // exception just below instead of being compared.
            var key = obj as AttributeKey;
            if (key == null)
            {
                // The exception text is loaded from the INCORRECT_ARGUMENT_TYPE_ERROR resource
                // through Localization for the calling thread's culture.
                throw new ArgumentException(Localization.LoadStringWithThreadCulture("INCORRECT_ARGUMENT_TYPE_ERROR"));
            }
            // The typed overload does the actual ordering, so both entry points sort the same way.
            return CompareTo(key);
        }

        #endregion

        #region IComparable<AttributeKey> Members

        /// <summary>
        /// A null argument sorts before this key, so the method returns 1.
        /// </summary>
        public int CompareTo(AttributeKey other)
        {
            if (other == null)
            {
                return 1;
            }
            // Keys created at run time (id -1) sort by name with a culture-sensitive,
            // case-sensitive string comparison. Known keys sort by numeric id, so Eic_AcdCategory
            // (0) sorts before Eic_AcdWorkgroup (1) whatever their names.
            return (_Id == -1) ? _Name.CompareTo(other._Name) : _Id.CompareTo(other._Id);
        }

        #endregion

        /// <summary>
        /// Attempts to find the specified key if private. If it is not found in the public dictionary it
        /// will create a new key for this name.
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static AttributeKey GetKey(string keyName)
        {
            // The check and the insert run together under the lock so that two threads asking for
            // the same unknown name get the same instance. Without the lock, a second thread could
            // overwrite the first thread's entry.
            lock (_SyncRoot)
            {
                // Attempt to get the value for this attribute;
                AttributeKey key;
                // The lookup ignores case, so a later request that differs only in case returns
                // the key created by the first request and keeps that first spelling.
                if (!AttributeNameMap.TryGetValue(keyName, out key))
                {
                    // Id -1 marks a key known only by name. WriteKey, Equals and CompareTo all
                    // branch on this value.
                    key = new AttributeKey(-1, keyName);
                    // The indexer is used rather than Add, so storing the key cannot throw even
                    // though the lookup above has just reported the name as missing.
                    AttributeNameMap[key.Name] = key;
                }
                // The same instance comes back for every later request of this name, so callers
                // may keep it and compare it by reference as well as with Equals. A null name
                // never reaches this return: the lookup throws ArgumentNullException, and the lock
                // is released as the exception leaves the block.
                return key;
            }
        }

        /// <summary>
        /// Attempts to find the key with the specified id. If it is not known, the error is traced
        /// and null is returned.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static AttributeKey GetKey(int id)
        {
            // A call with -1 also misses, traces an error and returns null, because name-only keys
            // live only in the name map. GetKey(AttributeKeyMsg) and ReadAttributeKey route -1 to
            // the name lookup instead.
            AttributeKey key;
            // This lookup takes no lock because the id map is filled only in the static
            // constructor and never changes afterwards.
            if (!AttributeIntMap.TryGetValue(id, out key))
            {
                // An id outside the catalogue is traced and returns null rather than creating a
                // key, because no name is available to build one from.
                TraceTopics.Interactions.error("An unhandled attribute key '{}' was received.", id);
                key = null;
            }

            // Callers must handle null. FromWireProtocol, GetValues(List) and two of the
            // ReadAttributes overloads test for it before using the key.
            return key;
        }

        /// <summary>
        /// Gets the keys defined by the list of attributes passed in.
        /// </summary>
        /// <param name="keyNames"></param>
        /// <returns></returns>
        public static List<AttributeKey> GetKeys(List<string> keyNames)
        {
            // A null list gives an empty list, so callers can always enumerate the result.
            if (keyNames == null)
            {
                // A fresh list on each call, so a caller can add to it without touching anything
                // shared.
                return new List<AttributeKey>();
            }

            List<AttributeKey> temp;
            // The outer lock is taken again inside GetKey on the same thread, which is allowed
            // because Monitor locks can be re-entered. Holding it here makes the whole batch
            // resolve as one step against the name map.
            lock(_SyncRoot)
            {
                // ToList runs the query at once while the lock is held; a deferred query would
                // call GetKey after the lock was released. The result has one entry per input
                // name, in input order. A repeated name gives the same instance twice, and a null
                // name throws ArgumentNullException out of GetKey.
                temp = (from key in keyNames select GetKey(key)).ToList();
            }
            // The list belongs to the caller. Later name-map additions by other threads do not
            // change it.
            return temp;
        }

        /// <summary>
        /// Gets the keys defined by the list of attributes passed in.
        /// </summary>
        /// <param name="keyNames"></param>
        /// <returns></returns>
        public static List<AttributeKey> GetKeys(string[] keyNames)
        {
            // A null array gives an empty list, as the list overload does.
            if (keyNames == null)
            {
                // A fresh list is returned here too, not a shared empty instance.
                return new List<AttributeKey>();
            }

            List<AttributeKey> temp;
            // The same re-entrant lock as in the list overload, so the batch resolves without
            // other threads adding names between elements.
            lock (_SyncRoot)
            {
                // One result per array element, in array order. An unknown name creates a key with
                // id -1, so no entry in the result is null.
                temp = (from key in keyNames select GetKey(key)).ToList();
            }
            return temp;
        }

        /// <summary>
        /// Attempts to get the specified key by name. If that fails it will look it up by
        /// id.
        /// </summary>
        /// <param name="sourceKey"></param>
        /// <returns></returns>
        public static AttributeKey GetKey(AttributeKeyMsg sourceKey)
        {
            // Messages carrying id -1 are resolved by name and may create a new key. Any other id
            // is resolved through the catalogue and may return null when the id is not known.
            if (sourceKey.KeyId == -1)
            {
                // A null KeyName with id -1 throws ArgumentNullException from the name lookup. A
                // null sourceKey throws NullReferenceException when KeyId is read above.
                return GetKey(sourceKey.KeyName);
            }
            // Example: a message with KeyId 6 returns CallId even if its KeyName is empty or
            // different, because the name is ignored whenever the id is not -1.
            return GetKey(sourceKey.KeyId);
        }

        /// <summary>
        /// Convert a list of attribute keys into attribute key messages
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public static List<AttributeKeyMsg> ToWireProtocol(IEnumerable<AttributeKey> keys)
        {
            // Each message carries both the id and the name, so a receiver can resolve catalogue
            // keys by id and run-time keys by name. A null key in the sequence throws when its Id
            // is read.
            return (from obj in keys select new AttributeKeyMsg { KeyId = obj.Id, KeyName = obj.Name }).ToList();
        }

        /// <summary>
        /// Like the list overload, this copies both id and name whatever the id.
        /// </summary>
        public static AttributeKeyMsg ToWireProtocol(AttributeKey key)
        {
            // A null key throws NullReferenceException when Id is read. The message holds copies
            // of the id and the name string reference, not the key itself.
            return new AttributeKeyMsg { KeyId = key.Id, KeyName = key.Name };
        }

        /// <summary>
        /// Converts a list of attribute name value pairs into a dictionary of attribute
        /// keys and values.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Dictionary<AttributeKey, string> FromWireProtocol(List<AttributeNameValuePair> source)
        {
            // Duplicate keys in the source are allowed: the indexer keeps the value of the last
            // pair.
            var rc = new Dictionary<AttributeKey, string>();

            // Unlike GetValues, no outer lock is taken here. Each GetKey call locks on its own, so
            // other threads may add names between two pairs. A null source list throws
            // NullReferenceException when the loop starts.
            foreach (var pair in source)
            {
                // This is the message overload, so a name-only key can be created here. An unknown
                // numeric id gives null, and that pair is skipped.
                var key = GetKey(pair.Key);
                // A pair whose Key message is null throws NullReferenceException inside GetKey,
                // because KeyId is read without a check.
                if (key != null)
                {
                    // Example: pairs (id 6, "a") then (id 6, "b") leave one entry, CallId mapped
                    // to "b". A name pair with id -1 and "Custom_X" adds an entry under a new
                    // name-only key.
                    rc[key] = pair.Value;
                }
            }

            // An empty source gives an empty dictionary, not null.
            return rc;
        }

        /// <summary>
        /// Converts a list of attribute name value pairs into a dictionary of attribute
        /// keys and values.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Dictionary<AttributeKey, string> GetValues(List<AttributeNameValuePair> source)
        {
            // Unlike FromWireProtocol, ToDictionary throws when two pairs resolve to the same key,
            // for example the same id twice or two names that differ only in case.
            Dictionary<AttributeKey, string> rc;

            // Holding the lock for the whole query keeps every name-only key created in this batch
            // consistent with the name map; the GetKey calls inside re-enter it.
            lock (_SyncRoot)
            {
                // Unknown ids resolve to null, and those pairs are skipped.
                rc = source.Select(pair => new KeyValuePair<AttributeKey, string>(GetKey(pair.Key), pair.Value)).Where(pair => pair.Key != null).ToDictionary(pair => pair.Key, pair => pair.Value);
            }

            // The dictionary uses the default comparer, so lookups in it go through Equals(object)
            // and the cached hash.
            return rc;
        }

        /// <summary>
        /// Converts a dictionary of attribute
        /// keys and values.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static Dictionary<AttributeKey, string> GetValues(IDictionary<string, string> source)
        {
            // The source keys are names only, so each one is found or created through
            // GetKey(string) and never comes out null. Two source names that differ only in case
            // resolve to one key, which makes ToDictionary throw unless the source dictionary
            // compares its keys case-insensitively.
            Dictionary<AttributeKey, string> rc;

            // The lock covers the whole conversion, and GetKey re-enters it for each element. A
            // null source throws ArgumentNullException from ToDictionary.
            lock (_SyncRoot)
            {
                // Null values are kept as null. Only the keys are resolved, and each becomes the
                // catalogue instance or the name-only instance for that name.
                rc = source.ToDictionary(pair => GetKey(pair.Key), pair => pair.Value);
            }

            return rc;
        }

        /// <summary>
        /// Writes an attribute key to the specified buffer.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="attributeKey"></param>
        public static void WriteKey(NotifierWriter writer, AttributeKey attributeKey)
        {
            // The stream holds the id first. The name follows only for run-time keys (id -1),
            // which is the layout ReadAttributeKey expects back.
            writer.Write(attributeKey.Id);
            // Example: CallId writes only the int 6. A name-only key for "Custom_X" writes -1 and
            // then "Custom_X". A null attributeKey throws NullReferenceException before anything
            // is written.
            if (attributeKey.Id == -1)
            {
                // The name goes out with the spelling stored in the key, which for a name-only key
                // is the first spelling requested.
                writer.Write(attributeKey.Name);
            }
        }

        /// <summary>
        /// attributeKeys must not be null, because Count is read before anything is written. A null
        /// entry throws inside WriteKey after the count and any earlier keys are already in the
        /// writer.
        /// </summary>
        public static void WriteKeys(NotifierWriter writer, ICollection<AttributeKey> attributeKeys)
        {
            // The count is written before the keys so that the reader knows how many to read. A
            // reader of this list must read a count and then that many keys in the format WriteKey
            // uses.
            writer.Write(attributeKeys.Count);
            // Keys are written in the collection's enumeration order. For a HashSet or a
            // dictionary's key collection that order is whatever the collection gives.
            foreach (AttributeKey key in attributeKeys)
            {
                // Each entry takes four bytes for the id plus, for a name-only key, the encoded
                // name, so entry lengths in the stream vary.
                WriteKey(writer, key);
            }
        }

        /// <summary>
        /// Example: count 2, then id 6 with value "x", then id -1, name "Custom_X" and value "y".
        /// The result holds CallId mapped to "x" and a new name-only key mapped to "y".
        /// </summary>
        public static Dictionary<AttributeKey, string> ReadAttributes(NotifierReader reader)
        {
            // An empty dictionary is returned when the count is 0, never null.
            var rc = new Dictionary<AttributeKey, string>();
            // The count is read as unsigned 32-bit. Each entry is a key followed by a string
            // value, and a repeated key keeps the last value.
            var count = reader.ReadUInt32();
            // The unsigned counter matches the unsigned count, so the comparison needs no
            // conversion.
            for (uint i = 0; i < count; i++)
            {
                AttributeKey key;
                string value;
                
                // Each call consumes one key and one value. A stream that ends early makes the
                // reader's own read fail partway through, and the entries gathered so far are lost
                // with the exception.
                ReadAttribute(reader, out key, out value);
                // A key with an unknown id reads back as null, and that entry is skipped.
                // ReadAttribute has still consumed the value, so the stream stays aligned.
                if (key != null)
                {
                    // The indexer keeps the last value for a repeated key, and it cannot throw on
                    // a duplicate the way Add would.
                    rc[key] = value;
                }
            }

            // Key equality in the result follows Equals, so two stream entries with id 6 count as
            // one key.
            return rc;
        }

        public static void ReadAttributes(NotifierReader reader, out AttributeKey[] keys, out string[] values)
        {
            // The arrays are sized straight from the stream count, and both arrays come back the
            // same length.
            var count = reader.ReadUInt32();
            // The array length equals the stream count, so its elements line up with the stream
            // order.
            keys = new AttributeKey[count];
            // values is the same length as keys, so index i in both arrays refers to the same
            // stream entry.
            values = new string[count];

            for (uint i = 0; i < count; i++)
            {
                AttributeKey k;
                string v;
                // Unlike the dictionary overload, this keeps duplicate keys and null keys for
                // unknown ids, in stream order.
                ReadAttribute(reader, out k, out v);
                // A null here marks an entry whose id is not in the catalogue. The matching value
                // is still kept at the same index.
                keys[i] = k;
                // Values are stored as read, including null if the reader returns null for a
                // string.
                values[i] = v;
            }
        }

        /// <summary>
        /// This overload fills a caller-supplied list. A null attrs list throws when the first
        /// known pair is added, after that pair's key and value have been read.
        /// </summary>
        public static void ReadAttributes(NotifierReader reader, List<AttributeNameValuePair> attrs)
        {
            // This function will read add a pair of attributes as defined by notifier to a collection of attributes.
            var count = reader.ReadUInt32();
            // The loop compares an int counter with the unsigned count.
            for (int i = 0; i < count; i++)
            {
                // A new pair is built on each pass, because the list keeps a reference to it.
                // Reusing one object would leave every list entry pointing at the last attribute
                // read.
                var pair = new AttributeNameValuePair();
                // The message is created before the read. When the key turns out to be null, the
                // continue below simply drops this unfilled pair.
                pair.Key = new AttributeKeyMsg();
                AttributeKey k;
                string v;
                // Pairs are appended to the caller's list, so existing entries stay in place. The
                // key's id and name are copied into a fresh message.
                ReadAttribute(reader, out k, out v);
                // A key with an unknown id is null here, and that pair is skipped.
                if (k == null)
                {
                    // Skipping happens after ReadAttribute, so the value of the skipped pair has
                    // already been consumed from the stream.
                    continue;
                }
                // The id is copied as it is. For a catalogue key that is its number, and for a
                // name-only key it is -1.
                pair.Key.KeyId = k.Id;
                // Both the id and the name are set, so GetKey(AttributeKeyMsg) can resolve this
                // message again later.
                pair.Key.KeyName = k.Name;
                pair.Value = v;
                // Pairs are added in stream order, after any entries the list already had.
                attrs.Add(pair);
            }
        }

        /// <summary>
        /// Reads an attribute key from the buffer. It may be either an id or name.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static AttributeKey ReadAttributeKey(NotifierReader reader)
        {
            // The id comes first; only the value -1 means that a name string follows.
            var keyId = reader.ReadInt32();
            // Example: 6 returns CallId without reading further. 9999 traces an error and returns
            // null. -1 leads to the name read below.
            if (keyId != -1)
            {
                // An unknown id gives null (and a trace entry). Any unknown name that follows the
                // -1 is created as a new key, so a name-only key is never null.
                return GetKey(keyId);
            }
            // The name is read only in the -1 case, which matches WriteKey writing it only for
            // name-only keys.
            var keyName = reader.ReadString();
            // The name goes through the locking overload, so a name first seen in the stream
            // becomes a shared key for the whole process.
            return GetKey(keyName);
        }

        /// <summary>
        /// Reads an attribute key and value from the buffer.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void ReadAttribute(NotifierReader reader, out AttributeKey key, out string value)
        {
            // The key is read first and then the value; every ReadAttributes overload relies on
            // this order.
            key = ReadAttributeKey(reader);
            // The value is always read, even when the key came back null, so the next attribute
            // starts at the right position.
            value = reader.ReadString();
        }

        /// <summary>
        /// Converts an attribute pairs into a string suitable for tracing.
        /// </summary>
        /// <param name="sensitiveAttributeDataContext"></param>
        /// <param name="keys"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string ToTraceValues(SensitiveAttributeDataContext sensitiveAttributeDataContext, AttributeKey[] keys, string[] values)
        {
            // Only pairs that exist in both arrays are traced. For example, three keys and two
            // values give two lines.
            var length = Math.Min(keys.Length, values.Length);
            // One builder collects every line, so the result is built in a single pass.
            var sb = new StringBuilder();

            // keys must have no null entries in the first length positions, because Name is read
            // from each one. The array form of ReadAttributes can leave nulls for unknown ids.
            for (var i = 0; i < length; i++)
            {
                var key = keys[i];
                var value = values[i];
                // The wire name is written, not the field name. A name-only key shows the first
                // spelling that was requested.
                sb.Append(key.Name);
                sb.Append("=>");
                // Each value goes through the sensitive-data context, so masking rules depend on
                // the key. Raw values are never appended directly.
                sb.Append(sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(key, value));
                // Each pair ends with Environment.NewLine, so the result ends with a line break
                // when it is not empty.
                sb.Append(Environment.NewLine);
            }

            // No pairs, for example with an empty array, give an empty string.
            return sb.ToString();
        }

        /// <summary>
        /// Converts an attribute pairs into a string suitable for tracing.
        /// </summary>
        /// <param name="sensitiveAttributeDataContext"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public static string ToTraceValues(SensitiveAttributeDataContext sensitiveAttributeDataContext, Dictionary<AttributeKey, string> attributes)
        {
            // A null attributes dictionary throws NullReferenceException when the loop starts.
            var sb = new StringBuilder();

            // The lines follow the dictionary's enumeration order, which is not guaranteed to
            // match the order the attributes arrived in.
            foreach (KeyValuePair<AttributeKey, string> pair in attributes)
            {
                // Each key's Name is printed, and the value goes through the same masking call
                // that the array overload uses.
                sb.Append(pair.Key.Name);
                sb.Append("=>");
                sb.Append(sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(pair.Key, pair.Value));
                sb.Append(Environment.NewLine);
            }

            // Each line ends with Environment.NewLine, as in the array overload.
            return sb.ToString();
        }

        /// <summary>
        /// Converts an attribute pairs into a string suitable for tracing.
        /// </summary>
        /// <param name="sensitiveAttributeDataContext"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public static string ToTraceValues(SensitiveAttributeDataContext sensitiveAttributeDataContext, Dictionary<string, string> attributes)
        {
            // Unlike the keyed overloads, names here are not resolved, so a name outside the
            // catalogue is traced without creating a key.
            var sb = new StringBuilder();

            // Enumeration order is the source dictionary's own order.
            foreach (KeyValuePair<string, string> pair in attributes)
            {
                sb.Append(pair.Key);
                sb.Append("=>");
                // This overload passes the plain string name to the context, so masking works from
                // the name rather than from a resolved key.
                sb.Append(sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(pair.Key, pair.Value));
                sb.Append(Environment.NewLine);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a dictionary of attributes to a single string
        /// </summary>
        /// <param name="sensitiveAttributeDataContext"></param>
        /// <param name="prefix"></param>
        /// <param name="suffix"></param>
        /// <param name="attributes"></param>
        /// <param name="sep"></param>
        /// <returns></returns>
        internal static string ToTraceValues(SensitiveAttributeDataContext sensitiveAttributeDataContext,
                                             string prefix, string suffix,
                                             IDictionary<string, string> attributes, string sep)
        {
            // A null prefix or suffix counts as empty, and a null separator becomes "|".
            var p = prefix ?? string.Empty;
            // The suffix follows the separator of the last pair. It is not a replacement for that
            // separator.
            var s = suffix ?? string.Empty;
            // An empty-string separator is kept as given. Only null is replaced by "|".
            var d = sep ?? "|";

            // The prefix is placed first even when the dictionary is null or empty. With prefix
            // "[" and suffix "]" an empty dictionary gives "[]".
            var sb = new StringBuilder(p);

            // A null dictionary gives just the prefix and the suffix joined together.
            if (attributes != null)
            {
                // Keys are the plain names as given, so the masking call gets the string form, as
                // in the Dictionary<string, string> overload.
                foreach (KeyValuePair<string, string> pair in attributes)
                {
                    // Example: pair ("Eic_CallId", "42") becomes "(Eic_CallId: " plus the masked
                    // value plus ")". Whatever the context returns for "42" is placed after the
                    // colon and space.
                    sb.Append(String.Format("({0}: {1})", pair.Key, sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(pair.Key, pair.Value)));
                    // The separator also follows the last pair. For example, with prefix "[",
                    // suffix "]" and separator "|", the result is "[(a: x)|(b: y)|]".
                    sb.Append(d);
                }
            }

            // The suffix is always appended, so a null dictionary with prefix "<" and suffix ">"
            // gives "<>".
            sb.Append(s);

            return sb.ToString();
        }

        /// <summary>
        /// Converts an attribute pairs into a string suitable for tracing.
        /// </summary>
        /// <param name="sensitiveAttributeDataContext"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToTraceValue(SensitiveAttributeDataContext sensitiveAttributeDataContext, AttributeKey key, string value)
        {
            // This only delegates to the sensitive-data context; it is here so that single values
            // are traced the same way as the other formats.
            return sensitiveAttributeDataContext.ToSensitiveInteractionAttributeValue(key, value);
        }
    }
}
