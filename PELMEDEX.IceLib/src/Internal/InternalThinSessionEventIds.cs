namespace PELMEDEX.IceLib.Internal 
{
	//Copied from IceThinLib/SessionMgr.h.

	///<summary>
	///Internal use only. Thin ICManager event types.
	///</summary>
	internal static class InternalThinSessionEventIds
	{
		/// <summary>
		/// [id=2]
		/// </summary>
		internal const int eThinSessionEvt_RequestKeepAlivePings = 2;

		/// <summary>
		/// [id=3]
		/// </summary>
		internal const int eThinSessionEvt_SessionForceLogout = 3;

		/// <summary>
		/// [id=4]
		/// </summary>
		internal const int eThinSessionEvt_NewICServer = 4;

		/// <summary>
		/// [id=5]
		/// </summary>
		internal const int eThinSessionEvt_GeneralMessage = 5;

		/// <summary>
		/// [id=6]
		/// </summary>
		internal const int eThinSessionEvt_NewClientTraceLevel = 6;

		/// <summary>
		/// [id=7]
		/// </summary>
		internal const int eThinSessionEvt_GeneralMessageDelete = 7;

		/// <summary>
		/// [id=8]
		/// </summary>
		internal const int eThinSessionEvt_CommunicationFailure = 8;

		/// <summary>
		/// [id=9]
		/// </summary>
		internal const int eThinSessionEvt_ServerParametersChanged = 9;

		/// <summary>
		/// [id=10]
		/// </summary>
		internal const int eThinSessionEvt_CustomNotificationReceived = 10;

		/// <summary>
		/// [id=11]
		/// </summary>
		internal const int eThinSessionEvt_SessionManagerRegionUpdate = 11;


		// ************************************************************************
		// Status Manager
		// ************************************************************************

		/// <summary>
		/// [id=20]
		/// </summary>
		internal const int eThinSessionEvt_StatusMessageListChanged = 20;

		/// <summary>
		/// [id=21]
		/// </summary>
		internal const int eThinSessionEvt_StatusChanged = 21;

		/// <summary>
		/// [id=22]
		/// </summary>
		internal const int eThinSessionEvt_NewExtraStatusData = 22;

		/// <summary>
		/// [id=23]
		/// </summary>
		internal const int eThinSessionEvt_UsersStatusMessageListChanged = 23;

		/// <summary>
		/// [id=24]
		/// </summary>
		internal const int eThinSessionEvt_PresenceServerStateChanged = 24;

		/// <summary>
		/// [id=25]
		/// </summary>
		internal const int eThinSessionEvt_StatusMessageListAddStatuses = 25;

		/// <summary>
		/// [id=26]
		/// </summary>
		internal const int eThinSessionEvt_StatusMessageListDeleteStatuses = 26;

		/// <summary>
		/// [id=27]
		/// </summary>
		internal const int eThinSessionEvt_StatusMessageListModifyStatuses = 27;


		// ************************************************************************
		// Presence Manager
		// ************************************************************************

		/// <summary>
		/// [id=31]
		/// </summary>
		internal const int eThinSessionEvt_PresenceChanged = 31;

		/// <summary>
		/// [id=32]
		/// </summary>
		internal const int eThinSessionEvt_AvailableStatusesChanged = 32;

		/// <summary>
		/// [id=33]
		/// </summary>
		internal const int eThinSessionEvt_PresenceManagerStateChanged = 33;

		/// <summary>
		/// [id=34]
		/// </summary>
		internal const int eThinSessionEvt_PresenceProviderStateChanged = 34;


		// ************************************************************************
		// Queue Manager
		// ************************************************************************

		/// <summary>
		/// [id=39]
		/// </summary>
		internal const int eThinSessionEvt_QueueContentsChanged = 39;

		/// <summary>
		/// [id=40]
		/// </summary>
		internal const int eThinSessionEvt_QueueAttributesChanged = 40;

		/// <summary>
		/// [id=41]
		/// </summary>
		internal const int eThinSessionEvt_QueueItemRemoved = 41;

		/// <summary>
		/// [id=42]
		/// </summary>
		internal const int eThinSessionEvt_QueueItemAdded = 42;

		/// <summary>
		/// [id=43]
		/// </summary>
		internal const int eThinSessionEvt_QueueLostRights = 43;


		// ************************************************************************
		// Queue Change
		// ************************************************************************

		/// <summary>
		/// [id=44]
		/// </summary>
		internal const int eThinSessionEvt_QueueConferenceItemUpdated = 44;

		/// <summary>
		/// [id=45]
		/// </summary>
		internal const int eThinSessionEvt_QueueConferenceItemRemoved = 45;

		/// <summary>
		/// [id=46]
		/// </summary>
		internal const int eThinSessionEvt_QueueConferenceItemAdded = 46;


		// ************************************************************************
		// Interaction Manager
		// ************************************************************************

		/// <summary>
		/// [id=47]
		/// </summary>
		internal const int eThinSessionEvt_InteractionUpdated = 47;

		/// <summary>
		/// [id=48]
		/// </summary>
		internal const int eThinSessionEvt_InteractionDeallocated = 48;

		/// <summary>
		/// [id=49]
		/// </summary>
		internal const int eThinSessionEvt_InteractionLostRights = 49;

		/// <summary>
		/// [id=50]
		/// </summary>
		internal const int eThinSessionEvt_InteractionConsultMorphed = 50;

		/// <summary>
		/// [id=51]
		/// </summary>
		internal const int eThinSessionEvt_InteractionAutoAnswer = 51;

		/// <summary>
		/// [id=52]
		/// </summary>
		internal const int eThinSessionEvt_HistNewCallHistoryItem = 52;

		/// <summary>
		/// [id=53]
		/// </summary>
		internal const int eThinSessionEvt_ScreenPop = 53;

		/// <summary>
		/// [id=54]
		/// </summary>
		internal const int eThinSessionEvt_InteractionAlert = 54;


		// ************************************************************************
		// Attribute Monitor
		// ************************************************************************

		/// <summary>
		/// [id=55]
		/// </summary>
		internal const int eThinSessionEvt_AttributeMonitorAttributeSet = 55;

		/// <summary>
		/// [id=56]
		/// </summary>
		internal const int eThinSessionEvt_AttributeMonitorAttributeUnset = 56;

		/// <summary>
		/// [id=57]
		/// </summary>
		internal const int eThinSessionEvt_AttributeMonitorUpdate = 57;

		/// <summary>
		/// [id=58]
		/// </summary>
		internal const int eThinSessionEvt_AttributeMonitorLostRights = 58;


		// ************************************************************************
		// Account Codes ManagerT
		// ************************************************************************

		/// <summary>
		/// [id=59]
		/// </summary>
		internal const int eThinSessionEvt_AccountCodesActivation = 59;


		// ************************************************************************
		// User settings manager (start at 70)
		// ************************************************************************

		/// <summary>
		/// [id=70]
		/// </summary>
		internal const int eThinSessionEvt_UserSettingsChanged = 70;

		/// <summary>
		/// [id=71]
		/// </summary>
		internal const int eThinSessionEvt_VoicePromptsResult = 71;

		/// <summary>
		/// [id=72]
		/// </summary>
		internal const int eThinSessionEvt_SpeechRecognitionResult = 72;


		// ************************************************************************
		// Station manager (start at 90)
		// ************************************************************************

		/// <summary>
		/// [id=90]
		/// </summary>
		internal const int eThinSessionEvt_ExecuteAsyncResult = 90;

		/// <summary>
		/// [id=91]
		/// </summary>
		internal const int eThinSessionEvt_MakeCallResult = 91;

		/// <summary>
		/// [id=92]
		/// </summary>
		internal const int eThinSessionEvt_CustomButtonDefs = 92;

		/// <summary>
		/// [id=93]
		/// </summary>
		internal const int eThinSessionEvt_MakeStationConnectionResult = 93;

		/// <summary>
		/// [id=94]
		/// </summary>
		internal const int eThinSessionEvt_MakeRemoteNumberConnectionResult = 94;

		/// <summary>
		/// [id=95]
		/// </summary>
		internal const int eThinSessionEvt_PlayWavAudioResult = 95;


		// ************************************************************************
		// Directory Manager (start at 110)
		// ************************************************************************

		/// <summary>
		/// [id=110]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryRowsAvailable = 110;

		/// <summary>
		/// [id=111]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryContactsAdded = 111;

		/// <summary>
		/// [id=112]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryContactsRemoved = 112;

		/// <summary>
		/// [id=113]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryContactsChanged = 113;

		/// <summary>
		/// [id=114]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryAdded = 114;

		/// <summary>
		/// [id=115]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryChanged = 115;

		/// <summary>
		/// [id=116]
		/// </summary>
		internal const int eThinSessionEvt_DirectoryRemoved = 116;

		/// <summary>
		/// [id=117]
		/// </summary>
		internal const int eThinManagerEvt_DirectoryFilterCreated = 117;

		/// <summary>
		/// [id=118]
		/// </summary>
		internal const int eThinManagerEvt_FilteredContactAdded = 118;

		/// <summary>
		/// [id=119]
		/// </summary>
		internal const int eThinManagerEvt_FilteredContactUpdated = 119;

		/// <summary>
		/// [id=120]
		/// </summary>
		internal const int eThinManagerEvt_FilteredContactDeleted = 120;
		/// <summary>
		/// [id=121] Has no summary, unlike its neighbours; the value stays fixed all the same.
		/// </summary>
		internal const int eThinSessionEvt_PendingDirectoryConfigLoadCompleted = 121;


		/// <summary>
		/// [id=130] Falls outside any labelled range; the number is fixed and must not be reused.
		/// </summary>
		internal const int eThinSessionEvt_SharedAppearancesChanged = 130;


		// ************************************************************************
		// Workgroup details manager (start at 132)
		// ************************************************************************

		/// <summary>
		/// [id=132]
		/// </summary>
		internal const int eThinSessionEvt_WorkgroupDetailsChanged = 132;


		// ************************************************************************
		// Component manager (start at 150)
		// ************************************************************************

		/// <summary>
		/// [id=150]
		/// </summary>
		internal const int eThinSessionEvt_RecvComponentList = 150;

		/// <summary>
		/// [id=151]
		/// </summary>
		internal const int eThinSessionEvt_RecvComponentList2 = 151;


		// ************************************************************************
		// User file manager (start at 170)
		// ************************************************************************

		/// <summary>
		/// [id=170]
		/// </summary>
		internal const int eThinSessionEvt_UserFileUpdated = 170;


		// ************************************************************************
		// Message manager (start at 210)
		// ************************************************************************

		/// <summary>
		/// [id=210]
		/// </summary>
		internal const int eThinSessionEvt_MessageLightEvent = 210;

		/// <summary>
		/// [id=211]
		/// </summary>
		internal const int eThinSessionEvt_VoiceMessageList = 211;

		/// <summary>
		/// [id=212]
		/// </summary>
		internal const int eThinSessionEvt_VoiceMessagePlayResult = 212;

		/// <summary>
		/// [id=215]
		/// </summary>
		internal const int eThinSessionEvt_VoiceMessageDownloadResult = 215;

		/// <summary>
		/// [id=216]
		/// </summary>
		internal const int eThinSessionEvt_UMMessageList = 216;


		// ************************************************************************
		// IC License events (start at 253)
		// ************************************************************************

		/// <summary>
		/// [id=253]
		/// </summary>
		internal const int eThinSessionEvt_LicenseEvent = 253;


		// ************************************************************************
		// ACD stat manager (start at 290)
		// ************************************************************************

		/// <summary>
		/// [id=290]
		/// </summary>
		internal const int eThinSessionEvt_GroupStats = 290;

		/// <summary>
		/// [id=291]
		/// </summary>
		internal const int eThinSessionEvt_AgentStats = 291;


		// ************************************************************************
		// Agent activation manager (start at 310)
		// ************************************************************************

		/// <summary>
		/// [id=310]
		/// </summary>
		internal const int eThinSessionEvt_AgentActivated = 310;

		/// <summary>
		/// [id=311]
		/// </summary>
		internal const int eThinSessionEvt_AgentActivateResult = 311;

		/// <summary>
		/// [id=312]
		/// </summary>
		internal const int eThinSessionEvt_AgentActivationUpdate = 312;


		// ************************************************************************
		// Fax manager (start at 330)
		// ************************************************************************

		/// <summary>
		/// [id=330]
		/// </summary>
		internal const int eThinSessionEvt_FaxSubmitResult = 330;

		/// <summary>
		/// [id=331]
		/// </summary>
		internal const int eThinSessionEvt_FaxMonitorUpdate = 331;


		// ************************************************************************
		// Chat manager (start at 370)
		// ************************************************************************

		/// <summary>
		/// [id=370]
		/// </summary>
		internal const int eThinSessionEvt_ChatNewText = 370;

		/// <summary>
		/// [id=371]
		/// </summary>
		internal const int eThinSessionEvt_ChatNewURL = 371;

		/// <summary>
		/// [id=372]
		/// </summary>
		internal const int eThinSessionEvt_ChatNewFile = 372;

		/// <summary>
		/// [id=373]
		/// </summary>
		internal const int eThinSessionEvt_ChatHistoryResult = 373;

		/// <summary>
		/// [id=374]
		/// </summary>
		internal const int eThinSessionEvt_ChatSendFileResult = 374;

		/// <summary>
		/// [id=375]
		/// </summary>
		internal const int eThinSessionEvt_ChatGetMembersResult = 375;

		/// <summary>
		/// [id=376]
		/// </summary>
		internal const int eThinSessionEvt_ChatPartyAdded = 376;

		/// <summary>
		/// [id=377]
		/// </summary>
		internal const int eThinSessionEvt_ChatPartyRemoved = 377;

		/// <summary>
		/// [id=378]
		/// </summary>
		internal const int eThinSessionEvt_ChatTypingIndicator = 378;

		/// <summary>
		/// [id=379]
		/// </summary>
		internal const int eThinSessionEvt_ChatModifyMembersResult = 379;


		// ************************************************************************
		// Email manager (start at 390)
		// ************************************************************************

		/// <summary>
		/// [id=390]
		/// </summary>
		internal const int eThinSessionEvt_EmailResolveResult = 390;

		/// <summary>
		/// [id=391]
		/// </summary>
		internal const int eThinSessionEvt_EmailSendResult = 391;

		/// <summary>
		/// [id=394]
		/// </summary>
		internal const int eThinSessionEvt_EmailDownloadAttachmentResult = 394;

		/// <summary>
		/// [id=395]
		/// </summary>
		internal const int eThinSessionEvt_EmailUploadAttachmentResult = 395;

		/// <summary>
		/// [id=396]
		/// </summary>
		internal const int eThinSessionEvt_EmailRemoveAttachmentResult = 396;

		/// <summary>
		/// [id=397]
		/// </summary>
		internal const int eThinSessionEvt_EmailContentUpdated = 397;


		// ************************************************************************
		// Help Request manager (start at 410)
		// ************************************************************************

		/// <summary>
		/// [id=410]
		/// </summary>
		internal const int eThinSessionEvt_AgentHelpRequest = 410;

		/// <summary>
		/// [id=411]
		/// </summary>
		internal const int eThinSessionEvt_AgentHelpSupvResponse = 411;


		// ************************************************************************
		// Tracker manager (start at 420)
		// ************************************************************************

		/// <summary>
		/// [id=421]
		/// </summary>
		internal const int eThinSessionEvt_RxDataUpdated = 421;

		/// <summary>
		/// [id=422]
		/// </summary>
		internal const int eThinSessionEvt_UserEntryModified = 422;

		/// <summary>
		/// [id=431]
		/// </summary>
		internal const int eThinSessionEvt_TrackerMetaDataUpdated = 431;


		// ************************************************************************
		// User session mgr (start at 440)
		// ************************************************************************

		/// <summary>
		/// [id=440]
		/// </summary>
		internal const int eThinSessionEvt_UserSessionChanged = 440;

		/// <summary>
		/// [id=441]
		/// </summary>
		internal const int eThinSessionEvt_UserSessionAdded = 441;

		/// <summary>
		/// [id=442]
		/// </summary>
		internal const int eThinSessionEvt_UserSessionRemoved = 442;


		///////////////////////////////////////////////////////////////////////////
		// Admin Object Manager (start at 450)
		///////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=451]
		/// </summary>
		internal const int eThinSessionEvt_AdminObjectsFound = 451;

		/// <summary>
		/// [id=452]
		/// </summary>
		internal const int eThinSessionEvt_AdminObjectsAdded = 452;

		/// <summary>
		/// [id=453]
		/// </summary>
		internal const int eThinSessionEvt_AdminObjectsUpdated = 453;

		/// <summary>
		/// [id=454]
		/// </summary>
		internal const int eThinSessionEvt_AdminObjectsRemoved = 454;


		// ************************************************************************
		// Survey/EFaq Manager (start at 460)
		// ************************************************************************

		/// <summary>
		/// [id=460]
		/// </summary>
		internal const int eThinSessionEvt_EFaqListChanged = 460;


		// ************************************************************************
		// Recorder manager (start at 461)
		// ************************************************************************

		/// <summary>
		/// [id=461]
		/// </summary>
		internal const int eThinSessionEvt_RecorderPolicyChanged = 461;

		/// <summary>
		/// [id=462]
		/// </summary>
		internal const int eThinSessionEvt_RecorderStartRecording = 462;

		/// <summary>
		/// [id=463]
		/// </summary>
		internal const int eThinSessionEvt_RecorderStopRecording = 463;

		/// <summary>
		/// [id=464]
		/// </summary>
		internal const int eThinSessionEvt_RecorderPauseRecordings = 464;

		/// <summary>
		/// [id=465]
		/// </summary>
		internal const int eThinSessionEvt_RecorderResumeRecordings = 465;

		/// <summary>
		/// [id=466]
		/// </summary>
		internal const int eThinSessionEvt_RecorderTransferRecording = 466;

		/// <summary>
		/// [id=467]
		/// </summary>
		internal const int eThinSessionEvt_RecorderServerStartup = 467;

		/// <summary>
		/// [id=468]
		/// </summary>
		internal const int eThinSessionEvt_RecorderDeleteRecording = 468;
		/// <summary>
		/// [id=469] Continues the recorder range that begins at 461.
		/// </summary>
		internal const int eThinSessionEvt_RecorderConfigChanged = 469;
		/// <summary>
		/// [id=470] Last recorder id; the next range starts at 500.
		/// </summary>
		internal const int eThinSessionEvt_RecorderPolicyProgress = 470;


		///////////////////////////////////////////////////////////////////////////
		// Global Managers (start at 500)
		///////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=501]
		/// </summary>
		internal const int eThinSessionEvt_GlobalUserStatusChange = 501;

		/// <summary>
		/// [id=502]
		/// </summary>
		internal const int eThinSessionEvt_GlobalGroupStats = 502;

		/// <summary>
		/// [id=503]
		/// </summary>
		internal const int eThinSessionEvt_UserPasswordExpired = 503;

		/// <summary>
		/// [id=504]
		/// </summary>
		internal const int eThinSessionEvt_UserPasswordEnteredNagPeriod = 504;

		/// <summary>
		/// [id=505]
		/// </summary>
		internal const int eThinSessionEvt_PublicKeyChanged = 505;


		///////////////////////////////////////////////////////////////////////
		// Dialer Server Events (start at 509)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=509]
		/// </summary>
		internal const int eThinSessionEvt_DialerServerRestarted = 509;

		/// <summary>
		/// [id=510]
		/// </summary>
		internal const int eThinSessionEvt_DialerPreviewCallAdded = 510;

		/// <summary>
		/// [id=511]
		/// </summary>
		internal const int eThinSessionEvt_DialerWorkflowStarted = 511;

		/// <summary>
		/// [id=512]
		/// </summary>
		internal const int eThinSessionEvt_DialerWorkflowStopped = 512;

		/// <summary>
		/// [id=513]
		/// </summary>
		internal const int eThinSessionEvt_DialerDataPop = 513;

		/// <summary>
		/// [id=514]
		/// </summary>
		internal const int eThinSessionEvt_DialerCampaignTransition = 514;

		/// <summary>
		/// [id=515]
		/// </summary>
		internal const int eThinSessionEvt_DialerBreakGranted = 515;

		/// <summary>
		/// [id=516]
		/// </summary>
		internal const int eThinSessionEvt_DialerLogoutGranted = 516;

		/// <summary>
		/// [id=517]
		/// </summary>
		internal const int eThinSessionEvt_DialerSetFormDefinition = 517;

		/// <summary>
		/// [id=518]
		/// </summary>
		internal const int eThinSessionEvt_OptimizerSchedulableAgentsChanged = 518;

		/// <summary>
		/// [id=519]
		/// </summary>
		internal const int eThinSessionEvt_OptimizerStaffingGroupsChanged = 519;

		/// <summary>
		/// [id=520]
		/// </summary>
		internal const int eThinSessionEvt_OptimizerDSAttributesChanged = 520;

		/// <summary>
		/// [id=521]
		/// </summary>
		internal const int eThinSessionEvt_OptimizerUsersAllowedToMonitorAdherenceChanged = 521;
		/// <summary>
		/// [id=522] Sits between 521 and 523 in the optimizer block.
		/// </summary>
		internal const int eThinSessionEvt_OptimizerAIDrivenForecastStatusChanged = 522;
		/// <summary>
		/// [id=523]
		/// </summary>
		internal const int eThinSessionEvt_OptimizerAIDrivenScheduleStatusChanged = 523;

		///////////////////////////////////////////////////////////////////////
		// Survey Cache Events (start at 530)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=531]
		/// </summary>
		internal const int eThinSessionEvt_SurveyCacheRefreshed = 531;


		///////////////////////////////////////////////////////////////////////
		// Consult Pool Events (start at 540)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=532]
		/// </summary>
		internal const int eThinSessionEvt_PromptActionCompleted = 532;

		/// <summary>
		/// [id=533]
		/// </summary>
		internal const int eThinSessionEvt_PromptsAdded = 533;

		/// <summary>
		/// [id=534]
		/// </summary>
		internal const int eThinSessionEvt_PromptsUpdated = 534;

		/// <summary>
		/// [id=535]
		/// </summary>
		internal const int eThinSessionEvt_PromptsDeleted = 535;
		/// <summary>
		/// [id=540] Opens the range that the heading labels as starting at 540, although ids 532 to
		/// 535 sit above it.
		/// </summary>
		internal const int eThinSessionEvt_RecorderDBChange = 540;
		/// <summary>
		/// [id=541]
		/// </summary>
		internal const int eThinSessionEvt_DisplayNameFormatsChange = 541;

		/// <summary>
		/// [id=542]
		/// </summary>
		internal const int eThinSessionEvt_RecorderEmailSettingsChanged = 542;
		/// <summary>
		/// [id=543]
		/// </summary>
		internal const int eThinSessionEvt_QuestionnaireDirectoryRightsChange = 543;


		///////////////////////////////////////////////////////////////////////
		// Campaign Server (start at 550)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=550]
		/// </summary>
		internal const int eThinSessionEvt_CampaignServerEvent = 550;


		///////////////////////////////////////////////////////////////////////
		// IceReporting events (start at 580)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=581]
		/// </summary>
		internal const int eThinSessionEvt_StatisticWatchUpdate = 581;

		/// <summary>
		/// [id=582]
		/// </summary>
		internal const int eThinSessionEvt_StatisticAlertWatchUpdate = 582;

		/// <summary>
		/// [id=583]
		/// </summary>
		internal const int eThinSessionEvt_StatisticParameterValuesUpdate = 583;

		/// <summary>
		/// [id=584]
		/// </summary>
		internal const int eThinSessionEvt_StatisticParameterValuesAdd = 584;

		/// <summary>
		/// [id=585]
		/// </summary>
		internal const int eThinSessionEvt_StatisticParameterValuesRemove = 585;

		/// <summary>
		/// [id=586]
		/// </summary>
		internal const int eThinSessionEvt_ParameterQueryResultsChange = 586;

		/// <summary>
		/// [id=587]
		/// </summary>
		internal const int eThinSessionEvt_BulkParameterQueryResultsChange = 587;


		///////////////////////////////////////////////////////////////////////
		// ProcessAutomationManager (start at 600)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=601]
		/// </summary>
		internal const int eThinSessionEvt_ProcessAutomationServerStateChanged = 601;

		/// <summary>
		/// [id=603]
		/// </summary>
		internal const int eThinSessionEvt_WorkItemShowPage = 603;

		/// <summary>
		/// [id=604]
		/// </summary>
		internal const int eThinSessionEvt_WorkItemPageClosed = 604;

		/// <summary>
		/// [id=605]
		/// </summary>
		internal const int eThinSessionEvt_LaunchableWorkflowsChanged = 605;

		/// <summary>
		/// [id=606]
		/// </summary>
		internal const int eThinSessionEvt_RunningWorkflowAdded = 606;

		/// <summary>
		/// [id=607]
		/// </summary>
		internal const int eThinSessionEvt_RunningWorkflowChanged = 607;

		/// <summary>
		/// [id=608]
		/// </summary>
		internal const int eThinSessionEvt_RunningWorkflowDeleted = 608;

		/// <summary>
		/// [id=609]
		/// </summary>
		internal const int eThinSessionEvt_ProcessTaskAdded = 609;

		/// <summary>
		/// [id=610]
		/// </summary>
		internal const int eThinSessionEvt_ProcessTaskChanged = 610;

		/// <summary>
		/// [id=611]
		/// </summary>
		internal const int eThinSessionEvt_ProcessTaskDeleted = 611;

		/// <summary>
		/// [id=612]
		/// </summary>
		internal const int eThinSessionEvt_ProcessActionAdded = 612;

		/// <summary>
		/// [id=613]
		/// </summary>
		internal const int eThinSessionEvt_ProcessActionChanged = 613;

		/// <summary>
		/// [id=614]
		/// </summary>
		internal const int eThinSessionEvt_ProcessActionDeleted = 614;

		/// <summary>
		/// [id=615]
		/// </summary>
		internal const int eThinSessionEvt_ExistingProcessInstances = 615;

		/// <summary>
		/// [id=616]
		/// </summary>
		internal const int eThinSessionEvt_ExistingProcessTasks = 616;

		/// <summary>
		/// [id=617]
		/// </summary>
		internal const int eThinSessionEvt_ExistingProcessActions = 617;

		/// <summary>
		/// [id=618]
		/// </summary>
		internal const int eThinSessionEvt_ProcessInstanceDataDefinition = 618;

		/// <summary>
		/// [id=619]
		/// </summary>
		internal const int eThinSessionEvt_ProcessInstanceDataComplete = 619;

		/// <summary>
		/// [id=620]
		/// </summary>
		internal const int eThinSessionEvt_ProcessInstanceDataPartial = 620;

		/// <summary>
		/// [id=621]
		/// </summary>
		internal const int eThinSessionEvt_SavedWorkflowsListChanged = 621;

		/// <summary>
		/// [id=622]
		/// </summary>
		internal const int eThinSessionEvt_SavedWorkflowChanged = 622;

		/// <summary>
		/// [id=623]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigFlowItemAdded = 623;

		/// <summary>
		/// [id=624]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigFlowItemChanged = 624;

		/// <summary>
		/// [id=625]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigFlowItemRemoved = 625;

		/// <summary>
		/// [id=626]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigSecSpecItemAdded = 626;

		/// <summary>
		/// [id=627]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigSecSpecItemChanged = 627;

		/// <summary>
		/// [id=628]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigSecSpecItemRemoved = 628;

		/// <summary>
		/// [id=629]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigIPAHandlersChanged = 629;

		/// <summary>
		/// [id=630]
		/// </summary>
		internal const int eThinSessionEvt_DialerMultiplexed = 630;

		/// <summary>
		/// [id=631]
		/// </summary>
		internal const int eThinSessionEvt_DialerCampaignStarted = 631;

		/// <summary>
		/// [id=632]
		/// </summary>
		internal const int eThinSessionEvt_DialerCampaignStopped = 632;

		/// <summary>
		/// [id=633]
		/// </summary>
		internal const int eThinSessionEvt_IWPEvent = 633;

		/// <summary>
		/// [id=640]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigWorkspaceAdded = 640;

		/// <summary>
		/// [id=641]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigWorkspaceChanged = 641;

		/// <summary>
		/// [id=642]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigWorkspaceRemoved = 642;

		/// <summary>
		/// [id=643]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigDataSourceAdded = 643;

		/// <summary>
		/// [id=644]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigDataSourceChanged = 644;

		/// <summary>
		/// [id=645]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigDataSourceRemoved = 645;

		/// <summary>
		/// [id=646]
		/// </summary>
		internal const int eThinSessionEvt_MonitoredFlowErrorIndication = 646;


		/// <summary>
		/// [id=660]
		/// </summary>
		internal const int eThinSessionEvt_IcmNotification = 660;


		///////////////////////////////////////////////////////////////////////
		// SameTime events (start at 678)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=678]
		/// </summary>
		internal const int eThinSessionEvt_SameTimeICStatusMappingChanged = 678;


		///////////////////////////////////////////////////////////////////////
		// Flow Config Events (start at 707)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=707]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigAttendantHandlersChanged = 707;

		/// <summary>
		/// [id=711]
		/// </summary>
		internal const int eThinSessionEvt_AlertSetsAdded = 711;

		/// <summary>
		/// [id=712]
		/// </summary>
		internal const int eThinSessionEvt_AlertSetsUpdated = 712;

		/// <summary>
		/// [id=713]
		/// </summary>
		internal const int eThinSessionEvt_AlertSetsRemoved = 713;

		/// <summary>
		/// [id=714]
		/// </summary>
		internal const int eThinSessionEvt_AlertNotification = 714;


		///////////////////////////////////////////////////////////////////////
		// Work Manager (start at 730)
		///////////////////////////////////////////////////////////////////////
		/// <summary>
		/// [id=730]
		/// </summary>
		internal const int eThinSessionEvt_LegacyReportList = 730;
		/// <summary>
		/// [id=731]
		/// </summary>
		internal const int eThinSessionEvt_UserEffectiveStationChange = 731;

		/// <summary>
		/// [id=732]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestListItemAdded = 732;

		/// <summary>
		/// [id=733]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestListItemStateChanged = 733;

		/// <summary>
		/// [id=734]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestListItemRemoved = 734;

		/// <summary>
		/// [id=735]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestItemMessageAdded = 735;

		/// <summary>
		/// [id=736]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestItemStateChanged = 736;

		/// <summary>
		/// [id=737]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestItemParticipantAdded = 737;

		/// <summary>
		/// [id=738]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestItemParticipantRemoved = 738;

		/// <summary>
		/// [id=739]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestItemUpdated = 739;

		/// <summary>
		/// [id=740]
		/// </summary>
		internal const int eThinSessionEvt_AssistanceRequestItemParticipantUpdated = 740;


		///////////////////////////////////////////////////////////////////////
		// Additional events not best grouped with the above (start at 750)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=750]
		/// </summary>
		internal const int eThinSessionEvt_ClientGlobalMinimumTraceLevel = 750;

		/// <summary>
		/// [id=751]
		/// </summary>
		internal const int eThinSessionEvt_CaaSTrialEvent = 751;


		///////////////////////////////////////////////////////////////////////
		// Remote supervisor events (start at 752)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=752]
		/// </summary>
		internal const int eThinSessionEvt_NewFileTransferCertList = 752;


		///////////////////////////////////////////////////////////////////////
		// Boomerang IIcon client events start at 753.
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=753]
		/// </summary>
		internal const int eThinSessionEvt_IConEvent = 753;


		///////////////////////////////////////////////////////////////////////
		// Transitional Activity Feed events (start at 754)
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=754]
		/// </summary>
		internal const int eThinSessionEvt_TransactionInformationReceived = 754;


		///////////////////////////////////////////////////////////////////////
		// Dynamic engagement mode events (start at 755).
		///////////////////////////////////////////////////////////////////////

		/// <summary>
		/// [id=755]
		/// </summary>
		internal const int eThinSessionEvt_AcquiredMediaFlagsUpdated = 755;


		/// <summary>
		/// [id=756]
		/// </summary>
		internal const int eThinSessionEvt_SessionManagerTooBusy = 756;

		/// <summary>
		/// [id=757]
		/// </summary>
		internal const int eThinSessionEvt_FlowConfigSchedulesChanged = 757;

		/// <summary>
		/// [id=758]
		/// </summary>
		internal const int eThinSessionEvt_AttendantRecordingResult = 758;

		/// <summary>
		/// [id=759]
		/// </summary>
		internal const int eThinSessionEvt_RecordingSnippetCreated = 759;


		///////////////////////////////////////////////////////////////////////
		// Responsemanagement events (start at 760)
		///////////////////////////////////////////////////////////////////////
		internal const int eThinSessionEvt_SmsBrokerAccountAssociationsUpdated = 760;
		/// <summary>
		/// [id=761]
		/// </summary>
		internal const int eThinSessionEvt_SmsErrorInformation = 761;
		/// <summary>
		/// [id=762] Highest id defined; a new event takes a value above this.
		/// </summary>
		internal const int eThinSessionEvt_SensitiveDataContextChanged = 762;
	}
}
