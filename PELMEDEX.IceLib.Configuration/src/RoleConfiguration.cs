/*
 * Wraps one role record from the configuration cache and exposes its values as typed properties,
 * each read from a RoleConfigurationCacheData object by a member of the nested Property enum. The
 * constructor binds the instance to that cache data and builds four property-group helpers
 * (security, access, administrative and standard), each handed this instance. Transaction-id reads
 * and writes, and replacement of the cache data, all lock on the current cache data object. Two
 * static PublishClientTemplate overloads forward to ConfigurationManager with the object type
 * fixed to "Role". The nested Rights class holds two prebuilt query filters, and the Property enum
 * numbers every key in separate ranges by prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Configuration object that represents a Role in the configuration database.
    /// </summary>
    public class RoleConfiguration : EditableListConfigurationObject<RoleConfiguration.Property>
    {
        /// <summary>
        /// Only code in this assembly can create a role. The configuration manager and id passed to
        /// the base class both come from the cache data, so the object and its cache entry share
        /// one identity from the start. A null cacheData fails with a NullReferenceException when
        /// its ConfigurationManager is read for the base call, before any field is set.
        /// </summary>
        internal RoleConfiguration(RoleConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            // The cache data is stored before the helper groups are built, so any helper that
            // reads through this instance in its own constructor already finds the field assigned.
            _CacheData = cacheData;
            // Each helper is created once per instance and kept in a readonly field, so the
            // SecurityRights, AccessRights, AdministrativeRights and StandardProperties getters
            // return the same object on every call. Each helper is typed on RoleConfiguration and
            // Property, so the keys it uses come from this class's enum.
            _SecurityRightsProperties = new UserSecurityRightsProperties<RoleConfiguration, Property>(this);
            _AccessRightsProperties = new UserAccessRightsProperties<RoleConfiguration, Property>(this);
            _AdministrativeRightsProperties = new UserAdministrativeRightsProperties<RoleConfiguration, Property>(this);
            _StandardProperties = new StandardProperties<RoleConfiguration, Property>(this);
        }

        /// <summary>
        /// Gets or sets cache data associated with this object. Avoid using this method.
        /// </summary>
        internal override ICacheData CacheData
        {
            // Returns the field without taking a lock. TransactionId and SetTransactionId read
            // through this getter and then lock on the object it returns.
            get
            {
                return _CacheData;
            }

            set
            {
                // The lock is taken on the instance about to be replaced. TransactionId and
                // SetTransactionId lock that same object, so the swap waits until any of them
                // holding it has finished. The cast throws InvalidCastException if value is
                // another ICacheData type; a null value passes the cast unchanged.
                lock (_CacheData)
                {
                    // After this assignment, later reads of CacheData and later locks use the new
                    // instance. The property getters below pick it up on their next call because
                    // each reads _CacheData again rather than keeping a copy.
                    _CacheData = (RoleConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Gets the access control group assigned to this role, if any.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
        {
            // Each value getter asks the cache data for the entry stored under one Property key
            // and receives it as the wrapper type named in the generic argument. The key and the
            // generic type must match how the cache data stored that entry. This getter returns
            // the ConfigurationId wrapper kept under AccessControlGroupAssignment.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
        }
        
        /// <summary>
        /// Gets the client configuration template for this role, if any.
        /// </summary>
        public GeneralConfigurationProperty<Property, ConfigurationId> ClientConfigurationTemplate
        {
            // Uses the same lookup keyed by ClientConfigurationTemplate. The wrapped value is a
            // ConfigurationId, the same type that PublishClientTemplate takes as its template id.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.ClientConfigurationTemplate); }
        }

        /// <summary>
        /// Gets the maximum number of messages in the Interaction Message Store maintained by the CIC server.
        /// </summary>
        [Obsolete("InteractionMessageStoreMaxMessage is no longer available.")]
        public InheritableConfigurationProperty<Property, int> InteractionMessageStoreMaxMessage
        {
            // Although marked Obsolete, this getter still reads the cache under its own enum key.
            // Unlike the getters above, it asks for an InheritableConfigurationProperty wrapper
            // with an int payload.
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, int>>(Property.InteractionMessageStoreMaxMessage); }
        }

        /// <summary>
        /// Gets the maximum size of the dataset in the Interaction Message Store maintained by the CIC server.
        /// </summary>
        [Obsolete("InteractionMessageStoreMaxStorage is no longer available.")]
        public InheritableConfigurationProperty<Property, int> InteractionMessageStoreMaxStorage
        {
            // Reads the same way as InteractionMessageStoreMaxMessage, through an inheritable int
            // wrapper, but keyed by InteractionMessageStoreMaxStorage.
            get { return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, int>>(Property.InteractionMessageStoreMaxStorage); }
        }

        /// <summary>
        /// Gets the password policies assigned to this role.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> PasswordPolicies
        {
            // This is the first of three multi-valued getters, along with Users and Workgroups.
            // Each asks for a wrapper around a Collection of ConfigurationId, one id per linked
            // object, so the generic argument must name that exact collection type.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.PasswordPolicies); }
        }

        /// <summary>
        /// Gets the user memberships for this role.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Users
        {
            // Reads the Users entry: a collection of ConfigurationId values, one for each user
            // that holds this role.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.Users); }
        }

        /// <summary>
        /// Gets the workgroup memberships for this role.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ConfigurationId>> Workgroups
        {
            // Reads the Workgroups entry, using the same collection wrapper type as Users and
            // PasswordPolicies.
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.Workgroups); }
        }

        /// <summary>
        /// Globally publishes one client template to all the role members. Equivalent to the Publish Client Template button
        /// on the General tab of the role in Interaction Administrator.
        /// </summary>
        /// <param name="configurationManager">The configuration manager associated with this object.</param>
        /// <param name="clientTemplateId">The id of the client template to publish.</param>
        /// <param name="roleId">The id of the role whose members are to be published.</param>
        /// <param name="applicationId">The id of the application.</param>
        /// <returns>The results from the publish.</returns>
        /// <remarks>Even if an operation fails, the others will still be performed if possible.</remarks>
        public static ReadOnlyCollection<ClientTemplatePublishResult> PublishClientTemplate(
              ConfigurationManager configurationManager
            , ConfigurationId clientTemplateId
            , string roleId
            , string applicationId)
        {
            // Wraps the single id in a one-element list so that both overloads reach the same
            // ConfigurationManager call. The constant object type "Role" goes with that list to
            // tell the call which kind of ids it holds. A null roleId is not checked here and is
            // passed on as the list's only element.
            return ConfigurationManager.PublishClientTemplate(
                configurationManager
                , clientTemplateId
                , _ObjectTypeParameterValue
                , new List<string>(new[] { roleId })
                , applicationId);
        }

        /// <summary>
        /// Globally publishes one client template to all users in a Role. Equivalent to the Publish Client Template button
        /// on the General tab of the role in Interaction Administrator.
        /// </summary>
        /// <param name="configurationManager">The configuration manager associated with this object.</param>
        /// <param name="clientTemplateId">The id of the client template to publish.</param>
        /// <param name="roleIds">The id of the Roles whose members are to be published.</param>
        /// <param name="applicationId">The id of the application.</param>
        /// <returns>The results from the publish.</returns>
        /// <remarks>Even if an operation fails, the others will still be performed if possible.</remarks>
        public static ReadOnlyCollection<ClientTemplatePublishResult> PublishClientTemplate(
              ConfigurationManager configurationManager
            , ConfigurationId clientTemplateId
            , IEnumerable<string> roleIds
            , string applicationId)
        {
            // The List constructor enumerates roleIds once, before the call, so a lazy query runs
            // here and later changes to the source do not reach the publish. A null roleIds throws
            // ArgumentNullException from that constructor. An empty sequence is passed on as an
            // empty list.
            return ConfigurationManager.PublishClientTemplate(
                configurationManager
                , clientTemplateId
                , _ObjectTypeParameterValue
                , new List<string>(roleIds)
                , applicationId);
        }

        /// <summary>
        /// Gets the SecurityRights properties of this Role object.
        /// </summary>
        public UserSecurityRightsProperties<RoleConfiguration, Property> SecurityRights
        {
            // Returns the helper built in the constructor. The field is readonly, so the same
            // object comes back even after the cache data has been replaced through CacheData.
            get { return _SecurityRightsProperties; }
        }

        /// <summary>
        /// Gets the AccessRights properties of this Role object.
        /// </summary>
        public UserAccessRightsProperties<RoleConfiguration, Property> AccessRights
        {
            get { return _AccessRightsProperties; }
        }

        /// <summary>
        /// Gets the AdministrativeRights properties of this Role object.
        /// </summary>
        public UserAdministrativeRightsProperties<RoleConfiguration, Property> AdministrativeRights
        {
            get { return _AdministrativeRightsProperties; }
        }

        /// <summary>
        /// Gets the StandardProperties properties of this Role object.
        /// </summary>
        public StandardProperties<RoleConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Gets the last transaction-id for this object as known to the client SDK.
        /// </summary>
        public int TransactionId
        {
            // Reads through the CacheData property and locks on the object it returns. As a
            // result, this read cannot interleave with SetTransactionId or with a cache data swap
            // that targets that same instance.
            get { lock (CacheData) { return CacheData.TransactionId; } }
        }

        /// <summary>
        /// Sets the TransactionId of a given ConfigurationObject for checkpointing.
        /// </summary>
        /// <param name="transactionId">Sets the <see cref="RoleConfiguration.TransactionId"/>.</param>
        public void SetTransactionId(int transactionId)
        {
            // The guard gets 0 as its minimum and runs before the lock is taken, so a value it
            // rejects never reaches the cache data.
            Guard.ArgumentAtLeast(transactionId, "transactionId", 0);

            // Locks the same object that the TransactionId getter locks, so a reader on that
            // instance sees either the value from before this call or the value after it.
            lock (CacheData)
            {
                CacheData.SetTransactionId(transactionId);
            }
        }

        /// <summary>
        /// Gets the properties that have been changed.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            // Wraps the cache data's list of changed keys with AsReadOnly, so callers cannot add
            // or remove entries through the collection they receive.
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        #region Internal Members

        /// <summary>
        /// Holds the role's cached values. It is set in the constructor and replaced only through
        /// the CacheData setter, and it is also the object every lock in this class is taken on.
        /// </summary>
        private RoleConfigurationCacheData _CacheData;

        /// <summary>
        /// Object type that both PublishClientTemplate overloads pass to ConfigurationManager,
        /// marking the ids in the list as role ids.
        /// </summary>
        private const string _ObjectTypeParameterValue = "Role";

        /// <summary>
        /// Property groups for this role, each built in the constructor and fixed for the life of
        /// the instance.
        /// </summary>
        private readonly UserSecurityRightsProperties<RoleConfiguration, Property> _SecurityRightsProperties;
        private readonly UserAccessRightsProperties<RoleConfiguration, Property> _AccessRightsProperties;
        private readonly UserAdministrativeRightsProperties<RoleConfiguration, Property> _AdministrativeRightsProperties;
        private readonly StandardProperties<RoleConfiguration, Property> _StandardProperties;

        #endregion

        /// <summary>
        /// Holds prebuilt rights filters for role queries. Because the setters are private, only
        /// the static constructor assigns these properties, and every caller shares the same two
        /// filter objects.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Gets the filter for determining if the role has admin rights.
            /// </summary>
            public static RightsQueryFilter<RoleConfiguration> Admin { get; private set; }

            /// <summary>
            /// Gets the filter for determining if the role has view rights.
            /// </summary>
            public static RightsQueryFilter<RoleConfiguration> View { get; private set; }

            /// <summary>
            /// Runs once, before the first access to Admin or View, so both filters are assigned
            /// whenever either one is read.
            /// </summary>
            static Rights()
            {
                // Admin carries the Xml text "AdminRightRolesList" and View carries "ViewRight".
                // Within this class, these strings are the only thing that tells the two filters
                // apart.
                Admin = new RightsQueryFilter<RoleConfiguration>()
                {
                    Xml = "AdminRightRolesList"
                };
                View = new RightsQueryFilter<RoleConfiguration>()
                {
                    Xml = "ViewRight"
                };
            }
        }

        /// <summary>
        /// Keys every role value. It is the type argument of the base class and of each helper
        /// group, and each getter above passes one member to GetPropertyValue. Members are grouped
        /// by prefix with explicit starting values: general properties take 0 to 6, SecurityRights
        /// start at 1000, AccessRights at 1500, AdministrativeRights at 2000 and StandardProperties
        /// at 3000. C# numbers each unassigned member one above the member before it, so inserting
        /// or removing a member shifts every later implicit value in its run, Obsolete members
        /// included.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// AccessControlGroupAssignment is 0, and the six members that follow run from 1 to 6,
            /// with Workgroups at 6. All of them sit below every prefixed group.
            /// </summary>
            AccessControlGroupAssignment,
            ClientConfigurationTemplate,
            [Obsolete("InteractionMessageStoreMaxMessage is no longer available.")]
            InteractionMessageStoreMaxMessage,
            [Obsolete("InteractionMessageStoreMaxStorage is no longer available.")]
            InteractionMessageStoreMaxStorage,
            PasswordPolicies,
            Users,
            Workgroups,

            /// <summary>
            /// Starts at 1500 and, with no further explicit values, counts up by one per member,
            /// Obsolete ones included. The 154 AccessRights members span 1500 to 1653, ending well
            /// below the AdministrativeRights start of 2000. For example, AccessRights_ActivateSelf
            /// is 1501.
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
            /// This is the first Obsolete member in the group. Its value is 1543, because 43
            /// members precede it. Obsolete members keep their slots: removing this one would lower
            /// every later AccessRights value by one, for example AccessRights_SnipWorkgroupQueue
            /// from 1653 to 1652.
            /// </summary>
            [Obsolete ("ModifyCampaignsAgentlessCallingMode is no longer used.")]
            AccessRights_ModifyCampaignsAgentlessCallingMode,
            [Obsolete ("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
            AccessRights_ModifyCampaignsAutomaticTimezoneMapping,
            [Obsolete ("ModifyCampaignsAutomaticTimezoneMapping is no longer used.")]
            AccessRights_ModifyCampaignsLineSettings,
            AccessRights_ModifyCampaignList,
            [Obsolete ("ModifyCampaignsMaxLinesPerCampaign is no longer used.")]
            AccessRights_ModifyCampaignsMaxLinesPerCampaign,
            [Obsolete ("ModifyCampaignStatus is no longer used.")]
            AccessRights_ModifyCampaignStatus,
            [Obsolete ("ModifyPolicySetsBehaviorTypeCustomHandler is no longer used.")]
            AccessRights_ModifyPolicySetsBehaviorTypeCustomHandler,
            [Obsolete ("ModifyPolicySetsBehaviorTypeEventLog is no longer used.")]
            AccessRights_ModifyPolicySetsBehaviorTypeEventLog,
            AccessRights_ModifySchedulingUnitTimeoffRequests,
            [Obsolete ("ModifyRuleSetsCustomHandler is no longer used.")]
            AccessRights_ModifyRuleSetsCustomHandler,
            [Obsolete ("ModifyRuleSetsEventLog is no longer used.")]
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
            [Obsolete ("ViewCampaignsAgentlessCallingMode is no longer used.")]
            AccessRights_ViewCampaignsAgentlessCallingMode,
            [Obsolete ("ViewCampaignsAutomaticTimezoneMapping is no longer used.")]
            AccessRights_ViewCampaignsAutomaticTimezoneMapping,
            [Obsolete ("ViewCampaignsLineSettings is no longer used.")]
            AccessRights_ViewCampaignsLineSettings,
            AccessRights_ViewCampaignList,
            [Obsolete ("ViewCampaignsMaxLinesPerCampaign is no longer used.")]
            AccessRights_ViewCampaignsMaxLinesPerCampaign,
            [Obsolete ("ViewCampaignStatus is no longer used.")]
            AccessRights_ViewCampaignStatus,
            AccessRights_ViewGeneralDirectories,
            AccessRights_ViewIndividualStatistics,
            AccessRights_ViewLayoutList,
            AccessRights_ViewLineQueue,
            AccessRights_ViewModifyOptimizerAll,
            [Obsolete ("ViewOptimizerSchedulingUnits is no longer used.")]
            AccessRights_ViewOptimizerSchedulingUnits,
            /// <summary>
            /// These four optimizer forecast members are listed in an order other than
            /// alphabetical, and their values follow that listed order, not the alphabet.
            /// Reordering them would change their values.
            /// </summary>
            AccessRights_ViewOptimizerForecasts,
            AccessRights_ModifyOptimizerForecasts,
            AccessRights_CreateOptimizerForecasts,
            AccessRights_DeleteOptimizerForecasts,
            [Obsolete ("ViewPolicySetsBehaviorTypeCustomHandler is no longer used.")]
            AccessRights_ViewPolicySetsBehaviorTypeCustomHandler,
            [Obsolete ("ViewPolicySetsBehaviorTypeEventLog is no longer used.")]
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
            [Obsolete ("ViewRuleSetsCustomHandler is no longer used.")]
            AccessRights_ViewRuleSetsCustomHandler,
            [Obsolete ("ViewRuleSetsEventLog is no longer used.")]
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
            /// Starts at 2000. Implicit numbering then reaches
            /// AdministrativeRights_SessionManagerServerConfiguration at 2083, with the six
            /// Obsolete members in between counted.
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
            /// This member and the next take explicit values past the end of the block, 2106 and
            /// 2107. That places them in alphabetical order in the source without taking the
            /// numbers of the members that follow them.
            /// </summary>
            AdministrativeRights_SingleSignOnIdentityProviders = 2106,
            AdministrativeRights_SingleSignOnSecureTokenServer = 2107,
            /// <summary>
            /// Resets the count to 2084, directly after SessionManagerServerConfiguration's 2083,
            /// so the implicit run continues with no gap. SipProxyConfiguration becomes 2085 and
            /// StatusMessages 2093.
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
            /// Takes 2108, the value after SingleSignOnSecureTokenServer's 2107. The next member
            /// resets to 2094, one above StatusMessages.
            /// </summary>
            AdministrativeRights_StreamingAudioMonitorProfiles = 2108,
            /// <summary>
            /// From 2094 the run continues to AdministrativeRights_WebServicesConfiguration at
            /// 2105, so the group fills 2000 to 2108 with no gaps and no repeats. A member appended
            /// after WebServicesConfiguration would get 2106 and share its value with
            /// AdministrativeRights_SingleSignOnIdentityProviders, because C# allows duplicate enum
            /// values without a warning.
            /// </summary>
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
            /// Starts at 1000 and counts up to SecurityRights_CanPublishProcess at 1135. That
            /// covers 136 members, including one Obsolete member.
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
            /// <summary>
            /// ExecuteLongRunningQueries keeps the value 1067, so that FollowMe stays at 1068 and
            /// every later member in this run keeps its number.
            /// </summary>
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
            /// Jumps to 1138, skipping 1136 and 1137, which DisplayName and Id take explicitly
            /// further down. The rest of the group then runs on to
            /// SecurityRights_CloudWorkforceEngagementAdministrator at 1151.
            /// </summary>
            SecurityRights_CanSubmitTimeOff = 1138,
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
            /// DisplayName is 1136 and Id is 1137. Together they fill the gap between
            /// SecurityRights_CanPublishProcess (1135) and SecurityRights_CanSubmitTimeOff (1138),
            /// so they fall inside the SecurityRights number range even though they carry no
            /// prefix.
            /// </summary>
            DisplayName = 1136,
            Id,

            /// <summary>
            /// Starts at 3000, so DateLastModified, Notes and CustomAttributes take 3001 to 3003,
            /// above every other group.
            /// </summary>
            StandardProperties_DateCreated = 3000,
            StandardProperties_DateLastModified,
            StandardProperties_Notes,
            StandardProperties_CustomAttributes
        }
    }
}
