/*
 * Declares a table of distinct integer identifiers, one for each named request kind, and their
 * values rise strictly in declaration order from 1 to 874. Nothing here holds state or runs: every
 * member is a compile-time int constant. Code that names one gets the literal value copied in when
 * it is compiled, so these constants also work as switch case labels and attribute arguments.
 * Values fall into numeric blocks, largely by name prefix, with unassigned numbers between blocks.
 * The last member is one above the largest of the others.
 */
namespace PELMEDEX.IceLib.Internal
{
	#region InternalThinManagerEventIds.cs

	/// <summary>
	/// A top-level static class with no access modifier, so it is internal to its assembly and
	/// cannot be instantiated or inherited; it only scopes the constants. Because each member is
	/// const, no runtime lookup reads this class. Changing a value here reaches other code only
	/// when that code is recompiled, since the old literal stays in whatever was built against it.
	/// Members are reached only by name, such as
	/// InternalThinManagerEventIds.eThinManagerReq_CreateSession, because the class defines no
	/// lookup by value.
	/// </summary>
	static class InternalThinManagerEventIds
	{
		#region eThinManagerReq_CreateSession

		/// <summary>
		/// Value 1 opens the sequence and no member uses 0. A zero id, such as an int field left at
		/// its default, therefore matches none of these constants, and a switch over them falls to
		/// its default branch for it.
		/// </summary>
		internal const int eThinManagerReq_CreateSession = 1;

		#endregion

		#region eThinManagerReq_DestroySession

		/// <summary>
		/// Paired with the create constant just above, so the two session constants take 1 and 2
		/// with no gap. Values 1 through 5 are the only run of five consecutive values at the start
		/// of the class.
		/// </summary>
		internal const int eThinManagerReq_DestroySession = 2;

		#endregion

		#region eThinManagerReq_GetAuthenticationToken

		internal const int eThinManagerReq_GetAuthenticationToken = 3;

		#endregion

		#region eThinManagerReq_ChangeStation

		internal const int eThinManagerReq_ChangeStation = 4;

		#endregion

		#region eThinManagerReq_GetServerTime

		/// <summary>
		/// 5 ends the opening run. The next value declared is 9, and no member of the class holds
		/// 6, 7 or 8.
		/// </summary>
		internal const int eThinManagerReq_GetServerTime = 5;

		#endregion

		#region eThinManagerReq_QuerySystemInfo

		/// <summary>
		/// 9, 11 and 13 are declared, but no member holds 10 or 12, and 18 is skipped a little
		/// further on. Before adding a member, search the whole class for the value; the next free
		/// number is not always one past a neighbour.
		/// </summary>
		internal const int eThinManagerReq_QuerySystemInfo = 9;

		#endregion

		#region eThinManagerReq_ChangePassword

		internal const int eThinManagerReq_ChangePassword = 11;

		#endregion

		#region eThinManagerReq_GetServerParameters

		/// <summary>
		/// The get constant (13) comes just before the matching watch constant (14). Later blocks
		/// do not all keep this get-then-watch order, so derive neither id from the other by adding
		/// or subtracting one.
		/// </summary>
		internal const int eThinManagerReq_GetServerParameters = 13;

		#endregion

		#region eThinManagerReq_WatchServerParameters

		internal const int eThinManagerReq_WatchServerParameters = 14;

		#endregion

		#region eThinManagerReq_SendCustomNotification

		/// <summary>
		/// 15 and 16 form a send/watch pair on adjacent values. The next value, 17, is also
		/// declared, but 18 is not.
		/// </summary>
		internal const int eThinManagerReq_SendCustomNotification = 15;

		#endregion

		#region eThinManagerReq_WatchCustomNotification

		internal const int eThinManagerReq_WatchCustomNotification = 16;

		#endregion

		#region eThinManagerReq_GetPasswordPolicy

		internal const int eThinManagerReq_GetPasswordPolicy = 17;

		#endregion

		#region eThinManagerReq_ResetPassword

		/// <summary>
		/// 19 sits alone between the unassigned 18 and the run that starts at 20. From 20 on the
		/// numbering runs without a break up to 36.
		/// </summary>
		internal const int eThinManagerReq_ResetPassword = 19;

		#endregion

		#region eThinManagerReq_GetCurrentStatus

		/// <summary>
		/// This id (20) and the Async-named one right after it (21) are separate values one apart.
		/// The same pattern appears at 90/91 for ExecuteAction and at 92/93 for MakeCall, so code
		/// that handles both forms of a request must test both ids.
		/// </summary>
		internal const int eThinManagerReq_GetCurrentStatus = 20;

		#endregion

		#region eThinManagerReq_GetCurrentStatusAsync

		internal const int eThinManagerReq_GetCurrentStatusAsync = 21;

		#endregion

		#region eThinManagerReq_SetCurrentStatus

		/// <summary>
		/// The set constant, 22, follows the synchronous get (20) and the Async get (21). So get
		/// and set for the same item are two apart here, not one.
		/// </summary>
		internal const int eThinManagerReq_SetCurrentStatus = 22;

		#endregion

		#region eThinManagerReq_GetStatusMessages

		internal const int eThinManagerReq_GetStatusMessages = 23;

		#endregion

		#region eThinManagerReq_WatchStatusMessages

		internal const int eThinManagerReq_WatchStatusMessages = 24;

		#endregion

		#region eThinManagerReq_ModifyUserWatchList

		/// <summary>
		/// 25 and 28 both name a watch-list change. One refers to users and the other to status
		/// messages, and they are not adjacent: 26 and 27 sit between them.
		/// </summary>
		internal const int eThinManagerReq_ModifyUserWatchList = 25;

		#endregion

		#region eThinManagerReq_GetExtraStatusData

		internal const int eThinManagerReq_GetExtraStatusData = 26;

		#endregion

		#region eThinManagerReq_WatchExtraStatusData

		internal const int eThinManagerReq_WatchExtraStatusData = 27;

		#endregion

		#region eThinManagerReq_ModifyUserStatusMessagesWatchList

		internal const int eThinManagerReq_ModifyUserStatusMessagesWatchList = 28;

		#endregion

		#region eThinManagerReq_GetStatusMessage

		/// <summary>
		/// GetStatusMessage (29) is a separate id from GetStatusMessages (23). Names that differ
		/// only by a plural get different values, so a match must compare the whole name, not just
		/// its stem.
		/// </summary>
		internal const int eThinManagerReq_GetStatusMessage = 29;

		#endregion

		#region eThinManagerReq_ForceUserLogout

		internal const int eThinManagerReq_ForceUserLogout = 30;

		#endregion

		#region eThinManagerReq_GetPresence

		/// <summary>
		/// Presence takes three consecutive values: get 31, set 32, watch 33. Here set comes before
		/// watch, unlike the watch-get-set order at 70 to 72.
		/// </summary>
		internal const int eThinManagerReq_GetPresence = 31;

		#endregion

		#region eThinManagerReq_SetPresence

		internal const int eThinManagerReq_SetPresence = 32;

		#endregion

		#region eThinManagerReq_WatchPresence

		internal const int eThinManagerReq_WatchPresence = 33;

		#endregion

		#region eThinManagerReq_GetAvailableStatusMessages

		internal const int eThinManagerReq_GetAvailableStatusMessages = 34;

		#endregion

		#region eThinManagerReq_WatchAvailableStatusMessages

		internal const int eThinManagerReq_WatchAvailableStatusMessages = 35;

		#endregion

		#region eThinManagerReq_AllStatusMessagesWatch

		/// <summary>
		/// 36 is the last value of the opening block. From 1 to 36 there are 30 constants, and 37,
		/// 38 and 39 are unused.
		/// </summary>
		internal const int eThinManagerReq_AllStatusMessagesWatch = 36;

		#endregion

		#region eThinManagerReq_QueueStartWatch

		/// <summary>
		/// Opens a run of 17 consecutive values, 40 through 56, with no gaps. The start-watch here
		/// (40) and the stop-watch right after it (41) are one apart. 57 through 69 are not used by
		/// any member.
		/// </summary>
		internal const int eThinManagerReq_QueueStartWatch = 40;

		#endregion

		#region eThinManagerReq_QueueStopWatch

		internal const int eThinManagerReq_QueueStopWatch = 41;

		#endregion

		#region eThinManagerReq_QueueChangeCols

		internal const int eThinManagerReq_QueueChangeCols = 42;

		#endregion

		#region eThinManagerReq_QueueGetContents

		internal const int eThinManagerReq_QueueGetContents = 43;

		#endregion

		#region eThinManagerReq_ConfAddParties

		/// <summary>
		/// Three conference constants take 44, 45 and 46 in add, delete, get order, between the
		/// queue constants at 40 to 43 and the interaction constants from 47.
		/// </summary>
		internal const int eThinManagerReq_ConfAddParties = 44;

		#endregion

		#region eThinManagerReq_ConfDelParties

		internal const int eThinManagerReq_ConfDelParties = 45;

		#endregion

		#region eThinManagerReq_ConfGetParties

		internal const int eThinManagerReq_ConfGetParties = 46;

		#endregion

		#region eThinManagerReq_InteractionStartWatch

		/// <summary>
		/// Interaction start-watch (47) and stop-watch (48) are adjacent, as the queue pair at
		/// 40/41 is. That pattern does not hold everywhere; see 808 and 826 further down.
		/// </summary>
		internal const int eThinManagerReq_InteractionStartWatch = 47;

		#endregion

		#region eThinManagerReq_InteractionStopWatch

		internal const int eThinManagerReq_InteractionStopWatch = 48;

		#endregion

		#region eThinManagerReq_GetInteractionAttributes

		internal const int eThinManagerReq_GetInteractionAttributes = 49;

		#endregion

		#region eThinManagerReq_SetInteractionAttributes

		internal const int eThinManagerReq_SetInteractionAttributes = 50;

		#endregion

		#region eThinManagerReq_HistGetCallHistory

		/// <summary>
		/// History get (51) and watch (52) are adjacent. 53 through 56 follow without a break to
		/// close the block that began at 40.
		/// </summary>
		internal const int eThinManagerReq_HistGetCallHistory = 51;

		#endregion

		#region eThinManagerReq_HistWatchCallHistory

		internal const int eThinManagerReq_HistWatchCallHistory = 52;

		#endregion

		#region eThinManagerReq_ScreenPopWatch

		internal const int eThinManagerReq_ScreenPopWatch = 53;

		#endregion

		#region eThinManagerReq_QueueSetAlerting

		internal const int eThinManagerReq_QueueSetAlerting = 54;

