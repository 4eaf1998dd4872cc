/*
 * Wraps the cache data of one managed phone template and exposes its values, read from that cache
 * by Property key: the shared-station and station appearance collections and the phone model
 * attribute map. Grouped standard, phone-template and SIP property helpers are built once around
 * this instance. For validator metadata, WriteChildValidatorRequestXml adds one empty element per
 * non-empty appearance collection to a request, and GetChildValidators reads the matching child
 * nodes from the reply into the validator registry. PrepareForEditImpl runs the base preparation,
 * recalculates both collection sizes, and then prepares every child appearance for editing. The
 * nested Rights class holds two rights filters, and the Property enum gives each property its
 * numeric id.
 */
namespace PELMEDEX.IceLib.Configuration
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Xml;
	using System.Xml.XPath;
	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Configuration;
	using PELMEDEX.IceLib.Configuration.Validators;
	using PELMEDEX.IceLib.Connection;
	using PELMEDEX.IceLib.Interactions;
	using PELMEDEX.IceLib.Reporting;
	using PELMEDEX.Diagnostics;
	using PELMEDEX;
 	using PELMEDEX.IceLib.Internal;

	class ManagedPhoneTemplateConfiguration : EditableListConfigurationObject<ManagedPhoneTemplateConfiguration.Property>
	{
		/// <summary>
		/// Every property read in this class goes through this field, so replacing it through the
		/// CacheData setter changes what all accessors return from then on.
		/// </summary>
		private ManagedPhoneTemplateConfigurationCacheData _CacheData;

		/// <summary>
		/// Looked up once in the constructor and possibly null; GetChildValidators checks each map
		/// and logs a warning instead of reading child validators when one is missing.
		/// </summary>
		private readonly ConfigurationSubObjectMap _SharedStationConfigurationSubObjectMap;
		private readonly ConfigurationSubObjectMap _StationConfigurationSubObjectMap;

		private readonly StandardProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> _StandardProperties;
		private readonly ManagedPhoneTemplateProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> _PhoneProperties;
		private readonly ManagedSipProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> _SipProperties;
		
		/// <summary>
		/// ManagedPhoneTemplateConfiguration Constructor
		/// </summary>
		/// <param name="cacheData"></param>
		internal ManagedPhoneTemplateConfiguration(ManagedPhoneTemplateConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			// Stored before the helper objects are created, so the cache is already in place when
			// they receive this instance.
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>(this);
			_PhoneProperties = new ManagedPhoneTemplateProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>(this);
			_SipProperties = new ManagedSipProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property>(this);
			// Each map is keyed by the Property member of its appearance collection, which ties
			// the child XML type to that collection.
			_SharedStationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<ManagedPhoneTemplateConfiguration.Property>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
			_StationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<ManagedPhoneTemplateConfiguration.Property>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
		} 

		/// <summary>
		/// Accessor for CacheData
		/// Sets will set the cache created by the query manager without telling the server about changing topics 
		/// </summary>
		override internal ICacheData CacheData 
		{ 
			get 
			{
				return _CacheData;
			} 
			set 
			{
				// The lock is taken on the cache object being replaced, not on a fixed object, so
				// a later setter locks whichever cache is current at that time; the getter takes
				// no lock.
				lock(_CacheData)
				{
					// The cast throws InvalidCastException when the value is some other ICacheData
					// type.
					_CacheData = (ManagedPhoneTemplateConfigurationCacheData)value;
				}
			}
		} 

		/// <summary>
		/// ManagedSharedStationTemplateAppearances property
		/// </summary>
		public GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property,Collection<ManagedSharedStationTemplateAppearanceConfiguration>> ManagedSharedStationTemplateAppearances
		{
			get
			{
				// The property object is fetched from the current cache on every access rather
				// than held in a field.
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property,Collection<ManagedSharedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
			}
		}

		/// <summary>
		/// ManagedStationTemplateAppearances property
		/// </summary>
		public GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property,Collection<ManagedStationTemplateAppearanceConfiguration>> ManagedStationTemplateAppearances
		{
			get
			{
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property,Collection<ManagedStationTemplateAppearanceConfiguration>>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
			}
		}

		/// <summary>
		/// PhoneModelAttributes property
		/// </summary>
		public GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property,IDictionary<string,string>> PhoneModelAttributes
		{
			get
			{
				// Same lookup pattern as the appearance collections, with the value typed as a
				// string-to-string dictionary.
				return _CacheData.GetPropertyValue<GeneralConfigurationProperty<ManagedPhoneTemplateConfiguration.Property,IDictionary<string,string>>>(ManagedPhoneTemplateConfiguration.Property.PhoneModelAttributes);
			}
		}

		/// <summary>
		/// Accessor for StandardProperties
		/// </summary>
		public StandardProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> StandardProperties
		{
			get
			{
				return _StandardProperties;
			}
		}

		/// <summary>
		/// Accessor for SipProperties
		/// </summary>
		public ManagedSipProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> SipProperties
		{
			get
			{
				return _SipProperties;
			}
		}

		/// <summary>
		/// Accessor for PhoneProperties
		/// </summary>
		public ManagedPhoneTemplateProperties<ManagedPhoneTemplateConfiguration, ManagedPhoneTemplateConfiguration.Property> PhoneProperties
		{
			get
			{
				return _PhoneProperties;
			}
		}

		/// <summary>
		/// Accessor for Configuration Properties
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged
		{
			get
			{
				// The read-only view is built from the current cache data each time the property
				// is read.
				return _CacheData.PropertiesChanged.AsReadOnly();
			}
		}

		/// <summary>
		/// Write Child Validator Request XML
		/// </summary>
		/// <param name="xmlWriter"></param>
		override internal void WriteChildValidatorRequestXml(XmlWriter xmlWriter)
		{
			// Only the first item supplies the element name, so a collection of three appearances
			// still writes a single empty element, and a null or empty collection writes nothing.
			if(ManagedSharedStationTemplateAppearances.Value != null && ManagedSharedStationTemplateAppearances.Value.Count > 0)
			{
				xmlWriter.WriteStartElement(ManagedSharedStationTemplateAppearances.Value[0].XmlStringForGetValidators);
				xmlWriter.WriteEndElement();
			}
			// Runs independently of the block above, so a template may emit zero, one or two
			// elements.
			if(ManagedStationTemplateAppearances.Value != null && ManagedStationTemplateAppearances.Value.Count > 0)
			{
				xmlWriter.WriteStartElement(ManagedStationTemplateAppearances.Value[0].XmlStringForGetValidators);
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Get Child Validators (ManagedPhoneTemplateConfiguration)
		/// </summary>
		/// <param name="validatorConfig">Current position of the XPathNavigator</param>
		override internal void GetChildValidators(XPathNavigator validatorConfig)
		{
			if (_SharedStationConfigurationSubObjectMap != null)
			{
				// The sub-object XML type is used as the XPath expression, and each matching child
				// node has its validators loaded into the registry for the shared-station
				// appearance property type.
				XPathNodeIterator childrenObjects = validatorConfig.Select(_SharedStationConfigurationSubObjectMap.SubObjectXmlType);
				foreach (XPathNavigator child in childrenObjects)
				{
					ValidatorMetadataRegistry.GetAllValidatorsFromWire<ManagedSharedStationTemplateAppearanceConfiguration.Property>(child);
				}
			}
			else
			{
				// A missing map only logs a warning; no exception is thrown and the station
				// collection below is still processed.
				TraceTopics.Configuration.warning("Could not determine SubObject information for ManagedSharedStationTemplateAppearances property.");
			}
			if (_StationConfigurationSubObjectMap != null)
			{
				// Same pass as above, but the child validators are registered under the station
				// appearance property type.
				XPathNodeIterator childrenObjects = validatorConfig.Select(_StationConfigurationSubObjectMap.SubObjectXmlType);
				foreach (XPathNavigator child in childrenObjects)
				{
					ValidatorMetadataRegistry.GetAllValidatorsFromWire<ManagedStationTemplateAppearanceConfiguration.Property>(child);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for ManagedStationTemplateAppearances property.");
			}
		}

		/// <summary>
		/// Prepares the Configuration object for update by tracking the changes to its properties.
		/// </summary>
		override internal void PrepareForEditImpl()
		{
			// The base preparation runs first, before the collection sizes and the children are
			// handled.
			base.PrepareForEditImpl();

			if(_CacheData != null)
			{
				// The same key read by the public accessor is fetched here as an object collection
				// property, which is the type that offers CalculateCollectionSize.
				ObjectCollectionConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property> managedSharedStationTemplateAppearancesObjectCollectionProperty = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>>(ManagedPhoneTemplateConfiguration.Property.ManagedSharedStationTemplateAppearances);
					managedSharedStationTemplateAppearancesObjectCollectionProperty.CalculateCollectionSize();
				ObjectCollectionConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property> managedStationTemplateAppearancesObjectCollectionProperty = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<ManagedPhoneTemplateConfiguration.Property, ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>>(ManagedPhoneTemplateConfiguration.Property.ManagedStationTemplateAppearances);
					managedStationTemplateAppearancesObjectCollectionProperty.CalculateCollectionSize();
			}

			// Every shared-station appearance is prepared for editing too, so changes made inside
			// child objects are tracked along with this object's own.
			foreach (ManagedSharedStationTemplateAppearanceConfiguration configurationObject in ManagedSharedStationTemplateAppearances.Value)
			{
				configurationObject.PrepareForEdit();
			}
			// Station appearances get the same treatment, after all shared-station appearances are
			// done.
			foreach (ManagedStationTemplateAppearanceConfiguration configurationObject in ManagedStationTemplateAppearances.Value)
			{
				configurationObject.PrepareForEdit();
			}
		}
		
		/// <summary>
		/// Rights about the object
		/// </summary>
		static public class Rights
		{
			/// <summary>
			/// Both filters are assigned once in the static constructor, and the private setters
			/// keep other code from replacing them.
			/// </summary>
			public static RightsQueryFilter<ManagedPhoneTemplateConfiguration> Admin {get; private set;}
			
			public static RightsQueryFilter<ManagedPhoneTemplateConfiguration> View {get; private set;}

			static Rights()
			{
				// The Xml value is the name that identifies the right when the filter is used.
				Admin = new RightsQueryFilter<ManagedPhoneTemplateConfiguration>() { Xml = @"AdminRightIPPhoneTemplates" };
				View = new RightsQueryFilter<ManagedPhoneTemplateConfiguration>() { Xml = @"ViewRight" };
			}
		}
	
		/// <summary>
		/// Property enumeration
		/// </summary>
		public enum Property : int
		{			
			/// <summary>
			/// Ids fall into ranges: 3000 to 3003 for standard properties, 5000 to 5034 for SIP
			/// settings, 5035 to 5039 for this object's own members, and 6000 to 6021 for phone
			/// template settings; the declaration order does not follow the numeric order.
			/// </summary>
			ManagedSharedStationTemplateAppearances = 5035,
			ManagedStationTemplateAppearances = 5036,
			PhoneModelAttributes = 5037,
			PhoneTemplate_AccessControlGroupAssignment = 6000,
			PhoneTemplate_AudioProtocol = 6001,
			PhoneTemplate_ExpansionModules = 6002,
			PhoneTemplate_IsActive = 6003,
			PhoneTemplate_IsSupportedMacAddress = 6004,
			PhoneTemplate_IsSupportedRingSets = 6005,
			PhoneTemplate_IsSupportedSrtp = 6006,
			PhoneTemplate_IsSupportedSharedAppearances = 6007,
			PhoneTemplate_IsSupportedTimeZone = 6008,
			PhoneTemplate_MaxCallsPerLineKey = 6009,
			PhoneTemplate_MaxExpansionModules = 6010,
			PhoneTemplate_MaxLineKeys = 6011,
			PhoneTemplate_MaxLineKeysPerExpansionModule = 6012,
			PhoneTemplate_MaxRegistrations = 6013,
			PhoneTemplate_MaxRegistrationsPerExpansionModule = 6014,
			PhoneTemplate_PhoneManufacturer = 6015,
			PhoneTemplate_PhoneModel = 6016,
			PhoneTemplate_PhoneType = 6017,
			PhoneTemplate_PreferredLanguage = 6018,
			PhoneTemplate_RegistrationGroup = 6019,
			PhoneTemplate_Status = 6020,
			PhoneTemplate_TimeZone = 6021,
			/// <summary>
			/// SIP settings begin at 5000, below the 5035 to 5037 entries declared above them.
			/// </summary>
			Sip_AudioPath = 5000,
			Sip_DtmfPayload = 5001,
			Sip_RtpDscpValue = 5002,
			Sip_IsRtpDscpValueEnabled = 5003,
			Sip_HasVoiceActivation = 5004,
			Sip_HasEchoCancellation = 5005,
			Sip_UseProxy = 5006,
			Sip_Security = 5007,
			Sip_QosByte = 5008,
			Sip_UseSessionTimer = 5009,
			Sip_SessionTimeout = 5010,
			Sip_RegisterInterval = 5011,
			Sip_WillDisconnectOnBrokenRtp = 5012,
			Sip_IsMediaTimingDisabled = 5013,
			Sip_IsMediaReinviteTimingDisabled = 5014,
			Sip_WillTerminateCallAnalysisOnConnect = 5015,
			Sip_IsMediaServerPassthruDisabled = 5016,
			Sip_AreStationConnectionsPersistent = 5017,
			Sip_ConnectionCallWarmDownTime = 5018,
			Sip_CallsPerStation = 5019,
			Sip_Authentication = 5020,
			Sip_UserName = 5021,
			Sip_Password = 5022,
			Sip_Location = 5023,
			Sip_DtmfType = 5024,
			Sip_IdentificationAddress = 5025,
			Sip_IdentificationAddressSyncMode = 5026,
			Sip_BusGain = 5027,
			Sip_NetworkGain = 5028,
			Sip_AllowRegistration = 5029,
			Sip_ContactLine = 5030,
			Sip_StationLine = 5031,
			Sip_ExternalDevicesDetermineCodecs = 5032,
			Sip_EmitCallWaitingTone = 5033,
			Sip_ContactExpiration = 5034,
			/// <summary>
			/// DisplayName and Id take 5038 and 5039, directly after PhoneModelAttributes.
			/// </summary>
			DisplayName = 5038,
			Id = 5039,
			/// <summary>
			/// Standard property ids start at 3000, below every other range in this enum.
			/// </summary>
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified = 3001,
			StandardProperties_Notes = 3002,
			StandardProperties_CustomAttributes = 3003,
		}
}
}
