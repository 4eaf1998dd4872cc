namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
	/// <summary>
	/// An internal enum for the names of the different config areas.
	/// </summary>
	internal enum InternalAdminObjectType
	{
		/// <summary>
		/// Members without explicit values number by position, so new entries go at the end or
		/// after a pinned value, never in the middle.
		/// </summary>
		None,

		User,

		Workgroup,

		Role,

		Station,

		Skill,

		Action,

		PasswordPolicy,

		StationTemplate,

		System,

		LicenseAllocation,

		FeatureLicense,

		// SmdiPort is no longer persistent.
		SmdiPort,

		/// <summary>
		/// Pinned to 14 so the values after SmdiPort keep their numbers regardless of the members
		/// listed before it.
		/// </summary>
		QueueColumn = 14,

		Site,

		WrapUpCode,

		AccountCode,

		AttendantConfiguration,

		AudioSource,

		CustomButton,

		/// <summary>
		/// Not Supported
		/// </summary>
		FeedbackSurvey,

		DialerWorkflow,

		/// <summary>
		/// Not Supported
		/// </summary>
		EFaq,

		/// <summary>
		/// Not Supported
		/// </summary>
		FeedbackSurveyGroup,

		/// <summary>
		/// ResponseManagementDocumentItem.
		/// </summary>
		ChatFile,

		/// <summary>
		/// ResponseManagementDocumentItem.
		/// </summary>
		ChatMessage,

		InteractionProcessorTable,

		/// <summary>
		/// ResponseManagementDocumentItem.
		/// </summary>
		ChatUrl,

		Line,

		MiscellaneousItem,

		OptimizerSchedulingUnit,

		PhoneNumberClassification,

		RecorderCategory,

		RecorderQuestionnaire,

		Report,

		/// <summary>
		/// ResponseManagementDocument.
		/// </summary>
		ResponseManagementDocument,

		/// <summary>
		/// ResponseManagementDocumentItem.
		/// </summary>
		StatusMessage,

		InteractionClientPlugin,

		OfficeCommunicationServerActiveDirectory,

		OfficeCommunicationServerStatusMessage,

		DialerCampaign,

		DialerRuleSet,

		DialerStageSet,

		DialerSchedule,

		DialerODS,

		DialerZoneSet,

		DialerPolicySet,

		DialerFilter,

		DialerConnection,

		DialerManager,

		DialerSystem,

		DialerSkillSet,

		DialerPhoneNumberType,

		DialerContactColumn,

		DialerTimezoneMapDataset,

		DialerDNCSource,

		DialerBaseScript,

		DialerBaseScriptPage,

		DialerContactList,

		AnalyzerKeywordSet,

		AnalyzerKeyword,
		
		RecorderConfiguration,

		AttendantEmailProfile,

		AttendantInboundProfile,

		AttendantOperatorProfile,

		AttendantOutboundProfile,

		ClientConfigurationTemplate,

		FaxGroup,

		Handler,

		LineGroup,

		Location,

		PagingCarrier,

		ReportLog,

		Schedule,

		ServerParameter,

		SmsBroker,

		StationGroup,

		StatusColumn,
		
		/// <summary>
		/// Pinned to 80; VoiceModule and every later member take their numbers from here, so
		/// inserting entries above it does not shift them.
		/// </summary>
		VoiceModule = 80,

		WrapUpCategory,

		InitializationFunction,

		/// <summary>
		/// Unsupported in ProtocolVersion 7.0.
		/// </summary>
		InteractionConferenceRoom,

		/// <summary>
		/// Unsupported in ProtocolVersion 7.0.
		/// </summary>
		StructuredParameter,
		
		/// <summary>
		/// Unsupported in ProtocolVersion 7.0.
		/// </summary>
		SystemParameter,

		ContactListSource,

		WebServicesParameter,

		Accumulator,

		DefaultStation,

		DefaultUser,

		InteractionProcessAutomationProcess,

		AccessControlGroup,

		HistoricalReport,

		DefaultLocation,

		AccountCodesConfiguration,

		ManagedPhone,

		ManagedPhoneTemplate,

		ManagedPhoneRegistrationGroup,

		ManagedPhoneRingSet,

		ICDataSourceList,

		DialerCallListAcl,

		DialerCampaignAcl,

		DialerPolicySetAcl,

		DialerRuleSetAcl,

		DialerScheduleAcl,

		DialerScriptAcl,

		DialerSkillSetAcl,

		DialerStageSetAcl,

		DialerZoneSetAcl,

		SalesforceCtiConfiguration,

		SalesforceCtiAttributeMapConfiguration,

		SelectionRuleList,

		LyncPresenceSyncConfiguration,

		LyncPresenceSyncProfile,

		LyncPresenceSyncPresenceMapping,

		SipBridge,

		SecureInputForm,

		DnisMappings,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		ScheduleRecurrence,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		AcdMailbox,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		ManagedStationAppearance,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		ManagedSharedStationAppearance,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		ManagedExternalRegistrationAppearance,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		ManagedSharedStationTemplateAppearance,

		/// <summary>
		/// Supported as of ICServer 4.0 SU3.
		/// </summary>
		ManagedStationTemplateAppearance,

		ImageResourceCategory,

		ImageResource,

		RecordingBeepTone,

		LyncPresenceSyncAugmentation,

		LyncPresenceSyncProfileCondition,

		LyncPresenceSyncProfileConditionQualification,

		ProblemReporter,

		ClientTemplate,

		Layout,

		Position,

		ReportCategory,

		ReportMaster,

		ReportParameter,

		ReportSection,

		ReportCustomData,

		ReportFlexibleColumn,

		ReportSystemSetting,

		SkillCategory,

		StatisticGroup,

		SingleSignOnIdentityProvider,

		LoginAuthentication,

		ReportTable,

		MrcpServer,

		UpdateService,

		ServerReportConfiguration,

		ZenreFenBridge,

		ZenreFenBridgeConnector,

		ZenreFen,

		Analytics,

		AnalyticsDashboard,

		StreamingAudioMonitorProfile,

		WestE911,

		WidgetsConfiguration,

		LineSideOptions,

		ReportingParameters
	}
}