		#endregion

		#region eThinManagerReq_WatchInteractionAlert

		internal const int eThinManagerReq_WatchInteractionAlert = 55;

		#endregion

		#region eThinManagerReq_AttributeMonitor

		internal const int eThinManagerReq_AttributeMonitor = 56;

		#endregion

		#region eThinManagerReq_WatchUserSettings

		/// <summary>
		/// Starts the run 70 through 81, twelve consecutive values. Watch (70) comes before get
		/// (71) and set (72), which is the reverse of the get-then-watch order at 13/14 and 23/24.
		/// </summary>
		internal const int eThinManagerReq_WatchUserSettings = 70;

		#endregion

		#region eThinManagerReq_GetUserSettings

		internal const int eThinManagerReq_GetUserSettings = 71;

		#endregion

		#region eThinManagerReq_SetUserSettings

		internal const int eThinManagerReq_SetUserSettings = 72;

		#endregion

		#region eThinManagerReq_GetProfileInfo

		/// <summary>
		/// Profile get, set and delete take 73, 74 and 75 in that order. The delete is the only
		/// member of the three that changes the order seen in the settings trio just above.
		/// </summary>
		internal const int eThinManagerReq_GetProfileInfo = 73;

		#endregion

		#region eThinManagerReq_SetProfileInfo

		internal const int eThinManagerReq_SetProfileInfo = 74;

		#endregion

		#region eThinManagerReq_DeleteProfileInfo

		internal const int eThinManagerReq_DeleteProfileInfo = 75;

		#endregion

		#region eThinManagerReq_ManageVoicePrompts

		/// <summary>
		/// 76 through 80 hold five name and voice related constants in one unbroken stretch. In
		/// each get/manage pair the manage id is one below its get id: 77/78 and 79/80.
		/// </summary>
		internal const int eThinManagerReq_ManageVoicePrompts = 76;

		#endregion

		#region eThinManagerReq_ManageNameTextToSpeech

		internal const int eThinManagerReq_ManageNameTextToSpeech = 77;

		#endregion

		#region eThinManagerReq_GetNameTextToSpeechInfo

		internal const int eThinManagerReq_GetNameTextToSpeechInfo = 78;

		#endregion

		#region eThinManagerReq_ManageNameSpeechRecognition

		internal const int eThinManagerReq_ManageNameSpeechRecognition = 79;

		#endregion

		#region eThinManagerReq_GetNameSpeechRecognitionInfo

		internal const int eThinManagerReq_GetNameSpeechRecognitionInfo = 80;

		#endregion

		#region eThinManagerReq_WatchFileTransferCertificates

		/// <summary>
		/// 81 closes the block from 70. No member holds 82 through 89, so the next value is 90.
		/// </summary>
		internal const int eThinManagerReq_WatchFileTransferCertificates = 81;

		#endregion

		#region eThinManagerReq_ExecuteAction

		/// <summary>
		/// Begins 90 through 103, fourteen consecutive values. The ids 90/91 and 92/93 are
		/// synchronous/Async twins one apart, as noted at 20/21.
		/// </summary>
		internal const int eThinManagerReq_ExecuteAction = 90;

		#endregion

		#region eThinManagerReq_ExecuteActionAsync

		internal const int eThinManagerReq_ExecuteActionAsync = 91;

		#endregion

		#region eThinManagerReq_MakeCall

		internal const int eThinManagerReq_MakeCall = 92;

		#endregion

		#region eThinManagerReq_MakeCallAsync

		internal const int eThinManagerReq_MakeCallAsync = 93;

		#endregion

		#region eThinManagerReq_PlayDigits

		internal const int eThinManagerReq_PlayDigits = 94;

		#endregion

		#region eThinManagerReq_GetStationVolume

		internal const int eThinManagerReq_GetStationVolume = 95;

		#endregion

		#region eThinManagerReq_SetStationVolume

		internal const int eThinManagerReq_SetStationVolume = 96;

		#endregion

		#region eThinManagerReq_CustomButtonsConfig

		internal const int eThinManagerReq_CustomButtonsConfig = 97;

		#endregion

		#region eThinManagerReq_CustomButtonsWatch

		internal const int eThinManagerReq_CustomButtonsWatch = 98;

		#endregion

		#region eThinManagerReq_PlayWavAudio

		/// <summary>
		/// Play and stop for WAV audio are not adjacent: play is 99 and stop is 102, with the two
		/// connection constants at 100 and 101 between them.
		/// </summary>
		internal const int eThinManagerReq_PlayWavAudio = 99;

		#endregion

		#region eThinManagerReq_MakeStationConnection

		internal const int eThinManagerReq_MakeStationConnection = 100;

		#endregion

		#region eThinManagerReq_MakeRemoteNumberConnection

		internal const int eThinManagerReq_MakeRemoteNumberConnection = 101;

		#endregion

		#region eThinManagerReq_StopWavAudio

		internal const int eThinManagerReq_StopWavAudio = 102;

		#endregion

		#region eThinManagerReq_ProcessMessageLight

		/// <summary>
		/// 103 closes the block that began at 90. 104 through 109 are unused, and the next value is
		/// 110.
		/// </summary>
		internal const int eThinManagerReq_ProcessMessageLight = 103;

		#endregion

		#region eThinManagerReq_GetDirectoryConfig

		/// <summary>
		/// Opens 110 through 126, seventeen consecutive values. Together they form the largest run
		/// in the first half of the class.
		/// </summary>
		internal const int eThinManagerReq_GetDirectoryConfig = 110;

		#endregion

		#region eThinManagerReq_GetDirectoryRows

		internal const int eThinManagerReq_GetDirectoryRows = 111;

		#endregion

		#region eThinManagerReq_DirectoryDataSubscribe

		/// <summary>
		/// 112 breaks the get/watch naming seen elsewhere: this member is named subscribe, not
		/// watch, yet it sits in the same block as the two gets at 110 and 111.
		/// </summary>
		internal const int eThinManagerReq_DirectoryDataSubscribe = 112;

		#endregion

		#region eThinManagerReq_DirectoryUpdateContact

		internal const int eThinManagerReq_DirectoryUpdateContact = 113;

		#endregion

		#region eThinManagerReq_WatchAvailableDirectories

		internal const int eThinManagerReq_WatchAvailableDirectories = 114;

		#endregion

		#region eThinManagerReq_DirectoryDeleteContact

		internal const int eThinManagerReq_DirectoryDeleteContact = 115;

		#endregion

		#region eThinManagerReq_DirectoryCompareKeys

		internal const int eThinManagerReq_DirectoryCompareKeys = 116;

		#endregion
 
		#region eThinManagerReq_DirectoryRefreshContacts

		internal const int eThinManagerReq_DirectoryRefreshContacts = 117;

		#endregion

		#region eThinManagerReq_DirectoryUpdateContactLink

		internal const int eThinManagerReq_DirectoryUpdateContactLink = 118;

		#endregion

		#region eThinManagerReq_DirectoryCreateSpeedDial

		internal const int eThinManagerReq_DirectoryCreateSpeedDial = 119;

		#endregion

		#region eThinManagerReq_DirectoryRenameSpeedDial

		internal const int eThinManagerReq_DirectoryRenameSpeedDial = 120;

		#endregion

		#region eThinManagerReq_DirectoryDeleteSpeedDial

		internal const int eThinManagerReq_DirectoryDeleteSpeedDial = 121;

		#endregion

		#region eThinManagerReq_CreateDirectoryFilter

		/// <summary>
		/// Filter create (122), erase (123) and watch (124) are adjacent, and 125 and 126 close the
		/// block. Any filter id therefore falls between 122 and 126.
		/// </summary>
		internal const int eThinManagerReq_CreateDirectoryFilter = 122;

		#endregion

		#region eThinManagerReq_EraseDirectoryFilter

		internal const int eThinManagerReq_EraseDirectoryFilter = 123;

		#endregion

		#region eThinManagerReq_WatchDirectoryFilter

		internal const int eThinManagerReq_WatchDirectoryFilter = 124;

		#endregion

		#region eThinManagerReq_GetFilteredDirectoryRows

		internal const int eThinManagerReq_GetFilteredDirectoryRows = 125;

		#endregion

		#region eThinManagerReq_ChangeDirectoryFilterSort

		internal const int eThinManagerReq_ChangeDirectoryFilterSort = 126;

		#endregion

		#region eThinManagerReq_QueryStationDetails

		/// <summary>
		/// Opens 130 through 135, six consecutive values, after 127 to 129, which no member uses.
		/// </summary>
		internal const int eThinManagerReq_QueryStationDetails = 130;

		#endregion

		#region eThinManagerReq_QueryNumberDetails

		internal const int eThinManagerReq_QueryNumberDetails = 131;

		#endregion

		#region eThinManagerReq_QueryWorkgroupDetails

		internal const int eThinManagerReq_QueryWorkgroupDetails = 132;

		#endregion

		#region eThinManagerReq_GetSharedAppearances

		internal const int eThinManagerReq_GetSharedAppearances = 133;

		#endregion

		#region eThinManagerReq_QueryNumberDetails2

		/// <summary>
		/// Holds 134, three above QueryNumberDetails at 131. A name ending in 2 gets its own id
		/// rather than sharing its namesake's value, and the two are not adjacent. Similar pairs
		/// appear at 150/151, 311/314, 594/599 and 620/845.
		/// </summary>
		internal const int eThinManagerReq_QueryNumberDetails2 = 134;

		#endregion

		#region eThinManagerReq_GetAllowableAuthentications

		/// <summary>
		/// 135 ends the block. 136 through 149 are not assigned to any member.
		/// </summary>
		internal const int eThinManagerReq_GetAllowableAuthentications = 135;

		#endregion

		#region eThinManagerReq_DownloadComponentList

		/// <summary>
		/// 150 starts a short group of four: 150, 151, 153, 154. Value 152 is the one gap inside
		/// it.
		/// </summary>
		internal const int eThinManagerReq_DownloadComponentList = 150;

		#endregion

		/// <summary>
		/// Declared without the #region wrapper its neighbours use, which affects only folding in
		/// an editor and not the value. This member, 151, is one above the unsuffixed list constant
		/// at 150.
		/// </summary>
		internal const int eThinManagerReq_DownloadComponentList2 = 151;

		#region eThinManagerReq_DownloadComponentBegin

		/// <summary>
		/// Begin (153) and block (154) are adjacent; no member sits at 152 between them and the
		/// list constants at 150 and 151.
		/// </summary>
		internal const int eThinManagerReq_DownloadComponentBegin = 153;

