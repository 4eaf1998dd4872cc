/*
 * Presents one workgroup's configuration as typed property wrappers, all read by key from a single
 * replaceable cache-data object. The constructor stores that cache data and builds grouped helper
 * objects tied to this instance. It also looks up sub-object metadata for the monitored mailboxes,
 * which the validator methods use to write and read child validator XML. PrepareForEditImpl runs
 * the base preparation, recomputes the monitored-mailbox collection size, then prepares each
 * mailbox for edit. The transaction ID is read and written under a lock on the current cache data,
 * and the static methods forward client-template publishing to ConfigurationManager with the
 * workgroup object type.
 */
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Mailbox;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Internal;
using System;
using System.Xml;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration
{
	public partial class WorkgroupConfiguration : EditableListConfigurationObject<WorkgroupConfiguration.Property>
	{
		/// <summary>
		/// Object-type string passed to ConfigurationManager.PublishClientTemplate by both
		/// overloads below; it is the only argument that ties those calls to workgroups rather than
		/// to another configuration object type.
		/// </summary>
		private const String _ObjectTypeParameterValue = "Workgroup";
		/// <summary>
		/// Holds every property value this class exposes; it is not readonly because the CacheData
		/// setter swaps in a new instance. The property getters read it without taking a lock.
		/// </summary>
		private WorkgroupConfigurationCacheData _CacheData;
		/// <summary>
		/// Metadata describing how MonitoredMailboxes sub-objects appear in XML; it can be null,
		/// which GetChildValidators checks for, logging a warning in that case instead of reading
		/// validators.
		/// </summary>
		private readonly ConfigurationSubObjectMap _MonitoredMailboxConfigurationSubObjectMap;
		/// <summary>
		/// Grouped property helpers, one per area; each is built once in the constructor with this
		/// instance and never replaced, so callers always get the same helper object for the life
		/// of this configuration.
		/// </summary>
		private readonly UserSecurityRightsProperties<WorkgroupConfiguration, Property> _SecurityRightsProperties;
		private readonly UserAccessRightsProperties<WorkgroupConfiguration, Property> _AccessRightsProperties;
		private readonly UserAdministrativeRightsProperties<WorkgroupConfiguration, Property> _AdministrativeRightsProperties;
		private readonly StandardProperties<WorkgroupConfiguration, Property> _StandardProperties;
		private readonly WorkgroupMailboxProperties _WorkgroupMailboxProperties;

		/// <summary>
		/// The base constructor reads ConfigurationManager and Id from cacheData before the body
		/// runs, so a null cacheData fails at once, before any field here is set.
		/// </summary>
		internal WorkgroupConfiguration(WorkgroupConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			// Stored before the helpers are created, so the field already holds the cache data by
			// the time each helper receives this instance.
			_CacheData = cacheData;
			_SecurityRightsProperties = new UserSecurityRightsProperties<WorkgroupConfiguration, Property>(this);
			_AccessRightsProperties = new UserAccessRightsProperties<WorkgroupConfiguration, Property>(this);
			_AdministrativeRightsProperties = new UserAdministrativeRightsProperties<WorkgroupConfiguration, Property>(this);
			_StandardProperties = new StandardProperties<WorkgroupConfiguration, Property>(this);
			_WorkgroupMailboxProperties = new WorkgroupMailboxProperties(this);
			// Keyed by Property.MonitoredMailboxes; the result is kept for GetChildValidators and
			// is not checked for null here.
			_MonitoredMailboxConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<Property>(Property.MonitoredMailboxes);
		}

		/// <summary>
		/// Gets the cache data object that contains property data not yet set on the object.
		/// </summary>
		internal WorkgroupConfigurationCacheData WorkgroupConfigurationCacheData { get { return _CacheData; } }

		/// <summary>
		/// Base-class view of the cache data; the setter accepts any ICacheData but casts it, so a
		/// value of another cache-data type throws InvalidCastException rather than being stored.
		/// </summary>
		internal override ICacheData CacheData
		{
			get
			{
				return _CacheData;
			}
			set
			{
				// The lock is taken on the instance being replaced; after the assignment, later
				// locks on CacheData (TransactionId, SetTransactionId) use the new instance
				// instead.
				lock (_CacheData)
				{
					_CacheData = (WorkgroupConfigurationCacheData)value;
				}
			}
		}
		/// <summary>
		/// Contains properties that deal with user security rights.
		/// </summary>
		public UserSecurityRightsProperties<WorkgroupConfiguration, Property> SecurityRights
		{
			get
			{
				return _SecurityRightsProperties;
			}
		}

		/// <summary>
		/// Contains properties that deal with user access rights.
		/// </summary>
		public UserAccessRightsProperties<WorkgroupConfiguration, Property> AccessRights
		{
			get
			{
				return _AccessRightsProperties;
			}
		}

		/// <summary>
		/// Contains properties that deal with user administrative rights.
		/// </summary>
		public UserAdministrativeRightsProperties<WorkgroupConfiguration, Property> AdministrativeRights
		{
			get
			{
				return _AdministrativeRightsProperties;
			}
		}

		/// <summary>
		/// Contains properties that are shared between different configuration objects.
		/// </summary>
		public StandardProperties<WorkgroupConfiguration, Property> StandardProperties
		{
			get
			{
				return _StandardProperties;
			}
		}

		/// <summary>
		/// Contains properties that relate to workgroup mailboxes.
		/// </summary>
		public WorkgroupMailboxProperties Mailbox
		{
			get
			{
				return _WorkgroupMailboxProperties;
			}
		}

		/// <summary>
		/// Gets the collection of properties that have been changed locally.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged
		{
			get
			{
				// Wraps the cache data's change list as read-only, so callers can inspect which
				// properties changed but cannot add or remove entries through this property.
				return _CacheData.PropertiesChanged.AsReadOnly();
			}
		}

		/// <summary>
		/// Each property getter from here on asks the cache data for one Property key, and the
		/// generic argument names the wrapper type expected for that key: General or Inheritable,
		/// plus the value type. A new property needs both its key and a matching wrapper type.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> AccessControlGroupAssignment
		{
			get
			{
				// A ConfigurationId value, like the other action and status properties below that
				// refer to other configuration objects by id rather than holding them.
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment);
			}
		}

		/// <summary>
		/// CallbackMaxRetry and CallbackSnoozeDuration are plain int values; no range or unit is
		/// enforced at this level, so any limits are left to validators or the server.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> CallbackMaxRetry
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallbackMaxRetry);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> CallbackSnoozeDuration
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallbackSnoozeDuration);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> Extension
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.Extension);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> FaxCapability
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.FaxCapability);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> InteractionDisconnectedAction
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.InteractionDisconnectedAction);
			}
		}

		/// <summary>
		/// Obsolete only warns callers at compile time; the getter still reads the value from the
		/// cache data as usual.
		/// </summary>
		[Obsolete("InteractionMessageStoreMaxMessage is no longer available.")]
		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, int> InteractionMessageStoreMaxMessage
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, int>>(Property.InteractionMessageStoreMaxMessage);
			}
		}

		[Obsolete("InteractionMessageStoreMaxStorage is no longer available.")]
		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, int> InteractionMessageStoreMaxStorage
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, int>>(Property.InteractionMessageStoreMaxStorage);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> InteractionOfferingAction
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.InteractionOfferingAction);
			}
		}

		/// <summary>
		/// Unlike the General properties, this one and the Parked* properties below are requested
		/// as InheritableConfigurationProperty, so the wrapper type passed here must stay
		/// Inheritable for these keys.
		/// </summary>
		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> InteractionOfferingTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(Property.InteractionOfferingTimeout);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> IsCallbackEnabled
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsCallbackEnabled);
			}
		}

		/// <summary>
		/// The same MonitoredMailboxes key is fetched in PrepareForEditImpl as an
		/// ObjectCollectionConfigurationProperty, so the stored object is read under two wrapper
		/// types. Here it is exposed as a General property holding a Collection of mailbox
		/// sub-objects.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<WorkgroupMonitoredMailboxConfiguration>> MonitoredMailboxes
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<WorkgroupMonitoredMailboxConfiguration>>>(Property.MonitoredMailboxes);
			}
		}

		/// <summary>
		/// Parked-interaction settings come in pairs per interaction type: a String extension and a
		/// TimeSpan timeout, each pair read with the same Inheritable wrapper.
		/// </summary>
		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, String> ParkedCallExtension
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, String>>(Property.ParkedCallExtension);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> ParkedCallTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(Property.ParkedCallTimeout);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, String> ParkedChatExtension
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, String>>(Property.ParkedChatExtension);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> ParkedChatTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(Property.ParkedChatTimeout);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, String> ParkedEmailExtension
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, String>>(Property.ParkedEmailExtension);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> ParkedEmailTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(Property.ParkedEmailTimeout);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, String> ParkedGenericObjectExtension
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, String>>(Property.ParkedGenericObjectExtension);
			}
		}

		public InheritableConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> ParkedGenericObjectTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<InheritableConfigurationProperty<Property, TimeSpan>>(Property.ParkedGenericObjectTimeout);
			}
		}

        public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> PreferredLanguage
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.PreferredLanguage);
            }
        }

		/// <summary>
		/// Collection-valued properties such as Roles, Supervisors, Members and WrapUpCodes hold
		/// ConfigurationId references, so each entry points to another configuration object.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<ConfigurationId>> Roles
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.Roles);
			}
		}

		/// <summary>
		/// Marked obsolete as invalid for a workgroup, yet still backed by its own key in the cache
		/// data; HasMailbox and HasActivation below follow the same pattern.
		/// </summary>
		[Obsolete("RecordingBeepTones is not a valid property for WorkgroupConfiguration.")]
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<ConfigurationId>> RecordingBeepTones
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.RecordingBeepTones);
			}
		}

        public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<ConfigurationId>> SecureInputForms
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.SecureInputForms);
            }
        }

		/// <summary>
		/// Skills and Utilizations hold settings objects (SkillSettings, UtilizationSettings)
		/// rather than bare ids, so each entry carries its own values alongside the reference.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<SkillSettings>> Skills
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<SkillSettings>>>(Property.Skills);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> AcdSaveRepliesToSentItemsFolder
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AcdSaveRepliesToSentItemsFolder);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> AcdUseAvailablityTime
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.AcdUseAvailablityTime);
			}
		}

		[Obsolete("HasMailbox is not a valid property for WorkgroupConfiguration.")]
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> HasMailbox
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.HasMailbox);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> HasQueue
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.HasQueue);
			}
		}

		/// <summary>
		/// QueueType uses the WorkgroupQueueType enum as its value type, while HasQueue next to it
		/// is a separate bool key; the two are read independently here.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, WorkgroupQueueType> QueueType
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, WorkgroupQueueType>>(Property.QueueType);
			}
		}

		[Obsolete("HasActivation is not a valid property for WorkgroupConfiguration.")]
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> HasActivation
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.HasActivation);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> IsActive
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsActive);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> IsWrapUpActive
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsWrapUpActive);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<ConfigurationId>> Supervisors
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.Supervisors);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<ConfigurationId>> Members
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.Members);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> OperatorTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.OperatorTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> RecordAll
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.RecordAll);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> MembersSpanSites
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.MembersSpanSites);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> UseTiffForFaxes
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.UseTiffForFaxes);
			}
		}
		
		/// <summary>
		/// The statistics settings are a pair of ints, and StatisticsShiftStarts below is a
		/// Collection of TimeSpan values; no ordering or uniqueness of those entries is enforced
		/// here.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> CallStatisticsPeriod
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.CallStatisticsPeriod);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> EstimatedCallTimeInterval
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.EstimatedCallTimeInterval);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> StatisticsShiftStarts
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.StatisticsShiftStarts);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> IsAcdEmailRoutingActive
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsAcdEmailRoutingActive);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> AcdOfferingAction
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AcdOfferingAction);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> AcdDisconnectedAction
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AcdDisconnectedAction);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> AcdTransferAction
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AcdTransferAction);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> AcdIncomingAction
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AcdIncomingAction);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> ExecuteTransferActionOnUserTransfer
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.ExecuteTransferActionOnUserTransfer);
			}
		}

		/// <summary>
		/// RevertToAvailableTimeout, WrapUpTimeout and the other timeouts in this stretch are plain
		/// ints rather than TimeSpan, unlike the Parked* timeouts and service-level targets, so
		/// their unit is not fixed by the type.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> RevertToAvailableTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.RevertToAvailableTimeout);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> NoAnswerStatus
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.NoAnswerStatus);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> OnCallStatus
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.OnCallStatus);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> IsExemptHeldInteractionsEnabled
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsExemptHeldInteractionsEnabled);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, ConfigurationId> WrapUpStatus
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.WrapUpStatus);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> WrapUpTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.WrapUpTimeout);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> MaximumChatReponseTime
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MaximumChatReponseTime);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> MaxNumberOfExempt
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.MaxNumberOfExempt);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> GracePeriodBeforeNew
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.GracePeriodBeforeNew);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> AgentScoreChange
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.AgentScoreChange);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> KeypadWaitTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.KeypadWaitTimeout);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, int> ClientWaitTimeout
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ClientWaitTimeout);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> WrapUpPrompt
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.WrapUpPrompt);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<ConfigurationId>> WrapUpCodes
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ConfigurationId>>>(Property.WrapUpCodes);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> VoicemailMessage
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.VoicemailMessage);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> OnHoldMessage
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.OnHoldMessage);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> OnHoldMusic
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.OnHoldMusic);
			}
		}

		/// <summary>
		/// NameSpellingsAsr holds several String spellings, while NameSpellingTts holds a single
		/// String.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<String>> NameSpellingsAsr
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<String>>>(Property.NameSpellingsAsr);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> NameSpellingTts
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.NameSpellingTts);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<UtilizationSettings>> Utilizations
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<UtilizationSettings>>>(Property.Utilizations);
			}
		}

		/// <summary>
		/// Obsolete, but the getter still reads the value from the cache data under its own key.
		/// </summary>
		[Obsolete("AnalyzerKeywordSets are configured with recorder policies instead of with workgroups now.")]		
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<AnalyzerKeywordSetChannelRelationship>> AnalyzerKeywordSets
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<AnalyzerKeywordSetChannelRelationship>>>(Property.AnalyzerKeywordSets);
			}
		}

		/// <summary>
		/// Each interaction type has a single TimeSpan target here; the matching
		/// *ServiceLevelDistribution properties below hold a Collection of TimeSpan values for the
		/// same type.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> CallServiceLevelTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, TimeSpan>>(Property.CallServiceLevelTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> CallbackServiceLevelTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, TimeSpan>>(Property.CallbackServiceLevelTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> ChatServiceLevelTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, TimeSpan>>(Property.ChatServiceLevelTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> EmailServiceLevelTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, TimeSpan>>(Property.EmailServiceLevelTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> GenericServiceLevelTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, TimeSpan>>(Property.GenericServiceLevelTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, TimeSpan> WorkItemServiceLevelTarget
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, TimeSpan>>(Property.WorkItemServiceLevelTarget);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> CallServiceLevelDistribution
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.CallServiceLevelDistribution);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> CallbackServiceLevelDistribution
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.CallbackServiceLevelDistribution);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> ChatServiceLevelDistribution
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.ChatServiceLevelDistribution);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> EmailServiceLevelDistribution
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.EmailServiceLevelDistribution);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> GenericServiceLevelDistribution
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.GenericServiceLevelDistribution);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, Collection<TimeSpan>> WorkItemServiceLevelDistribution
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<TimeSpan>>>(Property.WorkItemServiceLevelDistribution);
			}
		}

		/// <summary>
		/// The recording-tone settings are three bool switches plus a String (SelectedTone), each
		/// read under its own key with the General wrapper.
		/// </summary>
		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> UseRecordingTones
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.UseRecordingTones);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> PlayToExternalPartiesOnly
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.PlayToExternalPartiesOnly);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, bool> CaptureInRecordings
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.CaptureInRecordings);
			}
		}

		public GeneralConfigurationProperty<WorkgroupConfiguration.Property, String> SelectedTone
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, String>>(Property.SelectedTone);
			}
		}

		#region Static Methods

		/// <summary>
		/// Publishes/deploys a client template to the specified workgroup.
		///
		/// Note that prior to calling this method, the client template must first be committed to configuration using the <see cref="ClientTemplateConfiguration.SaveAllChanges(string, string)"/> method.
		/// </summary>
		/// <param name="configurationManager">The instance of the configuration manager to work with.</param>
		/// <param name="clientTemplateId">The id of the client template to be published.</param>
		/// <param name="workgroupId">The id of the workgroup to publish the client template to.</param>
		/// <param name="applicationId">
		/// The id of the application that will call the method.
		///
		/// Under normal circumstances, you should pass String.Empty to this method.
		/// In cases where you are using an ICWS server as a surrogate for another application ID, you may use this parameter to indicate which surrogate application is taking this action.
		/// </param>
		/// <returns>A <see cref="ReadOnlyCollection{T}"/> containing the results for each workgroup that was specified.</returns>
		public static ReadOnlyCollection<ClientTemplatePublishResult> PublishClientTemplate(ConfigurationManager configurationManager, ConfigurationId clientTemplateId, String workgroupId, String applicationId)
		{
			// Wraps the single id in a one-element list so both overloads reach the same
			// ConfigurationManager call; for example, workgroupId "A" becomes the list ["A"], and
			// the returned collection holds the result for that one workgroup.
			return ConfigurationManager.PublishClientTemplate(configurationManager, clientTemplateId, _ObjectTypeParameterValue, new System.Collections.Generic.List<String>(new String[] { workgroupId }), applicationId);
		}

		/// <summary>
		/// Publishes/deploys a client template to the specified workgroups.
		///
		/// Note that prior to calling this method, the client template must first be committed to configuration using the <see cref="ClientTemplateConfiguration.SaveAllChanges(string, string)"/> method.
		/// </summary>
		/// <param name="configurationManager">The instance of the configuration manager to work with.</param>
		/// <param name="clientTemplateId">The id of the client template to be published.</param>
		/// <param name="workgroupIds">The list of workgroup ids to publish the client template to.</param>
		/// <param name="applicationId">
		/// The id of the application that will call the method.
		///
		/// Under normal circumstances, you should pass String.Empty to this method.
		/// In cases where you are using an ICWS server as a surrogate for another application ID, you may use this parameter to indicate which surrogate application is taking this action.
		/// </param>
		/// <returns>A <see cref="ReadOnlyCollection{T}"/> containing the results for each workgroup that was specified.</returns>
		public static ReadOnlyCollection<ClientTemplatePublishResult> PublishClientTemplate(ConfigurationManager configurationManager, ConfigurationId clientTemplateId, System.Collections.Generic.IEnumerable<String> workgroupIds, String applicationId)
		{
			// The List constructor copies the sequence once, so a lazy sequence is enumerated here
			// and later changes to it do not affect the call; a null workgroupIds makes the List
			// constructor throw ArgumentNullException.
			return ConfigurationManager.PublishClientTemplate(configurationManager, clientTemplateId, _ObjectTypeParameterValue, new System.Collections.Generic.List<String>(workgroupIds), applicationId);
		}

		#endregion

		#region Validators

		/// <summary>
		/// Adds at most one child element to the validator request, named by the first monitored
		/// mailbox's XmlStringForGetValidators. With three mailboxes, one element is still written,
		/// and with none or a null collection, nothing is written.
		/// </summary>
		internal override void WriteChildValidatorRequestXml(XmlWriter xmlWriter)
		{
			if (MonitoredMailboxes.Value != null && MonitoredMailboxes.Value.Count > 0)
			{
				// Start and end with no content in between yield an empty element; the request
				// only needs the element name to ask for that sub-object's validators.
				xmlWriter.WriteStartElement(MonitoredMailboxes.Value[0].XmlStringForGetValidators);
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Reads validators for monitored-mailbox sub-objects from the server response. The map's
		/// SubObjectXmlType is used as an XPath expression, and each matching node is passed on
		/// with the mailbox Property type; zero matches means no call is made.
		/// </summary>
		internal override void GetChildValidators(XPathNavigator validatorConfig)
		{
			if (_MonitoredMailboxConfigurationSubObjectMap != null)
			{
				var validators = validatorConfig.Select(_MonitoredMailboxConfigurationSubObjectMap.SubObjectXmlType);
				foreach (XPathNavigator validatorList in validators)
				{
					ValidatorMetadataRegistry.GetAllValidatorsFromWire<WorkgroupMonitoredMailboxConfiguration.Property>(validatorList);
				}
			}
			else
			{
				// Without the sub-object map, no mailbox validators are read; the warning is the
				// only signal and no exception is raised.
				TraceTopics.Configuration.warning("Could not determine SubObject information for MonitoredMailboxes property.");
			}
		}

		#endregion

		/// <summary>
		/// Order matters: the base preparation runs first, then the collection size is
		/// recalculated, and only then is each mailbox sub-object prepared for edit.
		/// </summary>
		internal override void PrepareForEditImpl()
		{
			base.PrepareForEditImpl();

			if (_CacheData != null)
			{
				// Requests the MonitoredMailboxes key with the object-collection wrapper type,
				// naming both the item type and the item's Property type, because
				// CalculateCollectionSize is available there and not on the General wrapper used
				// by the public getter.
				var objectCollectionProperty = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<Property, WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property>>(Property.MonitoredMailboxes);
				objectCollectionProperty.CalculateCollectionSize();
			}

			// Each monitored mailbox gets its own PrepareForEdit call, so a sub-object's edit
			// state follows its parent's.
			foreach (var item in MonitoredMailboxes.Value)
			{
				item.PrepareForEdit();
			}
		}

		/// <summary>
		/// Gets the transaction ID associated with this workgroup.
		/// </summary>
		public int TransactionId
		{
			get
			{
				// Locks on whatever instance CacheData returns at this moment, the same object
				// SetTransactionId locks, so a read and a write against the same cache data do not
				// overlap.
				lock (CacheData)
				{
					return CacheData.TransactionId;
				}
			}
		}

		/// <summary>
		/// Sets the transaction ID associated with this workgroup.
		/// </summary>
		/// <param name="transactionId">The new value for the transaction ID.</param>
		public void SetTransactionId(int transactionId)
		{
			// The check runs before the lock is taken, with 0 as the minimum; for example, 0
			// passes, while -1 fails the check before any cache data is touched.
			PELMEDEX.Guard.ArgumentAtLeast(transactionId, "transactionId", 0);

			// Takes the same lock as the TransactionId getter; if CacheData is replaced in
			// between, the two lock different objects.
			lock (this.CacheData)
			{
				this.CacheData.SetTransactionId(transactionId);
			}
		}
	}
}
