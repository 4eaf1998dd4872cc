/*
 * Exposes a user's security-right settings as typed, read-only properties over a wrapped
 * configuration object. The nested Property enum gives each right a fixed integer code, and every
 * getter passes its code to GetPropertyValue. That method converts the code by numeric value into
 * the caller-supplied TPropertyEnum and asks the object's CacheData for the matching entry. The
 * class stores no values of its own: its only state is the wrapped object, set once by the
 * internal constructor, so each read reflects what the cache holds at that moment. TPropertyEnum
 * must be an enum whose numbers line up with these codes, and CacheData must be a
 * CacheData<TConfigurationObject, TPropertyEnum>.
 */
using System;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Provides the existing properties from a UserSecurityRights configuration object and
    /// determine the status of properties in a property set.
    /// </summary>
    public class UserSecurityRightsProperties<TConfigurationObject, TPropertyEnum>
        where TPropertyEnum : struct
        where TConfigurationObject : ConfigurationObject
	{
		/// <summary>
		/// Codes are matched to TPropertyEnum by number, not by name, so changing a value here
		/// silently redirects its getter to a different TPropertyEnum member. The values run from
		/// 1000 to 1151, and no member uses 1136 or 1137.
		/// </summary>
		internal enum Property
		{
			/// <summary>
			/// The first code is 1000, so GetPropertyValue turns this member into the TPropertyEnum
			/// value 1000, not 0.
			/// </summary>
			SecurityRights_AccessAllInteractionConferences = 1000,
			SecurityRights_AccessOwnedInteractionConferences = 1001,
			SecurityRights_AccountCodeVerification = 1002,
			SecurityRights_AddIndividuals = 1003,
			SecurityRights_AddOrganizations = 1004,
			SecurityRights_AgentPreferences = 1005,
			SecurityRights_AllowAccessToProblemReporter = 1006,
			SecurityRights_AlertAdministrator = 1007,
			SecurityRights_AllowAgentRules = 1008,
			SecurityRights_AllowAgentScheduleBidding = 1009,
			SecurityRights_AllowAgentSeeRelativeRank = 1010,
			SecurityRights_AllowAgentSeeOwnRank = 1011,
			SecurityRights_AllowEmailAccessViaTui = 1012,
			SecurityRights_AllowEmailAlerts = 1013,
			SecurityRights_AllowFaxAccessViaTui = 1014,
			SecurityRights_AllowHandlerAlerts = 1015,
			SecurityRights_AllowIntercomChat = 1016,
			SecurityRights_AllowMiniMode = 1017,
			SecurityRights_AllowMemoAlerts = 1018,
			SecurityRights_AllowMonitorColumns = 1019,
			SecurityRights_AllowMultipleCalls = 1020,
			SecurityRights_AllowPersistentConnections = 1021,
			SecurityRights_AllowReceiveVoicemail = 1022,
			SecurityRights_AllowRelatedInteractionsPage = 1023,
			SecurityRights_AllowResponseManagement = 1024,
			SecurityRights_AllowSpeedDials = 1025,
			SecurityRights_AllowStatusNotes = 1026,
			SecurityRights_AllowUserDefinedTelephoneNumberOnRemoteLogin = 1027,
			SecurityRights_AllowVideo = 1028,
			SecurityRights_AllowVoiceMaiAccessViaTui = 1029,
			SecurityRights_AllowAlertProgramming = 1030,
			SecurityRights_AllowWorkgroupStats = 1031,
			SecurityRights_CanCoachInteractions = 1032,
			SecurityRights_CanConferenceCalls = 1033,
			SecurityRights_CanCreateAlertSets = 1034,
			SecurityRights_CanShareAlertSets = 1035,
			SecurityRights_CanCreateOptimizerActivityCodes = 1036,
			SecurityRights_CanCreateQuestionnaireDirectories = 1037,
			SecurityRights_CanDeleteOptimizerActivityCodes = 1038,
			SecurityRights_CanDisconnectInteractions = 1039,
			SecurityRights_CanInitiateSecureInput = 1040,
			SecurityRights_CanForceSubscribeAlertSets = 1041,
			SecurityRights_CanJoinInteractions = 1042,
			SecurityRights_CanListenInOnInteractions = 1043,
			SecurityRights_CanManageClientTemplates = 1044,
			SecurityRights_CanModifyOptimizerActivityCodes = 1045,
			SecurityRights_CanModifyOptimizerStatusActivityTypeMapping = 1046,
			SecurityRights_CanMuteInteractions = 1047,
			SecurityRights_CanOrbitQueue = 1048,
			SecurityRights_CanOverrideFinishedScorecards = 1049,
			SecurityRights_CanParkInteractions = 1050,
			SecurityRights_CanPauseInteractions = 1051,
			SecurityRights_CanPickupInteractions = 1052,
			SecurityRights_CanPutInteractionsOnHold = 1053,
			SecurityRights_CanRecordInteractions = 1054,
			SecurityRights_CanRequestAssistanceFromSupervisor = 1055,
			SecurityRights_CanSecureRecordingPauseInteractions = 1056,
			SecurityRights_CanTransferInteractions = 1057,
			SecurityRights_CanTransferInteractionsToVoicemail = 1058,
			SecurityRights_CanUserInteractionRecorderSelector = 1059,
			SecurityRights_CanViewOptimizerActivityCodes = 1060,
			SecurityRights_CanViewOptimizerStatusActivityTypeMapping = 1061,
			SecurityRights_CustomizeClient = 1062,
			SecurityRights_DebugHandlers = 1063,
			SecurityRights_DeleteIndividuals = 1064,
			SecurityRights_DeleteOrganizations = 1065,
			SecurityRights_DirectoryAdmin = 1066,
			/// <summary>
			/// Code that is not itself obsolete gets a compiler warning when it references this
			/// member; the ExecuteLongRunningQueries getter below carries the same attribute, so
			/// its own reference raises no warning.
			/// </summary>
			[Obsolete("ExecuteLongRunningQueries is no longer used.")]
			SecurityRights_ExecuteLongRunningQueries = 1067,
			SecurityRights_FollowMe = 1068,
			SecurityRights_HavePrivateContacts = 1069,
			SecurityRights_IPPhoneProvisioningAdmin = 1070,
			SecurityRights_LockPolicySets = 1071,
			SecurityRights_LoginCampaign = 1072,
			SecurityRights_ManageHandlers = 1073,
			SecurityRights_MobileOfficeUser = 1074,
			SecurityRights_ModifyConfigurationChangeAuditing = 1075,
			SecurityRights_ModifyConfigurationGeneral = 1076,
			SecurityRights_ModifyConfigurationHTTPServer = 1077,
			SecurityRights_ModifyConfigurationOutboundServers = 1078,
			SecurityRights_ModifyConfigurationPhoneNumberTypes = 1079,
			SecurityRights_ModifyConfigurationPreviewCallBehavior = 1080,
			SecurityRights_ModifyIndividuals = 1081,
			SecurityRights_ModifyInteractions = 1082,
			SecurityRights_ModifyOrganizations = 1083,
			SecurityRights_OutlookTuiUser = 1084,
			SecurityRights_PrivateCalls = 1085,
			SecurityRights_PublishHandlers = 1086,
			SecurityRights_RemoteControl = 1087,
			SecurityRights_ReporterAdministrator = 1088,
			SecurityRights_RequireForcedAuthorizationCode = 1089,
			SecurityRights_ShowAssistanceButton = 1090,
			SecurityRights_ShowCoachButton = 1091,
			SecurityRights_ShowDisconnectButton = 1092,
			SecurityRights_ShowHoldButton = 1093,
			SecurityRights_ShowJoinButton = 1094,
			SecurityRights_ShowListenButton = 1095,
			SecurityRights_ShowMuteButton = 1096,
			SecurityRights_ShowParkButton = 1097,
			SecurityRights_ShowPauseButton = 1098,
			SecurityRights_ShowPickupButton = 1099,
			SecurityRights_ShowPrivateButton = 1100,
			SecurityRights_ShowRecordButton = 1101,
			SecurityRights_ShowSecureInputButton = 1102,
			SecurityRights_ShowSecureRecordingPauseButton = 1103,
			SecurityRights_ShowTransferButton = 1104,
			SecurityRights_ShowVoicemailButton = 1105,
			SecurityRights_ShowWorkgroupsProfilesTab = 1106,
			SecurityRights_TraceConfiguration = 1107,
			SecurityRights_TrackerAdministrator = 1108,
			SecurityRights_UseTiffForFaxes = 1109,
			SecurityRights_ViewConfigurationChangeAuditing = 1110,
			SecurityRights_ViewConfigurationGeneral = 1111,
			SecurityRights_ViewConfigurationHTTPServer = 1112,
			SecurityRights_ViewConfigurationOutboundServers = 1113,
			SecurityRights_ViewConfigurationPhoneNumberTypes = 1114,
			SecurityRights_ViewConfigurationPreviewCallBehavior = 1115,
			SecurityRights_ViewInteractionDetails = 1116,
			SecurityRights_ViewModifyCampaignAgentlessCallingType = 1117,
			SecurityRights_ViewModifyCampaignAutomaticTimeZoneMapping = 1118,
			SecurityRights_ViewModifyCampaignLineSettings = 1119,
			SecurityRights_ViewModifyCampaignMaxLines = 1120,
			SecurityRights_ViewModifyCampaignStatus = 1121,
			SecurityRights_ViewModifyContactListDataQuery = 1122,
			SecurityRights_ViewModifyCustomHandlerActions = 1123,
			SecurityRights_ViewModifyDatabaseConnections = 1124,
			SecurityRights_ViewModifyDncSources = 1125,
			SecurityRights_ViewModifyEventLog = 1126,
			SecurityRights_ViewModifyTimeZoneMapData = 1127,
			SecurityRights_ViewOtherPeoplesPrivateInteractions = 1128,
			SecurityRights_CanDeleteSchedulingUnits = 1129,
			SecurityRights_CanCreateSchedulingUnits = 1130,
			SecurityRights_CanViewOptimizerDayClassifications = 1131,
			SecurityRights_CanModifyOptimizerDayClassifications = 1132,
			SecurityRights_CanCreateOptimizerDayClassifications = 1133,
			SecurityRights_CanDeleteOptimizerDayClassifications = 1134,
			SecurityRights_CanPublishProcess = 1135,
			/// <summary>
			/// The numbering jumps from 1135 to 1138 here, so a TPropertyEnum lookup for 1136 or
			/// 1137 can never come from this class.
			/// </summary>
			SecurityRights_CanSubmitTimeOff = 1138,
			SecurityRights_CanAccessOptimizerShiftTrading = 1139,
			SecurityRights_RunContactListPredefinedActions = 1140,
			SecurityRights_CreateModifyCampaignGroup = 1141,
			SecurityRights_ModifyCampaignGroupSequence = 1142,
			SecurityRights_ManualTransitionSequence = 1143,
			SecurityRights_CanInitiateRecordingSnippet = 1144,
			SecurityRights_ShowRecordingSnippetButton = 1145,
			SecurityRights_ContactListRecordOwnershipControl = 1146,
			SecurityRights_ModifyBaseScriptAgentComplianceOverride = 1147,
			SecurityRights_AllowAgentComplianceOverride = 1148,
			SecurityRights_ForceUserLogout = 1149,
			SecurityRights_DataExtractorJobAdmin = 1150,
			/// <summary>
			/// This is the highest code, 1151. Codes must stay distinct, because two members with
			/// one number would make two getters read the same cache entry.
			/// </summary>
			SecurityRights_CloudWorkforceEngagementAdministrator = 1151
		}

		/// <summary>
		/// The only state the class holds: the object whose CacheData every getter reads from. It
		/// is readonly, so an instance stays bound to one configuration object for its lifetime.
		/// </summary>
		private readonly TConfigurationObject _ConfigurationObject;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create an instance. The
        /// instance reads through the object it is given rather than taking a snapshot of its
        /// values.
        /// </summary>
        internal UserSecurityRightsProperties(TConfigurationObject configurationObject)
		{
		    // No null check is made, so a null argument is accepted here and only fails once a
		    // getter first dereferences _ConfigurationObject.CacheData.
		    _ConfigurationObject = configurationObject;
        }

		/// <summary>
		/// Shared by every getter: it maps a local code to TPropertyEnum, then fetches the typed
		/// entry from the cache. The type argument only decides the declared type of the result,
		/// and all getters here ask for InheritableConfigurationProperty&lt;TPropertyEnum,
		/// bool&gt;.
		/// </summary>
		private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(Property property)
            where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
		{
            // Enum.ToObject converts by underlying number. For example, SecurityRights_AllowVideo
            // (1028) becomes the TPropertyEnum value 1028 whatever that member is named. It throws
            // ArgumentException when TPropertyEnum is not an enum, and it does not check that 1028
            // is a defined member.
            var propertyEnum = (TPropertyEnum)Enum.ToObject(typeof(TPropertyEnum), property);
            // The as operator yields null when CacheData is a different type, so the wrapped
            // object's CacheData must be exactly this generic CacheData shape for the lookup below
            // to run.
            var cacheData = _ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;

            // If the as cast above produced null, this call throws NullReferenceException.
            // Otherwise the result is whatever the cache returns for the converted key, and
            // nothing is memoized here, so each property read repeats both the conversion and the
            // lookup.
            return cacheData.GetPropertyValue<TConfigurationProperty>(propertyEnum);
		}

		/// <summary>
		/// Gets SecurityRights.AccessAllInteractionConferences.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AccessAllInteractionConferences 
		{
			get
			{
				// Passes code 1000, the lowest in the enum; GetPropertyValue turns it into
				// TPropertyEnum value 1000 and returns that cache entry as an inheritable bool
				// property.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AccessAllInteractionConferences);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AccessOwnedInteractionConferences.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AccessOwnedInteractionConferences 
		{
			get
			{
				// Reads the entry keyed by 1001, one above AccessAllInteractionConferences, so the
				// two getters always reach different cache entries.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AccessOwnedInteractionConferences);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AccountCodeVerification.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AccountCodeVerification 
		{
			get
			{
				// Code 1002 is converted to TPropertyEnum by number and looked up afresh on every
				// read of this property.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AccountCodeVerification);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AddIndividuals.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AddIndividuals 
		{
			get
			{
				// Uses code 1003; a TPropertyEnum lacking a member with value 1003 still converts,
				// and the outcome then rests on the cache lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AddIndividuals);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AddOrganizations.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AddOrganizations 
		{
			get
			{
				// Requests the entry for 1004 and returns it typed as
				// InheritableConfigurationProperty<TPropertyEnum, bool>.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AddOrganizations);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AgentPreferences.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AgentPreferences 
		{
			get
			{
				// Code 1005 flows through Enum.ToObject into the cache lookup; this class keeps no
				// copy of the result between calls.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AgentPreferences);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AlertAdministrator.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AlertAdministrator 
		{
			get
			{
				// Code 1007. This getter is declared before the one for 1006, which has no effect
				// because each getter selects its entry by code, not by position.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AlertAdministrator);
			}
		}

        /// <summary>
		/// Gets SecurityRights.AllowAccessToProblemReporter.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAccessToProblemReporter 
		{
			get
			{
				// Code 1006, the value between AgentPreferences (1005) and AlertAdministrator
				// (1007) in the enum.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAccessToProblemReporter);
			}
		}

        /// <summary>
		/// Gets SecurityRights.AllowEmailAccessViaTui.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowEmailAccessViaTui
		{
			get
			{
				// Converts 1012 to TPropertyEnum and reads that entry; codes 1008 to 1011 belong
				// to getters declared further down.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowEmailAccessViaTui);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowEmailAlerts.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowEmailAlerts 
		{
			get
			{
				// Looks up 1013 on the cache obtained from the wrapped configuration object.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowEmailAlerts);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowFaxAccessViaTui.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowFaxAccessViaTui 
		{
			get
			{
				// Passes 1014; the returned object is whatever the cache holds for TPropertyEnum
				// value 1014 at the moment of the read.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowFaxAccessViaTui);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowHandlerAlerts.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowHandlerAlerts 
		{
			get
			{
				// Reads entry 1015 through the shared conversion and lookup path.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowHandlerAlerts);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowIntercomChat.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowIntercomChat 
		{
			get
			{
				// Code 1016 becomes TPropertyEnum 1016 before the cache is asked for the
				// inheritable bool entry.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowIntercomChat);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowMiniMode.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowMiniMode 
		{
			get
			{
				// Uses 1017; this getter and AllowMemoAlerts (1018) reach adjacent codes.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowMiniMode);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowMemoAlerts.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowMemoAlerts 
		{
			get
			{
				// Reads the entry at 1018 through GetPropertyValue.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowMemoAlerts);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowMonitorColumns.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowMonitorColumns 
		{
			get
			{
				// Code 1019. The next number, 1020, is read by AllowMultipleCalls, declared much
				// later in the class.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowMonitorColumns);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowPersistentConnections.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowPersistentConnections 
		{
			get
			{
				// Passes 1021 to the cache lookup; the result's declared type is the same
				// inheritable bool property as every getter here.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowPersistentConnections);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowReceiveVoicemail.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowReceiveVoicemail 
		{
			get
			{
				// Looks up 1022, reconverting the code on each access.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowReceiveVoicemail);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowUserDefinedTelephoneNumberOnRemoteLogin.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowUserDefinedTelephoneNumberOnRemoteLogin 
		{
			get
			{
				// Code 1027; values 1023 to 1026 are read by getters declared elsewhere in the
				// class.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowUserDefinedTelephoneNumberOnRemoteLogin);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowVideo.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowVideo 
		{
			get
			{
				// Worked case for the conversion: 1028 becomes the TPropertyEnum value 1028, which
				// keys the cache read.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowVideo);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowVoiceMaiAccessViaTui.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowVoiceMaiAccessViaTui 
		{
			get
			{
				// Reads 1029; the getter name is matched to the enum member of the same spelling,
				// and the code comes from that member.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowVoiceMaiAccessViaTui);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowWorkgroupStats.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowWorkgroupStats 
		{
			get
			{
				// Code 1031; 1030 belongs to AllowAlertProgramming, declared further down.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowWorkgroupStats);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanCreateOptimizerActivityCodes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanCreateOptimizerActivityCodes 
		{
			get
			{
				// Passes 1036, the first of the optimizer activity-code entries, which this class
				// reaches at 1036, 1038, 1045 and 1060.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanCreateOptimizerActivityCodes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanCreateOptimizerDayClassifications.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanCreateOptimizerDayClassifications 
		{
			get
			{
				// Uses 1133 even though it sits among getters for codes near 1036; the lookup
				// depends only on the enum value.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanCreateOptimizerDayClassifications);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanCreateSchedulingUnits.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanCreateSchedulingUnits 
		{
			get
			{
				// Reads 1130; CanDeleteSchedulingUnits uses the neighbouring code 1129.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanCreateSchedulingUnits);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanDeleteOptimizerActivityCodes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanDeleteOptimizerActivityCodes 
		{
			get
			{
				// Code 1038 goes through the same conversion before the cache is queried.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanDeleteOptimizerActivityCodes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanDeleteOptimizerDayClassifications.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanDeleteOptimizerDayClassifications 
		{
			get
			{
				// Reads entry 1134, the code just above CanCreateOptimizerDayClassifications
				// (1133).
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanDeleteOptimizerDayClassifications);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanDeleteSchedulingUnits.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanDeleteSchedulingUnits 
		{
			get
			{
				// Passes 1129, one below CanCreateSchedulingUnits.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanDeleteSchedulingUnits);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanModifyOptimizerActivityCodes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanModifyOptimizerActivityCodes 
		{
			get
			{
				// Code 1045 is converted and looked up; the class adds no logic beyond that.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanModifyOptimizerActivityCodes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanModifyOptimizerDayClassifications.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanModifyOptimizerDayClassifications 
		{
			get
			{
				// Reads 1132 from the cache, between the view (1131) and create (1133)
				// day-classification codes.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanModifyOptimizerDayClassifications);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanModifyOptimizerStatusActivityTypeMapping.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanModifyOptimizerStatusActivityTypeMapping 
		{
			get
			{
				// Uses 1046, one above CanModifyOptimizerActivityCodes (1045).
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanModifyOptimizerStatusActivityTypeMapping);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanViewOptimizerDayClassifications.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanViewOptimizerDayClassifications 
		{
			get
			{
				// Code 1131 is converted to TPropertyEnum and looked up on each read.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanViewOptimizerDayClassifications);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanUserInteractionRecorderSelector.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanUserInteractionRecorderSelector 
		{
			get
			{
				// Reads 1059; the property name is kept exactly as the enum member spells it.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanUserInteractionRecorderSelector);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanViewOptimizerActivityCodes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanViewOptimizerActivityCodes 
		{
			get
			{
				// Passes 1060 to the shared lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanViewOptimizerActivityCodes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanViewOptimizerStatusActivityTypeMapping.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanViewOptimizerStatusActivityTypeMapping 
		{
			get
			{
				// Code 1061; the matching modify entry is 1046.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanViewOptimizerStatusActivityTypeMapping);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CustomizeClient.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CustomizeClient 
		{
			get
			{
				// Reads the entry keyed by 1062.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CustomizeClient);
			}
		}

		/// <summary>
		/// Gets SecurityRights.DebugHandlers.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> DebugHandlers 
		{
			get
			{
				// Uses 1063; the result comes straight from the cache with no defaulting here.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_DebugHandlers);
			}
		}

		/// <summary>
		/// Gets SecurityRights.DeleteIndividuals.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> DeleteIndividuals 
		{
			get
			{
				// Code 1064 becomes TPropertyEnum 1064 for the lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_DeleteIndividuals);
			}
		}

		/// <summary>
		/// Gets SecurityRights.DeleteOrganizations.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> DeleteOrganizations 
		{
			get
			{
				// Reads 1065, one above DeleteIndividuals.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_DeleteOrganizations);
			}
		}

		/// <summary>
		/// Gets SecurityRights.DirectoryAdmin.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> DirectoryAdmin 
		{
			get
			{
				// Passes 1066 through Enum.ToObject and on to the cache.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_DirectoryAdmin);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ExecuteLongRunningQueries.
        /// Deprecated: ExecuteLongRunningQueries is no longer used.
		/// </summary> 
        [Obsolete("ExecuteLongRunningQueries is no longer used.")]
		public InheritableConfigurationProperty<TPropertyEnum, bool> ExecuteLongRunningQueries 
		{
			get
			{
				// Reads code 1067. Because the property carries the Obsolete attribute, callers
				// outside obsolete code get a warning, but the lookup itself runs like any other.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ExecuteLongRunningQueries);
			}
		}

		/// <summary>
		/// Gets SecurityRights.FollowMe.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> FollowMe 
		{
			get
			{
				// Code 1068 is converted and fetched on every access.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_FollowMe);
			}
		}

		/// <summary>
		/// Gets SecurityRights.HavePrivateContacts.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> HavePrivateContacts 
		{
			get
			{
				// Reads entry 1069.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_HavePrivateContacts);
			}
		}

		/// <summary>
		/// Gets SecurityRights.IPPhoneProvisioningAdmin.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> IPPhoneProvisioningAdmin 
		{
			get
			{
				// Uses 1070; 1071 belongs to LockPolicySets, declared near the end.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_IPPhoneProvisioningAdmin);
			}
		}

		/// <summary>
		/// Gets SecurityRights.LoginCampaign.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> LoginCampaign 
		{
			get
			{
				// Passes 1072 to the shared path.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_LoginCampaign);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ManageHandlers.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ManageHandlers 
		{
			get
			{
				// Code 1073 is looked up in the cache obtained from the wrapped object.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ManageHandlers);
			}
		}

		/// <summary>
		/// Gets SecurityRights.MobileOfficeUser.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> MobileOfficeUser 
		{
			get
			{
				// Reads 1074.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_MobileOfficeUser);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyConfigurationChangeAuditing.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyConfigurationChangeAuditing 
		{
			get
			{
				// Code 1075; its view counterpart, ViewConfigurationChangeAuditing, reads 1110.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyConfigurationChangeAuditing);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyConfigurationGeneral.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyConfigurationGeneral 
		{
			get
			{
				// Reads 1076; the matching view getter uses 1111, 35 codes higher, the same offset
				// as the other modify and view configuration pairs here.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyConfigurationGeneral);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyConfigurationHTTPServer.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyConfigurationHTTPServer 
		{
			get
			{
				// Passes 1077; ViewConfigurationHTTPServer uses 1112.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyConfigurationHTTPServer);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyConfigurationOutboundServers.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyConfigurationOutboundServers 
		{
			get
			{
				// Code 1078, paired with the view entry at 1113.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyConfigurationOutboundServers);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyConfigurationPhoneNumberTypes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyConfigurationPhoneNumberTypes 
		{
			get
			{
				// Reads 1079; the view entry for phone number types is 1114.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyConfigurationPhoneNumberTypes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyConfigurationPreviewCallBehavior.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyConfigurationPreviewCallBehavior 
		{
			get
			{
				// Uses 1080, the last of the modify-configuration run, paired with 1115.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyConfigurationPreviewCallBehavior);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyIndividuals.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyIndividuals 
		{
			get
			{
				// Code 1081 converts to TPropertyEnum 1081 for the lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyIndividuals);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyInteractions 
		{
			get
			{
				// Reads entry 1082.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyOrganizations.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyOrganizations 
		{
			get
			{
				// Passes 1083, one above ModifyInteractions.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyOrganizations);
			}
		}

		/// <summary>
		/// Gets SecurityRights.OutlookTuiUser.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> OutlookTuiUser 
		{
			get
			{
				// Code 1084 through the shared conversion and lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_OutlookTuiUser);
			}
		}

		/// <summary>
		/// Gets SecurityRights.PrivateCalls.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> PrivateCalls 
		{
			get
			{
				// Reads 1085 from the cache.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_PrivateCalls);
			}
		}

		/// <summary>
		/// Gets SecurityRights.PublishHandlers.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> PublishHandlers 
		{
			get
			{
				// Uses 1086; it does not depend on ManageHandlers (1073), because each getter
				// reads its own entry independently.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_PublishHandlers);
			}
		}

		/// <summary>
		/// Gets SecurityRights.RemoteControl.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> RemoteControl 
		{
			get
			{
				// Code 1087 is fetched on every read.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_RemoteControl);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ReporterAdministrator.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ReporterAdministrator 
		{
			get
			{
				// Reads 1088.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ReporterAdministrator);
			}
		}

		/// <summary>
		/// Gets SecurityRights.RequireForcedAuthorizationCode.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> RequireForcedAuthorizationCode 
		{
			get
			{
				// Passes 1089 to GetPropertyValue.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_RequireForcedAuthorizationCode);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowAssistanceButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowAssistanceButton 
		{
			get
			{
				// Code 1090 starts the run of Show… entries, which runs to 1106, with 1107 and
				// 1108 used by other getters in between.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowAssistanceButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowCoachButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowCoachButton 
		{
			get
			{
				// Reads 1091.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowCoachButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowDisconnectButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowDisconnectButton 
		{
			get
			{
				// Uses 1092; CanDisconnectInteractions reads a separate entry at 1039.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowDisconnectButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowHoldButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowHoldButton 
		{
			get
			{
				// Code 1093; CanPutInteractionsOnHold is a distinct entry at 1053.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowHoldButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowJoinButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowJoinButton 
		{
			get
			{
				// Reads 1094.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowJoinButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowListenButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowListenButton 
		{
			get
			{
				// Passes 1095.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowListenButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowMuteButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowMuteButton 
		{
			get
			{
				// Code 1096 is converted and looked up.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowMuteButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowPauseButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowPauseButton 
		{
			get
			{
				// Reads 1098; 1097 is read by ShowParkButton, declared further down.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowPauseButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowPickupButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowPickupButton 
		{
			get
			{
				// Uses 1099.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowPickupButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowPrivateButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowPrivateButton 
		{
			get
			{
				// Code 1100.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowPrivateButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowRecordButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowRecordButton 
		{
			get
			{
				// Reads 1101; CanRecordInteractions is a separate entry at 1054.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowRecordButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowSecureInputButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowSecureInputButton 
		{
			get
			{
				// Passes 1102.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowSecureInputButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowSecureRecordingPauseButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowSecureRecordingPauseButton 
		{
			get
			{
				// Code 1103 through the shared lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowSecureRecordingPauseButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowTransferButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowTransferButton 
		{
			get
			{
				// Reads 1104.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowTransferButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowVoicemailButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowVoicemailButton 
		{
			get
			{
				// Uses 1105; 1106, for ShowWorkgroupsProfilesTab, is read much later in the class.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowVoicemailButton);
			}
		}

		/// <summary>
		/// Gets SecurityRights.TraceConfiguration.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> TraceConfiguration 
		{
			get
			{
				// Code 1107.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_TraceConfiguration);
			}
		}

		/// <summary>
		/// Gets SecurityRights.TrackerAdministrator.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> TrackerAdministrator 
		{
			get
			{
				// Reads 1108.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_TrackerAdministrator);
			}
		}

		/// <summary>
		/// Gets SecurityRights.UseTiffForFaxes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> UseTiffForFaxes 
		{
			get
			{
				// Passes 1109 to the cache lookup.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_UseTiffForFaxes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewConfigurationChangeAuditing.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewConfigurationChangeAuditing 
		{
			get
			{
				// Code 1110, the view half of the pair whose modify entry is 1075.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewConfigurationChangeAuditing);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewConfigurationGeneral.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewConfigurationGeneral 
		{
			get
			{
				// Reads 1111, paired with ModifyConfigurationGeneral at 1076.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewConfigurationGeneral);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewConfigurationHTTPServer.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewConfigurationHTTPServer 
		{
			get
			{
				// Uses 1112.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewConfigurationHTTPServer);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewConfigurationOutboundServers.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewConfigurationOutboundServers 
		{
			get
			{
				// Code 1113.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewConfigurationOutboundServers);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewConfigurationPhoneNumberTypes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewConfigurationPhoneNumberTypes 
		{
			get
			{
				// Reads 1114.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewConfigurationPhoneNumberTypes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewConfigurationPreviewCallBehavior.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewConfigurationPreviewCallBehavior 
		{
			get
			{
				// Passes 1115, the last of the view-configuration run.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewConfigurationPreviewCallBehavior);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowAgentRules.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAgentRules 
		{
			get
			{
				// Reads code 1008, though it is declared after the 1110s; its place in the class
				// does not affect which entry is returned.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAgentRules);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ForceUserLogout.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ForceUserLogout 
		{
			get
			{
				// Code 1149, converted to TPropertyEnum 1149 and looked up on each read.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ForceUserLogout);
			}
		}

        /// <summary>
        /// Gets SecurityRights.AllowAgentScheduleBidding.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAgentScheduleBidding
        {
            get
            {
                // Reads 1009, one above AllowAgentRules.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAgentScheduleBidding);
            }
        }

        /// <summary>
        /// Gets SecurityRights.CanAccessOptimizerShiftTrading.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> CanAccessOptimizerShiftTrading
        {
            get
            {
                // Uses 1139, which lies after the unused 1136 and 1137.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanAccessOptimizerShiftTrading);
            }
        }

        /// <summary>
        /// Gets SecurityRights.CanSubmitTimeOff.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> CanSubmitTimeOff
        {
            get
            {
                // Code 1138, the first value after the gap in the numbering.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanSubmitTimeOff);
            }
        }

	    /// <summary>
	    /// Gets SecurityRights.AllowAgentSeeRelativeRank.	
	    /// </summary> 
	    public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAgentSeeRelativeRank
	    {
	        get
	        {
	            // Reads 1010.
	            return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAgentSeeRelativeRank);
	        }
	    }

	    /// <summary>
	    /// Gets SecurityRights.AllowAgentSeeOwnRank.	
	    /// </summary> 
	    public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAgentSeeOwnRank
	    {
	        get
	        {
	            // Passes 1011.
	            return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAgentSeeOwnRank);
	        }
	    }

	    /// <summary>
        /// Gets SecurityRights.AllowMultipleCalls.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> AllowMultipleCalls
        {
            get
            {
                // Code 1020, between AllowMonitorColumns (1019) and AllowPersistentConnections
                // (1021).
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowMultipleCalls);
            }
        }

		/// <summary>
		/// Gets SecurityRights.AllowRelatedInteractionsPage.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowRelatedInteractionsPage 
		{
			get
			{
				// Reads 1023.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowRelatedInteractionsPage);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanCoachInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanCoachInteractions 
		{
			get
			{
				// Uses 1032; ShowCoachButton is a separate entry at 1091.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanCoachInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanCreateAlertSets.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanCreateAlertSets 
		{
			get
			{
				// Code 1034.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanCreateAlertSets);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanCreateQuestionnaireDirectories.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanCreateQuestionnaireDirectories 
		{
			get
			{
				// Reads 1037.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanCreateQuestionnaireDirectories);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanDisconnectInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanDisconnectInteractions 
		{
			get
			{
				// Passes 1039.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanDisconnectInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanInitiateSecureInput.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanInitiateSecureInput 
		{
			get
			{
				// Code 1040; ShowSecureInputButton reads 1102.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanInitiateSecureInput);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanForceSubscribeAlertSets.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanForceSubscribeAlertSets 
		{
			get
			{
				// Reads 1041.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanForceSubscribeAlertSets);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanJoinInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanJoinInteractions 
		{
			get
			{
				// Uses 1042.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanJoinInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanMuteInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanMuteInteractions 
		{
			get
			{
				// Code 1047.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanMuteInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanOverrideFinishedScorecards.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanOverrideFinishedScorecards 
		{
			get
			{
				// Reads 1049.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanOverrideFinishedScorecards);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanPauseInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanPauseInteractions 
		{
			get
			{
				// Passes 1051.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanPauseInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanPickupInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanPickupInteractions 
		{
			get
			{
				// Code 1052.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanPickupInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanPutInteractionsOnHold.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanPutInteractionsOnHold 
		{
			get
			{
				// Reads 1053.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanPutInteractionsOnHold);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanRecordInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanRecordInteractions 
		{
			get
			{
				// Uses 1054.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanRecordInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanRequestAssistanceFromSupervisor.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanRequestAssistanceFromSupervisor 
		{
			get
			{
				// Code 1055; ShowAssistanceButton reads its own entry at 1090.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanRequestAssistanceFromSupervisor);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanSecureRecordingPauseInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanSecureRecordingPauseInteractions 
		{
			get
			{
				// Reads 1056.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanSecureRecordingPauseInteractions);
			}
		}


		/// <summary>
		/// Gets SecurityRights.CanShareAlertSets.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanShareAlertSets 
		{
			get
			{
				// Code 1035, one above CanCreateAlertSets (1034).
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanShareAlertSets);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanTransferInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanTransferInteractions 
		{
			get
			{
				// Reads 1057.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanTransferInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanTransferInteractionsToVoicemail.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanTransferInteractionsToVoicemail 
		{
			get
			{
				// Uses 1058.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanTransferInteractionsToVoicemail);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanConferenceCalls.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanConferenceCalls 
		{
			get
			{
				// Code 1033.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanConferenceCalls);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanListenInOnInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanListenInOnInteractions 
		{
			get
			{
				// Reads 1043.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanListenInOnInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanOrbitQueue.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanOrbitQueue 
		{
			get
			{
				// Passes 1048.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanOrbitQueue);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanParkInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanParkInteractions 
		{
			get
			{
				// Code 1050; ShowParkButton reads 1097.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanParkInteractions);
			}
		}

        /// <summary>
        /// Gets SecurityRights.CanInitiateRecordingSnippet.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> CanInitiateRecordingSnippet
        {
            get
            {
                // Reads 1144.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanInitiateRecordingSnippet);
            }
        }

		/// <summary>
		/// Gets SecurityRights.AllowResponseManagement.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowResponseManagement 
		{
			get
			{
				// Uses 1024.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowResponseManagement);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowAlertProgramming.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAlertProgramming 
		{
			get
			{
				// Code 1030, the value skipped between AllowVoiceMaiAccessViaTui (1029) and
				// AllowWorkgroupStats (1031).
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAlertProgramming);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowParkButton.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowParkButton 
		{
			get
			{
				// Reads 1097, the code absent from the ShowPauseButton and ShowPickupButton run.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowParkButton);
			}
		}

        /// <summary>
        /// Gets SecurityRights.ShowRecordingSnippetButton.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> ShowRecordingSnippetButton
        {
            get
            {
                // Code 1145, one above CanInitiateRecordingSnippet.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowRecordingSnippetButton);
            }
        }

		/// <summary>
		/// Gets SecurityRights.AllowSpeedDials.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowSpeedDials 
		{
			get
			{
				// Reads 1025.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowSpeedDials);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowStatusNotes.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowStatusNotes 
		{
			get
			{
				// Uses 1026.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowStatusNotes);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ShowWorkgroupsProfilesTab.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ShowWorkgroupsProfilesTab 
		{
			get
			{
				// Code 1106.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ShowWorkgroupsProfilesTab);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewInteractionDetails.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewInteractionDetails 
		{
			get
			{
				// Reads 1116.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewInteractionDetails);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyCampaignAgentlessCallingType.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyCampaignAgentlessCallingType 
		{
			get
			{
				// Passes 1117, the first of the ViewModify… run that ends at 1127.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyCampaignAgentlessCallingType);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyCampaignAutomaticTimeZoneMapping.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyCampaignAutomaticTimeZoneMapping 
		{
			get
			{
				// Code 1118.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyCampaignAutomaticTimeZoneMapping);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyCampaignLineSettings.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyCampaignLineSettings 
		{
			get
			{
				// Reads 1119.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyCampaignLineSettings);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyCampaignMaxLines.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyCampaignMaxLines 
		{
			get
			{
				// Uses 1120.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyCampaignMaxLines);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyCampaignStatus.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyCampaignStatus 
		{
			get
			{
				// Code 1121.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyCampaignStatus);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyContactListDataQuery.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyContactListDataQuery 
		{
			get
			{
				// Reads 1122.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyContactListDataQuery);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyCustomHandlerActions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyCustomHandlerActions 
		{
			get
			{
				// Passes 1123.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyCustomHandlerActions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyDatabaseConnections.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyDatabaseConnections 
		{
			get
			{
				// Code 1124.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyDatabaseConnections);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyDncSources.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyDncSources 
		{
			get
			{
				// Reads 1125.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyDncSources);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyEventLog.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyEventLog 
		{
			get
			{
				// Uses 1126.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyEventLog);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewModifyTimeZoneMapData.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewModifyTimeZoneMapData 
		{
			get
			{
				// Code 1127, the last of the ViewModify… run.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewModifyTimeZoneMapData);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ViewOtherPeoplesPrivateInteractions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ViewOtherPeoplesPrivateInteractions 
		{
			get
			{
				// Reads 1128.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ViewOtherPeoplesPrivateInteractions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanManageClientTemplates.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanManageClientTemplates 
		{
			get
			{
				// Code 1044.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanManageClientTemplates);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CanPublishProcess.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CanPublishProcess 
		{
			get
			{
				// Reads 1135, the last code before the gap at 1136 and 1137.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CanPublishProcess);
			}
		}

		/// <summary>
		/// Gets SecurityRights.LockPolicySets.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> LockPolicySets 
		{
			get
			{
				// Uses 1071.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_LockPolicySets);
			}
		}

		/// <summary>
		/// Gets SecurityRights.RunContactListPredefinedActions.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> RunContactListPredefinedActions 
		{
			get
			{
				// Code 1140.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_RunContactListPredefinedActions);
			}
		}

		/// <summary>
		/// Gets SecurityRights.CreateModifyCampaignGroup.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> CreateModifyCampaignGroup 
		{
			get
			{
				// Reads 1141.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CreateModifyCampaignGroup);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyCampaignGroupSequence.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyCampaignGroupSequence 
		{
			get
			{
				// Passes 1142.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyCampaignGroupSequence);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ManualTransitionSequence.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ManualTransitionSequence 
		{
			get
			{
				// Code 1143.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ManualTransitionSequence);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ContactListRecordOwnershipControl.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ContactListRecordOwnershipControl 
		{
			get
			{
				// Reads 1146.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ContactListRecordOwnershipControl);
			}
		}

		/// <summary>
		/// Gets SecurityRights.ModifyBaseScriptAgentComplianceOverride.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> ModifyBaseScriptAgentComplianceOverride 
		{
			get
			{
				// Uses 1147.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_ModifyBaseScriptAgentComplianceOverride);
			}
		}

		/// <summary>
		/// Gets SecurityRights.AllowAgentComplianceOverride.	
		/// </summary> 
		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowAgentComplianceOverride 
		{
			get
			{
				// Code 1148; it is read independently of ModifyBaseScriptAgentComplianceOverride
				// at 1147.
				return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_AllowAgentComplianceOverride);
			}
		}

        /// <summary>
        /// Gets SecurityRights.DataExtractorJobAdmin.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> DataExtractorJobAdmin
        {
            get
            {
                // Reads 1150.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_DataExtractorJobAdmin);
            }
        }

        /// <summary>
        /// Gets SecurityRights.CloudWorkforceEngagementAdministrator.	
        /// </summary> 
        public InheritableConfigurationProperty<TPropertyEnum, bool> CloudWorkforceEngagementAdministrator
        {
            get
            {
                // Passes 1151, the highest code, which is converted to the TPropertyEnum value
                // 1151 for the cache lookup.
                return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.SecurityRights_CloudWorkforceEngagementAdministrator);
            }
        }
	}
}