		#endregion

		#region eThinManagerReq_DownloadComponentBlock

		internal const int eThinManagerReq_DownloadComponentBlock = 154;

		#endregion

		#region eThinManagerReq_GetUserFile

		/// <summary>
		/// The user-file get (170) and put (171) are adjacent, after an unused run from 155 to 169.
		/// </summary>
		internal const int eThinManagerReq_GetUserFile = 170;

		#endregion

		#region eThinManagerReq_PutUserFile

		internal const int eThinManagerReq_PutUserFile = 171;

		#endregion

		#region eThinManagerReq_PutSmInfoInDs

		/// <summary>
		/// 200 stands alone. No member holds 172 through 199 or 201 through 209.
		/// </summary>
		internal const int eThinManagerReq_PutSmInfoInDs = 200;

		#endregion

		#region eThinManagerReq_WatchMessageLightEvents

		/// <summary>
		/// Opens 210 through 218, nine consecutive values. Message-light watch, voice message list,
		/// play, stop, delete and download run from 210 to 215, and the UM-named list, download and
		/// delete run from 216 to 218.
		/// </summary>
		internal const int eThinManagerReq_WatchMessageLightEvents = 210;

		#endregion

		#region eThinManagerReq_GetVoiceMessageList

		internal const int eThinManagerReq_GetVoiceMessageList = 211;

		#endregion

		#region eThinManagerReq_VoiceMessagePlay

		internal const int eThinManagerReq_VoiceMessagePlay = 212;

		#endregion

		#region eThinManagerReq_VoiceMessageStop

		internal const int eThinManagerReq_VoiceMessageStop = 213;

		#endregion

		#region eThinManagerReq_VoiceMessageDelete

		internal const int eThinManagerReq_VoiceMessageDelete = 214;

		#endregion

		#region eThinManagerReq_VoiceMessageDownload

		internal const int eThinManagerReq_VoiceMessageDownload = 215;

		#endregion

		#region eThinManagerReq_GetUMMessageList

		internal const int eThinManagerReq_GetUMMessageList = 216;

		#endregion

		#region eThinManagerReq_UMMessageDownload

		internal const int eThinManagerReq_UMMessageDownload = 217;

		#endregion

		#region eThinManagerReq_UMMessageDelete

		internal const int eThinManagerReq_UMMessageDelete = 218;

		#endregion

		#region eThinManagerReq_LicenseOperation

		/// <summary>
		/// 250 and 251 form a pair of two, after a gap from 219 to 249 and before another from 252
		/// to 269.
		/// </summary>
		internal const int eThinManagerReq_LicenseOperation = 250;

		#endregion

		#region eThinManagerReq_WatchLicenseEvents

		internal const int eThinManagerReq_WatchLicenseEvents = 251;

		#endregion

		#region eThinManagerReq_EFaqQuery

		/// <summary>
		/// 270, 271 and 272 hold three EFaq-prefixed constants. The EFaq watch constant is not in
		/// this group; it sits at 482.
		/// </summary>
		internal const int eThinManagerReq_EFaqQuery = 270;

		#endregion

		#region eThinManagerReq_EFaqMarkUsed

		internal const int eThinManagerReq_EFaqMarkUsed = 271;

		#endregion

		#region eThinManagerReq_EFaqGetFaqs

		internal const int eThinManagerReq_EFaqGetFaqs = 272;

		#endregion

		#region eThinManagerReq_AgentActivateSelf

		/// <summary>
		/// Opens 310 through 316, seven consecutive values, after 273 to 309 go unused.
		/// </summary>
		internal const int eThinManagerReq_AgentActivateSelf = 310;

		#endregion

		#region eThinManagerReq_AgentActivationQuery

		internal const int eThinManagerReq_AgentActivationQuery = 311;

		#endregion

		#region eThinManagerReq_AgentActivationWatchGroups

		internal const int eThinManagerReq_AgentActivationWatchGroups = 312;

		#endregion

		#region eThinManagerReq_AgentActivationWatchSelf

		internal const int eThinManagerReq_AgentActivationWatchSelf = 313;

		#endregion

		#region eThinManagerReq_AgentActivationQuery2

		/// <summary>
		/// Query2 is 314, three above AgentActivationQuery at 311. As at 131/134, the suffix marks
		/// a separate id, not an alias.
		/// </summary>
		internal const int eThinManagerReq_AgentActivationQuery2 = 314;

		#endregion

		#region eThinManagerReq_AgentActivateAgents

		internal const int eThinManagerReq_AgentActivateAgents = 315;

		#endregion

		#region eThinManagerReq_QueryUserWorkgroupsActivation

		internal const int eThinManagerReq_QueryUserWorkgroupsActivation = 316;

		#endregion

		#region eThinManagerReq_FaxSubmit

		/// <summary>
		/// Opens 330 through 336, seven fax-prefixed constants in a row, after 317 to 329 go
		/// unused.
		/// </summary>
		internal const int eThinManagerReq_FaxSubmit = 330;

		#endregion

		#region eThinManagerReq_FaxMonitor

		internal const int eThinManagerReq_FaxMonitor = 331;

		#endregion

		#region eThinManagerReq_FaxQueryUserConfig

		internal const int eThinManagerReq_FaxQueryUserConfig = 332;

		#endregion

		#region eThinManagerReq_FaxUpdateUserConfig

		internal const int eThinManagerReq_FaxUpdateUserConfig = 333;

		#endregion

		#region eThinManagerReq_FaxGetServerSettings

		internal const int eThinManagerReq_FaxGetServerSettings = 334;

		#endregion

		#region eThinManagerReq_FaxCancel

		internal const int eThinManagerReq_FaxCancel = 335;

		#endregion

		#region eThinManagerReq_FaxViewProperties

		internal const int eThinManagerReq_FaxViewProperties = 336;

		#endregion

		#region eThinManagerReq_I3DBTranExecTran

		/// <summary>
		/// 350 is a lone value. 337 to 349 and 351 to 359 are unused on either side of it.
		/// </summary>
		internal const int eThinManagerReq_I3DBTranExecTran = 350;

		#endregion

		#region eThinManagerReq_GenericObjectCreate

		/// <summary>
		/// 360 and 361 are a pair of two, with 362 to 369 unused after them.
		/// </summary>
		internal const int eThinManagerReq_GenericObjectCreate = 360;

		#endregion

		#region eThinManagerReq_GetAdHocReportingConfig

		internal const int eThinManagerReq_GetAdHocReportingConfig = 361;

		#endregion

		#region eThinManagerReq_ChatSendText

		/// <summary>
		/// 370, 371 and 372 are followed by a gap. 373 and 374 are unused, and the chat constants
		/// resume at 375.
		/// </summary>
		internal const int eThinManagerReq_ChatSendText = 370;

		#endregion

		#region eThinManagerReq_ChatSendURL

		internal const int eThinManagerReq_ChatSendURL = 371;

		#endregion

		#region eThinManagerReq_ChatSendFile

		internal const int eThinManagerReq_ChatSendFile = 372;

		#endregion

		#region eThinManagerReq_ChatGetMembers

		/// <summary>
		/// Resumes the chat constants at 375 and runs without a break to 380, six values.
		/// </summary>
		internal const int eThinManagerReq_ChatGetMembers = 375;

		#endregion

		#region eThinManagerReq_ChatCreate

		internal const int eThinManagerReq_ChatCreate = 376;

		#endregion

		#region eThinManagerReq_ChatModifyMembers

		internal const int eThinManagerReq_ChatModifyMembers = 377;

		#endregion

		#region eThinManagerReq_ChatSetTypingIndicator

		internal const int eThinManagerReq_ChatSetTypingIndicator = 378;

		#endregion

		#region eThinManagerReq_ChatModifyUsers

		internal const int eThinManagerReq_ChatModifyUsers = 379;

		#endregion

		#region eThinManagerReq_ChatSetConversationWatch

		internal const int eThinManagerReq_ChatSetConversationWatch = 380;

		#endregion

		#region eThinManagerReq_EmailResolveName

		/// <summary>
		/// 390 stands alone. 391 through 398 are unused, and the email constants resume at 399.
		/// </summary>
		internal const int eThinManagerReq_EmailResolveName = 390;

		#endregion

		#region eThinManagerReq_EmailGetContents

		internal const int eThinManagerReq_EmailGetContents = 399;

		#endregion

		#region eThinManagerReq_EmailCreate2

		/// <summary>
		/// Create2 is 400 and Send2 is 402. No member named EmailCreate or EmailSend without the
		/// suffix is declared in this class, so these suffixed names have no unsuffixed twin here.
		/// </summary>
		internal const int eThinManagerReq_EmailCreate2 = 400;

		#endregion

		#region eThinManagerReq_EmailSave

		internal const int eThinManagerReq_EmailSave = 401;

		#endregion

		#region eThinManagerReq_EmailSend2

		internal const int eThinManagerReq_EmailSend2 = 402;

		#endregion

		#region eThinManagerReq_EmailDownloadAttachedMessage

		internal const int eThinManagerReq_EmailDownloadAttachedMessage = 403;

		#endregion

		#region eThinManagerReq_EmailDownloadAttachment

		internal const int eThinManagerReq_EmailDownloadAttachment = 404;

		#endregion

		#region eThinManagerReq_EmailUploadAttachment

		internal const int eThinManagerReq_EmailUploadAttachment = 405;

		#endregion

		#region eThinManagerReq_EmailRemoveAttachment

		internal const int eThinManagerReq_EmailRemoveAttachment = 406;

		#endregion

		#region eThinManagerReq_EmailDownloadAttachmentHttp

		/// <summary>
		/// 407 closes the run from 399, nine email-prefixed values. The HTTP-named download here is
		/// a separate id from the download at 404.
		/// </summary>
		internal const int eThinManagerReq_EmailDownloadAttachmentHttp = 407;

		#endregion

		#region eThinManagerReq_AgentHelpResponse

		/// <summary>
		/// 410 is a lone value, with 408 and 409 unused before it and 411 to 428 after it.
		/// </summary>
		internal const int eThinManagerReq_AgentHelpResponse = 410;

		#endregion

		#region eThinManagerReq_CallbackMakeCall

		/// <summary>
		/// Starts 429 through 432, four callback-prefixed constants. 433 is unused, so the next
		/// value is 434.
		/// </summary>
		internal const int eThinManagerReq_CallbackMakeCall = 429;

		#endregion

		#region eThinManagerReq_CallbackAttempt

