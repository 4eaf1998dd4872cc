namespace PELMEDEX.IceLib.Configuration
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// UserAccessRightsProperties class.
    /// </summary>
    /// <typeparam name="TConfigurationObject">The ConfigurationObject for this UserAccessRightsProperties instance.</typeparam>
    /// <typeparam name="TPropertyEnum">The ConfigurationObjects Property enumerator.</typeparam>
    public class UserAccessRightsProperties<TConfigurationObject, TPropertyEnum>
        where TConfigurationObject : ConfigurationObject
        where TPropertyEnum : struct
    {
        #region Pulic Properties

        /// <summary>
        /// Gets the AccessRightsListAccountCodes property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ListAccountCodes
        {
            // Every getter below follows one pattern. It passes a Property id and the expected
            // property type to GetPropertyValue. When adding a right, the new Property member
            // needs a number that exists with the same meaning in TPropertyEnum.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ListAccountCodes); }
        }

        /// <summary>
        /// Gets the PhoneNumberClassifications property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PhoneNumberClassifications
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PhoneNumberClassifications); }
        }

        /// <summary>
        /// Gets the Follow Me PhoneNumberClassifications property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> FollowMePhoneNumberClassifications
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_FollowMePhoneNumberClassifications); }
        }

        /// <summary>
        /// Gets the Forward PhoneNumberClassifications property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ForwardPhoneNumberClassifications
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ForwardPhoneNumberClassifications); }
        }

        /// <summary>
        /// Gets the TUI PhoneNumberClassifications property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> TuiPhoneNumberClassifications
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_TuiPhoneNumberClassifications); }
        }

        /// <summary>
        /// Gets the Client ButtonsCollection property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ClientButtons
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ClientButtons); }
        }

        /// <summary>
        /// Gets the CreateOptimizerForecasts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateOptimizerForecasts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateOptimizerForecasts); }
        }

        /// <summary>
        /// Gets the DeleteOptimizerForecasts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteOptimizerForecasts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteOptimizerForecasts); }
        }

        /// <summary>
        /// Gets the EFaqs property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> EFaqs
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_EFaqs); }
        }

        /// <summary>
        /// Gets the Miscellaneous property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> Miscellaneous
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_Miscellaneous); }
        }

        /// <summary>
        /// Gets the ModifyFeedbackSurveys property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyFeedbackSurveys
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyFeedbackSurveys); }
        }

        /// <summary>
        /// Gets the ModifyRecorderQuestionnaires property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyRecorderQuestionnaires
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyRecorderQuestionnaires); }
        }

        /// <summary>
        /// Gets the InteractionClientPlugins property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> InteractionClientPlugins
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_InteractionClientPlugins); }
        }

        /// <summary>
        /// Gets the ResponseManagementDocuments property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ResponseManagementDocuments
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ResponseManagementDocuments); }
        }

        /// <summary>
        /// Gets the StatusMessages property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> StatusMessages
        {
            // This calls the same private GetPropertyValue as the other getters. The missing
            // "this." makes no difference.
            get { return GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_StatusMessages); }
        }

        /// <summary>
        /// Gets the ViewFeedbackSurveys property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewFeedbackSurveys
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewFeedbackSurveys); }
        }

        /// <summary>
        /// Gets the ViewOptimizerSchedulingUnits property value.
        /// </summary>
        [System.Obsolete("ViewOptimizerSchedulingUnits is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewOptimizerSchedulingUnits
        {
            // Although marked obsolete, this still resolves id 1594 through the cache like any
            // other right.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewOptimizerSchedulingUnits); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitIntradayMonitoring property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitIntradayMonitoring
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitIntradayMonitoring); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitSchedulePreferences property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitSchedulePreferences
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitSchedulePreferences); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitListRealTimeAdherence property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitListRealTimeAdherence
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitListRealTimeAdherence); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitListRealTimeAdherence property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitListRealTimeAdherence
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitListRealTimeAdherence); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitConfiguration property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitConfiguration
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitConfiguration); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitConfiguration property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitConfiguration
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitConfiguration); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitAgentConstraints property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitAgentConstraints
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitAgentConstraints); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitAgentConstraints property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitAgentConstraints
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitAgentConstraints); }
        }

        /// <summary>
        /// Gets the CreateSchedulingUnitAgentConstraints property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateSchedulingUnitAgentConstraints
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateSchedulingUnitAgentConstraints); }
        }

        /// <summary>
        /// Gets the DeleteSchedulingUnitAgentConstraints property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteSchedulingUnitAgentConstraints
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteSchedulingUnitAgentConstraints); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitAgentGroups property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitAgentGroups
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitAgentGroups); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitAgentGroups property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitAgentGroups
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitAgentGroups); }
        }

        /// <summary>
        /// Gets the CreateSchedulingUnitAgentGroups property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateSchedulingUnitAgentGroups
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateSchedulingUnitAgentGroups); }
        }

        /// <summary>
        /// Gets the DeleteSchedulingUnitAgentGroups property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteSchedulingUnitAgentGroups
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteSchedulingUnitAgentGroups); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitSchedules property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitSchedules
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitSchedules); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitSchedules property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitSchedules
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitSchedules); }
        }

        /// <summary>
        /// Gets the CreateSchedulingUnitSchedules property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateSchedulingUnitSchedules
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateSchedulingUnitSchedules); }
        }

        /// <summary>
        /// Gets the DeleteSchedulingUnitSchedules property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteSchedulingUnitSchedules
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteSchedulingUnitSchedules); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitShiftRotations property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitShiftRotations
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitShiftRotations); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitShiftRotations property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitShiftRotations
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitShiftRotations); }
        }

        /// <summary>
        /// Gets the CreateSchedulingUnitShiftRotations property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateSchedulingUnitShiftRotations
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateSchedulingUnitShiftRotations); }
        }

        /// <summary>
        /// Gets the DeleteSchedulingUnitShiftRotations property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteSchedulingUnitShiftRotations
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteSchedulingUnitShiftRotations); }
        }

        /// <summary>
        /// Gets the OptimizerViewShiftTrading property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> OptimizerViewShiftTrading
        {
            // The shift trading ids (1648 and 1649) were placed after the data source id. Their
            // numbers, not their position, decide which setting is read.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_OptimizerViewShiftTrading); }
        }

        /// <summary>
        /// Gets the OptimizerModifyShiftTrading property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> OptimizerModifyShiftTrading
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_OptimizerModifyShiftTrading); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitShifts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitShifts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitShifts); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitShifts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitShifts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitShifts); }
        }

        /// <summary>
        /// Gets the CreateSchedulingUnitShifts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateSchedulingUnitShifts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateSchedulingUnitShifts); }
        }

        /// <summary>
        /// Gets the DeleteSchedulingUnitShifts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteSchedulingUnitShifts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteSchedulingUnitShifts); }
        }

        /// <summary>
        /// Gets the ViewRecorderQuestionnaires property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewRecorderQuestionnaires
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewRecorderQuestionnaires); }
        }

        /// <summary>
        /// Gets the ViewUserInteractionHistoryProperty value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewUserInteractionHistory
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewUserInteractionHistory); }
        }

        /// <summary>
        /// Gets the ViewLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewLineQueue); }
        }

        /// <summary>
        /// Gets the ViewReport property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewReport
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewReport); }
        }

        /// <summary>
        /// Gets the ViewStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewStationQueue); }
        }

        /// <summary>
        /// Gets the ViewUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewUserQueue); }
        }

        /// <summary>
        /// Gets the ViewWorkgroup property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewWorkgroup
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewWorkgroup); }
        }

        /// <summary>
        /// Gets the ViewSchedulingUnitTimeoffRequests property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSchedulingUnitTimeoffRequests
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSchedulingUnitTimeoffRequests); }
        }

        /// <summary>
        /// Gets the ModifySchedulingUnitTimeoffRequests property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifySchedulingUnitTimeoffRequests
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifySchedulingUnitTimeoffRequests); }
        }

        /// <summary>
        /// Gets the CreateSchedulingUnitTimeoffRequests property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CreateSchedulingUnitTimeoffRequests
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CreateSchedulingUnitTimeoffRequests); }
        }

        /// <summary>
        /// Gets the DeleteSchedulingUnitTimeoffRequests property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DeleteSchedulingUnitTimeoffRequests
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DeleteSchedulingUnitTimeoffRequests); }
        }

        /// <summary>
        /// Gets the ActivateOthers property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ActivateOthers
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ActivateOthers); }
        }

        /// <summary>
        /// Gets the ActivateSelf property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ActivateSelf
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ActivateSelf); }
        }

        /// <summary>
        /// Gets the CanEditAccessRights property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, bool> CanEditAccessRights
        {
            // This is the only right read as a bool rather than as a collection of ids. Its type
            // argument has to stay bool, matching the value stored for id 1502.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(Property.AccessRights_CanEditAccessRights); }
        }

        /// <summary>
        /// Gets the ChangeUserStatus property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ChangeUserStatus
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ChangeUserStatus); }
        }

        /// <summary>
        /// Gets the CoachLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CoachLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CoachLineQueue); }
        }

        /// <summary>
        /// Gets the CoachStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CoachStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CoachStationQueue); }
        }

        /// <summary>
        /// Gets the CoachUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CoachUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CoachUserQueue); }
        }

        /// <summary>
        /// Gets the CoachWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> CoachWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_CoachWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the DisconnectLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DisconnectLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DisconnectLineQueue); }
        }

        /// <summary>
        /// Gets the DisconnectStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DisconnectStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DisconnectStationQueue); }
        }

        /// <summary>
        /// Gets the DisconnectUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DisconnectUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DisconnectUserQueue); }
        }

        /// <summary>
        /// Gets the DisconnectWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> DisconnectWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_DisconnectWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the ViewHistoricalReports property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewHistoricalReports
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewHistoricalReports); }
        }

        /// <summary>
        /// Gets the InteractionConferenceRestrictRooms property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> InteractionConferenceRestrictRooms
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_InteractionConferenceRestrictRooms); }
        }

        /// <summary>
        /// Gets the HoldStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> HoldStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_HoldStationQueue); }
        }

        /// <summary>
        /// Gets the HoldUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> HoldUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_HoldUserQueue); }
        }

        /// <summary>
        /// Gets the JoinLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> JoinLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_JoinLineQueue); }
        }

        /// <summary>
        /// Gets the JoinStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> JoinStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_JoinStationQueue); }
        }

        /// <summary>
        /// Gets the JoinUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> JoinUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_JoinUserQueue); }
        }

        /// <summary>
        /// Gets the JoinWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> JoinWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_JoinWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the ViewLayoutList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewLayoutList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewLayoutList); }
        }

        /// <summary>
        /// Gets the ViewPositionsList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewPositionsList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewPositionsList); }
        }

        /// <summary>
        /// Gets the ListenLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ListenLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ListenLineQueue); }
        }

        /// <summary>
        /// Gets the ListenStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ListenStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ListenStationQueue); }
        }

        /// <summary>
        /// Gets the ListenUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ListenUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ListenUserQueue); }
        }

        /// <summary>
        /// Gets the ListenWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ListenWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ListenWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the LoginStation property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> LoginStation
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_LoginStation); }
        }

        /// <summary>
        /// Gets the ManageProcessList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ManageProcessList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ManageProcessList); }
        }

        /// <summary>
        /// Gets the ModifyAttendantEmailProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyAttendantEmailProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyAttendantEmailProfiles); }
        }

        /// <summary>
        /// Gets the ModifyAttendantInboundProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyAttendantInboundProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyAttendantInboundProfiles); }
        }

        /// <summary>
        /// Gets the ModifyAttendantOperatorProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyAttendantOperatorProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyAttendantOperatorProfiles); }
        }

        /// <summary>
        /// Gets the ModifyAttendantOutboundProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyAttendantOutboundProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyAttendantOutboundProfiles); }
        }

        /// <summary>
        /// Gets the ModifyOptimizerForecasts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyOptimizerForecasts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyOptimizerForecasts); }
        }

        /// <summary>
        /// Gets the MuteStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> MuteStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_MuteStationQueue); }
        }

        /// <summary>
        /// Gets the MuteUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> MuteUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_MuteUserQueue); }
        }

        /// <summary>
        /// Gets the ModifyCampaignsAgentlessCallingMode property value.
        /// </summary>
        [System.Obsolete("ModifyCampaignsAgentlessCallingMode is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyCampaignsAgentlessCallingMode
        {
            // Obsolete, but still read through id 1543. Removing the Property member would break
            // this getter.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyCampaignsAgentlessCallingMode); }
        }

        /// <summary>
        /// Gets the ModifyCampaignsAutomaticTimezoneMapping property value.
        /// </summary>
        [System.Obsolete("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyCampaignsAutomaticTimezoneMapping
        {
            // Obsolete, but still read through id 1544.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyCampaignsAutomaticTimezoneMapping); }
        }

        /// <summary>
        /// Gets the ModifyCampaignsLineSettings property value.
        /// </summary>
        [System.Obsolete("ModifyCampaignsLineSettings is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyCampaignsLineSettings
        {
            // Obsolete, but still read through id 1545.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyCampaignsLineSettings); }
        }

        /// <summary>
        /// Gets the ModifyCampaignList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyCampaignList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyCampaignList); }
        }

        /// <summary>
        /// Gets the ModifyCampaignsMaxLinesPerCampaign property value.
        /// </summary>
        [System.Obsolete("ModifyCampaignsMaxLinesPerCampaign is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyCampaignsMaxLinesPerCampaign
        {
            // Obsolete, but still read through id 1547.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyCampaignsMaxLinesPerCampaign); }
        }

        /// <summary>
        /// Gets the ModifyCampaignStatus property value.
        /// </summary>
        [System.Obsolete("ModifyCampaignStatus is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyCampaignStatus
        {
            // Obsolete, but still read through id 1548.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyCampaignStatus); }
        }

        /// <summary>
        /// Gets the ModifyPolicySetsBehaviorTypeCustomHandlers property value.
        /// </summary>
        [System.Obsolete("ModifyPolicySetsBehaviorTypeCustomHandler is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyPolicySetsBehaviorTypeCustomHandler
        {
            // Obsolete, but still read through id 1549.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyPolicySetsBehaviorTypeCustomHandler); }
        }

        /// <summary>
        /// Gets the ModifyPolicySetsBehaviorTypeEventLog property value.
        /// </summary>
        [System.Obsolete("ModifyPolicySetsBehaviorTypeEventLog is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyPolicySetsBehaviorTypeEventLog
        {
            // Obsolete, but still read through id 1550.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyPolicySetsBehaviorTypeEventLog); }
        }

        /// <summary>
        /// Gets the ModifyRuleSetsCustomHandler property value.
        /// </summary>
        [System.Obsolete("ModifyRuleSetsCustomHandler is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyRuleSetsCustomHandler
        {
            // Obsolete, but still read through id 1552.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyRuleSetsCustomHandler); }
        }

        /// <summary>
        /// Gets the ModifyRuleSetsEventLog property value.
        /// </summary>
        [System.Obsolete("ModifyRuleSetsEventLog is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ModifyRuleSetsEventLog
        {
            // Obsolete, but still read through id 1553.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ModifyRuleSetsEventLog); }
        }

        /// <summary>
        /// Gets the PickupLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PickupLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PickupLineQueue); }
        }

        /// <summary>
        /// Gets the PickupStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PickupStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PickupStationQueue); }
        }

        /// <summary>
        /// Gets the PickupUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PickupUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PickupUserQueue); }
        }

        /// <summary>
        /// Gets the PickupWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PickupWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PickupWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the PreviewEmailUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PreviewEmailUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PreviewEmailUserQueue); }
        }

        /// <summary>
        /// Gets the PreviewEmailWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> PreviewEmailWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_PreviewEmailWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the RecordLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> RecordLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_RecordLineQueue); }
        }

        /// <summary>
        /// Gets the SnipLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> SnipLineQueue
        {
            // The snip rights use the last ids, 1650 to 1653. Any new right needs a number not
            // already used in Property, and that number must mean the same setting in
            // TPropertyEnum.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_SnipLineQueue); }
        }

        /// <summary>
        /// Gets the RecordStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> RecordStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_RecordStationQueue); }
        }

        /// <summary>
        /// Gets the SnipStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> SnipStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_SnipStationQueue); }
        }

        /// <summary>
        /// Gets the RecordUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> RecordUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_RecordUserQueue); }
        }

        /// <summary>
        /// Gets the SnipUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> SnipUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_SnipUserQueue); }
        }

        /// <summary>
        /// Gets the RecordWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> RecordWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_RecordWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the SnipWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> SnipWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_SnipWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the SubstituteQueueControlColumns property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> SubstituteQueueControlColumns
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_SubstituteQueueControlColumns); }
        }

        /// <summary>
        /// Gets the TransferLineQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> TransferLineQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_TransferLineQueue); }
        }

        /// <summary>
        /// Gets the TransferStationQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> TransferStationQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_TransferStationQueue); }
        }

        /// <summary>
        /// Gets the TransferUserQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> TransferUserQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_TransferUserQueue); }
        }

        /// <summary>
        /// Gets the TransferWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> TransferWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_TransferWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the ViewModifyOptimizerAll property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewModifyOptimizerAll
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewModifyOptimizerAll); }
        }

        /// <summary>
        /// Gets the ViewAttendantEmailProfileInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantEmailProfileInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantEmailProfileInSearch); }
        }

        /// <summary>
        /// Gets the ViewAttendantEmailProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantEmailProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantEmailProfiles); }
        }

        /// <summary>
        /// Gets the ViewAttendantInboundProfileInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantInboundProfileInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantInboundProfileInSearch); }
        }

        /// <summary>
        /// Gets the ViewAttendantInboundProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantInboundProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantInboundProfiles); }
        }

        /// <summary>
        /// Gets the ViewAttendantOperatorProfileInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantOperatorProfileInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantOperatorProfileInSearch); }
        }

        /// <summary>
        /// Gets the ViewAttendantOperatorProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantOperatorProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantOperatorProfiles); }
        }

        /// <summary>
        /// Gets the ViewAttendantOutboundProfileInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantOutboundProfileInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantOutboundProfileInSearch); }
        }

        /// <summary>
        /// Gets the ViewAttendantOutboundProfiles property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewAttendantOutboundProfiles
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewAttendantOutboundProfiles); }
        }

        /// <summary>
        /// Gets the ViewCampaignsAgentlessCallingMode property value.
        /// </summary>
        [System.Obsolete("ViewCampaignsAgentlessCallingMode is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewCampaignsAgentlessCallingMode
        {
            // Obsolete, but still read through id 1583.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewCampaignsAgentlessCallingMode); }
        }

        /// <summary>
        /// Gets the ViewCampaignsAutomaticTimezoneMapping property value.
        /// </summary>
        [System.Obsolete("ViewCampaignsAutomaticTimezoneMapping is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewCampaignsAutomaticTimezoneMapping
        {
            // Obsolete, but still read through id 1584.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewCampaignsAutomaticTimezoneMapping); }
        }

        /// <summary>
        /// Gets the ViewCampaignsLineSettings property value.
        /// </summary>
        [System.Obsolete("ViewCampaignsLineSettings is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewCampaignsLineSettings
        {
            // Obsolete, but still read through id 1585.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewCampaignsLineSettings); }
        }

        /// <summary>
        /// Gets the ViewCampaignList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewCampaignList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewCampaignList); }
        }

        /// <summary>
        /// Gets the ViewCampaignsMaxLinesPerCampaign property value.
        /// </summary>
        [System.Obsolete("ViewCampaignsMaxLinesPerCampaign is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewCampaignsMaxLinesPerCampaign
        {
            // Obsolete, but still read through id 1587.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewCampaignsMaxLinesPerCampaign); }
        }

        /// <summary>
        /// Gets the ViewCampaignStatus property value.
        /// </summary>
        [System.Obsolete("ViewCampaignStatus is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewCampaignStatus
        {
            // Obsolete, but still read through id 1588.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewCampaignStatus); }
        }

        /// <summary>
        /// Gets the ViewGeneralDirectories property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewGeneralDirectories
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewGeneralDirectories); }
        }

        /// <summary>
        /// Gets the ViewIndividualStatistics property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewIndividualStatistics
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewIndividualStatistics); }
        }

        /// <summary>
        /// Gets the ViewOptimizerForecasts property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewOptimizerForecasts
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewOptimizerForecasts); }
        }

        /// <summary>
        /// Gets the ViewPolicySetsBehaviorTypeCustomHandlers property value.
        /// </summary>
        [System.Obsolete("ViewPolicySetsBehaviorTypeCustomHandler is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewPolicySetsBehaviorTypeCustomHandler
        {
            // Obsolete, but still read through id 1599.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewPolicySetsBehaviorTypeCustomHandler); }
        }

        /// <summary>
        /// Gets the ViewPolicySetsBehaviorTypeEventLog property value.
        /// </summary>
        [System.Obsolete("ViewPolicySetsBehaviorTypeEventLog is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewPolicySetsBehaviorTypeEventLog
        {
            // Obsolete, but still read through id 1600.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewPolicySetsBehaviorTypeEventLog); }
        }

        /// <summary>
        /// Gets the ViewProcessList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewProcessList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewProcessList); }
        }

        /// <summary>
        /// Gets the QueueControlColumns property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewQueueControlColumns
        {
            // The property is named ViewQueueControlColumns and reads id 1630,
            // AccessRights_ViewQueueControlColumns.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewQueueControlColumns); }
        }

        /// <summary>
        /// Gets the ViewRuleSetsCustomHandler property value.
        /// </summary>
        [System.Obsolete("ViewRuleSetsCustomHandler is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewRuleSetsCustomHandler
        {
            // Obsolete, but still read through id 1633.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewRuleSetsCustomHandler); }
        }

        /// <summary>
        /// Gets the ViewRuleSetsEventLog property value.
        /// </summary>
        [System.Obsolete("ViewRuleSetsEventLog is no longer used.")]
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewRuleSetsEventLog
        {
            // Obsolete, but still read through id 1634.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewRuleSetsEventLog); }
        }

        /// <summary>
        /// Gets the ViewSkillList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewSkillList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewSkillList); }
        }

        /// <summary>
        /// Gets the ViewStationGroups property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewStationGroups
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewStationGroups); }
        }

        /// <summary>
        /// Gets the ViewStationGroupsInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewStationGroupsInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewStationGroupsInSearch); }
        }

        /// <summary>
        /// Gets the ViewStationQueueInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewStationQueueInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewStationQueueInSearch); }
        }

        /// <summary>
        /// Gets the ViewStatusColumns property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewStatusColumns
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewStatusColumns); }
        }

        /// <summary>
        /// Gets the ViewWorkgroupQueue property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewWorkgroupQueue
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewWorkgroupQueue); }
        }

        /// <summary>
        /// Gets the ViewWorkgroupQueueInSearch property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewWorkgroupQueueInSearch
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewWorkgroupQueueInSearch); }
        }

        /// <summary>
        /// Gets the ViewWorkgroupStatistics property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewWorkgroupStatistics
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewWorkgroupStatistics); }
        }

        /// <summary>
        /// Gets the LaunchableProcessList property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> LaunchableProcessList
        {
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_LaunchableProcessList); }
        }

        /// <summary>
        /// Gets the AccessRights_ViewDataSource property value.
        /// </summary>
        public InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>> ViewDataSource
        {
            // Id 1647 comes after the workgroup ids in numeric order. Ids are not grouped by the
            // order of the getters in this file.
            get { return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, Collection<GroupedConfigurationId>>>(Property.AccessRights_ViewDataSource); }
        }

        #endregion //Pulic Properties

        #region Internal Methods

        /// <summary>
        /// Initializes a new instance of the UserAccessRightsProperties classes.
        /// </summary>
        internal UserAccessRightsProperties(TConfigurationObject configurationObject)
        {
            // Only the reference is kept. All reads are deferred to the getters, so the object
            // must still have its CacheData set when a property is read, not just when this
            // instance is built.
            _ConfigurationObject = configurationObject;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the indicated property value.
        /// </summary>
        private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(Property property) 
            where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
        {
            // Property and TPropertyEnum are different enum types, so the id is converted by its
            // number alone. For example, AccessRights_ViewDataSource (1647) becomes the
            // TPropertyEnum value 1647. Each number from 1500 to 1653 must therefore mean the same
            // setting in TPropertyEnum. Renumbering a Property member silently redirects its
            // getter to a different setting.
            var enumValue = (TPropertyEnum)System.Enum.ToObject(typeof(TPropertyEnum), property);
            // The "as" cast yields null when CacheData is not a CacheData built with these same
            // two type arguments. In that case the call below throws NullReferenceException
            // instead of an invalid cast error.
            var data = _ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;

            // The type argument names the property type expected for this id. It must agree with
            // how the cache stores that id. CanEditAccessRights (1502) reads a bool, while every
            // other getter reads a collection of GroupedConfigurationId.
            return data.GetPropertyValue<TConfigurationProperty>(enumValue);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The ConfigurationObject this UserAccessRights instance is contained by.
        /// </summary>
        private readonly TConfigurationObject _ConfigurationObject;

        #endregion

        #region Internal Enumerations

        /// <summary>
        /// The property enums for users.
        /// </summary>
        internal enum Property
        {
            /// <summary>
            /// The property Id for AccessRightsActivateOthers.
            /// </summary>
            AccessRights_ActivateOthers = 1500,
            /// <summary>
            /// The property Id for AccessRightsActivateSelf.
            /// </summary>
            AccessRights_ActivateSelf = 1501,
            /// <summary>
            /// The property Id for AccessRightsCanEditAccessRights.
            /// </summary>
            AccessRights_CanEditAccessRights = 1502,
            /// <summary>
            /// The property Id for AccessRightsChangeUserStatus.
            /// </summary>
            AccessRights_ChangeUserStatus = 1503,
            /// <summary>
            /// The property Id for AccessRightsClientButtons.
            /// </summary>
            AccessRights_ClientButtons = 1504,
            /// <summary>
            /// The property Id for AccessRightsCoachLineQueue.
            /// </summary>
            AccessRights_CoachLineQueue = 1505,
            /// <summary>
            /// The property Id for AccessRightsCoachStationQueue.
            /// </summary>
            AccessRights_CoachStationQueue = 1506,
            /// <summary>
            /// The property Id for AccessRightsCoachUserQueue.
            /// </summary>
            AccessRights_CoachUserQueue = 1507,
            /// <summary>
            /// The property Id for AccessRightsCoachWorkgroupQueue.
            /// </summary>
            AccessRights_CoachWorkgroupQueue = 1508,
            /// <summary>
            /// The property Id for AccessRightsCreateSchedulingUnitTimeoffRequests.
            /// </summary>
            AccessRights_CreateSchedulingUnitTimeoffRequests = 1509,
            /// <summary>
            /// The property Id for AccessRightsDeleteSchedulingUnitTimeoffRequests.
            /// </summary>
            AccessRights_DeleteSchedulingUnitTimeoffRequests = 1510,
            /// <summary>
            /// The property Id for AccessRightsDisconnectUserQueue.
            /// </summary>
            AccessRights_DisconnectUserQueue = 1511,
            /// <summary>
            /// The property Id for AccessRightsDisconnectLineQueue.
            /// </summary>
            AccessRights_DisconnectLineQueue = 1512,
            /// <summary>
            /// The property Id for AccessRightsDisconnectStationQueue.
            /// </summary>
            AccessRights_DisconnectStationQueue = 1513,
            /// <summary>
            /// The property Id for AccessRightsDisconnectWorkgroupQueue.
            /// </summary>
            AccessRights_DisconnectWorkgroupQueue = 1514,
            /// <summary>
            /// The property Id for AccessRightsEFaqs.
            /// </summary>
            AccessRights_EFaqs = 1515,
            /// <summary>
            /// The property Id for AccessRightsFollowMePhoneNumberClassifications.
            /// </summary>
            AccessRights_FollowMePhoneNumberClassifications = 1516,
            /// <summary>
            /// The property Id for AccessRightsForwardPhoneNumberClassifications.
            /// </summary>
            AccessRights_ForwardPhoneNumberClassifications = 1517,
            /// <summary>
            /// The property Id for AccessRightsViewHistoricalReports.
            /// </summary>
            AccessRights_ViewHistoricalReports = 1518,
            /// <summary>
            /// The property Id for AccessRightsHoldStationQueue.
            /// </summary>
            AccessRights_HoldStationQueue = 1519,
            /// <summary>
            /// The property Id for AccessRightsHoldUserQueue.
            /// </summary>
            AccessRights_HoldUserQueue = 1520,
            /// <summary>
            /// The property Id for AccessRightsInteractionConferenceRestrictRooms.
            /// </summary>
            AccessRights_InteractionConferenceRestrictRooms = 1521,
            /// <summary>
            /// The property Id for AccessRightsJoinLineQueue.
            /// </summary>
            AccessRights_JoinLineQueue = 1522,
            /// <summary>
            /// The property Id for AccessRightsJoinStationQueue.
            /// </summary>
            AccessRights_JoinStationQueue = 1523,
            /// <summary>
            /// The property Id for AccessRightsJoinUserQueue.
            /// </summary>
            AccessRights_JoinUserQueue = 1524,
            /// <summary>
            /// The property Id for AccessRightsJoinWorkgroupQueue.
            /// </summary>
            AccessRights_JoinWorkgroupQueue = 1525,
            /// <summary>
            /// The property Id for AccessRightsLaunchableProcessList.
            /// </summary>
            AccessRights_LaunchableProcessList = 1526,
            /// <summary>
            /// The property Id for AccessRightsListAccountCodes.
            /// </summary>
            AccessRights_ListAccountCodes = 1527,
            /// <summary>
            /// The property Id for AccessRightsListenLineQueue.
            /// </summary>
            AccessRights_ListenLineQueue = 1528,
            /// <summary>
            /// The property Id for AccessRightsListenStationQueue.
            /// </summary>
            AccessRights_ListenStationQueue = 1529,
            /// <summary>
            /// The property Id for AccessRightsListenUserQueue.
            /// </summary>
            AccessRights_ListenUserQueue = 1530,
            /// <summary>
            /// The property Id for AccessRightsListenWorkgroupQueue.
            /// </summary>
            AccessRights_ListenWorkgroupQueue = 1531,
            /// <summary>
            /// The property Id for AccessRightsLoginStation.
            /// </summary>
            AccessRights_LoginStation = 1532,
            /// <summary>
            /// The property Id for AccessRightsManageProcessList.
            /// </summary>
            AccessRights_ManageProcessList = 1533,
            /// <summary>
            /// The property Id for AccessRightsMiscellaneous.
            /// </summary>
            AccessRights_Miscellaneous = 1534,
            /// <summary>
            /// The property Id for AccessRightsModifyAttendantEmailProfiles.
            /// </summary>
            AccessRights_ModifyAttendantEmailProfiles = 1535,
            /// <summary>
            /// The property Id for AccessRightsModifyAttendantInboundProfiles.
            /// </summary>
            AccessRights_ModifyAttendantInboundProfiles = 1536,
            /// <summary>
            /// The property Id for AccessRightsModifyAttendantOperatorProfiles.
            /// </summary>
            AccessRights_ModifyAttendantOperatorProfiles = 1537,
            /// <summary>
            /// The property Id for AccessRightsModifyAttendantOutboundProfiles.
            /// </summary>
            AccessRights_ModifyAttendantOutboundProfiles = 1538,
            /// <summary>
            /// The property Id for AccessRightsModifyFeedbackSurveys.
            /// </summary>
            AccessRights_ModifyFeedbackSurveys = 1539,
            /// <summary>
            /// The property Id for AccessRightsModifyRecorderQuestionnaires.
            /// </summary>
            AccessRights_ModifyRecorderQuestionnaires = 1540,
            /// <summary>
            /// The property Id for AccessRightsMuteStationQueue.
            /// </summary>
            AccessRights_MuteStationQueue = 1541,
            /// <summary>
            /// The property Id for AccessRightsMuteUserQueue.
            /// </summary>
            AccessRights_MuteUserQueue = 1542,
            /// <summary>
            /// The property Id for AccessRightsModifyCampaignsAgentlessCallingMode.
            /// </summary>
            [System.Obsolete("ModifyCampaignsAgentlessCallingMode is no longer used.")]
            AccessRights_ModifyCampaignsAgentlessCallingMode = 1543,
            /// <summary>
            /// The property Id for AccessRightsModifyCampaignsAutomaticTimezoneMapping.
            /// </summary>
            [System.Obsolete("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
            AccessRights_ModifyCampaignsAutomaticTimezoneMapping = 1544,
            /// <summary>
            /// The property Id for AccessRightsModifyCampaignsLineSettings.
            /// </summary>
            [System.Obsolete("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
            AccessRights_ModifyCampaignsLineSettings = 1545,
            /// <summary>
            /// The property Id for AccessRightsModifyCampaignList.
            /// </summary>
            AccessRights_ModifyCampaignList = 1546,
            /// <summary>
            /// The property Id for AccessRightsModifyCampaignsMaxLinesPerCampaign.
            /// </summary>
            [System.Obsolete("ModifyCampaignsMaxLinesPerCampaign is no longer used.")]
            AccessRights_ModifyCampaignsMaxLinesPerCampaign = 1547,
            /// <summary>
            /// The property Id for AccessRightsModifyCampaignStatus.
            /// </summary>
            [System.Obsolete("ModifyCampaignStatus is no longer used.")]
            AccessRights_ModifyCampaignStatus = 1548,
            /// <summary>
            /// The property Id for AccessRightsModifyPolicySetsBehaviorTypeCustomHandler.
            /// </summary>
            [System.Obsolete("ModifyPolicySetsBehaviorTypeCustomHandler is no longer used.")]
            AccessRights_ModifyPolicySetsBehaviorTypeCustomHandler = 1549,
            /// <summary>
            /// The property Id for AccessRightsModifyPolicySetsBehaviorTypeEventLog.
            /// </summary>
            [System.Obsolete("ModifyPolicySetsBehaviorTypeEventLog is no longer used.")]
            AccessRights_ModifyPolicySetsBehaviorTypeEventLog = 1550,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitTimeoffRequests.
            /// </summary>
            AccessRights_ModifySchedulingUnitTimeoffRequests = 1551,
            /// <summary>
            /// The property Id for AccessRightsModifyRuleSetsCustomHandler.
            /// </summary>
            [System.Obsolete("ModifyRuleSetsCustomHandler is no longer used.")]
            AccessRights_ModifyRuleSetsCustomHandler = 1552,
            /// <summary>
            /// The property Id for AccessRightsModifyRuleSetsEventLog.
            /// </summary>
            [System.Obsolete("ModifyRuleSetsEventLog is no longer used.")]
            AccessRights_ModifyRuleSetsEventLog = 1553,
            /// <summary>
            /// The property Id for AccessRightsPhoneNumberClassifications.
            /// </summary>
            AccessRights_PhoneNumberClassifications = 1554,
            /// <summary>
            /// The property Id for AccessRightsPickupLineQueue.
            /// </summary>
            AccessRights_PickupLineQueue = 1555,
            /// <summary>
            /// The property Id for AccessRightsPickupStationQueue.
            /// </summary>
            AccessRights_PickupStationQueue = 1556,
            /// <summary>
            /// The property Id for AccessRightsPickupUserQueue.
            /// </summary>
            AccessRights_PickupUserQueue = 1557,
            /// <summary>
            /// The property Id for AccessRightsPickupWorkgroupQueue.
            /// </summary>
            AccessRights_PickupWorkgroupQueue = 1558,
            /// <summary>
            /// The property Id for AccessRightsPreviewEmailUserQueue.
            /// </summary>
            AccessRights_PreviewEmailUserQueue = 1559,
            /// <summary>
            /// The property Id for AccessRightsPreviewEmailWorkgroupQueue.
            /// </summary>
            AccessRights_PreviewEmailWorkgroupQueue = 1560,
            /// <summary>
            /// The property Id for AccessRightsInteractionClientPlugins.
            /// </summary>
            AccessRights_InteractionClientPlugins = 1561,
            /// <summary>
            /// The property Id for AccessRightsRecordLineQueue.
            /// </summary>
            AccessRights_RecordLineQueue = 1562,
            /// <summary>
            /// The property Id for AccessRightsRecordStationQueue.
            /// </summary>
            AccessRights_RecordStationQueue = 1563,
            /// <summary>
            /// The property Id for AccessRightsRecordUserQueue.
            /// </summary>
            AccessRights_RecordUserQueue = 1564,
            /// <summary>
            /// The property Id for AccessRightsRecordWorkgroupQueue.
            /// </summary>
            AccessRights_RecordWorkgroupQueue = 1565,
            /// <summary>
            /// The property Id for AccessRightsResponseManagementDocuments.
            /// </summary>
            AccessRights_ResponseManagementDocuments = 1566,
            /// <summary>
            /// The property Id for AccessRightsStatusMessages.
            /// </summary>
            AccessRights_StatusMessages = 1567,
            /// <summary>
            /// The property Id for AccessRightsSubstituteQueueControlColumns.
            /// </summary>
            AccessRights_SubstituteQueueControlColumns = 1568,
            /// <summary>
            /// The property Id for AccessRightsTransferLineQueue.
            /// </summary>
            AccessRights_TransferLineQueue = 1569,
            /// <summary>
            /// The property Id for AccessRightsTransferStationQueue.
            /// </summary>
            AccessRights_TransferStationQueue = 1570,
            /// <summary>
            /// The property Id for AccessRightsTransferUserQueue.
            /// </summary>
            AccessRights_TransferUserQueue = 1571,
            /// <summary>
            /// The property Id for AccessRightsTransferWorkgroupQueue.
            /// </summary>
            AccessRights_TransferWorkgroupQueue = 1572,
            /// <summary>
            /// The property Id for AccessRightsTuiPhoneNumberClassifications.
            /// </summary>
            AccessRights_TuiPhoneNumberClassifications = 1573,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantEmailProfileInSearch.
            /// </summary>
            AccessRights_ViewAttendantEmailProfileInSearch = 1574,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantEmailProfiles.
            /// </summary>
            AccessRights_ViewAttendantEmailProfiles = 1575,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantInboundProfileInSearch.
            /// </summary>
            AccessRights_ViewAttendantInboundProfileInSearch = 1576,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantInboundProfiles.
            /// </summary>
            AccessRights_ViewAttendantInboundProfiles = 1577,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantOperatorProfileInSearch.
            /// </summary>
            AccessRights_ViewAttendantOperatorProfileInSearch = 1578,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantOperatorProfiles.
            /// </summary>
            AccessRights_ViewAttendantOperatorProfiles = 1579,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantOutboundProfileInSearch.
            /// </summary>
            AccessRights_ViewAttendantOutboundProfileInSearch = 1580,
            /// <summary>
            /// The property Id for AccessRightsViewAttendantOutboundProfiles.
            /// </summary>
            AccessRights_ViewAttendantOutboundProfiles = 1581,
            /// <summary>
            /// The property Id for AccessRightsViewFeedbackSurveys.
            /// </summary>
            AccessRights_ViewFeedbackSurveys = 1582,
            /// <summary>
            /// The property Id for AccessRightsViewCampaignsAgentlessCallingMode.
            /// </summary>
            [System.Obsolete("ViewCampaignsAgentlessCallingMode is no longer used.")]
            AccessRights_ViewCampaignsAgentlessCallingMode = 1583,
            /// <summary>
            /// The property Id for AccessRightsViewCampaignsAutomaticTimezoneMapping.
            /// </summary>
            [System.Obsolete("ViewCampaignsAutomaticTimezoneMapping is no longer used.")]
            AccessRights_ViewCampaignsAutomaticTimezoneMapping = 1584,
            /// <summary>
            /// The property Id for AccessRightsViewCampaignsLineSettings.
            /// </summary>
            [System.Obsolete("ViewCampaignsLineSettings is no longer used.")]
            AccessRights_ViewCampaignsLineSettings = 1585,
            /// <summary>
            /// The property Id for AccessRightsViewCampaignList.
            /// </summary>
            AccessRights_ViewCampaignList = 1586,
            /// <summary>
            /// The property Id for AccessRightsViewCampaignsMaxLinesPerCampaign.
            /// </summary>
            [System.Obsolete("ViewCampaignsMaxLinesPerCampaign is no longer used.")]
            AccessRights_ViewCampaignsMaxLinesPerCampaign = 1587,
            /// <summary>
            /// The property Id for AccessRightsViewCampaignStatus.
            /// </summary>
            [System.Obsolete("ViewCampaignStatus is no longer used.")]
            AccessRights_ViewCampaignStatus = 1588,
            /// <summary>
            /// The property Id for AccessRightsViewGeneralDirectories.
            /// </summary>
            AccessRights_ViewGeneralDirectories = 1589,
            /// <summary>
            /// The property Id for AccessRightsViewIndividualStatistics.
            /// </summary>
            AccessRights_ViewIndividualStatistics = 1590,
            /// <summary>
            /// The property Id for AccessRightsViewLayoutList.
            /// </summary>
            AccessRights_ViewLayoutList = 1591,
            /// <summary>
            /// The property Id for AccessRightsViewLineQueue.
            /// </summary>
            AccessRights_ViewLineQueue = 1592,
            /// <summary>
            /// The property Id for AccessRightsViewModifyOptimizerAll.
            /// </summary>
            AccessRights_ViewModifyOptimizerAll = 1593,
            /// <summary>
            /// The property Id for AccessRightsViewOptimizerSchedulingUnits.
            /// </summary>
            [System.Obsolete("ViewOptimizerSchedulingUnits is no longer used.")]
            AccessRights_ViewOptimizerSchedulingUnits = 1594,
            /// <summary>
            /// The property Id for AccessRightsViewOptimizerForecasts.
            /// </summary>
            AccessRights_ViewOptimizerForecasts = 1595,
            /// <summary>
            /// The property Id for AccessRightsModifyOptimizerForecasts.
            /// </summary>
            AccessRights_ModifyOptimizerForecasts = 1596,
            /// <summary>
            /// The property Id for AccessRightsCreateOptimizerForecasts.
            /// </summary>
            AccessRights_CreateOptimizerForecasts = 1597,
            /// <summary>
            /// The property Id for AccessRightsDeleteOptimizerForecasts.
            /// </summary>
            AccessRights_DeleteOptimizerForecasts = 1598,
            /// <summary>
            /// The property Id for AccessRightsViewPolicySetsBehaviorTypeCustomHandler.
            /// </summary>
            [System.Obsolete("ViewPolicySetsBehaviorTypeCustomHandler is no longer used.")]
            AccessRights_ViewPolicySetsBehaviorTypeCustomHandler = 1599,
            /// <summary>
            /// The property Id for AccessRightsViewPolicySetsBehaviorTypeEventLog.
            /// </summary>
            [System.Obsolete("ViewPolicySetsBehaviorTypeEventLog is no longer used.")]
            AccessRights_ViewPolicySetsBehaviorTypeEventLog = 1600,
            /// <summary>
            /// The property Id for AccessRightsViewPositionsList.
            /// </summary>
            AccessRights_ViewPositionsList = 1601,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitIntradayMonitoring.
            /// </summary>
            AccessRights_ViewSchedulingUnitIntradayMonitoring = 1602,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitSchedulePreferences.
            /// </summary>
            AccessRights_ViewSchedulingUnitSchedulePreferences = 1603,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitListRealTimeAdherence.
            /// </summary>
            AccessRights_ViewSchedulingUnitListRealTimeAdherence = 1604,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitTimeoffRequests.
            /// </summary>
            AccessRights_ViewSchedulingUnitTimeoffRequests = 1605,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitListRealTimeAdherence.
            /// </summary>
            AccessRights_ModifySchedulingUnitListRealTimeAdherence = 1606,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitConfiguration.
            /// </summary>
            AccessRights_ViewSchedulingUnitConfiguration = 1607,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitConfiguration.
            /// </summary>
            AccessRights_ModifySchedulingUnitConfiguration = 1608,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitAgentConstraints.
            /// </summary>
            AccessRights_ViewSchedulingUnitAgentConstraints = 1609,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitAgentConstraints.
            /// </summary>
            AccessRights_ModifySchedulingUnitAgentConstraints = 1610,
            /// <summary>
            /// The property Id for AccessRightsCreateSchedulingUnitAgentConstraints.
            /// </summary>
            AccessRights_CreateSchedulingUnitAgentConstraints = 1611,
            /// <summary>
            /// The property Id for AccessRightsDeleteSchedulingUnitAgentConstraints.
            /// </summary>
            AccessRights_DeleteSchedulingUnitAgentConstraints = 1612,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitAgentGroups.
            /// </summary>
            AccessRights_ViewSchedulingUnitAgentGroups = 1613,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitAgentGroups.
            /// </summary>
            AccessRights_ModifySchedulingUnitAgentGroups = 1614,
            /// <summary>
            /// The property Id for AccessRightsCreateSchedulingUnitAgentGroups.
            /// </summary>
            AccessRights_CreateSchedulingUnitAgentGroups = 1615,
            /// <summary>
            /// The property Id for AccessRightsDeleteSchedulingUnitAgentGroups.
            /// </summary>
            AccessRights_DeleteSchedulingUnitAgentGroups = 1616,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitSchedules.
            /// </summary>
            AccessRights_ViewSchedulingUnitSchedules = 1617,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitSchedules.
            /// </summary>
            AccessRights_ModifySchedulingUnitSchedules = 1618,
            /// <summary>
            /// The property Id for AccessRightsCreateSchedulingUnitSchedules.
            /// </summary>
            AccessRights_CreateSchedulingUnitSchedules = 1619,
            /// <summary>
            /// The property Id for AccessRightsDeleteSchedulingUnitSchedules.
            /// </summary>
            AccessRights_DeleteSchedulingUnitSchedules = 1620,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitShiftRotations.
            /// </summary>
            AccessRights_ViewSchedulingUnitShiftRotations = 1621,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitShiftRotations.
            /// </summary>
            AccessRights_ModifySchedulingUnitShiftRotations = 1622,
            /// <summary>
            /// The property Id for AccessRightsCreateSchedulingUnitShiftRotations
            /// </summary>
            AccessRights_CreateSchedulingUnitShiftRotations = 1623,
            /// <summary>
            /// The property Id for AccessRightsDeleteSchedulingUnitShiftRotations.
            /// </summary>
            AccessRights_DeleteSchedulingUnitShiftRotations = 1624,
            /// <summary>
            /// The property Id for AccessRightsViewSchedulingUnitShifts.
            /// </summary>
            AccessRights_ViewSchedulingUnitShifts = 1625,
            /// <summary>
            /// The property Id for AccessRightsModifySchedulingUnitShifts.
            /// </summary>
            AccessRights_ModifySchedulingUnitShifts = 1626,
            /// <summary>
            /// The property Id for AccessRightsCreateSchedulingUnitShifts.
            /// </summary>
            AccessRights_CreateSchedulingUnitShifts = 1627,
            /// <summary>
            /// The property Id for AccessRightsDeleteSchedulingUnitShifts.
            /// </summary>
            AccessRights_DeleteSchedulingUnitShifts = 1628,
            /// <summary>
            /// The property Id for AccessRightsViewProcessList.
            /// </summary>
            AccessRights_ViewProcessList = 1629,
            /// <summary>
            /// The property Id for AccessRightsViewQueueControlColumns.
            /// </summary>
            AccessRights_ViewQueueControlColumns = 1630,
            /// <summary>
            /// The property Id for AccessRightsViewRecorderQuestionnaires.
            /// </summary>
            AccessRights_ViewRecorderQuestionnaires = 1631,
            /// <summary>
            /// The property Id for AccessRightsViewReport.
            /// </summary>
            AccessRights_ViewReport = 1632,
            /// <summary>
            /// The property Id for AccessRightsViewRuleSetsCustomHandler.
            /// </summary>
            [System.Obsolete("ViewRuleSetsCustomHandler is no longer used.")]
            AccessRights_ViewRuleSetsCustomHandler = 1633,
            /// <summary>
            /// The property Id for AccessRightsViewRuleSetsEventLog.
            /// </summary>
            [System.Obsolete("ViewRuleSetsEventLog is no longer used.")]
            AccessRights_ViewRuleSetsEventLog = 1634,
            /// <summary>
            /// The property Id for AccessRightsViewSkillList.
            /// </summary>
            AccessRights_ViewSkillList = 1635,
            /// <summary>
            /// The property Id for AccessRightsViewStationGroups.
            /// </summary>
            AccessRights_ViewStationGroups = 1636,
            /// <summary>
            /// The property Id for AccessRightsViewStationGroupsInSearch.
            /// </summary>
            AccessRights_ViewStationGroupsInSearch = 1637,
            /// <summary>
            /// The property Id for AccessRightsViewStationQueue.
            /// </summary>
            AccessRights_ViewStationQueue = 1638,
            /// <summary>
            /// The property Id for AccessRightsViewStationQueueInSearch.
            /// </summary>
            AccessRights_ViewStationQueueInSearch = 1639,
            /// <summary>
            /// The property Id for AccessRightsViewStatusColumns.
            /// </summary>
            AccessRights_ViewStatusColumns = 1640,
            /// <summary>
            /// The property Id for AccessRights_ViewUserInteractionHistory.
            /// </summary>
            AccessRights_ViewUserInteractionHistory = 1641,
            /// <summary>
            /// The property Id for AccessRightsViewUserQueue.
            /// </summary>
            AccessRights_ViewUserQueue = 1642,
            /// <summary>
            /// The property Id for AccessRightsViewWorkgroup.
            /// </summary>
            AccessRights_ViewWorkgroup = 1643,
            /// <summary>
            /// The property Id for AccessRightsViewWorkgroupQueue.
            /// </summary>
            AccessRights_ViewWorkgroupQueue = 1644,
            /// <summary>
            /// The property Id for AccessRightsViewWorkgroupQueueInSearch.
            /// </summary>
            AccessRights_ViewWorkgroupQueueInSearch = 1645,
            /// <summary>
            /// The property Id for AccessRightsViewWorkgroupStatistics.
            /// </summary>
            AccessRights_ViewWorkgroupStatistics = 1646,
            /// <summary>
            /// The property Id for AccessRightsViewDataSource.
            /// </summary>
            AccessRights_ViewDataSource = 1647,
            /// <summary>
            /// The property Id for AccessRightsOptimizerViewShiftTrading.
            /// </summary>
            AccessRights_OptimizerViewShiftTrading = 1648,
            /// <summary>
            /// The property Id for AccessRightsOptimizerModifyShiftTrading.
            /// </summary>
            AccessRights_OptimizerModifyShiftTrading = 1649,
            /// <summary>
            /// The property Id for AccessRights_SnipLineQueue.
            /// </summary>
            AccessRights_SnipLineQueue = 1650,
            /// <summary>
            /// The property Id for AccessRights_SnipStationQueue.
            /// </summary>
            AccessRights_SnipStationQueue = 1651,
            /// <summary>
            /// The property Id for AccessRights_SnipUserQueue.
            /// </summary>
            AccessRights_SnipUserQueue = 1652,
            /// <summary>
            /// The property Id for AccessRights_SnipWorkgroupQueue.
            /// </summary>
            AccessRights_SnipWorkgroupQueue = 1653,
        }

        #endregion
    }
}
