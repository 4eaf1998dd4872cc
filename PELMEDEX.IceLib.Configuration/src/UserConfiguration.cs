using System;
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Mailbox;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;
using System.Collections.Generic;
using System.ComponentModel;
using StructureTracer = PELMEDEX.IceLib.Internal.TraceContext;

namespace PELMEDEX.IceLib.Configuration
{
	using TopicTracer = PELMEDEX.IceLib.Internal.TraceTopics;

	/// <summary>
	/// Refer to object type specific information in the namespace documentation at <see cref="PELMEDEX.IceLib.Configuration"/>.
	/// </summary>
	public class UserConfiguration
		: EditableListConfigurationObject<UserConfiguration.Property>
	{
		#region Properties

		#region Rights

		/// <summary>
		/// Contains various query filters specific to UserConfiguration.
		/// </summary>
		public static class Rights
		{
			/// <summary>
			/// Query filter to use to determine if the user has rights to view a UserConfiguration.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> View { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to administer a UserConfiguration.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> Admin { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to change the Status of a UserConfiguration.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> ChangeUserStatus { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to view information about themself as a UserConfiguration.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> LoggedInUser { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to record a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> RecordUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to snip a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> SnipUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to listen to a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> ListenUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to join a user queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> JoinUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to coach a user queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> CoachUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to pickup a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> PickupUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to preview email on a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> PreviewEmailUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to transfer a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> TransferUserQueue { get; private set; }
			
			/// <summary>
			/// Query filter to use to determine if the user has rights to disconnect a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> DisconnectUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to view individual statistics for the UserConfiguration.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> ViewIndividualStatistics { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to view user interaction history for the UserConfiguration.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> ViewUserInteractionHistory { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to put on hold a UserConfiguration queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> HoldUserQueue { get; private set; }

			/// <summary>
			/// Query filter to use to determine if the user has rights to mute interactions on the user queue.
			/// </summary>
			public static RightsQueryFilter<UserConfiguration> MuteUserQueue { get; private set; }

			/// <summary>
			/// Each filter is identified only by its Xml name string. The names must match what the
			/// rights query side expects, and each filter is created once per process.
			/// </summary>
			static Rights()
			{
				View = new RightsQueryFilter<UserConfiguration> { Xml = @"ViewUserQueueList" };
				Admin = new RightsQueryFilter<UserConfiguration> { Xml = @"AdminRightUserList" };
				LoggedInUser = new RightsQueryFilter<UserConfiguration> { Xml = @"ViewLoggedInUser" };
				ChangeUserStatus = new RightsQueryFilter<UserConfiguration> { Xml = @"ChangeUserStatus" };
				RecordUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"RecordUserQueue" };
				ListenUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"ListenUserQueue" };
				JoinUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"JoinUserQueue" };
				CoachUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"CoachUserQueue" };
				PickupUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"PickupUserQueue" };
				TransferUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"TransferUserQueue" };
				DisconnectUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"DisconnectUserQueue" };
				ViewIndividualStatistics = new RightsQueryFilter<UserConfiguration> { Xml = @"ViewIndividualStatistics" };
				ViewUserInteractionHistory = new RightsQueryFilter<UserConfiguration> { Xml = @"ViewUserInteractionHistory" };
				PreviewEmailUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"PreviewEmailUserQueue" };
				HoldUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"HoldUserQueue" };
				MuteUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"MuteUserQueue" };
				SnipUserQueue = new RightsQueryFilter<UserConfiguration> { Xml = @"SnipUserQueue" };
			}
		}
		#endregion

		/// <summary>
		/// Indicates the properties associated with this UserConfiguration object.
		/// </summary>
		public enum Property
		{
			/// <summary>
			/// Indicates the access control group assignment of the User.
			/// </summary>
			AccessControlGroupAssignment,

			/// <summary>
			/// Indicates whether the default agent and call monitoring greeting made during standard recording is enabled for the User.
			/// </summary>
			AcdAgentGreeting,

			/// <summary>
			/// Indicates the audio file to be played to acd callers prior to connection to the queue.
			/// </summary>
			AcdAgentGreetingFile,

			/// <summary>
			/// Indicates whether to alert the user if security is below the requested level.
			/// </summary>
			AlertOnSecurityBelowRequestedLevel,

			/// <summary>
			/// Indicates whether to allow the user to change alert pane status.
			/// </summary>
			AlertPaneAllowChange,

			/// <summary>
			/// Indicates the recorder alias of the User.
			/// </summary>
			Alias,

			/// <summary>
			/// Indicates wheter analyze is enabled on the User.
			/// </summary>
			Analyze,

			/// <summary>
			/// Indicates whether ACD interactions have auto answer enabled for the User.
			/// </summary>
			AutoAnswerAcdInteractions,

			/// <summary>
			/// Indicates whether NonAcd interactions have auto answer enabled for the User.
			/// </summary>
			AutoAnswerNonAcdInteractions,

			/// <summary>
			/// Indicates the callback enabled workgroups of the user.
			/// </summary>
			CallbackEnabledWorkgroups,

			/// <summary>
			/// Indicates the date and time that the User's client configuration was last modified. 
			/// </summary>
			ClientConfigDateLastModified,

			/// <summary>
			/// Indicates the clinet configuration template assigned to the user.
			/// </summary>
			ClientConfigurationTemplate,

			/// <summary>
			/// Indicates the client templates associated with the user.
			/// </summary>
			ClientTemplates,

			/// <summary>
			/// Indicates whether to display a confirmation prompt before making an outbound call.
			/// </summary>
			ConfirmDial,

			/// <summary>
			/// Indicates whether to display a confirmation prompt before opening a work item when dragging and dropping an aisle on to the work area.
			/// </summary>
			ConfirmDragDrop,

			/// <summary>
			/// Indicates the cost for the User.
			/// </summary>
			Cost,

			/// <summary>
			/// Indicates the default WorkstationSettings for the User.
			/// </summary>
			DefaultWorkstation,

			/// <summary>
			/// Indicates whether to search all or only the entries relevant to the user's location.
			/// </summary>
			EFaqSearchOption,

			/// <summary>
			/// Indicates whether or not the user can change the setting on the Knowledge Base Editor.
			/// </summary>
			EFaqSearchOptionAllowChange,

			/// <summary>
			/// Indicates whether the user should not appear in dialing directory searches for non-DataManager contacts. 
			/// </summary>
			ExcludeFromDirectory,

			/// <summary>
			/// Indicates the length of time in seconds to connect a call before assuming that the user ignored the call.
			/// </summary>
			ExtCallTimeout,

			/// <summary>
			/// Indicates whether to prompt the user for an extended absence state when the user has not worked for
			/// several hours.
			/// </summary>
			ExtendedAbsencePrompt,

			/// <summary>
			/// Indicates the extension associated with the user.
			/// </summary>
			Extension,

			/// <summary>
			/// Indicates whether the user has the ability to create and send outbound fax messages.
			/// </summary>
			FaxCapability,

			/// <summary>
			/// Indicates whether to let the user turn on Follow Me from the User Status Pane.
			/// </summary>
			FollowMeAllowChange,

			/// <summary>
			/// Indicates the site name where the user is registered with peer-to-peer if the user is going to dial ANI
			/// calls and does not want them routed to their mailbox on a different site.
			/// </summary>
			HomeSite,

			/// <summary>
			/// Indicates the default action to perform on an interaction whose session connection was terminated in
			/// error.
			/// </summary>
			InteractionDisconnectedAction,

			/// <summary>
			/// Indicates the maximum number of e-mails allowed in the mail store for the user.
			/// </summary>
			[Obsolete("InteractionMessageStoreMaxMessage is no longer available.")]
			InteractionMessageStoreMaxMessage,

			/// <summary>
			/// Indicates the maximum number of bytes that a user's mail store can use.
			/// </summary>
			[Obsolete("InteractionMessageStoreMaxStorage is no longer available.")]
			InteractionMessageStoreMaxStorage,

			/// <summary>
			/// Indicates the default action to perform if the user does not respond to an interaction when it appears
			/// on the alerting queue.
			/// </summary>
			InteractionOfferingAction,

			/// <summary>
			/// Indicates the amount of time the user has to respond to an interaction when the interaction appears in
			/// the alerting queue.
			/// </summary>
			InteractionOfferingTimeout,

			/// <summary>
			/// Indicates the Lync SIP address, if any, that should be associated with the user.
			/// </summary>
			LyncSipAddress,

			/// <summary>
			/// Indicates the Lync line URI, if any, that should be associated with the user.
			/// </summary>
			LyncLineUri,

			/// <summary>
			/// Indicates whether to use the Communications Server integration instead of the Lync Server
			/// integration when communicating with the Lync server. 
			/// </summary>
			LyncOption,

			/// <summary>
			/// Indicates whether to enable Communications Server integration. 
			/// </summary>
			LyncIntegrationEnabled,

			/// <summary>
			/// Indicates whether to listen for SIP requests bound for the CTI Server when all CTI connections are down.
			/// </summary>
			ListenForSipRequests,

			/// <summary>
			/// Indiciates whether the user is a mobile office user.
			/// </summary>
			MobileOfficeUser,

			/// <summary>
			/// Indicates whether to Mute interactions when making the transfer leg.
			/// </summary>
			MuteonTransfer,

			/// <summary>
			/// Indicates the numeric MWI destination, typically an extension number.
			/// </summary>
			MwiAddress,

			/// <summary>
			/// Indicates whether the MWI is enabled for the User.
			/// </summary>
			MwiEnabled,

			/// <summary>
			/// Indicates the mode of the User's MWI.
			/// </summary>
			MwiMode,

			/// <summary>
			/// Indicates the telephone number to include with SMDI for the User's MWI.
			/// </summary>
			[Obsolete("MwiSmdiPhoneNumber is no longer used.")]
			MwiSmdiPhoneNumber,

			/// <summary>
			/// Indicates SMDI port to send SMDI messages.
			/// </summary>
			[Obsolete("MwiSmdiPort is no longer used.")]
			MwiSmdiPort,

			/// <summary>
			/// Indicates the audio that plays to callers when the user' name is announced.
			/// </summary>
			[Obsolete("NamePrompt is not used.")]
			NamePrompt,
	
			/// <summary>
			/// Indicates a list that can be used to compare with what the caller speaks.
			/// </summary>
			NameSpellingsAsr,

			/// <summary>
			/// Indicates the text used with the associated Nuance audio spelling file.
			/// </summary>
			NameSpellingTts,

			/// <summary>
			/// Indicates the domain user for the UserConfiguration. This is only used when running Active Directory authentication.
			/// This must list the full distinguilsed name on Iws Server, for example: "DC=google,DC=com".
			/// The UI cut it down to just "google.com".
			/// </summary>
			NtDomainUser,

			/// <summary>
			/// Indicates whether the client opens a new call window or adds an additional call item
			/// to the Interactions pane when an external call is made or received.
			/// </summary>
			OpenNewCallWindow,

			/// <summary>
			/// Indicates the outbound ani of the User.
			/// </summary>
			OutboundAni,

			/// <summary>
			/// Indicates the park extension to use to park a call.
			/// </summary>
			ParkedCallExtension,

			/// <summary>
			/// Indicates how long to wait for the call to returned before starting parking timeout treatment.
			/// </summary>
			ParkedCallTimeout,

			/// <summary>
			/// Indicates the park extension to use to park a chat.
			/// </summary>
			ParkedChatExtension,

			/// <summary>
			/// Indicates how long to wait for a parked chat to be unparked before starting parking timeout treatment.
			/// </summary>
			ParkedChatTimeout,

			/// <summary>
			/// Indicates the park extension to use to park an email.
			/// </summary>
			ParkedEmailExtension,

			/// <summary>
			/// Indicates how long to wait for an e-mail to be unparked before starting parking timeout treatment.
			/// </summary>
			ParkedEmailTimeout,

			/// <summary>
			/// Indicates the park extension to use to park a generic object.
			/// </summary>
			ParkedGenericObjectExtension,

			/// <summary>
			/// Indicates how long to wait for a generic object to be unparked before starting parking timeout treatment.
			/// </summary>
			ParkedGenericObjectTimeout,

			/// <summary>
			/// Indicates the password policies associated with the User.
			/// </summary>
			PasswordPolicies,

			/// <summary>
			/// Indicates whether to pop up the Problem Reporter to prompt someone to resolve an unknown contact.
			/// </summary>
			PopTrackertoResolveContact,

			/// <summary>
			/// Indicates the user's preferred language.
			/// </summary>
			PreferredLanguage,

			/// <summary>
			/// Indicates whether to let the user change whether queue pages show in the Queue view pane.
			/// </summary>
			QueuePagePaneAllowChange,

			/// <summary>
			/// Indicates whether to show queue pages in the Queue view pane. This is obsolete in clients
			/// running 4.0 and higher.
			/// </summary>
			QueuePageSelected,

			/// <summary>
			/// Indicates the time, in seconds, before the automatic redialer should tell the client to try automatically
			/// re-initiating the same call once someone receives a busy signal, or no one answers, on an outbound
			/// telephone call.
			/// </summary>
			RedialInterval,

			/// <summary>
			/// Indicates whether a call should ring even when the user is talking on another phone.
			/// </summary>
			RingWhenOnPhone,

			/// <summary>
			/// Indicates the roles associated with the User.
			/// </summary>
			Roles,

			/// <summary>
			/// Indicates whether to launch a dialog box when a contact comes in on a call. The dialog box asks the
			/// agent to confirm whether he wants to accept the interaction.
			/// </summary>
			ScreenCalls,

			/// <summary>
			/// Indicates whether the next interaction should automatically be selected when any interaction disconnects.
			/// </summary>
			SelectInteractiononDisconnect,

			/// <summary>
			/// Indicates whether to show a status tray in the system tray.
			/// </summary>
			ShowStatusInSysTray,

			/// <summary>
			/// Indicates the skills associated with the User.
			/// </summary>
			Skills,

			/// <summary>
			/// Indicates a list of times when shifts start for the user.
			/// </summary>
			StatisticsShiftStarts,

			/// <summary>
			/// Indicates a string that appears in the extended status message area on the agent's status bar in the
			/// client and on the Show Who's Available screen.
			/// </summary>
			StatusText,

			/// <summary>
			/// Indicates the destination for unified messaging to be left for the User.
			/// </summary>
			UmDestination,

			/// <summary>
			/// Indicates the remote telephone number override for the User.
			/// </summary>
			UmRemoteOverride,

			/// <summary>
			/// Indicates whether the user's telephone rings with a different for each unique workgroup.
			/// </summary>
			UseWkgRing,

			/// <summary>
			/// Indicates the utilizations associated with the User.
			/// </summary>
			Utilizations,

			/// <summary>
			/// Indicates the station to use for virtual net initiation.
			/// </summary>
			VniStation,

			/// <summary>
			/// Indicates the amount of volume to listen to notification when silent monitoring a call.
			/// </summary>
			WhisperToneLevel,

			/// <summary>
			/// Indicates the workgroups of which the user is a member.
			/// </summary>
			Workgroups,

			#region License

			/// <summary>
			/// Indicates any additional license ids associated with a user.
			/// </summary>
			License_AdditionalLicenses = 3500,
			
			/// <summary>
			/// Indicates type of license allocation for a user.
			/// </summary>
			License_AllocationType,
			
			/// <summary>
			/// Indiciates if the user has client access. 
			/// Features that require client access will not be available to users without access.
			/// </summary>
			License_HasClientAccess,
			
			/// <summary>
			/// Indicates the type of automation the user will use interactions through.
			/// </summary>
			License_InteractionProcessAutomationType,
			
			/// <summary>
			/// Indicates if the license is active.
			/// </summary>
			License_LicenseActive,
			
			/// <summary>
			/// Indicates the media level.
			/// </summary>
			License_MediaLevel,
			
			/// <summary>
			/// Indicates the media types associated with this license.
			/// </summary>
			License_MediaTypes,

			#endregion

			#region Mailbox

			/// <summary>
			/// Indicates the unique ID of the AD User. This is a GUID.
			/// </summary>
			Mailbox_DirectoryMoniker = 6500,

			/// <summary>
			/// Indicates the display name of the Exchange user.
			/// </summary>
			Mailbox_DisplayName, 

			/// <summary>
			/// Indicates the email address of the Exchange user.
			/// </summary>
			Mailbox_EmailAddress, 
			
			/// <summary>
			/// Indicates the unique ID of the Exchange mailbox. This is a GUID.
			/// </summary>
			Mailbox_MailboxMoniker, 
			
			/// <summary>
			/// Indicates the type of mailbox that should be represented by this user.
			/// </summary>
			Mailbox_Type, 

			#endregion

			#region PersonalInformation

			/// <summary>
			/// Indicates the name of the user's assistant.
			/// </summary>
			PersonalInformation_AssistantName = 2500,
			
			/// <summary>
			/// Indicates the city in the user's address.
			/// </summary>
			PersonalInformation_City, 
			
			/// <summary>
			/// Indicates the name of the user's company.
			/// </summary>
			PersonalInformation_CompanyName, 
			
			/// <summary>
			/// Indicates the country in the user's address.
			/// </summary>
			PersonalInformation_Country, 
			
			/// <summary>
			/// Indicates the name of the department where the user works. A blank string indicates that the department name is unknown.
			/// </summary>
			PersonalInformation_DepartmentName, 
			
			/// <summary>
			/// Indicates the primary email address of the user.
			/// </summary>
			PersonalInformation_EmailAddress, 
			
			/// <summary>
			/// Indicates the name an email client would normally use to compose a new addressee.
			/// </summary>
			PersonalInformation_EmailAlias, 
			
			/// <summary>
			/// Indicates the first name of the user.
			/// </summary>
			PersonalInformation_GivenName, 
			
			/// <summary>
			/// Indicates information about the user.
			/// </summary>
			PersonalInformation_Notes, 
			
			/// <summary>
			/// Indicates the location of the user's primary office.
			/// </summary>
			PersonalInformation_OfficeLocation = 2509, 
			
			/// <summary>
			/// Indicates the phone number of the user's assistant.
			/// </summary>
			PersonalInformation_PhoneNumberOfAssistant = 2510, 
			
			/// <summary>
			/// Indicates the first work phone number.
			/// </summary>
			PersonalInformation_PhoneNumberOfBusiness1 = 2511, 
			
			/// <summary>
			/// Indicates the second work phone number.
			/// </summary>
			PersonalInformation_PhoneNumberOfBusiness2 = 2512, 
			
			/// <summary>
			/// Indicates the fax number associated with the user.
			/// </summary>
			PersonalInformation_PhoneNumberOfFax = 2513, 
			
			/// <summary>
			/// Indicates the first home phone number.
			/// </summary>
			PersonalInformation_PhoneNumberOfHome1 = 2514, 
			
			/// <summary>
			/// Indicates the second home phone number.
			/// </summary>
			PersonalInformation_PhoneNumberOfHome2 = 2515, 
			
			/// <summary>
			/// Indicates the user's mobile phone number.
			/// </summary>
			PersonalInformation_PhoneNumberOfMobile = 2516, 
			
			/// <summary>
			/// Indicates the user's pager number.
			/// </summary>
			PersonalInformation_PhoneNumberOfPager = 2517, 
			
			/// <summary>
			/// Indicates the postal code in the user's address.
			/// </summary>
			PersonalInformation_PostalCode = 2518, 
			
			/// <summary>
			/// Indicates the state or province in the user's address.
			/// </summary>
			PersonalInformation_StateOrProvince = 2519, 
			
			/// <summary>
			/// Indicates the street address for the user.
			/// </summary>
			PersonalInformation_StreetAddress = 2520, 
			
			/// <summary>
			/// Indicates the last name of the user.
			/// </summary>
			PersonalInformation_Surname = 2521, 
			
			/// <summary>
			/// Indicates the user's title.
			/// </summary>
			PersonalInformation_Title = 2522, 

			#endregion

			/// <summary>
			/// The access-rights members are numbered upward from 1500 in declaration order.
			/// Inserting or removing a member shifts the value of every member after it in this
			/// block.
			/// </summary>
			AccessRights_ActivateOthers = 1500,
			AccessRights_ActivateSelf,
			AccessRights_CanEditAccessRights,
			AccessRights_ChangeUserStatus,
			AccessRights_ClientButtons,
			AccessRights_CoachLineQueue,
			AccessRights_CoachStationQueue,
			AccessRights_CoachUserQueue,
			AccessRights_CoachWorkgroupQueue,
			AccessRights_CreateSchedulingUnitTimeoffRequests,
			AccessRights_DeleteSchedulingUnitTimeoffRequests,
			AccessRights_DisconnectUserQueue,
			AccessRights_DisconnectLineQueue,
			AccessRights_DisconnectStationQueue,
			AccessRights_DisconnectWorkgroupQueue,
			AccessRights_EFaqs,
			AccessRights_FollowMePhoneNumberClassifications,
			AccessRights_ForwardPhoneNumberClassifications,
			AccessRights_ViewHistoricalReports,
			AccessRights_HoldStationQueue,
			AccessRights_HoldUserQueue,
			AccessRights_InteractionConferenceRestrictRooms,
			AccessRights_JoinLineQueue,
			AccessRights_JoinStationQueue,
			AccessRights_JoinUserQueue,
			AccessRights_JoinWorkgroupQueue,
			AccessRights_LaunchableProcessList,
			AccessRights_ListAccountCodes,
			AccessRights_ListenLineQueue,
			AccessRights_ListenStationQueue,
			AccessRights_ListenUserQueue,
			AccessRights_ListenWorkgroupQueue,
			AccessRights_LoginStation,
			AccessRights_ManageProcessList,
			AccessRights_Miscellaneous,
			AccessRights_ModifyAttendantEmailProfiles,
			AccessRights_ModifyAttendantInboundProfiles,
			AccessRights_ModifyAttendantOperatorProfiles,
			AccessRights_ModifyAttendantOutboundProfiles,
			AccessRights_ModifyFeedbackSurveys,
			AccessRights_ModifyRecorderQuestionnaires,
			AccessRights_MuteStationQueue,
			AccessRights_MuteUserQueue,
			/// <summary>
			/// Obsolete members keep their slots in the sequence. Removing one would renumber the
			/// members that follow it.
			/// </summary>
			[Obsolete("ModifyCampaignsAgentlessCallingMode is no longer used.")]
			AccessRights_ModifyCampaignsAgentlessCallingMode,
			[Obsolete("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
			AccessRights_ModifyCampaignsAutomaticTimezoneMapping,
			[Obsolete("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
			AccessRights_ModifyCampaignsLineSettings,
			AccessRights_ModifyCampaignList,
			[Obsolete("ModifyCampaignsMaxLinesPerCampaign is no longer used.")]
			AccessRights_ModifyCampaignsMaxLinesPerCampaign,
			[Obsolete("ModifyCampaignStatus is no longer used.")]
			AccessRights_ModifyCampaignStatus,
			[Obsolete("ModifyPolicySetsBehaviorTypeCustomHandler is no longer used.")]
			AccessRights_ModifyPolicySetsBehaviorTypeCustomHandler,
			[Obsolete("ModifyPolicySetsBehaviorTypeEventLog is no longer used.")]
			AccessRights_ModifyPolicySetsBehaviorTypeEventLog,
			AccessRights_ModifySchedulingUnitTimeoffRequests,
			[Obsolete("ModifyRuleSetsCustomHandler is no longer used.")]
			AccessRights_ModifyRuleSetsCustomHandler,
			[Obsolete("ModifyRuleSetsEventLog is no longer used.")]
			AccessRights_ModifyRuleSetsEventLog,
			AccessRights_PhoneNumberClassifications,
			AccessRights_PickupLineQueue,
			AccessRights_PickupStationQueue,
			AccessRights_PickupUserQueue,
			AccessRights_PickupWorkgroupQueue,
			AccessRights_PreviewEmailUserQueue,
			AccessRights_PreviewEmailWorkgroupQueue,
			AccessRights_InteractionClientPlugins,
			AccessRights_RecordLineQueue,
			AccessRights_RecordStationQueue,
			AccessRights_RecordUserQueue,
			AccessRights_RecordWorkgroupQueue,
			AccessRights_ResponseManagementDocuments,
			AccessRights_StatusMessages,
			AccessRights_SubstituteQueueControlColumns,
			AccessRights_TransferLineQueue,
			AccessRights_TransferStationQueue,
			AccessRights_TransferUserQueue,
			AccessRights_TransferWorkgroupQueue,
			AccessRights_TuiPhoneNumberClassifications,
			AccessRights_ViewAttendantEmailProfileInSearch,
			AccessRights_ViewAttendantEmailProfiles,
			AccessRights_ViewAttendantInboundProfileInSearch,
			AccessRights_ViewAttendantInboundProfiles,
			AccessRights_ViewAttendantOperatorProfileInSearch,
			AccessRights_ViewAttendantOperatorProfiles,
			AccessRights_ViewAttendantOutboundProfileInSearch,
			AccessRights_ViewAttendantOutboundProfiles,
			AccessRights_ViewFeedbackSurveys,
			[Obsolete("ViewCampaignsAgentlessCallingMode is no longer used.")]
			AccessRights_ViewCampaignsAgentlessCallingMode,
			[Obsolete("ViewCampaignsAutomaticTimezoneMapping is no longer used.")]
		    AccessRights_ViewCampaignsAutomaticTimezoneMapping,
			[Obsolete("ViewCampaignsLineSettings is no longer used.")]
			AccessRights_ViewCampaignsLineSettings,
			AccessRights_ViewCampaignList,
			[Obsolete("ViewCampaignsMaxLinesPerCampaign is no longer used.")]
			AccessRights_ViewCampaignsMaxLinesPerCampaign,
			[Obsolete("ViewCampaignStatus is no longer used.")]
			AccessRights_ViewCampaignStatus,
			AccessRights_ViewGeneralDirectories,
			AccessRights_ViewIndividualStatistics,
			AccessRights_ViewLayoutList,
			AccessRights_ViewLineQueue,
			AccessRights_ViewModifyOptimizerAll,
			[Obsolete("ViewOptimizerSchedulingUnits is no longer used.")]
			AccessRights_ViewOptimizerSchedulingUnits,
			AccessRights_ViewOptimizerForecasts,
			AccessRights_ModifyOptimizerForecasts,
			AccessRights_CreateOptimizerForecasts,
			AccessRights_DeleteOptimizerForecasts,
			[Obsolete("ViewPolicySetsBehaviorTypeCustomHandler is no longer used.")]
			AccessRights_ViewPolicySetsBehaviorTypeCustomHandler,
			[Obsolete("ViewPolicySetsBehaviorTypeEventLog is no longer used.")]
			AccessRights_ViewPolicySetsBehaviorTypeEventLog,
			AccessRights_ViewPositionsList,
			AccessRights_ViewSchedulingUnitIntradayMonitoring,
			AccessRights_ViewSchedulingUnitSchedulePreferences,
			AccessRights_ViewSchedulingUnitListRealTimeAdherence,
			AccessRights_ViewSchedulingUnitTimeoffRequests,
			AccessRights_ModifySchedulingUnitListRealTimeAdherence,
			AccessRights_ViewSchedulingUnitConfiguration,
			AccessRights_ModifySchedulingUnitConfiguration,
			AccessRights_ViewSchedulingUnitAgentConstraints,
			AccessRights_ModifySchedulingUnitAgentConstraints,
			AccessRights_CreateSchedulingUnitAgentConstraints,
			AccessRights_DeleteSchedulingUnitAgentConstraints,
			AccessRights_ViewSchedulingUnitAgentGroups,
			AccessRights_ModifySchedulingUnitAgentGroups,
			AccessRights_CreateSchedulingUnitAgentGroups,
			AccessRights_DeleteSchedulingUnitAgentGroups,
			AccessRights_ViewSchedulingUnitSchedules,
			AccessRights_ModifySchedulingUnitSchedules,
			AccessRights_CreateSchedulingUnitSchedules,
			AccessRights_DeleteSchedulingUnitSchedules,
			AccessRights_ViewSchedulingUnitShiftRotations,
			AccessRights_ModifySchedulingUnitShiftRotations,
			AccessRights_CreateSchedulingUnitShiftRotations,
			AccessRights_DeleteSchedulingUnitShiftRotations,
			AccessRights_ViewSchedulingUnitShifts,
			AccessRights_ModifySchedulingUnitShifts,
			AccessRights_CreateSchedulingUnitShifts,
			AccessRights_DeleteSchedulingUnitShifts,
			AccessRights_ViewProcessList,
			AccessRights_ViewQueueControlColumns,
			AccessRights_ViewRecorderQuestionnaires,
			AccessRights_ViewReport,
			[Obsolete("ViewRuleSetsCustomHandler is no longer used.")]
			AccessRights_ViewRuleSetsCustomHandler,
			[Obsolete("ViewRuleSetsEventLog is no longer used.")]
			AccessRights_ViewRuleSetsEventLog,
			AccessRights_ViewSkillList,
			AccessRights_ViewStationGroups,
			AccessRights_ViewStationGroupsInSearch,
			AccessRights_ViewStationQueue,
			AccessRights_ViewStationQueueInSearch,
			AccessRights_ViewStatusColumns,
			AccessRights_ViewUserInteractionHistory,
			AccessRights_ViewUserQueue,
			AccessRights_ViewWorkgroup,
			AccessRights_ViewWorkgroupQueue,
			AccessRights_ViewWorkgroupQueueInSearch,
			AccessRights_ViewWorkgroupStatistics,
			AccessRights_ViewDataSource,
			AccessRights_OptimizerViewShiftTrading,
			AccessRights_OptimizerModifyShiftTrading,
			AccessRights_SnipLineQueue,
			AccessRights_SnipStationQueue,
			AccessRights_SnipUserQueue,
			AccessRights_SnipWorkgroupQueue,
			

			/// <summary>
			/// The administrative-rights members are numbered upward from 2000 in declaration
			/// order, except where a value is set explicitly below.
			/// </summary>
			AdministrativeRights_AccountCodeList = 2000,
			AdministrativeRights_AccumulatorList,
			AdministrativeRights_Actions,
			AdministrativeRights_AudioSources,
			AdministrativeRights_CanEditAdministrativeRights,
			AdministrativeRights_ClientButtons,
			AdministrativeRights_ClientConfigurationConfiguration,
			AdministrativeRights_ClientConfigurationTemplates,
			AdministrativeRights_Collective,
			AdministrativeRights_ContactListSources,
			AdministrativeRights_DataManagerConfiguration,
			AdministrativeRights_DefaultIPPhoneConfiguration,
			AdministrativeRights_DefaultLocationConfiguration,
			AdministrativeRights_DefaultStationConfiguration,
			AdministrativeRights_DefaultUserConfiguration,
			AdministrativeRights_DnisMappingsConfiguration,
			AdministrativeRights_EFaq,
			AdministrativeRights_FaxConfiguration,
			AdministrativeRights_FaxGroups,
			AdministrativeRights_Handlers,
			AdministrativeRights_ICDataSources,
			AdministrativeRights_ImageResources,
			AdministrativeRights_InitializationFunctions,
			AdministrativeRights_InteractionAnalyzerKeywordSets,
			AdministrativeRights_InteractionConferenceConfiguration,
			AdministrativeRights_InteractionConferenceRooms,
			AdministrativeRights_InteractionDialerCallLists,
			AdministrativeRights_InteractionDialerCampaigns,
			AdministrativeRights_InteractionDialerConfiguration,
			AdministrativeRights_InteractionDialerPolicySets,
			AdministrativeRights_InteractionDialerRuleSets,
			AdministrativeRights_InteractionDialerSchedules,
			AdministrativeRights_InteractionDialerScripts,
			AdministrativeRights_InteractionDialerSkillSets,
			AdministrativeRights_InteractionDialerStageSets,
			AdministrativeRights_InteractionDialerZoneSets,
			AdministrativeRights_InteractionFeedbackConfiguration,
			[Obsolete("InteractionOptimizerActivityTypesConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerActivityTypesConfiguration,
			AdministrativeRights_InteractionOptimizerAdvancedConfiguration,
			AdministrativeRights_InteractionOptimizerAgentsConfiguration,
			[Obsolete("InteractionOptimizerDayClassificationsConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerDayClassificationsConfiguration,
			[Obsolete("InteractionOptimizerForecastsAndSchedulesConfiguration is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerForecastsAndSchedulesConfiguration,
			[Obsolete("InteractionOptimizerSchedulingUnits is obsolete. Please use IC Business Manager to configure Interaction Optimizer.")]
			AdministrativeRights_InteractionOptimizerSchedulingUnits,
			AdministrativeRights_InteractionProcessAutomation,
			AdministrativeRights_InteractionProcessorTables,
			AdministrativeRights_InteractionRecorderConfiguration,
			AdministrativeRights_InteractionTrackerConfiguration,
			AdministrativeRights_IPPhoneRegistrationGroups,
			AdministrativeRights_IPPhoneRingSets,
			AdministrativeRights_IPPhones,
			AdministrativeRights_IPPhoneTemplates,
			AdministrativeRights_Layouts,
			AdministrativeRights_LicensesAllocationConfiguration,
			AdministrativeRights_LineGroups,
			AdministrativeRights_Lines,
			AdministrativeRights_Locations,
			AdministrativeRights_LogRetrievalAssistantConfiguration,
			AdministrativeRights_MailConfiguration,
			AdministrativeRights_MasterAdministrator,
			AdministrativeRights_MediaServersConfiguration,
			AdministrativeRights_MrcpConfiguration,
			AdministrativeRights_OcsActiveDirectories,
			AdministrativeRights_OcsConfiguration,
			AdministrativeRights_OcsStatusMessages,
			AdministrativeRights_PagingCarriers,
			AdministrativeRights_PasswordPolicies,
			AdministrativeRights_PasswordPoliciesConfiguration,
			AdministrativeRights_PeerSitesConfiguration,
			AdministrativeRights_PhoneNumbersConfiguration,
			AdministrativeRights_Positions,
			AdministrativeRights_ProblemReporterConfiguration,
			AdministrativeRights_QueueControlColumns,
			AdministrativeRights_ReportLogs,
			AdministrativeRights_Reports,
			AdministrativeRights_ResponseManagement,
			AdministrativeRights_Roles,
			[Obsolete("Salesforce support in PELMEDEX.IceLib.Configuration has been obsoleted.")]
			AdministrativeRights_SalesforceCtis,
			AdministrativeRights_SametimeConfiguration,
			AdministrativeRights_Schedules,
			AdministrativeRights_SelectionRuleList,
			AdministrativeRights_SecureInputForms,
			AdministrativeRights_ServerParameter,
			AdministrativeRights_ServersConfiguration,
			AdministrativeRights_SessionManagerServerConfiguration,
			/// <summary>
			/// This value is pinned relative to the previous member (plus 23) rather than following
			/// on by one, so the gap is intentional. The member after it continues from here.
			/// </summary>
			AdministrativeRights_SingleSignOnIdentityProviders = AdministrativeRights_SessionManagerServerConfiguration + 23,
			AdministrativeRights_SingleSignOnSecureTokenServer,
			/// <summary>
			/// This restarts the numbering at an explicit value. The members up to StatusMessages
			/// count up from it.
			/// </summary>
			AdministrativeRights_SipBridge = 2084,
			AdministrativeRights_SipProxyConfiguration,
			AdministrativeRights_Skills,
			AdministrativeRights_SmsBroker,
			AdministrativeRights_SmsConfiguration,
			AdministrativeRights_SpeechRecognitionConfiguration,
			AdministrativeRights_StationGroups,
			AdministrativeRights_Stations,
			AdministrativeRights_StationTemplates,
			AdministrativeRights_StatusMessages,
			/// <summary>
			/// This member and StructuredParameters are given explicit values. The members after
			/// StructuredParameters count on from 2094, not from this member's value.
			/// </summary>
			AdministrativeRights_StreamingAudioMonitorProfiles = 2108,
			AdministrativeRights_StructuredParameters = 2094,
			AdministrativeRights_SystemConfiguration,
			AdministrativeRights_SystemParameters,
			AdministrativeRights_Users,
			AdministrativeRights_VoiceModules,
			AdministrativeRights_WebServicesParameters,
			AdministrativeRights_Workgroups,
			AdministrativeRights_WrapUpCodes,
			AdministrativeRights_WrapUpCategories,
			AdministrativeRights_CanPublishClientTemplates,
			AdministrativeRights_MrcpServerList,
			AdministrativeRights_WebServicesConfiguration,

			/// <summary>
			/// The security-rights members are numbered upward from 1000 in declaration order.
			/// </summary>
			SecurityRights_AccessAllInteractionConferences = 1000,
			SecurityRights_AccessOwnedInteractionConferences,
			SecurityRights_AccountCodeVerification,
			SecurityRights_AddIndividuals,
			SecurityRights_AddOrganizations,
			SecurityRights_AgentPreferences,
			SecurityRights_AllowAccessToProblemReporter,
			SecurityRights_AlertAdministrator,
			SecurityRights_AllowAgentRules,
			SecurityRights_AllowAgentScheduleBidding,
			SecurityRights_AllowAgentSeeRelativeRank,
			SecurityRights_AllowAgentSeeOwnRank,
			SecurityRights_AllowEmailAccessViaTui,
			SecurityRights_AllowEmailAlerts,
            SecurityRights_AllowFaxAccessViaTui,
			SecurityRights_AllowHandlerAlerts,
			SecurityRights_AllowIntercomChat,
			SecurityRights_AllowMiniMode,
			SecurityRights_AllowMemoAlerts,
			SecurityRights_AllowMonitorColumns,
			SecurityRights_AllowMultipleCalls,
			SecurityRights_AllowPersistentConnections,
			SecurityRights_AllowReceiveVoicemail,
			SecurityRights_AllowRelatedInteractionsPage,
			SecurityRights_AllowResponseManagement,
			SecurityRights_AllowSpeedDials,
			SecurityRights_AllowStatusNotes,
			SecurityRights_AllowUserDefinedTelephoneNumberOnRemoteLogin,
			SecurityRights_AllowVideo,
			SecurityRights_AllowVoiceMaiAccessViaTui,
			SecurityRights_AllowAlertProgramming,
			SecurityRights_AllowWorkgroupStats,
			SecurityRights_CanCoachInteractions,
			SecurityRights_CanConferenceCalls,
			SecurityRights_CanCreateAlertSets,
			SecurityRights_CanShareAlertSets,
			SecurityRights_CanCreateOptimizerActivityCodes,
			SecurityRights_CanCreateQuestionnaireDirectories,
			SecurityRights_CanDeleteOptimizerActivityCodes,
			SecurityRights_CanDisconnectInteractions,
			SecurityRights_CanInitiateSecureInput,
			SecurityRights_CanForceSubscribeAlertSets,
			SecurityRights_CanJoinInteractions,
			SecurityRights_CanListenInOnInteractions,
			SecurityRights_CanManageClientTemplates,
			SecurityRights_CanModifyOptimizerActivityCodes,
			SecurityRights_CanModifyOptimizerStatusActivityTypeMapping,
			SecurityRights_CanMuteInteractions,
			SecurityRights_CanOrbitQueue,
			SecurityRights_CanOverrideFinishedScorecards,
			SecurityRights_CanParkInteractions,
			SecurityRights_CanPauseInteractions,
			SecurityRights_CanPickupInteractions,
			SecurityRights_CanPutInteractionsOnHold,
			SecurityRights_CanRecordInteractions,
			SecurityRights_CanRequestAssistanceFromSupervisor,
			SecurityRights_CanSecureRecordingPauseInteractions,
			SecurityRights_CanTransferInteractions,
			SecurityRights_CanTransferInteractionsToVoicemail,
			SecurityRights_CanUserInteractionRecorderSelector,
			SecurityRights_CanViewOptimizerActivityCodes,
			SecurityRights_CanViewOptimizerStatusActivityTypeMapping,
			SecurityRights_CustomizeClient,
			SecurityRights_DebugHandlers,
			SecurityRights_DeleteIndividuals,
			SecurityRights_DeleteOrganizations,
			SecurityRights_DirectoryAdmin,
			[Obsolete("ExecuteLongRunningQueries is no longer used.")]
			SecurityRights_ExecuteLongRunningQueries,
			SecurityRights_FollowMe,
			SecurityRights_HavePrivateContacts,
			SecurityRights_IPPhoneProvisioningAdmin,
			SecurityRights_LockPolicySets,
			SecurityRights_LoginCampaign,
			SecurityRights_ManageHandlers,
			SecurityRights_MobileOfficeUser,
			SecurityRights_ModifyConfigurationChangeAuditing,
			SecurityRights_ModifyConfigurationGeneral,
			SecurityRights_ModifyConfigurationHTTPServer,
			SecurityRights_ModifyConfigurationOutboundServers,
			SecurityRights_ModifyConfigurationPhoneNumberTypes,
			SecurityRights_ModifyConfigurationPreviewCallBehavior,
			SecurityRights_ModifyIndividuals,
			SecurityRights_ModifyInteractions,
			SecurityRights_ModifyOrganizations,
			SecurityRights_OutlookTuiUser,
			SecurityRights_PrivateCalls,
			SecurityRights_PublishHandlers,
			SecurityRights_RemoteControl,
			SecurityRights_ReporterAdministrator,
			SecurityRights_RequireForcedAuthorizationCode,
			SecurityRights_ShowAssistanceButton,
			SecurityRights_ShowCoachButton,
			SecurityRights_ShowDisconnectButton,
			SecurityRights_ShowHoldButton,
			SecurityRights_ShowJoinButton,
			SecurityRights_ShowListenButton,
			SecurityRights_ShowMuteButton,
			SecurityRights_ShowParkButton,
			SecurityRights_ShowPauseButton,
			SecurityRights_ShowPickupButton,
			SecurityRights_ShowPrivateButton,
			SecurityRights_ShowRecordButton,
			SecurityRights_ShowSecureInputButton,
			SecurityRights_ShowSecureRecordingPauseButton,
			SecurityRights_ShowTransferButton,
			SecurityRights_ShowVoicemailButton,
			SecurityRights_ShowWorkgroupsProfilesTab,
			SecurityRights_TraceConfiguration,
			SecurityRights_TrackerAdministrator,
			SecurityRights_UseTiffForFaxes,
			SecurityRights_ViewConfigurationChangeAuditing,
			SecurityRights_ViewConfigurationGeneral,
			SecurityRights_ViewConfigurationHTTPServer,
			SecurityRights_ViewConfigurationOutboundServers,
			SecurityRights_ViewConfigurationPhoneNumberTypes,
			SecurityRights_ViewConfigurationPreviewCallBehavior,
			SecurityRights_ViewInteractionDetails,
			SecurityRights_ViewModifyCampaignAgentlessCallingType,
			SecurityRights_ViewModifyCampaignAutomaticTimeZoneMapping,
			SecurityRights_ViewModifyCampaignLineSettings,
			SecurityRights_ViewModifyCampaignMaxLines,
			SecurityRights_ViewModifyCampaignStatus,
			SecurityRights_ViewModifyContactListDataQuery,
			SecurityRights_ViewModifyCustomHandlerActions,
			SecurityRights_ViewModifyDatabaseConnections,
			SecurityRights_ViewModifyDncSources,
			SecurityRights_ViewModifyEventLog,
			SecurityRights_ViewModifyTimeZoneMapData,
			SecurityRights_ViewOtherPeoplesPrivateInteractions,
			SecurityRights_CanDeleteSchedulingUnits,
			SecurityRights_CanCreateSchedulingUnits,
			SecurityRights_CanViewOptimizerDayClassifications,
			SecurityRights_CanModifyOptimizerDayClassifications,
			SecurityRights_CanCreateOptimizerDayClassifications,
			SecurityRights_CanDeleteOptimizerDayClassifications,
			SecurityRights_CanPublishProcess,
			/// <summary>
			/// This value skips two numbers past CanPublishProcess. The members after it count on
			/// from this value.
			/// </summary>
			SecurityRights_CanSubmitTimeOff = SecurityRights_CanPublishProcess + 3,
			SecurityRights_CanAccessOptimizerShiftTrading,
			SecurityRights_RunContactListPredefinedActions,
			SecurityRights_CreateModifyCampaignGroup,
			SecurityRights_ModifyCampaignGroupSequence,
			SecurityRights_ManualTransitionSequence,
			SecurityRights_CanInitiateRecordingSnippet,
			SecurityRights_ShowRecordingSnippetButton,
			SecurityRights_ContactListRecordOwnershipControl,
			SecurityRights_ModifyBaseScriptAgentComplianceOverride,
			SecurityRights_AllowAgentComplianceOverride,
			SecurityRights_ForceUserLogout,
			SecurityRights_DataExtractorJobAdmin,
			SecurityRights_CloudWorkforceEngagementAdministrator,

			/// <summary>
			/// DisplayName and Id take explicit values instead of continuing the security-rights
			/// sequence, and Id follows DisplayName by one.
			/// </summary>
			DisplayName = 1136,
			Id,


			/// <summary>
			/// The standard-property members are numbered upward from 3000.
			/// </summary>
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes,
		}

		/// <summary>
		/// This object type's canonical type argument.
		/// </summary>
		private const string _ObjectTypeParameterValue = "User";

		/// <summary>
		/// This field is not readonly because the CacheData setter replaces it when fresh data
		/// arrives.
		/// </summary>
		UserConfigurationCacheData _CacheData;

		readonly UserSecurityRightsProperties<UserConfiguration, Property> _UserSecurityRightsProperties;
		readonly UserAccessRightsProperties<UserConfiguration, Property> _UserAccessRightsProperties;
		readonly UserAdministrativeRightsProperties<UserConfiguration, Property> _UserAdministrativeRightsProperties;
		readonly StandardProperties<UserConfiguration, Property> _StandardProperties;
		readonly MailboxProperties _MailboxProperties;
		readonly PersonalInformationProperties _PersonalInformationProperties;
		readonly UserLicenseProperties _UserLicenseProperties;
		readonly AsyncTaskTracker<AsyncUserConfigurationState> _AsyncTaskTracker;

		/// <summary>
		/// Built from the cache entry that holds this user's values. Every typed property getter
		/// below reads from _CacheData rather than storing its own copy.
		/// </summary>
		internal UserConfiguration(UserConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;

			// The grouped rights, standard, mailbox, personal-information and license wrappers
			// each receive this object, so they see the current cache data after it is replaced.
			_UserSecurityRightsProperties = new UserSecurityRightsProperties<UserConfiguration, Property>(this);
			_UserAccessRightsProperties = new UserAccessRightsProperties<UserConfiguration, Property>(this);
			_UserAdministrativeRightsProperties = new UserAdministrativeRightsProperties<UserConfiguration, Property>(this);
			_StandardProperties = new StandardProperties<UserConfiguration, Property>(this);
			_MailboxProperties = new MailboxProperties(this);
			_PersonalInformationProperties  = new PersonalInformationProperties(this);
			_UserLicenseProperties = new UserLicenseProperties(this);
			// The async tracker is bound to the manager's session, the same session
			// SetPasswordImpl sends on.
			_AsyncTaskTracker = new AsyncTaskTracker<AsyncUserConfigurationState>(cacheData.ConfigurationManager.Session);
		}

		internal UserConfigurationCacheData UserConfigurationCacheData
		{
			get { return _CacheData; }
		}

		internal override ICacheData CacheData
		{
			get { return _CacheData; }
			set
			{
				// The lock is taken on the instance being replaced, then the field is swapped.
				// Readers that lock through CacheData afterwards lock the new instance.
				lock (_CacheData)
				{
					// The cast requires the incoming cache data to be a
					// UserConfigurationCacheData; any other ICacheData throws
					// InvalidCastException.
					_CacheData = (UserConfigurationCacheData)value;
				}
			}
		}

        /// <summary>
        /// Indicates the access control group assignment of the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            // Every typed getter performs a fresh lookup in the current cache data. A reference
            // held from an earlier call is not updated when the cache data is replaced.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(
                Property.AccessControlGroupAssignment); }
        }

        /// <summary>
        /// Indicates whether the default agent and call monitoring greeting made during standard recording is enabled for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> AcdAgentGreeting
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
                Property.AcdAgentGreeting); }
        }

        /// <summary>
        /// Indicates the audio file to be played to acd callers prior to connection to the queue.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> AcdAgentGreetingFile
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(
                Property.AcdAgentGreetingFile); }
        }

        /// <summary>
        /// Indicates the recorder alias of the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Alias
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Alias); }
        }

        /// <summary>
        /// Indicates whether ACD interactions have auto answer enabled for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> AutoAnswerAcdInteractions
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
                Property.AutoAnswerAcdInteractions); }
        }

        /// <summary>
        /// Indicates whether NonAcd interactions have auto answer enabled for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> AutoAnswerNonAcdInteractions
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
                Property.AutoAnswerNonAcdInteractions); }
        }

        /// <summary>
        /// Indicates the callback enabled workgroups of the user.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> CallbackEnabledWorkgroups
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(
                Property.CallbackEnabledWorkgroups); }
        }

        /// <summary>
        /// Indicates the clinet configuration template assigned to the user.
        /// </summary>
        public InheritableConfigurationProperty<Property, ConfigurationId> ClientConfigurationTemplate
        {
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, ConfigurationId>>(
                Property.ClientConfigurationTemplate); }
        }

        /// <summary>
        /// Indicates the client templates associated with the user.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ClientTemplate>> ClientTemplates
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ClientTemplate>>>(
                Property.ClientTemplates); }
        }

        /// <summary>
        /// Indicates the cost for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Cost
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Cost); }
        }

        /// <summary>
        /// Indicates the default WorkstationSettings for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> DefaultWorkstation
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(
                Property.DefaultWorkstation); }
        }

		/// <summary>
		/// Indicates whether the user should not appear in dialing directory searches for non-DataManager contacts. 
		/// </summary>
        public GeneralConfigurationProperty<Property, bool> ExcludeFromDirectory
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
                Property.ExcludeFromDirectory); }
        }

        /// <summary>
        /// Indicates the extension associated with the user.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> Extension
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Extension); }
        }

        /// <summary>
        /// Indicates whether the user has the ability to create and send outbound fax messages.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> FaxCapability
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
                Property.FaxCapability); }
        }

		/// <summary>
		/// Indicates the maximum number of e-mails allowed in the mail store for the user.
		/// </summary>
		[Obsolete("InteractionMessageStoreMaxMessage is no longer available.")]
		public InheritableConfigurationProperty<Property, int> InteractionMessageStoreMaxMessage
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, int>>(
				Property.InteractionMessageStoreMaxMessage); }
		}

		/// <summary>
		/// Indicates the maximum number of bytes that a user's mail store can use.
		/// </summary>
		[Obsolete("InteractionMessageStoreMaxStorage is no longer available.")]
		public InheritableConfigurationProperty<Property, int> InteractionMessageStoreMaxStorage
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, int>>(
				Property.InteractionMessageStoreMaxStorage); }
		}

        /// <summary>
        /// Indicates the site name where the user is registered with peer-to-peer if the user is going to dial ANI
        /// calls and does not want them routed to their mailbox on a different site.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> HomeSite
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.HomeSite); }
        }

        /// <summary>
        /// Indicates the default action to perform on an interaction whose session connection was terminated in
        /// error.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> InteractionDisconnectedAction
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(
                Property.InteractionDisconnectedAction); }
        }

        /// <summary>
        /// Indicates the default action to perform if the user does not respond to an interaction when it appears
        /// in the alerting queue.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> InteractionOfferingAction
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(
                Property.InteractionOfferingAction); }
        }

        /// <summary>
        /// Indicates the amount of time the user has to respond to an interaction when the interaction appears in
        /// the alerting queue.
        /// </summary>
        public InheritableConfigurationProperty<Property, TimeSpan> InteractionOfferingTimeout
        {
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(
                Property.InteractionOfferingTimeout); }
        }

		/// <summary>
		/// Indicates the Lync SIP address, if any, that should be associated with the user.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> LyncSipAddress
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.LyncSipAddress); }
		}

		/// <summary>
		/// Indicates the Lync line URI, if any, that should be associated with the user.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> LyncLineUri
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.LyncLineUri); }
		}

		/// <summary>
		/// Indicates whether to use the Communications Server integration instead of the Lync Server
		/// integration when communicating with the Lync Server. 
		/// </summary>
		public GeneralConfigurationProperty<Property, LyncOption> LyncOption
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, LyncOption>>(Property.LyncOption); }
		}

		/// <summary>
		/// Indicates whether to enable Lync integration. 
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> LyncIntegrationEnabled
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.LyncIntegrationEnabled); }
		}

		/// <summary>
		/// Indiciates whether the user is a mobile office user.
		/// </summary>
		[Obsolete("MobileOfficeUser is not used.")]
		public InheritableConfigurationProperty<Property, bool> MobileOfficeUser
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, bool>>(Property.MobileOfficeUser); }
		}

        /// <summary>
        /// Indicates the numeric MWI destination, typically an extension number.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> MwiAddress
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.MwiAddress); }
        }

        /// <summary>
        /// Indicates whether the MWI is enabled for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> MwiEnabled
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.MwiEnabled); }
        }

        /// <summary>
        /// Indicates the mode of the User's MWI.
        /// </summary>
        public GeneralConfigurationProperty<Property, MwiMode> MwiMode
        {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, MwiMode>>(Property.MwiMode); }
        }

		/// <summary>
		/// Indicates the telephone number to include with SMDI for the User's MWI.
		/// </summary>
		[Obsolete("MwiSmdiPhoneNumber is no longer used.")]
		public GeneralConfigurationProperty<Property, string> MwiSmdiPhoneNumber
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(
				Property.MwiSmdiPhoneNumber); }
		}
		
		/// <summary>
		/// Indicates SMDI port to send SMDI messages.
		/// </summary>
		[Obsolete("MwiSmdiPort is no longer used.")]
		public GeneralConfigurationProperty<Property, ConfigurationId> MwiSmdiPort
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(
				Property.MwiSmdiPort); }
		}

		/// <summary>
		/// Indicates a list that can be used to compare with what the caller speaks.
		/// </summary>
		public GeneralConfigurationProperty<Property, Collection<string>> NameSpellingsAsr
        {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<string>>>(
				Property.NameSpellingsAsr); }
        }

		/// <summary>
		/// Indicates the text used with the associated Nuance audio spelling file.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> NameSpellingTts
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.NameSpellingTts); }
		}

		/// <summary>
		/// Indicates the audio that plays to callers when the user' name is announced.
		/// </summary>
		[Obsolete("NamePrompt is not used.")]
		public GeneralConfigurationProperty<Property, string> NamePrompt
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.NamePrompt); }
		}

		/// <summary>
		/// Indicates the domain user for the UserConfiguration. This is only used when running Active Directory authentication.
		/// This must list the full distinguilsed name on Iws Server, for example: "DC=google,DC=com".
		/// The UI cut it down to just "google.com".
		/// </summary>
		public GeneralConfigurationProperty<Property, string> NtDomainUser
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.NtDomainUser); }
		}

        /// <summary>
        /// Indicates the outbound ani of the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> OutboundAni
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.OutboundAni); }
        }

		/// <summary>
		/// Indicates whether the client opens a new call window or adds an additional call item
		/// to the Interactions pane when an external call is made or received.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> OpenNewCallWindow
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.OpenNewCallWindow); }
		}

        /// <summary>
        /// Indicates the park extension to use to park a call.
        /// </summary>
        public InheritableConfigurationProperty<Property, string> ParkedCallExtension
        {
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, string>>(
                Property.ParkedCallExtension); }
        }

		/// <summary>
		/// Indicates how long to wait for the call to returned before starting parking timeout treatment.
		/// </summary>
		public InheritableConfigurationProperty<Property, TimeSpan> ParkedCallTimeout
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(
				Property.ParkedCallTimeout); }
		}

        /// <summary>
        /// Indicates the park extension to use to park a chat.
        /// </summary>
        public InheritableConfigurationProperty<Property, string> ParkedChatExtension
        {
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, string>>(
                Property.ParkedChatExtension); }
        }

		/// <summary>
		/// Indicates how long to wait for a parked chat to be unparked before starting parking timeout treatment.
		/// </summary>
		public InheritableConfigurationProperty<Property, TimeSpan> ParkedChatTimeout
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(
				Property.ParkedChatTimeout); }
		}

        /// <summary>
        /// Indicates the park extension to use to park an email.
        /// </summary>
		public InheritableConfigurationProperty<Property, string> ParkedEmailExtension
        {
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, string>>(
				Property.ParkedEmailExtension); }
        }

		/// <summary>
		/// Indicates how long to wait for an e-mail to be unparked before starting parking timeout treatment.
		/// </summary>
		public InheritableConfigurationProperty<Property, TimeSpan> ParkedEmailTimeout
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(
				Property.ParkedEmailTimeout); }
		}

		/// <summary>
		/// Indicates the park extension to use to park a generic object.
		/// </summary>
		public InheritableConfigurationProperty<Property, string> ParkedGenericObjectExtension
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, string>>(
				Property.ParkedGenericObjectExtension); }
		}

		/// <summary>
		/// Indicates how long to wait for a generic object to be unparked before starting parking timeout treatment.
		/// </summary>
		public InheritableConfigurationProperty<Property, TimeSpan> ParkedGenericObjectTimeout
		{
			get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(
				Property.ParkedGenericObjectTimeout); }
		}

        /// <summary>
        /// Indicates the password policies associated with the User.
        /// </summary>
        public InheritableConfigurationProperty<Property, Collection<ConfigurationId>> PasswordPolicies
        {
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, Collection<ConfigurationId>>>(
                Property.PasswordPolicies); }
        }

		/// <summary>
		/// Indicates whether to pop up the Problem Reporter to prompt someone to resolve an unknown contact.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> PopTrackertoResolveContact
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.PopTrackertoResolveContact); }
		}

        /// <summary>
        /// Indicates the user's preferred language.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> PreferredLanguage
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(
                Property.PreferredLanguage); }
        }

		/// <summary>
		/// Indicates the time, in seconds, before the automatic redialer should tell the client to try automatically
		/// re-initiating the same call once someone receives a busy signal, or no one answers, on an outbound
		/// telephone call.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> RedialInterval
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(
				Property.RedialInterval); }
		}

		/// <summary>
		/// Indicates whether a call should ring even when the user is talking on another phone.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> RingWhenOnPhone
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.RingWhenOnPhone); }
		}

        /// <summary>
        /// Indicates the roles associated with the User.
        /// </summary>
        public InheritableConfigurationProperty<Property, Collection<ConfigurationId>> Roles
        {
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, Collection<ConfigurationId>>>(
                Property.Roles); }
        }

		/// <summary>
		/// Indicates whether to launch a dialog box when a contact comes in on a call. The dialog box asks the
		/// agent to confirm whether he wants to accept the interaction.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ScreenCalls
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ScreenCalls); }
		}

		/// <summary>
		/// Indicates whether the next interaction should automatically be selected when any interaction disconnects.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> SelectInteractiononDisconnect
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.SelectInteractiononDisconnect); }
		}

		/// <summary>
		/// Indicates whether to show a status tray in the system tray.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ShowStatusInSysTray
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ShowStatusInSysTray); }
		}

        /// <summary>
        /// Indicates the skills associated with the User.
        /// </summary>
        public DetailedInheritableConfigurationProperty<Property, Collection<SkillSettings>> Skills
        {
            // The value is looked up with the detailed inheritable type, so the stored property
            // for Skills must be of that type.
            get { return (DetailedInheritableConfigurationProperty<Property, Collection<SkillSettings>>)
                    _CacheData.GetPropertyValue<DetailedInheritableConfigurationProperty<Property, Collection<SkillSettings>>>(
                    Property.Skills); }
        }

		/// <summary>
		/// Indicates a list of times when shifts start for the user.
		/// </summary>
		public GeneralConfigurationProperty<Property, Collection<TimeSpan>> StatisticsShiftStarts
		{
			get { return (GeneralConfigurationProperty<Property, Collection<TimeSpan>>)
					_CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(
					Property.StatisticsShiftStarts); }
		}

		/// <summary>
		/// Indicates a string that appears in the extended status message area on the agent's status bar in the
		/// client and on the Show Who's Available screen.
		/// </summary>
		public GeneralConfigurationProperty<Property, string> StatusText
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.StatusText); }
		}

        /// <summary>
        /// Indicates the destination for unified messaging to be left for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> UmDestination
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.UmDestination); }
        }

        /// <summary>
        /// Indicates the remote telephone number override for the User.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> UmRemoteOverride
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.UmRemoteOverride); }
        }

		/// <summary>
		/// Indicates whether the user's telephone rings with a different for each unique workgroup.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> UseWkgRing
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.UseWkgRing); }
		}

        /// <summary>
        /// Indicates the utilizations associated with the User.
        /// </summary>
        public DetailedInheritableConfigurationProperty<Property, Collection<UtilizationSettings>> Utilizations
        {
            // As with Skills, the stored value for Utilizations must be the detailed inheritable
            // type.
            get { return (DetailedInheritableConfigurationProperty<Property, Collection<UtilizationSettings>>)
				   _CacheData.GetPropertyValue<DetailedInheritableConfigurationProperty<Property, Collection<UtilizationSettings>>>(
				   Property.Utilizations); }
        }

        /// <summary>
        /// Indicates the station to use for virtual net initiation.
        /// </summary>
        public GeneralConfigurationProperty<Property, string> VniStation
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.VniStation); }
        }

		/// <summary>
		/// Indicates the amount of volume to listen to notification when silent monitoring a call.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> WhisperToneLevel
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.WhisperToneLevel); }
		}
        
		/// <summary>
        /// Indicates the workgroups of which the user is a member.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Workgroups
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(
                Property.Workgroups); }
        }

		/// <summary>
		/// Indicates whether to alert the user if security is below the requested level.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> AlertOnSecurityBelowRequestedLevel
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.AlertOnSecurityBelowRequestedLevel); }
		}

		/// <summary>
		/// Indicates whether to allow the user to change alert pane status.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> AlertPaneAllowChange
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.AlertPaneAllowChange); }
		}

		/// <summary>
		/// Indicates wheter analyze is enabled on the User.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> Analyze
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.Analyze); }
		}

		/// <summary>
		/// Indicates the date and time that the User's client configuration was last modified. 
		/// </summary>
		public GeneralConfigurationProperty<Property, DateTime> ClientConfigDateLastModified
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, DateTime>>(
				Property.ClientConfigDateLastModified); }
		}

		/// <summary>
		/// Indicates whether to display a confirmation prompt before making an outbound call.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ConfirmDial
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ConfirmDial); }
		}

		/// <summary>
		/// Indicates whether to display a confirmation prompt before opening a work item when dragging and dropping
		/// an aisle on to the work area.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ConfirmDragDrop
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ConfirmDragDrop); }
		}

		/// <summary>
		/// Indicates whether to search all or only the entries relevant to the user's location.
		/// </summary>
		public GeneralConfigurationProperty<Property, EFaqSearchOption> EFaqSearchOption
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, EFaqSearchOption>>(
				Property.EFaqSearchOption); }
		}

		/// <summary>
		/// Indicates whether or not the user can change the setting on the Knowledge Base Editor.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> EFaqSearchOptionAllowChange
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.EFaqSearchOptionAllowChange); }
		}

		/// <summary>
		/// Indicates the length of time in seconds to connect a call before assuming that the user ignored the call.
		/// </summary>
		public GeneralConfigurationProperty<Property, int> ExtCallTimeout
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ExtCallTimeout); }
		}

		/// <summary>
		/// Indicates whether to prompt the user for an extended absence state when the user has not worked for
		/// several hours.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ExtendedAbsencePrompt
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.ExtendedAbsencePrompt); }
		}

		/// <summary>
		/// Indicates whether to let the user turn on Follow Me from the User Status Pane.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> FollowMeAllowChange
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.FollowMeAllowChange); }
		}

		/// <summary>
		/// Indicates whether to listen for SIP requests bound for the CTI Server when all CTI connections are down.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> ListenForSipRequests
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.ListenForSipRequests); }
		}

		/// <summary>
		/// Indicates whether to Mute interactions when making the transfer leg.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> MuteonTransfer
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.MuteonTransfer); }
		}

        /// <summary>
		/// Indicates whether to let the user change whether queue pages show in the Queue view pane.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> QueuePagePaneAllowChange
        {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.QueuePagePaneAllowChange); }
        }

        /// <summary>
        /// Indicates whether to show queue pages in the Queue view pane. This is obsolete in clients
        /// running 4.0 and higher.
        /// </summary>
        public GeneralConfigurationProperty<Property, bool> QueuePageSelected
        {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(
				Property.QueuePageSelected); }
        }

        // Mailbox

        /// <summary>
        /// Indicates the mailbox properties of the User.
        /// </summary>
		public MailboxProperties Mailbox
		{
			// This returns the same wrapper created in the constructor for the life of this
			// object.
			get { return _MailboxProperties; }
		}

        public PersonalInformationProperties PersonalInformation
        {
            get { return _PersonalInformationProperties; }
        }

        // License

        /// <summary>
        /// Indicates the license assigned to a user.
        /// </summary>
		public UserLicenseProperties License
		{
			get { return _UserLicenseProperties; }
		}

		/// <summary>
		/// Indicates the unified messaging destination value that designates the server itself.
		/// </summary>
		public static string ICServerUMDestination
		{
			// This is a fixed marker value compared against UmDestination. Changing the string
			// changes which stored destinations are treated as the server itself.
			get { return "IC Server"; }
		}

        /// <summary>
        /// Indicates the properties which have changed since the last time the configuration was set. Add sets the
        /// delta to the current values, removes from the delta and sets to current values, and update sets the
        /// delta to the original values (or the bae values) and merges the pending and DB values of the configuration
        /// object.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            // This returns a read-only view over the cache's current change list, not a snapshot.
            // Later changes to the cache show through it.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        /// <summary>
        /// Refer to object type specific information in the namespace documentation at <see cref="PELMEDEX.IceLib.Configuration"/>.
        /// </summary>
        public UserSecurityRightsProperties<UserConfiguration, Property> SecurityRights
        {
            get { return _UserSecurityRightsProperties; }
        }

        /// <summary>
        /// Refer to object type specific information in the namespace documentation at <see cref="PELMEDEX.IceLib.Configuration"/>.
        /// </summary>
        public UserAccessRightsProperties<UserConfiguration, Property> AccessRights
        {
            get { return _UserAccessRightsProperties; }
        }

        /// <summary>
        /// Refer to object type specific information in the namespace documentation at <see cref="PELMEDEX.IceLib.Configuration"/>.
        /// </summary>
        public UserAdministrativeRightsProperties<UserConfiguration, Property> AdministrativeRights
        {
            get { return _UserAdministrativeRightsProperties; }
        }

        /// <summary>
        /// Refer to object type specific information in the namespace documentation at
		/// <see cref="PELMEDEX.IceLib.Configuration"/>.
        /// </summary>
        public StandardProperties<UserConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

		/// <summary>
		/// Optimistic concurrency number for updating the object.
		/// </summary>
		public int TransactionId
		{
			// The read is done under the cache data lock, so it does not interleave with
			// SetTransactionId or a cache swap on the same instance.
			get { lock (CacheData) { return CacheData.TransactionId; } }
		}

		/// <summary>
		/// Allows the specification of a transaction ID for this object to retrieve the old value after update.
		/// </summary>
		/// <param name="transactionId">A user-specified number greater than 0.</param>
		public void SetTransactionId(int transactionId)
		{
			// Negative values are rejected; zero passes this check.
			Guard.ArgumentAtLeast(transactionId, "transactionId", 0);

			// The lock is taken so that setting the id is serialized with reads of TransactionId.
			lock (CacheData)
			{
				CacheData.SetTransactionId(transactionId);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Sets the password for the user. If forcing is set, the password will be set regardless of whether
		/// the user's current password is in the password history, and the new password is not required to
		/// pass the password policy.
		/// </summary>
		/// <param name="newPassword">The new password for the user.</param>
		/// <param name="force">Indicates whether to set the password by force.</param>
		public void SetPassword(string newPassword, bool force)
		{
			// Tags every trace line in this call with the session id, so password changes can be
			// matched to the session that issued them.
			using (StructureTracer.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
			using (TopicTracer.Configuration.scope())
			{
				// Only the user id and the force flag are traced. The password itself is never
				// written to the trace.
				TopicTracer.Configuration.status("Invoked. User='{}', Force={}", _CacheData.Id.Id, force);
				try
				{
					// The null check sits inside the try block, so a missing password is traced as
					// an exception before it is rethrown to the caller.
					Guard.ArgumentNotNull(newPassword, "newPassword");
					SetPasswordImpl(newPassword, force);
				}
				catch (Exception ex)
				{
					TopicTracer.Configuration.exception(ex);
					// The exception is rethrown unchanged after logging, so callers see the
					// original exception type and stack.
					throw;
				}
			}
		}

		/// <summary>
		/// Sets the password for this user. If forcing is set, the password will be set regardless of whether
		/// the user's current password is in the password history, and the new password is not required to
		/// pass the password policy.
		/// </summary>
		/// <param name="newPassword">The new password for the user.</param>
		/// <param name="force">Indicates whether to set the password by force.</param>
		/// <param name="completedCallback"> Called when the async completes.</param>
		/// <param name="userState">User state passed when the async completes.</param>
		public void SetPasswordAsync(string newPassword, bool force, AsyncCompletedEventHandler completedCallback,
			object userState)
		{
			// The task id is created before the trace scopes are opened, so the "Invoked" line and
			// any argument failure are already tagged with it.
			var taskId = _AsyncTaskTracker.CreateTaskId();

			using (StructureTracer.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
			using (StructureTracer.IceLibTaskId.create(taskId))
			{
				TopicTracer.Configuration
					.status("Invoked. User='{}', Force={}", _CacheData.Id.Id, force);
				try
				{
					// This check runs on the caller's thread, before anything is queued. A null
					// password therefore throws directly from SetPasswordAsync, and the completion
					// callback never runs for it.
					Guard.ArgumentNotNull(newPassword, "newPassword");

					// The password and the force flag are captured here, so the background work
					// uses the values given at call time.
					var asyncState = new AsyncUserConfigurationState(newPassword, force, taskId, completedCallback,
						userState);

					// The tracker runs SetPasswordAsyncPerformTask in the background and then
					// SetPasswordAsyncTaskCompleted. A failure in the work does not reach this
					// caller; it is delivered through the completion arguments.
					_AsyncTaskTracker.PerformTask(asyncState, SetPasswordAsyncPerformTask,
						SetPasswordAsyncTaskCompleted);
				}
				catch (Exception ex)
				{
					TopicTracer.Configuration.exception(ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Background body of SetPasswordAsync. It reopens the session and task-id trace scopes
		/// because it runs outside the caller's scope.
		/// </summary>
		private void SetPasswordAsyncPerformTask(AsyncUserConfigurationState asyncState)
		{
			using (StructureTracer.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
			using (StructureTracer.IceLibTaskId.create(asyncState.TaskId))
			using (TopicTracer.Configuration.scope())
			{
				TopicTracer.Configuration.status("Invoked.");
				try
				{
					SetPasswordImpl(asyncState.NewPassword, asyncState.Force);
				}
				catch (Exception ex)
				{
					TopicTracer.Configuration.exception(ex);
					// Rethrowing lets the tracker record the failure on the state, where the
					// completion step reads it from asyncState.Exception.
					throw;
				}
			}
		}

		/// <summary>
		/// Completion step of SetPasswordAsync. It raises the caller's callback with the outcome
		/// the tracker stored on the state.
		/// </summary>
		private void SetPasswordAsyncTaskCompleted(AsyncUserConfigurationState asyncState)
		{
			using (StructureTracer.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
			using (StructureTracer.IceLibTaskId.create(asyncState.TaskId))
			{
				// Exception, Cancelled and UserState are passed through as the tracker left them,
				// so callers must check Error before assuming the password changed.
				var e = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
				// The callback is raised through SafeRaise with this object as the sender. A null
				// callback is allowed, since it is passed through without a check here.
				EventHelper.SafeRaise(asyncState.CompletedCallback, this, e, TopicTracer.Configuration, _InstanceId);
			}
		}

		/// <summary>
		/// Sends the request on the calling thread and waits for the reply. SetPassword calls this
		/// directly, and the async path calls it from its worker, so both paths share the same wire
		/// format and error handling.
		/// </summary>
		private void SetPasswordImpl(string newPassword, bool force)
		{
			// Make this call synchronously.
			var session = _CacheData.ConfigurationManager.Session;
			// The message code and the leading values written below are part of the request format
			// the server expects. Keep them in step with any other writer of this request.
			Message message = session.CreateMessage(InternalThinManagerEventIds.eThinManagerReq_AdminChangePassword);
			// Field order matters because the server reads them positionally: two leading
			// integers, then the user's id string, then the new password, then the force flag.
			message.Payload.Writer.Write(1).Write(1).Write(_CacheData.Id.Id).Write(newPassword).Write(force);
			// Server-level failures throw here, before any result block is read.
			Message response = session.SendMessageAndThrowIfError(message);
			// The first integer of the reply is read only to move past it. It must still be
			// consumed so that the result count that follows lines up.
			response.Payload.Reader.ReadInt32();
			// This is the number of per-item result blocks that follow in the payload.
			int numberOfResults = response.Payload.Reader.ReadInt32();

			// One user is sent, so one result is expected. A different count is only logged, not
			// treated as an error, and every block that is present is still read.
			if (numberOfResults != 1)
			{
				TopicTracer.Configuration.warning("Only expected one result.");
			}

			// Each block may carry an error for its item, and the first one found throws with the
			// session's culture. If the count is zero, nothing is read and the call returns as if
			// it succeeded.
			for (int i = 0; i < numberOfResults; i++)
			{
				StreamErrorInformation.ReadAndThrowIfError(_CacheData.ConfigurationManager.Session.CultureInfo,
														response.Payload.Reader);
			}
		}

		/// <summary>
		/// Publishes the client template with the specified id to the particular user.
		/// </summary>
		/// <param name="configurationManager"> The ConfigurationManager object used to read and modify configuration.</param>
		/// <param name="clientTemplateId">The <see cref="ClientTemplate"/> id to publish.</param>
		/// <param name="userId">An ID belonging to the user to whom to publish the client template.</param>
		/// <param name="applicationId">An application-specific ID of the client that is publishing and will be displayed with the
		/// template information.</param>
		/// <returns>A <see cref="ClientTemplatePublishResult"/> containing the result of the publish.</returns>
		public static ClientTemplatePublishResult PublishClientTemplate(
			ConfigurationManager configurationManager, ConfigurationId clientTemplateId, string userId,
			string applicationId)
		{
			// The single-user overload wraps the id in a one-element list and reuses the many-user
			// publish.
			var results = ConfigurationManager.PublishClientTemplate(configurationManager, clientTemplateId,
				_ObjectTypeParameterValue, new List<string> { userId }, applicationId);
			// If the publish returns no results, null is returned rather than an empty result, so
			// callers must check for null.
			if (results.Count <= 0)
			{
				return null;
			}

			// Only one user was sent, so the first result belongs to that user.
			return results[0];
		}

		/// <summary>
		/// Publishes the client template with the specified id to the particular users.
		/// </summary>
		/// <param name="configurationManager"> The ConfigurationManager object used to read and modify configuration.</param>
		/// <param name="clientTemplateId">The <see cref="ClientTemplate"/> id to publish.</param>
		/// <param name="userIds">A collection of IDs belonging to users to whom to publish the client template.</param>
		/// <param name="applicationId">An application-specific ID of the client that is publishing and will be displayed with the
		/// template information.</param>
		/// <returns>A collection of <see cref="ClientTemplatePublishResult"/> containing the result of the publish per user.</returns>
		public static ReadOnlyCollection<ClientTemplatePublishResult> PublishClientTemplate(
			ConfigurationManager configurationManager, ConfigurationId clientTemplateId,
			IEnumerable<string> userIds, string applicationId)
		{
			// The ids are copied into a new list before publishing. A null sequence throws
			// ArgumentNullException from the List constructor, and duplicate ids are passed
			// through as given.
			return ConfigurationManager.PublishClientTemplate(configurationManager, clientTemplateId,
				_ObjectTypeParameterValue, new List<string>(userIds), applicationId);
		}
		#endregion

		#region Nested Types

		/// <summary>
		/// Contains asynchronous request specific state information.
		/// </summary>
		private class AsyncUserConfigurationState : AsyncTaskState
		{
			/// <summary>
			/// The state is immutable after construction. The background work and the completion
			/// step read the same values the caller supplied.
			/// </summary>
			private readonly AsyncCompletedEventHandler _CompletedCallback;
			private readonly string _NewPassword;
			private readonly bool _Force;

			/// <summary>
			/// Called when the request has completed.
			/// </summary>
			public AsyncCompletedEventHandler CompletedCallback
			{
				get { return _CompletedCallback; }
			}

			/// <summary>
			/// The new password to set.
			/// </summary>
			public string NewPassword
			{
				get { return _NewPassword; }
			}

			/// <summary>
			/// Indicates whether to force the setting of the password.
			/// </summary>
			public bool Force
			{
				get { return _Force; }
			}

			/// <summary>
			/// Constructs a new AsyncUserConfigurationState object.
			/// </summary>
			/// <param name="newPassword">The new password to set.</param>
			/// <param name="force">Indicates whether to force the setting of the password.</param>
			/// <param name="taskId">A unique ID associated with the task.</param>
			/// <param name="completedCallback">Called when the request has completed.</param>
			/// <param name="userState">A user defined values which is returned when the request completes.</param>
			public AsyncUserConfigurationState(string newPassword, bool force, long taskId,
				AsyncCompletedEventHandler completedCallback, object userState)
				: base(taskId, userState)
			{
				_NewPassword = newPassword;
				_Force = force;
				_CompletedCallback = completedCallback;
			}
		}
		#endregion
	}
}