		internal const int eThinManagerReq_CallbackAttempt = 430;

		#endregion

		#region eThinManagerReq_CallbackCompletion

		internal const int eThinManagerReq_CallbackCompletion = 431;

		#endregion

		#region eThinManagerReq_CallbackPhoneChange

		internal const int eThinManagerReq_CallbackPhoneChange = 432;

		#endregion

		#region eThinManagerReq_RespMgmtGetData

		/// <summary>
		/// 434, 435 and 436 hold three RespMgmt-prefixed constants in a row, right after the
		/// skipped 433.
		/// </summary>
		internal const int eThinManagerReq_RespMgmtGetData = 434;

		#endregion

		#region eThinManagerReq_RespMgmtSaveUserData

		internal const int eThinManagerReq_RespMgmtSaveUserData = 435;

		#endregion

		#region eThinManagerReq_RespMgmtWatchChanges

		internal const int eThinManagerReq_RespMgmtWatchChanges = 436;

		#endregion

		#region eThinManagerReq_CreateSidebarChat

		/// <summary>
		/// 440 is a lone value. The unused ranges are 437 to 439 and 441 to 449.
		/// </summary>
		internal const int eThinManagerReq_CreateSidebarChat = 440;

		#endregion

		#region eThinManagerReq_TrackerDirectoryCreate

		/// <summary>
		/// Opens 450 through 454, five tracker-prefixed constants in a row.
		/// </summary>
		internal const int eThinManagerReq_TrackerDirectoryCreate = 450;

		#endregion

		#region eThinManagerReq_TrackerDirectoryDelete

		internal const int eThinManagerReq_TrackerDirectoryDelete = 451;

		#endregion

		#region eThinManagerReq_TrackerDirectoryModify

		internal const int eThinManagerReq_TrackerDirectoryModify = 452;

		#endregion

		#region eThinManagerReq_TrackerMetaDataWatch

		internal const int eThinManagerReq_TrackerMetaDataWatch = 453;

		#endregion

		#region eThinManagerReq_TrackerViewLoad

		internal const int eThinManagerReq_TrackerViewLoad = 454;

		#endregion

		#region eThinManagerReq_SessionWatchUser

		/// <summary>
		/// Session watches take 461, 462 and 463. 455 through 460 are unused, so the first of them
		/// is not at 460.
		/// </summary>
		internal const int eThinManagerReq_SessionWatchUser = 461;

		#endregion

		#region eThinManagerReq_SessionWatchStation

		internal const int eThinManagerReq_SessionWatchStation = 462;

		#endregion

		#region eThinManagerReq_SessionWatchMachine

		internal const int eThinManagerReq_SessionWatchMachine = 463;

		#endregion

		#region eThinManagerReq_WatchUserEntries

		/// <summary>
		/// Watch (471) comes before get (472), the same watch-first order as 70/71 and unlike
		/// 13/14.
		/// </summary>
		internal const int eThinManagerReq_WatchUserEntries = 471;

		#endregion

		#region eThinManagerReq_GetUserEntries

		internal const int eThinManagerReq_GetUserEntries = 472;

		#endregion

		#region eThinManagerReq_SetCSLoginExpiration

		/// <summary>
		/// Starts 480 to 482, three values. The next member is 486 after an unused 483 to 485.
		/// </summary>
		internal const int eThinManagerReq_SetCSLoginExpiration = 480;

		#endregion

		#region eThinManagerReq_SendLoginNotification

		internal const int eThinManagerReq_SendLoginNotification = 481;

		#endregion

		#region eThinManagerReq_SetEFaqWatch

		internal const int eThinManagerReq_SetEFaqWatch = 482;

		#endregion

		#region eThinManagerReq_GetLookupEntries

		/// <summary>
		/// 486 is a lone value, with 487 to 489 unused before the optimizer block.
		/// </summary>
		internal const int eThinManagerReq_GetLookupEntries = 486;

		#endregion

		#region eThinManagerReq_OptimizerQueryStaffingGroups

		/// <summary>
		/// Opens 490 through 499, ten optimizer-prefixed constants. Together with the dialer
		/// constants that follow, 490 to 516 form one unbroken run of 27 values.
		/// </summary>
		internal const int eThinManagerReq_OptimizerQueryStaffingGroups = 490;

		#endregion

		#region eThinManagerReq_OptimizerQueryAgentsForStaffingGroup

		internal const int eThinManagerReq_OptimizerQueryAgentsForStaffingGroup = 491;

		#endregion

		#region eThinManagerReq_OptimizerQuerySchedulableAgents

		/// <summary>
		/// Each of the eight names from 492 to 499 has an AID-infixed counterpart exactly 368
		/// higher, from 860 to 867. For example, 492 + 368 = 860 and 499 + 368 = 867. The two here
		/// at 490 and 491 have no such counterpart in this class.
		/// </summary>
		internal const int eThinManagerReq_OptimizerQuerySchedulableAgents = 492;

		#endregion

		#region eThinManagerReq_OptimizerNotifySchedulePublish

		internal const int eThinManagerReq_OptimizerNotifySchedulePublish = 493;

		#endregion

		#region eThinManagerReq_OptimizerQueryDSAttributes

		internal const int eThinManagerReq_OptimizerQueryDSAttributes = 494;

		#endregion

		#region eThinManagerReq_OptimizerWriteDSAttributes

		internal const int eThinManagerReq_OptimizerWriteDSAttributes = 495;

		#endregion

		#region eThinManagerReq_OptimizerStatusActivityMappingChange

		internal const int eThinManagerReq_OptimizerStatusActivityMappingChange = 496;

		#endregion

		#region eThinManagerReq_OptimizerRemoveSchedulingUnitFromDS

		internal const int eThinManagerReq_OptimizerRemoveSchedulingUnitFromDS = 497;

		#endregion

		#region eThinManagerReq_OptimizerWorkgroupAddedToSchedulingUnit

		internal const int eThinManagerReq_OptimizerWorkgroupAddedToSchedulingUnit = 498;

		#endregion

		#region eThinManagerReq_OptimizerQueryUsersAllowedToMonitorAdherence

		internal const int eThinManagerReq_OptimizerQueryUsersAllowedToMonitorAdherence = 499;

		#endregion

		#region eThinManagerReq_DialerAvailableWorkflows

		/// <summary>
		/// Opens 500 through 516, seventeen dialer-prefixed constants. Dialer-named ids also appear
		/// at 630 to 651 and 669 to 674, so no single range holds them all.
		/// </summary>
		internal const int eThinManagerReq_DialerAvailableWorkflows = 500;

		#endregion

		#region eThinManagerReq_DialerLogon

		internal const int eThinManagerReq_DialerLogon = 501;

		#endregion

		#region eThinManagerReq_DialerStartReceivingCalls

		internal const int eThinManagerReq_DialerStartReceivingCalls = 502;

		#endregion

		#region eThinManagerReq_DialerCallComplete

		internal const int eThinManagerReq_DialerCallComplete = 503;

		#endregion

		#region eThinManagerReq_DialerUpdateStage

		internal const int eThinManagerReq_DialerUpdateStage = 504;

		#endregion

		#region eThinManagerReq_DialerPlacePreviewCall	

		internal const int eThinManagerReq_DialerPlacePreviewCall = 505;

		#endregion

		#region eThinManagerReq_DialerUpdateCallData		

		internal const int eThinManagerReq_DialerUpdateCallData = 506;

		#endregion

		#region eThinManagerReq_DialerSetAgentType		

		internal const int eThinManagerReq_DialerSetAgentType = 507;

		#endregion

		#region eThinManagerReq_DialerMarkCallForFinishing	

		internal const int eThinManagerReq_DialerMarkCallForFinishing = 508;

		#endregion

		#region eThinManagerReq_DialerRequestBreak		

		internal const int eThinManagerReq_DialerRequestBreak = 509;

		#endregion

		#region eThinManagerReq_DialerRequestLogout		

		internal const int eThinManagerReq_DialerRequestLogout = 510;

		#endregion

		#region eThinManagerReq_DialerEndBreak		

		internal const int eThinManagerReq_DialerEndBreak = 511;

		#endregion

		#region eThinManagerReq_DialerGetFormDefinition	

		internal const int eThinManagerReq_DialerGetFormDefinition = 512;

		#endregion

		#region eThinManagerReq_DialerEstablishConnection	

		internal const int eThinManagerReq_DialerEstablishConnection = 513;

		#endregion

		#region eThinManagerReq_DialerTransferToAttendant

		internal const int eThinManagerReq_DialerTransferToAttendant = 514;

		#endregion

		#region eThinManagerReq_DialerMultiplexed

		/// <summary>
		/// 515 and 516 close the dialer run. After 516 no member is assigned until 572, the widest
		/// gap in the class.
		/// </summary>
		internal const int eThinManagerReq_DialerMultiplexed = 515;

		#endregion

		#region eThinManagerReq_DialerAvailableCampaigns

		internal const int eThinManagerReq_DialerAvailableCampaigns = 516;

		#endregion

		#region eThinManagerReq_WatchSurveyCacheRefresh

		/// <summary>
		/// 572 and 573 are a pair of two, after the unused 517 to 571 and before 574 to 579.
		/// </summary>
		internal const int eThinManagerReq_WatchSurveyCacheRefresh = 572;

		#endregion

		#region eThinManagerReq_PlaySurveyAnswerRecording

		internal const int eThinManagerReq_PlaySurveyAnswerRecording = 573;

		#endregion

		#region eThinManagerReq_WatchPromptList

		/// <summary>
		/// Opens 580 through 584, five prompt-related values. Watch (580) comes before get (581)
		/// here.
		/// </summary>
		internal const int eThinManagerReq_WatchPromptList = 580;

		#endregion

		#region eThinManagerReq_GetPromptList

		internal const int eThinManagerReq_GetPromptList = 581;

		#endregion

		#region eThinManagerReq_FetchPromptFiles

		internal const int eThinManagerReq_FetchPromptFiles = 582;

		#endregion

		#region eThinManagerReq_UploadPromptFiles

		internal const int eThinManagerReq_UploadPromptFiles = 583;

		#endregion

		#region eThinManagerReq_ExecutePromptAction

		internal const int eThinManagerReq_ExecutePromptAction = 584;

		#endregion

		#region eThinManagerReq_AdminStartWatchingObjectList

		/// <summary>
		/// Starts 588 through 614, 27 consecutive values. The admin start, change and stop watches
		/// take 588, 589 and 590 in that order. 585 to 587 are unused.
		/// </summary>
		internal const int eThinManagerReq_AdminStartWatchingObjectList = 588;

		#endregion

		#region eThinManagerReq_AdminChangeWatchedObjectList

		internal const int eThinManagerReq_AdminChangeWatchedObjectList = 589;

		#endregion

		#region eThinManagerReq_AdminStopWatchingObjectList

		internal const int eThinManagerReq_AdminStopWatchingObjectList = 590;

		#endregion

		#region eThinManagerReq_AdminGetObjectList

		internal const int eThinManagerReq_AdminGetObjectList = 591;

		#endregion

		#region eThinManagerReq_AdminCreateObjects

		internal const int eThinManagerReq_AdminCreateObjects = 592;

		#endregion

		#region eThinManagerReq_AdminModifyObjects

		internal const int eThinManagerReq_AdminModifyObjects = 593;

		#endregion

		#region eThinManagerReq_AdminDeleteObjects

		internal const int eThinManagerReq_AdminDeleteObjects = 594;

		#endregion

		#region eThinManagerReq_AdminGetObjectDefaults

		internal const int eThinManagerReq_AdminGetObjectDefaults = 595;

		#endregion

		#region eThinManagerReq_AdminGetObjectValidators

		internal const int eThinManagerReq_AdminGetObjectValidators = 596;

		#endregion

		#region eThinManagerReq_AdminChangePassword

		internal const int eThinManagerReq_AdminChangePassword = 597;

		#endregion

		#region eThinManagerReq_AdminExecuteFunction

		internal const int eThinManagerReq_AdminExecuteFunction = 598;

		#endregion

		#region eThinManagerReq_AdminDeleteObjects2

		/// <summary>
		/// DeleteObjects2 is 599, five above AdminDeleteObjects at 594. This is another suffixed
		/// name with its own, non-adjacent id.
		/// </summary>
		internal const int eThinManagerReq_AdminDeleteObjects2 = 599;

		#endregion

		#region eThinManagerReq_IConGetDefinitions

		/// <summary>
		/// The IConGet and IConSet constants from 600 to 614 continue the run that began at 588
		/// without a break. 615 to 619 are unused after it.
		/// </summary>
		internal const int eThinManagerReq_IConGetDefinitions = 600;

		#endregion

		#region eThinManagerReq_IConGetDefinition

		internal const int eThinManagerReq_IConGetDefinition = 601;

		#endregion

		#region eThinManagerReq_IConSetDefinition

		internal const int eThinManagerReq_IConSetDefinition = 602;

		#endregion

		#region eThinManagerReq_IConRemoveDefinition

		internal const int eThinManagerReq_IConRemoveDefinition = 603;

		#endregion

		#region eThinManagerReq_IConGetOccurrenceDates

		internal const int eThinManagerReq_IConGetOccurrenceDates = 604;

		#endregion

		#region eThinManagerReq_IConGetOccurrence

		internal const int eThinManagerReq_IConGetOccurrence = 605;

		#endregion

		#region eThinManagerReq_IConGetInvitees

		internal const int eThinManagerReq_IConGetInvitees = 606;

		#endregion

		#region eThinManagerReq_IConGetInvitee

		internal const int eThinManagerReq_IConGetInvitee = 607;

		#endregion

		#region eThinManagerReq_IConGetRooms

		internal const int eThinManagerReq_IConGetRooms = 608;

		#endregion

		#region eThinManagerReq_IConGetRoom

		internal const int eThinManagerReq_IConGetRoom = 609;

		#endregion

		#region eThinManagerReq_IConGetAttendees

		internal const int eThinManagerReq_IConGetAttendees = 610;

		#endregion

		#region eThinManagerReq_IConGetSiteSettings

		internal const int eThinManagerReq_IConGetSiteSettings = 611;

		#endregion

		#region eThinManagerReq_IConGetResources

		internal const int eThinManagerReq_IConGetResources = 612;

		#endregion

		#region eThinManagerReq_IConControlAttendee

		internal const int eThinManagerReq_IConControlAttendee = 613;

		#endregion

		#region eThinManagerReq_IConMessage

		internal const int eThinManagerReq_IConMessage = 614;

		#endregion

		#region eThinManagerReq_GetRecordingPlaybackUri

		/// <summary>
		/// Starts 620 through 704, an unbroken run of 85 values. This is the longest in the class,
		/// and it spans recording, dialer configuration, workflow and flow configuration names.
		/// </summary>
		internal const int eThinManagerReq_GetRecordingPlaybackUri = 620;

		#endregion

		#region eThinManagerReq_GetRecordingExportUri

		internal const int eThinManagerReq_GetRecordingExportUri = 621;

		#endregion

		#region eThinManagerReq_ExecuteArchivePrep

		internal const int eThinManagerReq_ExecuteArchivePrep = 622;

		#endregion

		#region eThinManagerReq_ExecuteArchiveRun

		internal const int eThinManagerReq_ExecuteArchiveRun = 623;

		#endregion

		#region eThinManagerReq_RecategorizeRecordings

		internal const int eThinManagerReq_RecategorizeRecordings = 624;

		#endregion

		#region eThinManagerReq_WatchRecorderDBChange

		internal const int eThinManagerReq_WatchRecorderDBChange = 625;

		#endregion

		#region eThinManagerReq_SendRecordingsEmail

		internal const int eThinManagerReq_SendRecordingsEmail = 626;

		#endregion

		#region eThinManagerReq_GetDisplayNameFormats

		internal const int eThinManagerReq_GetDisplayNameFormats = 627;

		#endregion

		#region eThinManagerReq_GetRecorderEmailSettings

		internal const int eThinManagerReq_GetRecorderEmailSettings = 628;  

		#endregion

		#region eThinManagerReq_RecorderRegisterUser

		internal const int eThinManagerReq_RecorderRegisterUser = 629;

		#endregion

		#region eThinManagerReq_DialerConfigPutXML

		/// <summary>
		/// The dialer-config constants run 630 through 651, twenty-two values. They continue
		/// directly from the recording constants that end at 629.
		/// </summary>
		internal const int eThinManagerReq_DialerConfigPutXML = 630;

		#endregion

		#region eThinManagerReq_DialerConfigGetXML

		internal const int eThinManagerReq_DialerConfigGetXML = 631;

		#endregion

		#region eThinManagerReq_DialerConfigListDSNs

		internal const int eThinManagerReq_DialerConfigListDSNs = 632;

		#endregion

		#region eThinManagerReq_DialerConfigListUDLs

		internal const int eThinManagerReq_DialerConfigListUDLs = 633;

		#endregion

		#region eThinManagerReq_DialerConfigListTables

		internal const int eThinManagerReq_DialerConfigListTables = 634;

		#endregion

		#region eThinManagerReq_DialerConfigListFields

		internal const int eThinManagerReq_DialerConfigListFields = 635;

		#endregion

		#region eThinManagerReq_DialerConfigTestConnection

		internal const int eThinManagerReq_DialerConfigTestConnection = 636;

		#endregion

		#region eThinManagerReq_DialerConfigTestCampaign

		internal const int eThinManagerReq_DialerConfigTestCampaign = 637;

		#endregion

		#region eThinManagerReq_DialerConfigRunDNCFilter

		internal const int eThinManagerReq_DialerConfigRunDNCFilter = 638;

		#endregion

		#region eThinManagerReq_DialerConfigQuickValidate

		internal const int eThinManagerReq_DialerConfigQuickValidate = 639;

		#endregion

		#region eThinManagerReq_DialerConfigBulkDNCScrub

		internal const int eThinManagerReq_DialerConfigBulkDNCScrub = 640;

		#endregion

		#region eThinManagerReq_DialerConfigForceCampaignTimezoneMap

		internal const int eThinManagerReq_DialerConfigForceCampaignTimezoneMap = 641;

		#endregion

		#region eThinManagerReq_DialerConfigRestartWorkflow

		internal const int eThinManagerReq_DialerConfigRestartWorkflow = 642;

		#endregion

		#region eThinManagerReq_DialerConfigRestartCampaign

		internal const int eThinManagerReq_DialerConfigRestartCampaign = 643;

		#endregion

		#region eThinManagerReq_DialerConfigResetCampaign

		internal const int eThinManagerReq_DialerConfigResetCampaign = 644;

		#endregion

		#region eThinManagerReq_DialerConfigRecycleCampaign

		internal const int eThinManagerReq_DialerConfigRecycleCampaign = 645;

		#endregion

		#region eThinManagerReq_DialerConfigTransitionCampaign

		internal const int eThinManagerReq_DialerConfigTransitionCampaign = 646;

		#endregion

		#region eThinManagerReq_DialerConfigRemoveHistoryTables

		internal const int eThinManagerReq_DialerConfigRemoveHistoryTables = 647;

		#endregion

		#region eThinManagerReq_DialerConfigGetScheduledAgents

		internal const int eThinManagerReq_DialerConfigGetScheduledAgents = 648;

		#endregion

		#region eThinManagerReq_DialerConfigManageScheduleTable

		internal const int eThinManagerReq_DialerConfigManageScheduleTable = 649;

		#endregion

		#region eThinManagerReq_DialerConfigEncryption

		internal const int eThinManagerReq_DialerConfigEncryption = 650;

		#endregion

		#region eThinManagerReq_DialerConfigGetUDLContents

		internal const int eThinManagerReq_DialerConfigGetUDLContents = 651;

		#endregion

		#region eThinManagerReq_GetLaunchableWorkflows

		/// <summary>
		/// Workflow-related names start at 652, right after the dialer-config run ends at 651. The
		/// numbering itself has no break here.
		/// </summary>
		internal const int eThinManagerReq_GetLaunchableWorkflows = 652;

		#endregion

		#region eThinManagerReq_WatchLaunchableWorkflows

		internal const int eThinManagerReq_WatchLaunchableWorkflows = 653;

		#endregion

		#region eThinManagerReq_StartWorkflow

		internal const int eThinManagerReq_StartWorkflow = 654;

		#endregion

		#region eThinManagerReq_SendWorkflowCommand

		internal const int eThinManagerReq_SendWorkflowCommand = 655;

		#endregion

		#region eThinManagerReq_GetCachedObjectList

		internal const int eThinManagerReq_GetCachedObjectList = 656;

		#endregion

		#region eThinManagerReq_UpdateCachedObjectList

		internal const int eThinManagerReq_UpdateCachedObjectList = 657;

		#endregion

		#region eThinManagerReq_ProcessInstanceWatch

		internal const int eThinManagerReq_ProcessInstanceWatch = 658;

		#endregion

		#region eThinManagerReq_CancelRunningWorkflows

		/// <summary>
		/// CancelRunningWorkflows (659) and CancelRunningWorkflowsByNumericId (697) are separate
		/// values 38 apart, so they cannot be told apart by stem alone.
		/// </summary>
		internal const int eThinManagerReq_CancelRunningWorkflows = 659;

		#endregion

		#region eThinManagerReq_WorkItemInteractionWatch

		internal const int eThinManagerReq_WorkItemInteractionWatch = 660;

		#endregion

		#region eThinManagerReq_WatchRunningWorkflows

		internal const int eThinManagerReq_WatchRunningWorkflows = 661;

		#endregion

		#region eThinManagerReq_FindWorkflows

		internal const int eThinManagerReq_FindWorkflows = 662;

		#endregion

		#region eThinManagerReq_AssociateInteractionWithWorkflow

		internal const int eThinManagerReq_AssociateInteractionWithWorkflow = 663;

		#endregion

		#region eThinManagerReq_AssociateNotesWithWorkflow

		internal const int eThinManagerReq_AssociateNotesWithWorkflow = 664;

		#endregion

		#region eThinManagerReq_RetryFailedWorkflows

		internal const int eThinManagerReq_RetryFailedWorkflows = 665;

		#endregion

		#region eThinManagerReq_GetNotesAndAssociatedInteractions

		internal const int eThinManagerReq_GetNotesAndAssociatedInteractions = 666;

		#endregion

		#region eThinManagerReq_WatchSavedWorkflows

		internal const int eThinManagerReq_WatchSavedWorkflows = 667;

		#endregion

		#region eThinManagerReq_DeleteRecordings

		/// <summary>
		/// 668 sits among workflow-named constants. Values follow declaration order, not name
		/// groups, so a name's prefix does not predict its range.
		/// </summary>
		internal const int eThinManagerReq_DeleteRecordings = 668;

		#endregion

		#region eThinManagerReq_DialerGetCCSURI

		internal const int eThinManagerReq_DialerGetCCSURI = 669;

		#endregion
		
		#region eThinManagerReq_DialerCallListTransaction

		/// <summary>
		/// Transaction (670) and query (671) are adjacent. They are followed by the scheduled-call
		/// pair at 672/673 and the dialer constant at 674.
		/// </summary>
		internal const int eThinManagerReq_DialerCallListTransaction = 670;

		#endregion		
		
		#region eThinManagerReq_DialerCallListQuery

		internal const int eThinManagerReq_DialerCallListQuery = 671;

		#endregion	
		/// <summary>
		/// Declared without region wrappers, which matters only for folding in an editor. 672 and
		/// 673 are still adjacent and unique.
		/// </summary>
		internal const int eThinManagerReq_DialerAddScheduledCalls = 672;
		internal const int eThinManagerReq_DialerRemoveScheduledCalls = 673;

		#region eThinManagerReq_DialerRestartCCSHttpServer

		internal const int eThinManagerReq_DialerRestartCCSHttpServer = 674;

		#endregion		

		#region eThinManagerReq_ExecuteButtonAction

		internal const int eThinManagerReq_ExecuteButtonAction = 675;

		#endregion

		#region eThinManagerReq_FlowConfigListFlowsReq

		internal const int eThinManagerReq_FlowConfigListFlowsReq = 676;

		#endregion

		#region eThinManagerReq_FlowConfigSaveFlowReq

		internal const int eThinManagerReq_FlowConfigSaveFlowReq = 677;

		#endregion

		#region eThinManagerReq_WatchSameTimeICStatusMapping

		internal const int eThinManagerReq_WatchSameTimeICStatusMapping = 678;

		#endregion

		#region eThinManagerReq_FlowConfigLockFlowReq

		internal const int eThinManagerReq_FlowConfigLockFlowReq = 679;

		#endregion

		#region eThinManagerReq_IWPMessage

		internal const int eThinManagerReq_IWPMessage = 680;

		#endregion

		#region eThinManagerReq_CreateCallbackInteraction
		
		internal const int eThinManagerReq_CreateCallbackInteraction = 681;

		#endregion

		#region eThinManagerReq_FlowConfigPublishFlowReq

		internal const int eThinManagerReq_FlowConfigPublishFlowReq = 682;

		#endregion

		#region eThinManagerReq_FlowConfigDeleteFlowReq

		internal const int eThinManagerReq_FlowConfigDeleteFlowReq = 683;

		#endregion

		#region eThinManagerReq_FlowConfigStopWatchingReq

		internal const int eThinManagerReq_FlowConfigStopWatchingReq = 684;

		#endregion

		#region eThinSessionReq_FlowConfigStopWatchingWorkspaceReq

		/// <summary>
		/// This member and the one up to 688 use the eThinSessionReq prefix, but they share the
		/// same number sequence as everything else here. A search on the eThinManagerReq prefix
		/// alone misses them.
		/// </summary>
		internal const int eThinSessionReq_FlowConfigStopWatchingWorkspaceReq = 685;

		#endregion

		#region eThinSessionReq_FlowConfigSaveWorkspaceReq

		internal const int eThinSessionReq_FlowConfigSaveWorkspaceReq = 686;

		#endregion

		#region eThinSessionReq_FlowConfigWatchIPAHandlers

		internal const int eThinSessionReq_FlowConfigWatchIPAHandlers = 687;

		#endregion

		#region eThinSessionReq_FlowConfigStopWatchingSecSpecsReq

		internal const int eThinSessionReq_FlowConfigStopWatchingSecSpecsReq = 688;

		#endregion

		#region eThinManagerReq_FlowConfigListSecSpecsReq

		internal const int eThinManagerReq_FlowConfigListSecSpecsReq = 689;

		#endregion

		#region eThinManagerReq_FlowConfigCheckInFlowReq

		internal const int eThinManagerReq_FlowConfigCheckInFlowReq = 690;

		#endregion

		#region eThinManagerReq_FlowConfigGetFlowReq

		internal const int eThinManagerReq_FlowConfigGetFlowReq = 691;

		#endregion

		#region eThinManagerReq_FlowConfigGetWorkspaceReq

		internal const int eThinManagerReq_FlowConfigGetWorkspaceReq = 692;

		#endregion

		#region eThinManagerReq_MemoStartWatch

		internal const int eThinManagerReq_MemoStartWatch = 693;

		#endregion

		#region eThinManagerReq_MemoStopWatch

		internal const int eThinManagerReq_MemoStopWatch = 694;

		#endregion

		#region eThinManagerReq_MemoCreate
		
		internal const int eThinManagerReq_MemoCreate = 695;

		#endregion

		#region eThinManagerReq_MemoDelete

		internal const int eThinManagerReq_MemoDelete = 696;

		#endregion

		#region eThinManagerReq_CancelRunningWorkflowsByNumericId

		internal const int eThinManagerReq_CancelRunningWorkflowsByNumericId = 697;

		#endregion

		#region eThinSessionReq_FlowConfigDBMetadataReq

		/// <summary>
		/// 698, 699 and 700 use the eThinSessionReq prefix as well, after 685 to 688. So that
		/// prefix covers seven values in two separate stretches.
		/// </summary>
		internal const int eThinSessionReq_FlowConfigDBMetadataReq = 698;

		#endregion

		#region eThinSessionReq_FlowConfigListDataSourcesReq

		internal const int eThinSessionReq_FlowConfigListDataSourcesReq = 699;

		#endregion

		#region eThinSessionReq_FlowConfigStopWatchingDataSourcesReq

		internal const int eThinSessionReq_FlowConfigStopWatchingDataSourcesReq = 700;

		#endregion

		#region eThinManagerReq_FlowConfigSaveCompressedFlowReq

		internal const int eThinManagerReq_FlowConfigSaveCompressedFlowReq = 701;

		#endregion

		#region eThinManagerReq_FlowConfigGetCompressedFlowReq

		internal const int eThinManagerReq_FlowConfigGetCompressedFlowReq = 702;

		#endregion

		#region eThinManagerReq_CheckForRunningWorkflows

		internal const int eThinManagerReq_CheckForRunningWorkflows = 703;

		#endregion

		#region eThinManagerReq_GetCurrentStateOfProcessAutomationServer

		/// <summary>
		/// 704 ends the 85-value run. 705 to 715 are not assigned to any member.
		/// </summary>
		internal const int eThinManagerReq_GetCurrentStateOfProcessAutomationServer = 704;

		#endregion

		#region eThinManagerReq_GeneralMessageStartWatch

		/// <summary>
		/// General message start-watch (716) and stop-watch (717) form an adjacent pair, with 718
		/// to 730 unused after them.
		/// </summary>
		internal const int eThinManagerReq_GeneralMessageStartWatch = 716;

		#endregion

		#region eThinManagerReq_GeneralMessageStopWatch

		internal const int eThinManagerReq_GeneralMessageStopWatch = 717;

		#endregion

		#region eThinManagerReq_IcmRegisterUserReq

		/// <summary>
		/// Opens 731 through 739, nine Icm-prefixed values in a row.
		/// </summary>
		internal const int eThinManagerReq_IcmRegisterUserReq = 731;

		#endregion

		#region eThinManagerReq_IcmCreateReq

		internal const int eThinManagerReq_IcmCreateReq = 732;

		#endregion

		#region eThinManagerReq_IcmUpdateReq

		internal const int eThinManagerReq_IcmUpdateReq = 733;

		#endregion

		#region eThinManagerReq_IcmGetReq

		internal const int eThinManagerReq_IcmGetReq = 734;

		#endregion

		#region eThinManagerReq_IcmRemoveReq

		internal const int eThinManagerReq_IcmRemoveReq = 735;

		#endregion

		#region eThinManagerReq_IcmPutPartsReq

		internal const int eThinManagerReq_IcmPutPartsReq = 736;

		#endregion

		#region eThinManagerReq_IcmGetPartsReq

		internal const int eThinManagerReq_IcmGetPartsReq = 737;

		#endregion

		#region eThinManagerReq_IcmBatchReq

		internal const int eThinManagerReq_IcmBatchReq = 738;

		#endregion

		#region eThinManagerReq_IcmCommandReq

		internal const int eThinManagerReq_IcmCommandReq = 739;

		#endregion

		#region eThinManagerReq_StatisticWatchReq

		/// <summary>
		/// Opens 750 through 768, nineteen consecutive values, after 740 to 749 go unused.
		/// </summary>
		internal const int eThinManagerReq_StatisticWatchReq = 750;

		#endregion

		#region eThinManagerReq_StatisticAlertWatchReq

		internal const int eThinManagerReq_StatisticAlertWatchReq = 751;

		#endregion

		#region eThinManagerReq_StatisticParameterValuesReq

		internal const int eThinManagerReq_StatisticParameterValuesReq = 752;

		#endregion

		#region eThinManagerReq_StatisticParameterValuesWatchReq

		internal const int eThinManagerReq_StatisticParameterValuesWatchReq = 753;

		#endregion

		#region eThinManagerReq_StatisticCatalogStartWatch

		internal const int eThinManagerReq_StatisticCatalogStartWatch = 754;

		#endregion
 
		#region eThinManagerReq_StatisticCatalogStopWatch

		internal const int eThinManagerReq_StatisticCatalogStopWatch = 755;

		#endregion

		#region eThinManagerReq_ParameterQueryStartWatch

		/// <summary>
		/// The parameter query start-watch (756) and stop-watch (757) are adjacent, as the
		/// statistic catalog pair at 754/755 is.
		/// </summary>
		internal const int eThinManagerReq_ParameterQueryStartWatch = 756;

		#endregion

		#region eThinManagerReq_ParameterQueryStopWatch

		internal const int eThinManagerReq_ParameterQueryStopWatch = 757;

		#endregion

		#region eThinManagerReq_StatisticParameterValuesValidate

		internal const int eThinManagerReq_StatisticParameterValuesValidate = 758;

		#endregion

		#region eThinManagerReq_ParameterValues

		internal const int eThinManagerReq_ParameterValues = 759;

		#endregion

		#region eThinManagerReq_AlertCatalogStartWatch

		/// <summary>
		/// Alert catalog start-watch is 760 and stop-watch is 761, but its change-watch is 768.
		/// Change does not always sit between start and stop.
		/// </summary>
		internal const int eThinManagerReq_AlertCatalogStartWatch = 760;

		#endregion

		#region eThinManagerReq_AlertCatalogStopWatch

		internal const int eThinManagerReq_AlertCatalogStopWatch = 761;

		#endregion

		#region eThinManagerReq_AlertCatalogSaveAlertSet

		internal const int eThinManagerReq_AlertCatalogSaveAlertSet = 762;

		#endregion

		#region eThinManagerReq_AlertCatalogDeleteAlertSet

		internal const int eThinManagerReq_AlertCatalogDeleteAlertSet = 763;

		#endregion

		#region eThinManagerReq_AlertCatalogSubscribe

		internal const int eThinManagerReq_AlertCatalogSubscribe = 764;

		#endregion

		#region eThinManagerReq_AlertSetStartWatch

		/// <summary>
		/// The alert set uses start 765, change 766, stop 767, with change between start and stop.
		/// Compare the catalog order at 760, 761 and 768.
		/// </summary>
		internal const int eThinManagerReq_AlertSetStartWatch = 765;

		#endregion
		
		#region eThinManagerReq_AlertSetChangeWatch

		internal const int eThinManagerReq_AlertSetChangeWatch = 766;

		#endregion

		#region eThinManagerReq_AlertSetStopWatch

		internal const int eThinManagerReq_AlertSetStopWatch = 767;

		#endregion		
		
		#region eThinManagerReq_AlertCatalogChangeWatch

		internal const int eThinManagerReq_AlertCatalogChangeWatch = 768;

		#endregion

		#region eThinManagerReq_GetLegacyReportList

		/// <summary>
		/// 770 and 771 are a pair of two. 769 and 772 are unused on either side.
		/// </summary>
		internal const int eThinManagerReq_GetLegacyReportList = 770;

		#endregion

		#region eThinManagerReq_StopLegacyReportList

		internal const int eThinManagerReq_StopLegacyReportList = 771;

		#endregion

		#region eThinManagerReq_GetDrillDownData

		/// <summary>
		/// Opens 773 through 787, fifteen consecutive values, and 788 to 792 are unused after them.
		/// </summary>
		internal const int eThinManagerReq_GetDrillDownData = 773;

		#endregion

		#region eThinManagerReq_RecorderPolicyStartWatch

		internal const int eThinManagerReq_RecorderPolicyStartWatch = 774;

		#endregion

		#region eThinManagerReq_RecorderPolicyStopWatch

		internal const int eThinManagerReq_RecorderPolicyStopWatch = 775;

		#endregion

		#region eThinManagerReq_SetRecorderPolicies

		internal const int eThinManagerReq_SetRecorderPolicies = 776;

		#endregion

		#region eThinManagerReq_StartTimedScreenRecording

		internal const int eThinManagerReq_StartTimedScreenRecording = 777;

		#endregion

		#region eThinManagerReq_StartWatchAgentAssistanceList

		/// <summary>
		/// The assistance list watches take 778 and 779, and the item watches take 780 and 781.
		/// Each start-watch is one below its stop-watch.
		/// </summary>
		internal const int eThinManagerReq_StartWatchAgentAssistanceList = 778;

		#endregion

		#region eThinManagerReq_StopWatchAgentAssistanceList

		internal const int eThinManagerReq_StopWatchAgentAssistanceList = 779;

		#endregion

		#region eThinManagerReq_StartWatchAgentAssistanceItem

		internal const int eThinManagerReq_StartWatchAgentAssistanceItem = 780;

		#endregion

		#region eThinManagerReq_StopWatchAgentAssistanceItem

		internal const int eThinManagerReq_StopWatchAgentAssistanceItem = 781;

		#endregion

		#region eThinManagerReq_CreateAgentAssistanceRequest

		internal const int eThinManagerReq_CreateAgentAssistanceRequest = 782;

		#endregion

		#region eThinManagerReq_CompleteAgentAssistanceRequest

		internal const int eThinManagerReq_CompleteAgentAssistanceRequest = 783;

		#endregion

		#region eThinManagerReq_AcceptAgentAssistanceRequest

		internal const int eThinManagerReq_AcceptAgentAssistanceRequest = 784;

		#endregion

		#region eThinManagerReq_IgnoreAgentAssistanceRequest

		internal const int eThinManagerReq_IgnoreAgentAssistanceRequest = 785;

		#endregion

		#region eThinManagerReq_SendAgentAssistanceMessage

		internal const int eThinManagerReq_SendAgentAssistanceMessage = 786;

		#endregion

		#region eThinManagerReq_GetAgentAssistanceRequestList

		internal const int eThinManagerReq_GetAgentAssistanceRequestList = 787;

		#endregion

		#region eThinManagerReq_EncryptS3Key

		/// <summary>
		/// Starts 793 through 857, an unbroken run of 65 values.
		/// </summary>
		internal const int eThinManagerReq_EncryptS3Key = 793;

		#endregion

		#region eThinManagerReq_SetS3BucketsConfig

		internal const int eThinManagerReq_SetS3BucketsConfig = 794;

		#endregion

		#region eThinManagerReq_GetS3BucketsConfig

		internal const int eThinManagerReq_GetS3BucketsConfig = 795;

		#endregion

		#region eThinManagerReq_TestS3BucketsAccess

		internal const int eThinManagerReq_TestS3BucketsAccess = 796;

		#endregion

		#region eThinManagerReq_GetS3BucketsFromConfigString

		internal const int eThinManagerReq_GetS3BucketsFromConfigString = 797;

		#endregion

		#region eThinManagerReq_ArchiveRecording

		internal const int eThinManagerReq_ArchiveRecording = 798;

		#endregion

		#region eThinManagerReq_GetArchivePaths

		internal const int eThinManagerReq_GetArchivePaths = 799;

		#endregion

		#region eThinManagerReq_ConsultTransferMake

		internal const int eThinManagerReq_ConsultTransferMake = 800;

		#endregion

		#region eThinManagerReq_ConsultTransferSpeakTo

		internal const int eThinManagerReq_ConsultTransferSpeakTo = 801;

		#endregion

		#region eThinManagerReq_ConsultTransferConclude

		internal const int eThinManagerReq_ConsultTransferConclude = 802;

		#endregion

		#region eThinManagerReq_ConsultTransferCancel

		internal const int eThinManagerReq_ConsultTransferCancel = 803;

		#endregion

		#region eThinManagerReq_ConferenceAddPartyByDialString

		internal const int eThinManagerReq_ConferenceAddPartyByDialString = 804;

		#endregion

		#region eThinManagerReq_PrepareFileTransferURL

		internal const int eThinManagerReq_PrepareFileTransferURL = 805;

		#endregion

		#region eThinManagerReq_StartStationAudioPlayback

		internal const int eThinManagerReq_StartStationAudioPlayback = 806;

		#endregion

		#region eThinManagerReq_StopStationAudioPlayback

		internal const int eThinManagerReq_StopStationAudioPlayback = 807;

		#endregion

		#region eThinManagerReq_AdminAlertCatalogStartWatch

		/// <summary>
		/// This start-watch is 808, but the matching admin stop-watch is 826, eighteen apart. Stop
		/// is not always start plus one, so look each up by name.
		/// </summary>
		internal const int eThinManagerReq_AdminAlertCatalogStartWatch = 808;

		#endregion

		#region eThinManagerReq_CaaSTrialMessage

		internal const int eThinManagerReq_CaaSTrialMessage = 809;

		#endregion

		#region eThinManagerReq_SetWrapupCode

		internal const int eThinManagerReq_SetWrapupCode = 810;

		#endregion

		#region eThinManagerReq_CSActivateSurvey

		internal const int eThinManagerReq_CSActivateSurvey = 811;

		#endregion

		#region eThinManagerReq_InitiateSecureInput

		internal const int eThinManagerReq_InitiateSecureInput = 812;

		#endregion

		#region eThinManagerReq_IRPauseScreenStart

		internal const int eThinManagerReq_IRPauseScreenStart = 813;

		#endregion
		
		#region eThinManagerReq_IRPauseScreenStop
		
		internal const int eThinManagerReq_IRPauseScreenStop = 814;

		#endregion

		#region eThinManagerReq_ScrRecLoginClient

		internal const int eThinManagerReq_ScrRecLoginClient = 815;

		#endregion

		#region eThinManagerReq_ScrRecLogoffClient

		internal const int eThinManagerReq_ScrRecLogoffClient = 816;

		#endregion

		#region eThinManagerReq_RecorderStartScrRecordingAck

		internal const int eThinManagerReq_RecorderStartScrRecordingAck = 817;

		#endregion

		#region eThinManagerReq_RecorderStopScrRecordingAck

		internal const int eThinManagerReq_RecorderStopScrRecordingAck = 818;

		#endregion

		#region eThinManagerReq_RecorderPauseScrRecordingsAck

		internal const int eThinManagerReq_RecorderPauseScrRecordingsAck = 819;

		#endregion
		
		#region eThinManagerReq_RecorderResumeScrRecordingsAck
		
		internal const int eThinManagerReq_RecorderResumeScrRecordingsAck = 820;

		#endregion
		
		#region eThinManagerReq_RecorderTransferRecordingAck
		
		internal const int eThinManagerReq_RecorderTransferRecordingAck = 821;

		#endregion
		
		#region eThinManagerReq_RecorderRescueOrphans

		internal const int eThinManagerReq_RecorderRescueOrphans = 822;

		#endregion
		
		#region eThinManagerReq_SendProblemReportEmail

		internal const int eThinManagerReq_SendProblemReportEmail = 823;

		#endregion

		#region eThinManagerReq_RecorderDeleteRecordingAck

		internal const int eThinManagerReq_RecorderDeleteRecordingAck = 824;

		#endregion

		#region eThinManagerReq_AlertCatalogUpdateSubscriptions

		internal const int eThinManagerReq_AlertCatalogUpdateSubscriptions = 825;

		#endregion

		#region eThinManagerReq_AdminAlertCatalogStopWatch
		
		/// <summary>
		/// 826 is the stop for the admin alert catalog watch that starts at 808. 825, the value
		/// just below it, names a subscription update rather than this watch.
		/// </summary>
		internal const int eThinManagerReq_AdminAlertCatalogStopWatch = 826;

		#endregion

		#region eThinManagerReq_ChangeMasterKeyPassword

		internal const int eThinManagerReq_ChangeMasterKeyPassword = 827;

		#endregion

		#region eThinManagerReq_ActivateMasterKeyPassword

		internal const int eThinManagerReq_ActivateMasterKeyPassword = 828;

		#endregion

		#region eThinManagerReq_RevokeMasterKeyPassword

		internal const int eThinManagerReq_RevokeMasterKeyPassword = 829;
	
		#endregion	

		#region eThinManagerReq_GetMasterKeyPasswordState

		internal const int eThinManagerReq_GetMasterKeyPasswordState = 830;

		#endregion

		#region eThinManagerReq_StatisticCatalogStartWatchETags		
		
		/// <summary>
		/// This start-watch (831) is separate from StatisticCatalogStartWatch at 754. No stop
		/// constant with the ETags suffix is declared in this class.
		/// </summary>
		internal const int eThinManagerReq_StatisticCatalogStartWatchETags = 831;

		#endregion

		#region eThinManagerReq_GetStatusMessageIds

		internal const int eThinManagerReq_GetStatusMessageIds = 832;

		#endregion

		#region eThinManagerReq_AgentActivationQueryAndWatchSelf

		internal const int eThinManagerReq_AgentActivationQueryAndWatchSelf = 833;

		#endregion

		#region eThinManagerReq_StartScreenRecording

		internal const int eThinManagerReq_StartScreenRecording = 834;

		#endregion

		#region eThinManagerReq_StopScreenRecording

		internal const int eThinManagerReq_StopScreenRecording = 835;

		#endregion

		#region eThinManagerReq_AttendantDebugFlow

		internal const int eThinManagerReq_AttendantDebugFlow = 836;

		#endregion

		#region eThinManagerReq_AttendantDebugEmailFlow

		internal const int eThinManagerReq_AttendantDebugEmailFlow = 837;

		#endregion
		
		#region eThinManagerReq_QueryResourceUri
		
		internal const int eThinManagerReq_QueryResourceUri = 838;

		#endregion

		#region eThinManagerReq_AttendantInitiateRecording
		
		internal const int eThinManagerReq_AttendantInitiateRecording = 839;

		#endregion

		#region eThinManagerReq_StartApplicationTracking

		internal const int eThinManagerReq_StartApplicationTracking = 840;

		#endregion

		#region eThinManagerReq_StopApplicationTracking

		internal const int eThinManagerReq_StopApplicationTracking = 841;

		#endregion 

		#region eThinManagerReq_WatchRecorderQuestionnaireDirectoryRightsChange

		internal const int eThinManagerReq_WatchRecorderQuestionnaireDirectoryRightsChange = 842;

		#endregion

		#region eThinManagerReq_RecorderPolicyProgressStartWatch

		internal const int eThinManagerReq_RecorderPolicyProgressStartWatch = 843;

		#endregion

		#region eThinManagerReq_RecorderPolicyProgressStopWatch

		internal const int eThinManagerReq_RecorderPolicyProgressStopWatch = 844;

		#endregion

		#region eThinManagerReq_GetRecordingPlaybackUri2

		/// <summary>
		/// Holds 845, the suffixed counterpart of the playback constant at 620. The two ids are 225
		/// apart.
		/// </summary>
		internal const int eThinManagerReq_GetRecordingPlaybackUri2 = 845;

		#endregion

		#region eThinManagerReq_ReportInteractiveUpdateClientStatus

		internal const int eThinManagerReq_ReportInteractiveUpdateClientStatus = 846;

		#endregion

		#region eThinManagerReq_QueryRecordingTags

		internal const int eThinManagerReq_QueryRecordingTags = 847;

		#endregion

		#region eThinManagerReq_AddRecordingTags

		internal const int eThinManagerReq_AddRecordingTags = 848;

		#endregion

		#region eThinManagerReq_RemoveRecordingTags
		
		/// <summary>
		/// Tag query, add and remove take 847, 848 and 849 in a row. The attribute constants follow
		/// directly at 850 to 853.
		/// </summary>
		internal const int eThinManagerReq_RemoveRecordingTags = 849;
		#endregion

		#region eThinManagerReq_QueryRecordingAttributes
		
		internal const int eThinManagerReq_QueryRecordingAttributes = 850;
		#endregion

		#region eThinManagerReq_AddRecordingAttributes

		internal const int eThinManagerReq_AddRecordingAttributes = 851;

		#endregion

		#region eThinManagerReq_ModifyRecordingAttributes

		internal const int eThinManagerReq_ModifyRecordingAttributes = 852;

		#endregion

		#region eThinManagerReq_RemoveRecordingAttributes

		internal const int eThinManagerReq_RemoveRecordingAttributes = 853;

		#endregion 

		#region eThinManagerReq_GetReportingProxyUri

		internal const int eThinManagerReq_GetReportingProxyUri = 854;

		#endregion 


		#region eThinManagerReq_TestS3BucketsRegionAccess

		/// <summary>
		/// TestS3BucketsRegionAccess (855) is separate from TestS3BucketsAccess (796). The other S3
		/// constants are all in 793 to 797.
		/// </summary>
		internal const int eThinManagerReq_TestS3BucketsRegionAccess = 855;

		#endregion

		#region eThinManagerReq_GetSmsBrokerAccountAssociations

		internal const int eThinManagerReq_GetSmsBrokerAccountAssociations = 856;

		#endregion

		#region eThinManagerReq_CreateZenreFenSamlAuthData

		internal const int eThinManagerReq_CreateZenreFenSamlAuthData = 857;

		#endregion

		#region eThinManagerReq_OptimizerAIDQuerySchedulableAgents

		/// <summary>
		/// Starts 860 through 874, fifteen consecutive values, after 858 and 859 go unused. 860 to
		/// 867 mirror 492 to 499 at an offset of 368.
		/// </summary>
		internal const int eThinManagerReq_OptimizerAIDQuerySchedulableAgents = 860;

		#endregion

		#region eThinManagerReq_OptimizerAIDNotifySchedulePublish

		internal const int eThinManagerReq_OptimizerAIDNotifySchedulePublish = 861;

		#endregion

		#region eThinManagerReq_OptimizerAIDQueryDSAttributes

		internal const int eThinManagerReq_OptimizerAIDQueryDSAttributes = 862;

		#endregion

		#region eThinManagerReq_OptimizerAIDWriteDSAttributes

		internal const int eThinManagerReq_OptimizerAIDWriteDSAttributes = 863;

		#endregion

		#region eThinManagerReq_OptimizerAIDStatusActivityMappingChange

		internal const int eThinManagerReq_OptimizerAIDStatusActivityMappingChange = 864;

		#endregion

		#region eThinManagerReq_OptimizerAIDRemoveSchedulingUnitFromDS

		internal const int eThinManagerReq_OptimizerAIDRemoveSchedulingUnitFromDS = 865;

		#endregion

		#region eThinManagerReq_OptimizerAIDWorkgroupAddedToSchedulingUnit

		internal const int eThinManagerReq_OptimizerAIDWorkgroupAddedToSchedulingUnit = 866;

		#endregion

		#region eThinManagerReq_OptimizerAIDQueryUsersAllowedToMonitorAdherence

		internal const int eThinManagerReq_OptimizerAIDQueryUsersAllowedToMonitorAdherence = 867;

		#endregion
		
		#region eThinManagerReq_OptimizerAIDStartForecast
		
		/// <summary>
		/// 868 to 872 have no counterpart in the optimizer block at 490 to 499. The offset of 368
		/// applies only to 860 through 867.
		/// </summary>
		internal const int eThinManagerReq_OptimizerAIDStartForecast = 868;

		#endregion

		#region eThinManagerReq_OptimizerAIDCreateSchedule

		internal const int eThinManagerReq_OptimizerAIDCreateSchedule = 869;

		#endregion

		#region eThinManagerReq_OptimizerAIDStartWatchingForecats

		internal const int eThinManagerReq_OptimizerAIDStartWatchingForecats = 870;

		#endregion

		#region eThinManagerReq_OptimizerAIDCancelSchedule

		internal const int eThinManagerReq_OptimizerAIDCancelSchedule = 871;

		#endregion

		#region eThinManagerReq_OptimizerAIDStartWatchingSchedules

		internal const int eThinManagerReq_OptimizerAIDStartWatchingSchedules = 872;

		#endregion

		#region eThinManagerReq_SelrebexCloudSyncErrorInformation

		internal const int eThinManagerReq_SelrebexCloudSyncErrorInformation = 873;

		#endregion
		
		#region eThinManagerReq_MaxClientRequest

		/// <summary>
		/// Holds 874, exactly one more than the largest other value in the class (873). A check of
		/// the form id &lt; 874 accepts every value declared above and nothing larger. An array of
		/// length 874 indexed by id has slots 0 to 873 and covers every member. Any member added at
		/// 874 or above would fall outside either.
		/// </summary>
		internal const int eThinManagerReq_MaxClientRequest = 874;

		#endregion
	}
	#endregion InternalThinManagerEventIds.cs
}
