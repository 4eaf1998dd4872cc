using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A class that represents a collection of configuration objects that are of type ManagedStationConfiguration.
    /// </summary>
    internal class ManagedPhoneConfiguration : EditableListConfigurationObject<ManagedPhoneConfiguration.Property>
    {
        #region Fields

        // Constants
        private const string _ApplyTemplateToPhonesParameterName = @"phones_to_update";
        private const string _ApplyTemplateToPhonesTemplateParameterName = @"template_id";
        private const string _ApplyTemplateToPhonesMethodName = @"ApplyTemplateToPhones";
        private const string _CancelScheduledReloadPhoneFunctionName = @"CancelScheduledReloads";
        private const string _PhonesToCancelParameterName = @"phones_to_cancel_scheduled_reload";
        private const string _GetPhoneManufacturersMethodName = @"GetSupportedPhones";
        private const string _GetPhoneModelDetailsFunctionName = @"GetModelDetails";
        private const string _ManufacturerParameterName = @"manufacturer";
        private const string _ModelParameterName = @"model";
        private const string _GroupMetadataType = @"group";
        private const string _AttributeMetadataType = @"attribute";
        private const string _EnumMetadataType = @"enum";
        private const string _MetadataTypeName = @"metadata_type";
        private const string _IdName = @"id";
        private const string _DisplayNameName = @"display_name";
        private const string _OrderName = @"order";
        private const string _GroupIdName = @"group_id";
        private const string _TypeName = @"type"; 
        private const string _EnumIdName = @"enum_id";
        private const string _SortName = @"sort";
        private const string _AllowBlankName = @"allow_blank";
        private const string _DefaultValueName = @"default_value";
        private const string _TabName = @"tab";
        private const string _GetPhoneModelsMethodName = @"GetSupportedPhones";
        private const string _ReloadPhonesWithPendingChangesFunctionName = @"ReloadAllPhonesWithPendingChanges";
        private const string _ReloadedPhonesResultName = @"reloaded_phones";
        private const string _ReloadPhonesPhonesParameterName = @"phones_to_reload";
        private const string _ReloadPhonesTimeParameterName = @"reload_time";
        private const string _ReloadPhonesTimeParameterFormat = @"yyyyMMddHHmmss";
        private const string _ReloadPhonesMethodName = @"ReloadPhones";
        private const string _SchedulePhonesForReloadMethodName = @"SchedulePhonesForReload";
        private const string _UnprovisionPhoneFunctionName = @"UnprovisionPhones";
        private const string _PhonesToUnprovisionParameterName = @"phones_to_unprovision";

        // Data
        private ManagedPhoneConfigurationCacheData _CacheData;

        // ConfigurationSubObjectMap
        private readonly ConfigurationSubObjectMap _ExternalRegistrationConfigurationSubObjectMap;
        private readonly ConfigurationSubObjectMap _SharedStationConfigurationSubObjectMap;
        private readonly ConfigurationSubObjectMap _StationConfigurationSubObjectMap;

        // Properties
        private readonly StandardProperties<ManagedPhoneConfiguration, Property> _StandardProperties;
        private readonly ManagedPhoneProperties<ManagedPhoneConfiguration, Property> _PhoneProperties;
        private readonly ManagedSipProperties<ManagedPhoneConfiguration, Property> _SipProperties;

        // Async Tasks
        private readonly AsyncTaskTracker<AsyncManagedPhoneConfigurationState> _AsyncTaskTracker;

        #endregion

        #region Constructor

        internal ManagedPhoneConfiguration(ManagedPhoneConfigurationCacheData cacheData)
            : base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;

            // Create the async task tracker
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncManagedPhoneConfigurationState>(_CacheData.ConfigurationManager.Session);

            // Create the standard pproperties
            _StandardProperties = new StandardProperties<ManagedPhoneConfiguration, Property>(this);

            // Create the user common properties
            _PhoneProperties = new ManagedPhoneProperties<ManagedPhoneConfiguration, Property>(this);

            // Create the properties for the SIP settings
            _SipProperties = new ManagedSipProperties<ManagedPhoneConfiguration, Property>(this);

            // Get the standard SubObject information
            _ExternalRegistrationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<Property>(Property.ManagedExternalRegistrationAppearances);
            _SharedStationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<Property>(Property.ManagedSharedStationAppearances);
            _StationConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<Property>(Property.ManagedStationAppearances);            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the cache information backing this configuration object.
        /// </summary>
        internal override ICacheData CacheData
        {
            get { return _CacheData; }
            set
            {
                // Lock so that we don't conflict with updating values on our data
                lock (_CacheData)
                {
                    // The cast requires a ManagedPhoneConfigurationCacheData; any other ICacheData
                    // throws InvalidCastException, and _CacheData then keeps its old value.
                    _CacheData = (ManagedPhoneConfigurationCacheData)value;
                }
            }
        }

        /// <summary>
        /// Gets the standard properties available with this configuration object.
        /// </summary>
        public StandardProperties<ManagedPhoneConfiguration, Property> StandardProperties
        {
            get { return _StandardProperties; }
        }

        /// <summary>
        /// Gets the SIP properties available with this configuration object.
        /// </summary>
        public ManagedSipProperties<ManagedPhoneConfiguration, Property> SipProperties
        {
            get { return _SipProperties; }
        }

        /// <summary>
        /// Gets the assigned phone properties available with this configuration object.
        /// </summary>
        public ManagedPhoneProperties<ManagedPhoneConfiguration, Property> PhoneProperties
        {
            get { return _PhoneProperties; }
        }

        /// <summary>
        /// A collection of managed external registration appearances that definae what this client can use when getting and setting values for this configuration object.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>> ManagedExternalRegistrationAppearances
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ManagedExternalRegistrationAppearanceConfiguration>>>(Property.ManagedExternalRegistrationAppearances); }
        }

        /// <summary>
        /// A collection of managed shared station appearances that definae what this client can use when getting and setting values for this configuration object.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ManagedSharedStationAppearanceConfiguration>> ManagedSharedStationAppearances
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ManagedSharedStationAppearanceConfiguration>>>(Property.ManagedSharedStationAppearances); }
        }

        /// <summary>
        /// A collection of managed station appearances that definae what this client can use when getting and setting values for this configuration object.
        /// </summary>
        public GeneralConfigurationProperty<Property, Collection<ManagedStationAppearanceConfiguration>> ManagedStationAppearances
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ManagedStationAppearanceConfiguration>>>(Property.ManagedStationAppearances); }
        }

        /// <summary>
        /// Gets the dictionary of phone model attributes for the phone as defined by the metadata.
        /// </summary>
        public GeneralConfigurationProperty<Property, IDictionary<string, string>> PhoneModelAttributes
        {
            get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, IDictionary<string, string>>>(Property.PhoneModelAttributes); }
        }

        /// <summary>
        /// Gets a collection of the properties that have changed and not yet committed on this configuration object.
        /// </summary>
        public ReadOnlyCollection<Property> PropertiesChanged
        {
            get { return _CacheData.PropertiesChanged.AsReadOnly(); }
        }

        #endregion

        #region Child Validators

        /// <summary>
        /// Writes any child XML that may need to be part of the configuration object validator request.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that should be used to append the child validator request XML.</param>
        internal override void WriteChildValidatorRequestXml(XmlWriter xmlWriter)
        {
            // Every element of a collection has the same validator element name, so the first
            // element stands for all. One empty element is written per non-empty collection, and
            // null or empty collections write nothing.
            if (ManagedExternalRegistrationAppearances.Value != null && ManagedExternalRegistrationAppearances.Value.Count > 0)
            {
                xmlWriter.WriteStartElement(ManagedExternalRegistrationAppearances.Value[0].XmlStringForGetValidators);
                xmlWriter.WriteEndElement();

            }
            if (ManagedSharedStationAppearances.Value != null && ManagedSharedStationAppearances.Value.Count > 0)
            {
                xmlWriter.WriteStartElement(ManagedSharedStationAppearances.Value[0].XmlStringForGetValidators);
                xmlWriter.WriteEndElement();

            }
            if (ManagedStationAppearances.Value != null && ManagedStationAppearances.Value.Count > 0)
            {
                xmlWriter.WriteStartElement(ManagedStationAppearances.Value[0].XmlStringForGetValidators);
                xmlWriter.WriteEndElement();

            }
        }

        /// <summary>
        /// Gets a collection of validators for the children properties of the given configuration response and adds them to the validator metadata registration object.
        /// </summary>
        /// <param name="validatorConfig">The XPathNavigator that should be used to get the metadata from the configuration response.</param>
        internal override void GetChildValidators(XPathNavigator validatorConfig)
        {
            // A missing sub-object map only logs a warning. Validators for that appearance type
            // are then never registered, and the other two types are still processed.
            if (_ExternalRegistrationConfigurationSubObjectMap != null)
            {
                // Wrap the response as an iterator
                XPathNodeIterator configurations = validatorConfig.Select(_ExternalRegistrationConfigurationSubObjectMap.SubObjectXmlType);

                // Iterate over each entry
                foreach (XPathNavigator config in configurations)
                    ValidatorMetadataRegistry.GetAllValidatorsFromWire<ManagedExternalRegistrationAppearanceConfiguration.Property>(config);
            }
            else TraceTopics.Configuration.warning("Could not determine SubObject information for ManagedExternalRegistrationAppearances property.");

            if (_SharedStationConfigurationSubObjectMap != null)
            {
                // Wrap the response as an iterator
                XPathNodeIterator configurations = validatorConfig.Select(_SharedStationConfigurationSubObjectMap.SubObjectXmlType);

                // Iterate over each entry
                foreach (XPathNavigator config in configurations)
                    ValidatorMetadataRegistry.GetAllValidatorsFromWire<ManagedSharedStationAppearanceConfiguration.Property>(config);
            }
            else TraceTopics.Configuration.warning("Could not determine SubObject information for ManagedSharedStationAppearances property.");

            if (_StationConfigurationSubObjectMap != null)
            {
                // Wrap the response as an iterator
                XPathNodeIterator configurations = validatorConfig.Select(_StationConfigurationSubObjectMap.SubObjectXmlType);

                // Iterate over each entry
                foreach (XPathNavigator config in configurations)
                    ValidatorMetadataRegistry.GetAllValidatorsFromWire<ManagedStationAppearanceConfiguration.Property>(config);
            }
            else TraceTopics.Configuration.warning("Could not determine SubObject information for ManagedStationAppearances property.");
        }

        #endregion

        #region Functions

        /// <summary>
        /// This function performs tasks necessary to put any required objects in a state where they can be edited.
        /// </summary>
        internal override void PrepareForEditImpl()
        {
            // The base preparation runs first, before the child collections and appearances are
            // prepared.
            base.PrepareForEditImpl();

            // A null cache data skips the size calculation, but the loops below still read the
            // collections.
            if (_CacheData != null)
            {
                // Precalculate the collection sizes.
                var managedExternalRegistrationAppearances = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<Property, ManagedExternalRegistrationAppearanceConfiguration, ManagedExternalRegistrationAppearanceConfiguration.Property>>(Property.ManagedExternalRegistrationAppearances);
                // Collection sizes are calculated before the children are prepared for edit.
                managedExternalRegistrationAppearances.CalculateCollectionSize();

                var managedSharedStationAppearances = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<Property, ManagedSharedStationAppearanceConfiguration, ManagedSharedStationAppearanceConfiguration.Property>>(Property.ManagedSharedStationAppearances);
                managedSharedStationAppearances.CalculateCollectionSize();

                var managedStationAppearances = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<Property, ManagedStationAppearanceConfiguration, ManagedStationAppearanceConfiguration.Property>>(Property.ManagedStationAppearances);
                managedStationAppearances.CalculateCollectionSize();
            }
            // Every existing appearance of all three kinds is put into an editable state. New
            // appearances added while applying a template call PrepareForEdit themselves when they
            // are created.
            foreach (var managedExternalRegistrationAppearance in ManagedExternalRegistrationAppearances.Value)
            {
                managedExternalRegistrationAppearance.PrepareForEdit();
            }
            foreach (var managedSharedStationAppearance in ManagedSharedStationAppearances.Value)
            {
                managedSharedStationAppearance.PrepareForEdit();
            }
            foreach (var managedStationAppearance in ManagedStationAppearances.Value)
            {
                managedStationAppearance.PrepareForEdit();
            }
        }

        /// <summary>
        /// Builds the suffix for the n-th generated station appearance. Zero gives an empty string,
        /// so the first appearance keeps the phone's own name. Any other number gives "_" followed
        /// by that number, e.g. 2 gives "_2". A negative number would give "_-1"; the only caller
        /// starts at zero and counts up.
        /// </summary>
        private string GeneratePostfix(int appearanceNumber)
        {
            if (appearanceNumber == 0)
            {
                return string.Empty;
            }
            return "_" + appearanceNumber;
        }

        /// <summary>
        /// This function is used to apply template to this ManagedPhone.
        /// Note that this will not save the configuration, so an update will need to be called afterwards
        /// </summary>
        /// <param name="templateId">The configuration ID of the template we want to apply to this ManagedPhone</param>
        private void ApplyManagedPhoneTemplateImpl(ConfigurationId templateId)
        {
            using (TraceTopics.Configuration.scope())
            {
                ManagedPhoneTemplateConfiguration managedPhoneTemplate = null;
                // The template is looked up with a fresh list object that filters on an exact id
                // match and on view rights. So a template the session cannot view is not found,
                // the same as one that does not exist.
                var managedPhoneTemplateList = new ManagedPhoneTemplateConfigurationList(_CacheData.ConfigurationManager);
                var querySettings = managedPhoneTemplateList.CreateQuerySettings();
                var externalAppSettings = new QuerySettings<ManagedStationTemplateAppearanceConfiguration, ManagedStationTemplateAppearanceConfiguration.Property>();
                externalAppSettings.SetPropertiesToRetrieveToAll();
                var sharedStationSettings = new QuerySettings<ManagedSharedStationTemplateAppearanceConfiguration, ManagedSharedStationTemplateAppearanceConfiguration.Property>();
                sharedStationSettings.SetPropertiesToRetrieveToAll();
                var querySecondarySettings = new ManagedPhoneTemplateQueryChildrenSettings();
                // Both child appearance collections are requested with all properties. The copy
                // loops below read CallsPerLineKey, LineKeys, Order, RingSet, notes and custom
                // attributes from them.
                querySecondarySettings.ManagedStationTemplateAppearance = externalAppSettings;
                querySecondarySettings.ManagedSharedStationTemplateAppearance = sharedStationSettings;

                querySettings.SetFilterDefinition(ManagedPhoneTemplateConfiguration.Property.Id, templateId.Id, FilterMatchType.Exact);
                querySettings.SetChildQuerySettings(querySecondarySettings);
                querySettings.SetPropertiesToRetrieveToAll();
                querySettings.SetRightsFilterToView();
                try
                {
                    // Perform the query
                    managedPhoneTemplateList.StartCaching(querySettings);
                    // At most one template can match an exact id filter. No match leaves
                    // managedPhoneTemplate null, which leads to the warning branch below rather
                    // than an exception.
                    managedPhoneTemplate = managedPhoneTemplateList.GetConfigurationList().FirstOrDefault();
                }
                catch (Exception exc)
                {
                    // The failure is logged with the template id and then rethrown, so a failed
                    // query never silently leaves the phone half-updated.
                    TraceTopics.Configuration.exception(exc, @"Could not retrieve TemplateId {}.", templateId);
                    throw;
                }
                if (managedPhoneTemplate != null)
                {
                    bool applyStationTraits = true;
                    // An existing phone only takes the template when both manufacturer and model
                    // match it exactly, using an ordinal, case-sensitive comparison. On a mismatch
                    // nothing is copied and no warning is logged, so the call returns as if it had
                    // succeeded.
                    if (!CacheData.IsNewObject)
                    {
                        applyStationTraits = (string.CompareOrdinal(PhoneProperties.PhoneManufacturer.Value, managedPhoneTemplate.PhoneProperties.PhoneManufacturer.Value) == 0)
                            && (string.CompareOrdinal(PhoneProperties.PhoneModel.Value, managedPhoneTemplate.PhoneProperties.PhoneModel.Value) == 0);
                    }
                    if (applyStationTraits)
                    {
                        // A new phone has no manufacturer or model yet, so it takes both from the
                        // template. They have to be set before the model attributes below, because
                        // those attributes belong to that model.
                        if (CacheData.IsNewObject)
                        {
                            //Apply values to get phone attribute values
                            PhoneProperties.PhoneManufacturer.Value = managedPhoneTemplate.PhoneProperties.PhoneManufacturer.Value;
                            PhoneProperties.PhoneModel.Value = managedPhoneTemplate.PhoneProperties.PhoneModel.Value;
                        }
                           
                        foreach (KeyValuePair<string, string> kvp in
                            managedPhoneTemplate.PhoneModelAttributes.Value)
                        {
                            // The indexer overwrites keys the template defines and leaves keys the
                            // template lacks untouched. Attributes already set on the phone but
                            // absent from the template survive.
                            PhoneModelAttributes.Value[kvp.Key] = kvp.Value;
                        }

                        PhoneProperties.AccessControlGroupAssignment.Value =
                            managedPhoneTemplate.PhoneProperties.AccessControlGroupAssignment.Value;
                        PhoneProperties.AudioProtocol.Value = managedPhoneTemplate.PhoneProperties.AudioProtocol.Value;
                        PhoneProperties.ExpansionModules.Value = managedPhoneTemplate.PhoneProperties.ExpansionModules.Value;
                        PhoneProperties.IsActive.Value = managedPhoneTemplate.PhoneProperties.IsActive.Value;
                        PhoneProperties.PhoneType.Value = managedPhoneTemplate.PhoneProperties.PhoneType.Value;
                        if (!string.IsNullOrEmpty(managedPhoneTemplate.PhoneProperties.PreferredLanguage.Value))
                        {
                            PhoneProperties.PreferredLanguage.Value = managedPhoneTemplate.PhoneProperties.PreferredLanguage.Value;
                        }
                        PhoneProperties.RegistrationGroup.Value = managedPhoneTemplate.PhoneProperties.RegistrationGroup.Value;
                        PhoneProperties.TimeZone.Value = managedPhoneTemplate.PhoneProperties.TimeZone.Value;

                        this.SipProperties.AllowRegistration.Value = managedPhoneTemplate.SipProperties.AllowRegistration.Value;
                        this.SipProperties.AreStationConnectionsPersistent.Value = managedPhoneTemplate.SipProperties.AreStationConnectionsPersistent.Value;
                        this.SipProperties.AudioPath.Value = managedPhoneTemplate.SipProperties.AudioPath.Value;
                        this.SipProperties.Authentication.Value = managedPhoneTemplate.SipProperties.Authentication.Value;
                        this.SipProperties.BusGain.Value = managedPhoneTemplate.SipProperties.BusGain.Value;
                        this.SipProperties.CallsPerStation.Value = managedPhoneTemplate.SipProperties.CallsPerStation.Value;
                        this.SipProperties.ConnectionCallWarmDownTime.Value = managedPhoneTemplate.SipProperties.ConnectionCallWarmDownTime.Value;
                        this.SipProperties.ContactExpiration.Value = managedPhoneTemplate.SipProperties.ContactExpiration.Value;
                        this.SipProperties.ContactLine.Value = managedPhoneTemplate.SipProperties.ContactLine.Value;
                        this.SipProperties.DtmfPayload.Value = managedPhoneTemplate.SipProperties.DtmfPayload.Value;
                        this.SipProperties.DtmfType.Value = managedPhoneTemplate.SipProperties.DtmfType.Value;
                        this.SipProperties.EmitCallWaitingTone.Value = managedPhoneTemplate.SipProperties.EmitCallWaitingTone.Value;
                        this.SipProperties.ExternalDevicesDetermineCodecs.Value = managedPhoneTemplate.SipProperties.ExternalDevicesDetermineCodecs.Value;
                        this.SipProperties.HasEchoCancellation.Value = managedPhoneTemplate.SipProperties.HasEchoCancellation.Value;
                        this.SipProperties.HasVoiceActivation.Value = managedPhoneTemplate.SipProperties.HasVoiceActivation.Value;
                        this.SipProperties.IdentificationAddress.Value = managedPhoneTemplate.SipProperties.IdentificationAddress.Value;
                        this.SipProperties.IdentificationAddressSyncMode.Value = managedPhoneTemplate.SipProperties.IdentificationAddressSyncMode.Value;
                        this.SipProperties.IsMediaReinviteTimingDisabled.Value = managedPhoneTemplate.SipProperties.IsMediaReinviteTimingDisabled.Value;
                        this.SipProperties.IsMediaServerPassthruDisabled.Value = managedPhoneTemplate.SipProperties.IsMediaServerPassthruDisabled.Value;
                        this.SipProperties.IsMediaTimingDisabled.Value = managedPhoneTemplate.SipProperties.IsMediaTimingDisabled.Value;
                        this.SipProperties.IsRtpDscpValueEnabled.Value = managedPhoneTemplate.SipProperties.IsRtpDscpValueEnabled.Value;
                        this.SipProperties.Location.Value = managedPhoneTemplate.SipProperties.Location.Value;
                        this.SipProperties.NetworkGain.Value = managedPhoneTemplate.SipProperties.NetworkGain.Value;
                        this.SipProperties.Password.Value = managedPhoneTemplate.SipProperties.Password.Value;
                        this.SipProperties.QosByte.Value = managedPhoneTemplate.SipProperties.QosByte.Value;
                        this.SipProperties.RegisterInterval.Value = managedPhoneTemplate.SipProperties.RegisterInterval.Value;
                        this.SipProperties.RtpDscpValue.Value = managedPhoneTemplate.SipProperties.RtpDscpValue.Value;
                        this.SipProperties.Security.Value = managedPhoneTemplate.SipProperties.Security.Value;
                        this.SipProperties.SessionTimeout.Value = managedPhoneTemplate.SipProperties.SessionTimeout.Value;
                        this.SipProperties.StationLine.Value = managedPhoneTemplate.SipProperties.StationLine.Value;
                        this.SipProperties.UseProxy.Value = managedPhoneTemplate.SipProperties.UseProxy.Value;
                        this.SipProperties.UserName.Value = managedPhoneTemplate.SipProperties.UserName.Value;
                        this.SipProperties.UseSessionTimer.Value = managedPhoneTemplate.SipProperties.UseSessionTimer.Value;
                        this.SipProperties.WillDisconnectOnBrokenRtp.Value = managedPhoneTemplate.SipProperties.WillDisconnectOnBrokenRtp.Value;
                        this.SipProperties.WillTerminateCallAnalysisOnConnect.Value = managedPhoneTemplate.SipProperties.WillTerminateCallAnalysisOnConnect.Value;

                        foreach (KeyValuePair<string, string> kvp in
                            managedPhoneTemplate.StandardProperties.CustomAttributes.Value)
                        {
                            // The template's custom attributes overwrite same-named keys on this
                            // phone. Keys the template lacks keep their current values.
                            this.StandardProperties.CustomAttributes.Value[kvp.Key] = kvp.Value;
                        }
                        this.StandardProperties.Notes.Value = managedPhoneTemplate.StandardProperties.Notes.Value;
                        // Only station appearances advance this counter. Shared station
                        // appearances below keep their template names and never use it, so the
                        // numbering starts at zero with the first station appearance.
                        int appearanceNumber = 0;
                        //Apply Shared Station assignments
                        var sharedStationQuerySettings = new ManagedSharedStationAppearanceConfigurationList(_CacheData.ConfigurationManager);
                        foreach (var externalAssignment in managedPhoneTemplate.ManagedSharedStationTemplateAppearances.Value) {
                            var appearance = sharedStationQuerySettings.CreateObject();
                            appearance.PrepareForEdit();

                            // A shared appearance with no display name in the template falls back
                            // to its id, so the display name is never left empty.
                            if (string.IsNullOrEmpty(externalAssignment.ConfigurationId.DisplayName))
                            {
                                appearance.SetDisplayName(externalAssignment.ConfigurationId.Id);
                            }
                            else
                            {
                                appearance.SetDisplayName(externalAssignment.ConfigurationId.DisplayName);
                            }

                            appearance.CallsPerLineKey.Value = externalAssignment.CallsPerLineKey.Value;
                            appearance.LineKeys.Value = externalAssignment.LineKeys.Value;
                            appearance.Order.Value = externalAssignment.Order.Value;
                            appearance.RingSet.Value = externalAssignment.RingSet.Value;
                            appearance.SharedStationId.Value = externalAssignment.SharedStationId.Value;
                            foreach (KeyValuePair<string, string> kvp in
                                externalAssignment.StandardProperties.CustomAttributes.Value)
                            {
                                appearance.StandardProperties.CustomAttributes.Value[kvp.Key] = kvp.Value;
                            }
                            appearance.StandardProperties.Notes.Value = externalAssignment.StandardProperties.Notes.Value;
                            // Appearances are appended, never replacing existing ones. Applying a
                            // template twice therefore adds its shared station appearances twice.
                            this.ManagedSharedStationAppearances.Value.Add(appearance);
                        }
                        //Apply Station assignments
                        var standardStationQuerySettings = new ManagedStationAppearanceConfigurationList(_CacheData.ConfigurationManager);
                        foreach (var stationAssignment in managedPhoneTemplate.ManagedStationTemplateAppearances.Value) {
                            var appearance = standardStationQuerySettings.CreateObject();
                            appearance.PrepareForEdit();

                            // Each station appearance gets an id built from this phone's display
                            // name plus a postfix. The first appearance gets the bare name and
                            // later ones get "_1", "_2" and so on. For a phone named "Desk 5" the
                            // ids are "Desk 5", "Desk 5_1", "Desk 5_2". The ids can only differ
                            // from each other while appearanceNumber goes up once per loop pass.
                            var configId = this.ConfigurationId.DisplayName + this.GeneratePostfix(appearanceNumber);
                            appearance.SetConfigurationId(configId);

                            // The template's display name is only kept when it is set and differs
                            // from its id. Compare returns 0 for equal strings, so a template
                            // appearance whose display name merely repeats its id is treated as
                            // unnamed and gets the generated id instead.
                            if (string.IsNullOrEmpty(stationAssignment.ConfigurationId.DisplayName) ||
                                (string.Compare(stationAssignment.ConfigurationId.DisplayName,
                                                stationAssignment.ConfigurationId.Id) == 0))
                            {
                                appearance.SetDisplayName(configId);
                            }
                            else
                            {
                                appearance.SetDisplayName(stationAssignment.ConfigurationId.DisplayName);
                            }
                            // The identification address is the generated id with every space
                            // turned into a dash, so "Desk 5_1" becomes "Desk-5_1". Only spaces
                            // are replaced; any other character in the display name passes through
                            // unchanged.
                            appearance.IdentificationAddress.Value = configId.Replace(' ', '-');
                            appearance.CallsPerLineKey.Value = stationAssignment.CallsPerLineKey.Value;
                            appearance.IsShareable.Value = stationAssignment.IsShareable.Value;
                            appearance.LineKeys.Value = stationAssignment.LineKeys.Value;
                            appearance.Order.Value = stationAssignment.Order.Value;
                            appearance.RingSet.Value = stationAssignment.RingSet.Value;

                            foreach (KeyValuePair<string, string> kvp in
                                stationAssignment.StandardProperties.CustomAttributes.Value)
                            {
                                appearance.StandardProperties.CustomAttributes.Value[kvp.Key] = kvp.Value;
                            }
                            appearance.StandardProperties.Notes.Value = stationAssignment.StandardProperties.Notes.Value;
                            // Appended like the shared appearances above. Applying the same
                            // template again generates the same ids again ("Desk 5", "Desk 5_1",
                            // ...), because the counter restarts at zero on every call.
                            this.ManagedStationAppearances.Value.Add(appearance);
                            appearanceNumber ++;
                        }
                    }
                }
                else
                {
                    // A template that is missing or not viewable only produces a warning. The
                    // caller gets no exception and the phone is left unchanged.
                    TraceTopics.Configuration.warning(@"Could not retrieve TemplateId {}.", templateId);
                }
            }
        }

        /// <summary>
        /// Applies a template to this managed phone instance.
        /// Throws an exception if the object has not been checked out properly.
        /// </summary>
        /// <param name="templateId">The configuration ID of the template we want to apply to this phone</param>
        public void ApplyManagedPhoneTemplate(ConfigurationId templateId)
        {
            using (ContextAttributeTracer token = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. TemplateId={}", templateId);

                try
                {
                    // Editing requires the object to be checked out for edit. The exception
                    // carries no message, so the trace below is the only record of which call
                    // failed.
                    if (!_CacheData.IsEditable) throw new InvalidOperationException();

                    //Do not apply phone manufacturer or phone model when this is a new phone
                    //This cannot be changed
                    if (!_CacheData.IsNewObject)
                    {
                        Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneManufacturer.Value, "PhoneManufacturer");
                        Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneModel.Value, "PhoneModel");
                    }

                    // This cannot be null or empty
                    Guard.ArgumentNotNullOrEmptyString(this.ConfigurationId.DisplayName, "DisplayName");

                    // Update the settings
                    ApplyManagedPhoneTemplateImpl(templateId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies a template to this managed phone instance asynchronously.
        /// Throws an exception if the object has not been checked out properly.
        /// </summary>
        /// <param name="templateId">The configuration ID of the template we want to apply to this phone</param>
        /// <param name="completedCallback">Optional. The callback that should be invoked when the asynchronous call has completed, canceled, or if an exception has occurred. If this parameter is null (Nothing in Visual Basic) no callback will be invoked.</param>
        /// <param name="userState">Optional. A state object that will get passed to the callback when the asynchronous operation has completed, has been canceled, or on an exception.</param>
        public void ApplyManagedPhoneTemplateAsync(ConfigurationId templateId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            // The task id is created first so that the trace context below, and the state handed
            // to the tracker, share the same id.
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("Invoked. TemplateId={}", templateId);

                try
                {
                    if (!_CacheData.IsEditable) throw new InvalidOperationException();

                    //Do not apply phone columns when this is a new phone
                    //This cannot be changed
                    if (!_CacheData.IsNewObject)
                    {
                        Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneManufacturer.Value, "PhoneManufacturer");
                        Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneModel.Value, "PhoneModel");
                    }

                    // This constructor stores the template id. The perform-task callback reads it
                    // back from the state instead of capturing the argument.
                    AsyncManagedPhoneConfigurationState state = new AsyncManagedPhoneConfigurationState(templateId,
                                                                         taskId,
                                                                         completedCallback,
                                                                         userState);
                    // The checks above run on the caller's thread, so their exceptions reach the
                    // caller directly. Failures inside the task reach the completion callback
                    // through the state's Exception property instead.
                    _AsyncTaskTracker.PerformTask(state, ApplyManagedPhoneTemplateAsyncPerformTask, ApplyManagedPhoneTemplateAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the actual work for ApplyTemplateAsync.
        /// </summary>
        /// <param name="asyncState">The state object.</param>
        private void ApplyManagedPhoneTemplateAsyncPerformTask(AsyncManagedPhoneConfigurationState asyncState)
        {
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked. TemplateId={}", asyncState._TemplateId);

                try
                {
                    // Update the settings
                    ApplyManagedPhoneTemplateImpl(asyncState._TemplateId);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    // The exception is rethrown so that the tracker can record it on the state.
                    // ApplyManagedPhoneTemplateAsyncCompleted then passes it on as the Error of
                    // the event args.
                    throw;
                }
            }
        }

        /// <summary>
        /// Callback for when an asynchronous ApplyTemplateAsync operation has completed.
        /// </summary>
        /// <param name="asyncState">The state object.</param>
        private void ApplyManagedPhoneTemplateAsyncCompleted(AsyncManagedPhoneConfigurationState asyncState)
        {
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                // Exception, Cancelled and UserState come from the tracked state, so the callback
                // sees the same user state object it passed in.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                // The callback may be null, as the public method's documentation allows. The raise
                // goes through EventHelper.SafeRaise rather than a direct invocation.
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Configuration, _CacheData.ConfigurationManager.InstanceId);
            }
        }

        /// <summary>
        /// Called from ApplyPhoneModelDefaults, this function will apply the phone model defaults settings to this configuration object.
        /// </summary>
        private void ApplyPhoneModelDefaultsImpl()
        {
            //Use PhoneProperties instead of local values
            ReadOnlyCollection<ManagedPhoneOptionGroup> phoneOptionGroups = 
                GetPhoneModelDetails(_CacheData.ConfigurationManager, PhoneProperties.PhoneManufacturer.Value, PhoneProperties.PhoneModel.Value);
            foreach (ManagedPhoneOptionGroup managedPhoneOptionGroup in phoneOptionGroups)
            {
                foreach (ManagedPhoneAttribute managedPhoneAttribute in managedPhoneOptionGroup.PhoneAttributes)
                {
                    // Defaults only fill gaps. An attribute id already in the dictionary keeps its
                    // current value, so calling this repeatedly is harmless.
                    if (!PhoneModelAttributes.Value.ContainsKey(managedPhoneAttribute.Id))
                    {
                        //either the KVP doesn't exist.  Eiher way, we want to add it
                        if (managedPhoneAttribute.AttributeType == ManagedPhoneAttributeType.Boolean)
                        {
                            //If its a Boolean, we want to set the default values to true and false
                            //Logic seems to be wrong on the IC side but its too late in the game to
                            //want to change it
                            string val;
                            // A Boolean default is normalised to "true" or "false". A missing
                            // default gives "false", "Yes" gives "true" and "No" gives "false".
                            // Any other text, such as "true", is stored unchanged.
                            switch (managedPhoneAttribute.DefaultValue)
                            {
                                case null:
                                    val = "false";
                                    break;
                                case "Yes":
                                    val = "true";
                                    break;
                                case "No":
                                    val = "false";
                                    break;
                                default:
                                    val = managedPhoneAttribute.DefaultValue;
                                    break;
                            }

                            //we want to add the item as it doesn't systematically get added due to the logic
                            PhoneModelAttributes.Value.Add(
                                new KeyValuePair<string, string>(managedPhoneAttribute.Id, val)
                                );
                        }
                        else if (false == managedPhoneAttribute.AllowBlank)
                        {
                            //For Enum type where its not set, the default value is the first enum value
                            if (managedPhoneAttribute.AttributeType == ManagedPhoneAttributeType.Enumeration
                                && string.IsNullOrEmpty(managedPhoneAttribute.DefaultValue))
                            {
                                // An Enumeration attribute that is required and has no default
                                // takes the ValueId of its first enum value. This needs at least
                                // one linked enum value; an empty AttributeEnumValues list throws
                                // here.
                                PhoneModelAttributes.Value.Add(
                                    new KeyValuePair<string, string>(managedPhoneAttribute.Id, managedPhoneAttribute.AttributeEnumValues[0].ValueId)
                                    );
                            }
                            else
                            {
                                //we want to add the item as it doesn't systematically get added due to the logic
                                PhoneModelAttributes.Value.Add(
                                    new KeyValuePair<string, string>(managedPhoneAttribute.Id, managedPhoneAttribute.DefaultValue)
                                    );
                            }
                        }
                        //We don't want to add blank fields
                        //because they are augmented with blank values
                    }
                }
            }
        }

        /// <summary>
        /// Applies the phone model defaults to this managed phone instance.
        /// Throws an exception if the object has not been checked out properly.
        /// </summary>
        public void ApplyPhoneModelDefaults()
        {
            // This method has the same preconditions as the async version but runs the work on the
            // caller's thread and does no tracing.
            if (!_CacheData.IsEditable) throw new InvalidOperationException();

            //Do not apply phone columns when this is a new phone
            //This cannot be changed
            if (!_CacheData.IsNewObject)
            {
                //Want to make sure the attributes are filled
                Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneManufacturer.Value, "PhoneManufacturer");
                Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneModel.Value, "PhoneModel");
            }

            ApplyPhoneModelDefaultsImpl();
        }

        /// <summary>
        /// Applies the phone model defaults to this managed phone instance asynchronously.
        /// Throws an exception if the object has not been checked out properly.
        /// </summary>
        /// <param name="completedCallback">Optional. The callback that should be invoked when the asynchronous call has completed, canceled, or if an exception has occurred. If this parameter is null (Nothing in Visual Basic) no callback will be invoked.</param>
        /// <param name="userState">Optional. A state object that will get passed to the callback when the asynchronous operation has completed, has been canceled, or on an exception.</param>
        public void ApplyPhoneModelDefaultsAsync(EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
        {
            long taskId = _AsyncTaskTracker.CreateTaskId();

            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(taskId))
            {
                TraceTopics.Configuration.status("Invoked.");

                try
                {
                    if (!_CacheData.IsEditable) throw new InvalidOperationException();

                    //Do not apply phone columns when this is a new phone
                    //This cannot be changed
                    if (!_CacheData.IsNewObject)
                    {
                        Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneManufacturer.Value, "PhoneManufacturer");
                        Guard.ArgumentNotNullOrEmptyString(PhoneProperties.PhoneModel.Value, "PhoneModel");
                    }

                    // This constructor leaves the template id unset, because applying model
                    // defaults needs none.
                    AsyncManagedPhoneConfigurationState state = new AsyncManagedPhoneConfigurationState(taskId,
                                                                         completedCallback,
                                                                         userState);
                    _AsyncTaskTracker.PerformTask(state, ApplyPhoneModelDefaultsAsyncPerformTask, ApplyPhoneModelDefaultsAsyncCompleted);
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Performs the actual work for ApplyPhoneModelDefaultsAsync.
        /// </summary>
        /// <param name="asyncState">The state object.</param>
        private void ApplyPhoneModelDefaultsAsyncPerformTask(AsyncManagedPhoneConfigurationState asyncState)
        {
            // The session and task ids are set again because the work runs under the tracker,
            // outside the caller's trace scope.
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            using (TraceTopics.Configuration.scope())
            {
                TraceTopics.Configuration.status("Invoked.");

                try
                {
                    ApplyPhoneModelDefaultsImpl();
                }
                catch (Exception ex)
                {
                    TraceTopics.Configuration.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Callback for when an asynchronous ApplyPhoneModelDefaultsAsync operation has completed.
        /// </summary>
        /// <param name="asyncState">The state object.</param>
        private void ApplyPhoneModelDefaultsAsyncCompleted(AsyncManagedPhoneConfigurationState asyncState)
        {
            using (ContextAttributeTracer sessionToken = TraceContext.SessionIdFromSession(_CacheData.ConfigurationManager.Session))
            using (ContextAttributeTracer taskToken = TraceContext.IceLibTaskId.create(asyncState.TaskId))
            {
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
                EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.Configuration, _CacheData.ConfigurationManager.InstanceId);
            }
        }
        
        /// <summary>
        /// This function returns the Parameters used for the CancelScheduledReloadPhone function execution requests.
        /// </summary>
        /// <param name="phoneIds">IEnumerable of ConfigurationIds that specifies the phones to cancel scheduled reload on</param>
        /// <returns> Parameters for posting the Cancel Scheduled Reload request</returns>
        private static ExecuteFunctionParameters CancelScheduledReloadPhoneParameters(IEnumerable<ConfigurationId> phoneIds)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();

            // Only the Id of each configuration id is sent; display names are kept locally so they
            // can be reattached to the results.
            parameters.AddParameterValues(_PhonesToCancelParameterName,
                                          phoneIds.Select(p => p.Id)
                                             .ToArray());
            return parameters;
        }

        /// <summary>
        /// Cancels scheduled reloads on no longer available Managed Phones.  This is normally executed
        /// right after deleting Managed Phones to ensure that we're not leaving any stray objects in the
        /// db.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneIds">The enumerable of IDs of the phones to cancel the scheduled reload on.</param>
        /// <returns> Read only collection of results from the server. </returns>
        private static ReadOnlyCollection<PhoneOperationResult> CancelScheduledReloadPhonesImpl(ConfigurationManager configurationManager,
                                                                               IEnumerable<ConfigurationId>
                                                                                   phoneIds)
        {
            // phoneIds is enumerated several times: here, when the parameters are built, for the
            // count check and once per result in the lookup. The sequence must yield the same ids
            // every time it is enumerated.
            var results = new List<PhoneOperationResult>(phoneIds.Count());

            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _CancelScheduledReloadPhoneFunctionName, @"1");
            var result = functionHelper.Execute(CancelScheduledReloadPhoneParameters(phoneIds));

            // The server must return exactly one entry per requested phone. On any other count, or
            // on a null result, every entry is dropped and an empty collection comes back after a
            // warning. Duplicate ids in the input raise the expected count, and the check fails if
            // the server returns one entry per distinct id.
            if (result != null && result.Count == phoneIds.Count())
            {
                foreach (var pair in result)
                {
                    // Only the first value of each entry is used as the result code. An entry with
                    // no values gives null, which fails to parse and is skipped with a warning.
                    string strResult = pair.Value.Values.Select(value => value).FirstOrDefault();
                    int intResult;

                    // An entry whose code does not parse is left out, so the returned collection
                    // can be shorter than phoneIds even when the count check passes.
                    if (Int32.TryParse(strResult, out intResult))
                    {
                        PhoneOperationResultType operationResult = ToPhoneOperationResultType(intResult);

                        // The display name is recovered from the caller's ids by matching on Id
                        // with string.Compare. A key with no match still produces a result, with
                        // an empty display name.
                        var id = phoneIds.FirstOrDefault(cid => string.Compare(cid.Id, pair.Key) == 0);
                        var displayName = id != null ? id.DisplayName : string.Empty;

                        results.Add(new PhoneOperationResult(new ConfigurationId(pair.Key, displayName), operationResult));
                    }
                    else
                    {
                        TraceTopics.Configuration.warning("Could not parse phone operation result {}.", strResult);
                    }
                }
            }
            else
                TraceTopics.Configuration.warning(
                    "An error occured while executing CancelScheduledReloadPhones. Inconsistent data returned from server.");

            return results.AsReadOnly();
        }

        /// <summary>
        /// Cancels scheduled reloads on no longer available Managed Phones.  This is normally executed
        /// right after deleting Managed Phones to ensure that we're not leaving any stray objects in the
        /// db.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneIds">The enumerable of IDs of the phones to cancel the scheduled reload on.</param>
        /// <returns> Read only collection of results from the server. </returns>
        public static ReadOnlyCollection<PhoneOperationResult> CancelScheduledReloadPhones(ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds)
        {
            Guard.ArgumentNotNull(configurationManager, "ConfigurationManager");
            // The collection must hold at least one id. Together with the count check in the
            // implementation, this means an empty result can only come from a server mismatch or
            // from codes that failed to parse.
            Guard.ArgumentCollectionNotNullOrEmpty(phoneIds, "phoneIds");

            try
            {
                return CancelScheduledReloadPhonesImpl(configurationManager, phoneIds);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Cancels scheduled reloads on no longer available Managed Phones.  This is normally executed
        /// right after deleting Managed Phones to ensure that we're not leaving any stray objects in the
        /// db.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneId">The configuration ID of the phone to cancel the scheduled reload on.</param>
        /// <returns> Read only collection of results from the server. </returns>
        public static ReadOnlyCollection<PhoneOperationResult> CancelScheduledReloadPhone(ConfigurationManager configurationManager, ConfigurationId phoneId)
        {
            Guard.ArgumentNotNull(configurationManager, "ConfigurationManager");
            // Only null is rejected here. An id whose Id is empty is still sent to the server.
            Guard.ArgumentNotNull(phoneId, "phoneId");

            try
            {
                // A single id is wrapped in a one-element array so that the batch code path and
                // its count check are reused.
                return CancelScheduledReloadPhonesImpl(configurationManager, new[] { phoneId });
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary> 
        /// Gets a list of all the managed phone manufacturers that are available for Managed Phone Configuration objects.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>        
        /// <returns> Read only collection of manufacturer names. </returns>
        private static ReadOnlyCollection<string> GetPhoneManufacturersImpl(ConfigurationManager configurationManager)
        {
            // The names of the supported manufacturers are the keys of the result dictionary; the
            // values are not read here.
            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _GetPhoneManufacturersMethodName, "1");
            var result = functionHelper.Execute(new ExecuteFunctionParameters());

            var manufacturers = new List<string>();
            // A null or empty result logs a warning and returns an empty collection instead of
            // throwing.
            if (result == null || result.Count == 0)
                TraceTopics.Configuration.warning(
                    "An error occured while executing GetPhoneManufacturers. Inconsistent data returned from server.");
            else
            {
                manufacturers = result.Keys.ToList();
            }

            return new ReadOnlyCollection<string>(manufacturers);
        }

        /// <summary>
        /// Gets a list of all the managed phone manufacturers that are available for Managed Phone Configuration objects.
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>        
        /// <returns> Read only collection of manufacturer names. </returns>
        public static ReadOnlyCollection<string> GetPhoneManufacturers(ConfigurationManager configurationManager)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");

            try
            {
                return GetPhoneManufacturersImpl(configurationManager);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary> 
        /// Gets a list of ManagedPhoneOptionGroup objects that contain the phone model details for the specifies Manufacturer and Model.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>        
        /// <param name="manufacturer">The manufacturer name.</param>        
        /// <param name="model">The model name.</param>        
        /// <returns> Read only collection of ManagedPhoneOptionGroup objects. </returns>
        private static ReadOnlyCollection<ManagedPhoneOptionGroup> GetPhoneModelDetailsImpl(ConfigurationManager configurationManager, string manufacturer, string model)
        {
            var groups = new List<ManagedPhoneOptionGroup>();

            // The extra _IdName argument is passed alongside the function name and version. Each
            // entry's key is then used as the id of the group, attribute or enum value built from
            // that entry.
            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _GetPhoneModelDetailsFunctionName, @"1", _IdName);
            var results = functionHelper.Execute(GetPhoneModelDetailsParameters(manufacturer, model));

            var enumValues = new List<ManagedPhoneAttributeEnumValue>();
            var attributes = new List<ManagedPhoneAttribute>();

            // Each entry's metadata_type decides what it becomes. A missing type leaves metaType
            // null, which matches none of the three kinds, so that entry is skipped without a
            // warning.
            foreach (KeyValuePair<string, ExecuteFunctionResult> result in results)
            {
                string metaType;
                result.Value.Attributes.TryGetValue(_MetadataTypeName, out metaType);

                if (string.CompareOrdinal(metaType, _GroupMetadataType) == 0)
                {
                    var group = ConstructManagedPhoneOptionGroup(result.Key, result.Value.Attributes);
                    if (group != null)
                    {
                        groups.Add(group);
                    }
                }
                else if (string.CompareOrdinal(metaType, _EnumMetadataType) == 0)
                {
                    var enumValue = ConstructManagedPhoneAttributeEnumValue(result.Key, result.Value.Attributes);
                    // Entries that fail validation come back null and are dropped, so no null ever
                    // reaches the lists below.
                    if (enumValue != null)
                        enumValues.Add(enumValue);
                }
                else if (string.CompareOrdinal(metaType, _AttributeMetadataType) == 0)
                {
                    var attribute = ConstructManagedPhoneAttribute(result.Key, result.Value.Attributes);
                    if (attribute != null)
                        attributes.Add(attribute);
                }
            }

            // Set the enum values for all the attributes
            foreach (var attribute in attributes.Where(a=>!string.IsNullOrEmpty(a.EnumId)))
            {
                // An enum id can have several values. All of them are linked to the attribute, in
                // the order the server returned them.
                var matchingEnums = enumValues.Where(e => string.CompareOrdinal(e.Id, attribute.EnumId) == 0);
                attribute.SetEnumValues(matchingEnums);
            }

            // Set the attributes for each group
            foreach (var group in groups)
            {
                var matchingAttributes = attributes.Where(a => string.CompareOrdinal(a.GroupId, group.Id) == 0);
                group.SetAttributes(matchingAttributes);
            }

            // Make sure that the groups are properly sorted before returning them
            groups.Sort();
            return groups.AsReadOnly();
        }

        /// <summary> 
        /// Gets a list of ManagedPhoneOptionGroup objects that contain the phone model details for the specifies Manufacturer and Model.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>        
        /// <param name="manufacturer">The manufacturer name.</param>        
        /// <param name="model">The model name.</param>        
        /// <returns> Read only collection of ManagedPhoneOptionGroup objects. </returns>
        public static ReadOnlyCollection<ManagedPhoneOptionGroup> GetPhoneModelDetails(ConfigurationManager configurationManager, string manufacturer, string model)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            // The manufacturer and model must be non-empty. The parameter names double as the
            // argument names reported by the guard.
            Guard.ArgumentNotNullOrEmptyString(manufacturer, _ManufacturerParameterName);
            Guard.ArgumentNotNullOrEmptyString(model, _ModelParameterName);

            // Only valid manufacturer and model values reach this note, because the guards run
            // first.
            TraceTopics.Configuration.note(@"Manufacturer={}; Model={}", manufacturer, model);
            try
            {
                return GetPhoneModelDetailsImpl(configurationManager, manufacturer, model);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps the numeric tab code: 0 is Options and 1 is AdvancedOptions. Any other value gives
        /// None, which makes ConstructManagedPhoneOptionGroup reject the group.
        /// </summary>
        private static ManagedPhoneGroupTabType ToManagedPhoneGroupTabType(int value)
        {
            ManagedPhoneGroupTabType result = ManagedPhoneGroupTabType.None;
            switch (value)
            {
                case 0:
                    result = ManagedPhoneGroupTabType.Options;
                    break;
                case 1:
                    result = ManagedPhoneGroupTabType.AdvancedOptions;
                    break;
                default:
                    TraceTopics.Configuration.warning("Could not convert value '{}' to a valid ManagedPhoneGroupTabType.", value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps the numeric attribute type: 0 is String, 1 is Boolean and 2 is Enumeration. Any
        /// other value gives None, and ConstructManagedPhoneAttribute rejects the attribute.
        /// </summary>
        private static ManagedPhoneAttributeType ToManagedPhoneAttributeType(int value)
        {
            ManagedPhoneAttributeType result = ManagedPhoneAttributeType.None;
            switch (value)
            {
                case 0:
                    result = ManagedPhoneAttributeType.String;
                    break;
                case 1:
                    result = ManagedPhoneAttributeType.Boolean;
                    break;
                case 2:
                    result = ManagedPhoneAttributeType.Enumeration;
                    break;
                default:
                    TraceTopics.Configuration.warning("Could not convert value '{}' to a valid ManagedPhoneAttributeType.", value);
                    break;
            }

            return result;
        }

        private static ExecuteFunctionParameters GetPhoneModelDetailsParameters(string manufacturer, string model)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();
            parameters.AddParameterValues(_ManufacturerParameterName, manufacturer);
            parameters.AddParameterValues(_ModelParameterName, model);

            return parameters;
        }

        private static ManagedPhoneOptionGroup ConstructManagedPhoneOptionGroup(string id, IDictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return null;
            }

            string displayName;
            attributes.TryGetValue(_DisplayNameName, out displayName);
            string tabType;
            attributes.TryGetValue(_TabName, out tabType);
            int iTabType;
            string order;
            attributes.TryGetValue(_OrderName, out order);
            // A missing or non-numeric tab parses to 0 and so becomes Options. A missing order
            // likewise becomes 0.
            Int32.TryParse(tabType, out iTabType);
            int iOrder;
            Int32.TryParse(order, out iOrder);

            var tab = ToManagedPhoneGroupTabType(iTabType);

            // A group is valid only with a key, a known tab and a display name. Otherwise null is
            // returned and the caller drops it.
            if (string.IsNullOrEmpty(id) || tab == ManagedPhoneGroupTabType.None || string.IsNullOrEmpty(displayName))
            {
                TraceTopics.Configuration.warning("Could not construct a valid phone option group:  Id={}; TabId={}; DisplayName={}", id, tab, displayName);
                return null;
            }

            return new ManagedPhoneOptionGroup(id, displayName, tab, iOrder);
        }

        private static ManagedPhoneAttributeEnumValue ConstructManagedPhoneAttributeEnumValue(string valueId, IDictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return null;
            }
            // The enum_id attribute groups values under one enum. The entry key becomes the
            // value's own ValueId, which is what gets stored as the attribute value.
            string id;
            attributes.TryGetValue(_EnumIdName, out id);
            string displayName;
            attributes.TryGetValue(_DisplayNameName, out displayName);

            // All three parts are required. A value missing any of them is dropped with a warning,
            // and attributes that use its enum then have fewer choices.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(valueId) || string.IsNullOrEmpty(displayName))
            {
                TraceTopics.Configuration.warning("Could not construct a valid phone attribute enum value:  Id={}; DisplayName={}", id, displayName);
                return null;
            }

            return new ManagedPhoneAttributeEnumValue(id, valueId, displayName);
        }

        private static ManagedPhoneAttribute ConstructManagedPhoneAttribute(string id, IDictionary<string, string> attributes)
        {
            if (attributes == null)
            {
                return null;
            }
            string displayName;
            attributes.TryGetValue(_DisplayNameName, out displayName);
            string groupId;
            attributes.TryGetValue(_GroupIdName, out groupId);
            string type;
            attributes.TryGetValue(_TypeName, out type);
            int iType;
            string enumId;
            attributes.TryGetValue(_EnumIdName, out enumId);
            string sort;
            attributes.TryGetValue(_SortName, out sort);
            bool bSort;
            string allowBlank;
            attributes.TryGetValue(_AllowBlankName, out allowBlank);
            bool bAllowBlank;
            string defaultValue;
            attributes.TryGetValue(_DefaultValueName, out defaultValue);
            string order;
            attributes.TryGetValue(_OrderName, out order);
            // A missing or non-numeric type parses to 0 and so becomes String. Boolean.TryParse
            // accepts only "true" or "false" in any letter case, so "1", "Yes" or a missing value
            // leave sort and allow_blank false.
            Int32.TryParse(type, out iType);
            Boolean.TryParse(sort, out bSort);
            Boolean.TryParse(allowBlank, out bAllowBlank);
            int iOrder;
            Int32.TryParse(order, out iOrder);

            var managedPhoneAttributeType = ToManagedPhoneAttributeType(iType);

            // An attribute needs a key, a group id, a known type and a display name. The default
            // value and enum id are optional.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(groupId) || managedPhoneAttributeType == ManagedPhoneAttributeType.None || string.IsNullOrEmpty(displayName))
            {
                TraceTopics.Configuration.warning("Could not construct a valid phone attribute:  Id={}; GroupId={}; DisplayName={}", id, groupId, displayName);
                return null;
            }

            return new ManagedPhoneAttribute(id, displayName, groupId, iOrder, managedPhoneAttributeType, bAllowBlank, defaultValue, enumId, bSort);
        }

        /// <summary> 
        /// Gets a list of all the managed phone models for the specified manufacturer that are available for Managed Phone Configuration objects.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>        
        /// <param name="manufacturer">The manufacturer name.</param>        
        /// <returns> Read only collection of model names. </returns>
        private static ReadOnlyCollection<string> GetPhoneModelsImpl(ConfigurationManager configurationManager, string manufacturer)
        {
            // The model list comes from the same supported-phones call used for manufacturers. The
            // models of one make are the values stored under its key.
            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _GetPhoneManufacturersMethodName, @"1");
            var result = functionHelper.Execute(new ExecuteFunctionParameters());

            var models = new List<string>();
            if (result == null || result.Count == 0)
                TraceTopics.Configuration.warning(
                    @"An error occured while executing GetPhoneManufacturers. Inconsistent data returned from server.");
            else
                if (string.IsNullOrEmpty(manufacturer) || !result.Keys.Contains(manufacturer))
                {
                    TraceTopics.Configuration.note(@"Manufacturer={} not found", manufacturer);
                }
                else
                {
                    ExecuteFunctionResult modelsValue = result[manufacturer];
                    models.AddRange(modelsValue.Values);
                }
            return new ReadOnlyCollection<string>(models);
        }

        /// <summary> 
        /// Gets a list of all the managed phone models for the specified manufacturer that are available for Managed Phone Configuration objects.  
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>        
        /// <param name="manufacturer">The manufacturer name.</param>        
        /// <returns> Read only collection of model names. </returns>
        public static ReadOnlyCollection<string> GetPhoneModels(ConfigurationManager configurationManager, string manufacturer)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");

            // The manufacturer is traced before the call, and may be null or empty here because
            // this overload does not guard it.
            TraceTopics.Configuration.note(@"Manufacturer={}", manufacturer);
            try
            {
                return GetPhoneModelsImpl(configurationManager, manufacturer);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This function schedules a reload for all phones with pending changes and returns the ids of the reloaded phones
        /// </summary>
        /// <returns>The Configuration Ids of the reloaded phones</returns>
        private static ReadOnlyCollection<ConfigurationId> ReloadPhonesWithPendingChangesImpl(ConfigurationManager configurationManager)
        {
            var results = new List<ConfigurationId>();

            // setup a helper to call the exec method
            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _ReloadPhonesWithPendingChangesFunctionName, "1");

            // Execute the function
            var result = functionHelper.Execute(new ExecuteFunctionParameters());

            ExecuteFunctionResult functionResult;
            // The reloaded ids are read from the single entry named reloaded_phones. If that entry
            // is missing, or has no values, an empty collection is returned after a warning. A
            // null result is not checked before TryGetValue.
            if (result.TryGetValue(_ReloadedPhonesResultName, out functionResult) && functionResult.Values != null)
            {
                // Each value becomes a ConfigurationId built from the id alone, so no display
                // names are returned.
                results.AddRange(functionResult.Values.Select(v => new ConfigurationId(v)));
            }
            else
                TraceTopics.Configuration.warning("Could not parse reloaded phones list.");

            return results.AsReadOnly();
        }

        /// <summary> 
        /// Function to schedule a reload for all Managed Phones that have pending changes
        /// </summary>
        public static ReadOnlyCollection<ConfigurationId> ReloadPhonesWithPendingChanges(ConfigurationManager configurationManager)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");

            try
            {
                return ReloadPhonesWithPendingChangesImpl(configurationManager);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This function returns the Parameters used for the phone reload now functionality
        /// </summary>
        /// <param name="phoneIds">The Configuration Ids of the phones to reload</param>
        /// <returns>ExecuteFunctionParameters to be used after execute requests are sent</returns>
        private static ExecuteFunctionParameters GetReloadPhoneNowParameters(IEnumerable<ConfigurationId> phoneIds)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();

            parameters.AddParameterValues(_ReloadPhonesPhonesParameterName,
                                          phoneIds.Select(p => p.Id)
                                             .ToArray());
            return parameters;
        }

        /// <summary>
        /// This function returns the Parameters used for the Reload Phone At Time functionality
        /// </summary>
        /// <param name="phoneIds">The Configuration Ids of the phones to reload</param>
        /// <param name="reloadTime">The date and time to reload at</param>
        /// <returns>ExecuteFunctionParameters to be used after execute requests are sent</returns>
        private static ExecuteFunctionParameters GetReloadPhoneAtTimeParameters(IEnumerable<ConfigurationId> phoneIds,  DateTime reloadTime)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();

            parameters.AddParameterValues(_ReloadPhonesPhonesParameterName,
                                          phoneIds.Select(p => p.Id)
                                             .ToArray());
            // The time is written with the format yyyyMMddHHmmss: fourteen digits, year first,
            // 24-hour clock, and no time zone or fraction. It uses whatever DateTimeKind the
            // caller passed, because no conversion happens here.
            parameters.AddParameterValues(_ReloadPhonesTimeParameterName, reloadTime.ToString(_ReloadPhonesTimeParameterFormat));
            return parameters;
        }

        /// <summary>
        /// This is the implementation of the restart stations function.
        /// </summary>
        /// <param name="reloadTime">The time a phone should be reloaded.
        ///                          If a station should be reloaded immediately,
        ///                          use either <see cref="ReloadPhone()"/> or specify
        ///                          a time prior to the current time</param>
        /// <returns> the result of the reload operation </returns>
        private PhoneOperationResultType ReloadPhoneImpl(DateTime reloadTime)
        {
            PhoneOperationResultType returnValue = PhoneOperationResultType.None;

            // decide what type of operation to do based on the requested reload time
            IDictionary<string, ExecuteFunctionResult> result;
            // Any time at or before now reloads at once; only a future time schedules.
            // ReloadPhone() passes DateTime.Now, which is already in the past when this comparison
            // runs, so it always takes the immediate branch.
            if (reloadTime <= DateTime.Now)
            {
                // setup a helper to call the exec method
                var functionHelper = new ExecuteFunctionHelper<Property>(_CacheData.ConfigurationManager, _ReloadPhonesMethodName, "1");

                // Execute the function
                result = functionHelper.Execute(GetReloadPhoneNowParameters(new List<ConfigurationId>{ConfigurationId}));
            }
            else
            {
                // setup a helper to call the exec method
                var functionHelper = new ExecuteFunctionHelper<Property>(_CacheData.ConfigurationManager, _SchedulePhonesForReloadMethodName, "1");

                // Execute the function
                result = functionHelper.Execute(GetReloadPhoneAtTimeParameters(new List<ConfigurationId> { ConfigurationId }, reloadTime));
            }
            // this function should return one phone result
            if (result != null && result.Count == 1)
            {
                // only one result in the dictionary
                var functionResult = result.Values.FirstOrDefault();
                if (functionResult != null)
                {
                    // An entry with no values gives null, which fails to parse, so the result
                    // stays None.
                    string strResult = functionResult.Values.Select(value => value).FirstOrDefault();
                    int intResult;

                    // A parsed code outside 0 to 6 becomes None via the mapping, with a warning
                    // logged there.
                    if (Int32.TryParse(strResult, out intResult))
                    {
                        returnValue = ToPhoneOperationResultType(intResult);
                    }
                    else
                    {
                        TraceTopics.Configuration.warning("Could not parse phone operation result {}.", strResult);
                    }
                }
            }
            else
                TraceTopics.Configuration.warning(
                        "An error occured while executing ReloadPhone. Inconsistent data returned from server.");
            return returnValue;
        }

        /// <summary>
        /// This function reloads a phone.
        /// If no time is specified, the phone will be immediately scheduled for reload
        /// </summary>
        /// <param name="reloadTime">The time the phone should be reloaded (specified same as DateTime.Now)</param>
        public PhoneOperationResultType ReloadPhone(DateTime reloadTime)
        {
            try
            {
                // This overload does no argument checks. Any DateTime is accepted, and
                // DateTime.MinValue reloads immediately.
                return ReloadPhoneImpl(reloadTime);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This function reloads a phone immediately
        /// </summary>
        public PhoneOperationResultType ReloadPhone()
        {
            try
            {
                return ReloadPhoneImpl(DateTime.Now);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This is the implementation of the restart stations function.
        /// </summary>
        /// <param name="phoneIds">The phone ids to restart</param>
        /// <param name="reloadTime">The time a phone should be reloaded.
        ///                          If a station should be reloaded immediately,
        ///                          use either <see cref="ReloadPhones(ConfigurationManager, IEnumerable{ConfigurationId})"/> or specify
        ///                          a time prior to the current time</param>
        /// <returns> the result of the reload operation's </returns>
        private static ReadOnlyCollection<PhoneOperationResult> ReloadPhonesImpl(ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds, DateTime reloadTime)
        {
            var results = new List<PhoneOperationResult>(phoneIds.Count());
            // decide what type of operation to do based on the requested reload time
            IDictionary<string, ExecuteFunctionResult> result;
            // The same rule applies to the batch: a time at or before now calls ReloadPhones, and
            // a later time calls SchedulePhonesForReload with the formatted time.
            if(reloadTime <= DateTime.Now)
            {
                // setup a helper to call the exec method
                var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _ReloadPhonesMethodName, @"1");

                // Execute the function
                result = functionHelper.Execute(GetReloadPhoneNowParameters(phoneIds));
            }
            else
            {
                // setup a helper to call the exec method
                var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _SchedulePhonesForReloadMethodName, @"1");

                // Execute the function
                result = functionHelper.Execute(GetReloadPhoneAtTimeParameters(phoneIds, reloadTime));
            }

            // The same rules apply as for the other batch calls. The count must equal the number
            // of requested ids or every entry is dropped, and entries whose code does not parse
            // are omitted.
            if (result != null && result.Count == phoneIds.Count())
            {
                foreach (KeyValuePair<string, ExecuteFunctionResult> pair in result)
                {
                    string strResult = pair.Value.Values.Select(value => value).FirstOrDefault();
                    int intResult;

                    if (Int32.TryParse(strResult, out intResult))
                    {
                        var operationResult = ToPhoneOperationResultType(intResult);
                        // A result key with no matching input id still produces a result, with an
                        // empty display name.
                        var id = phoneIds.FirstOrDefault(cid => string.Compare(cid.Id, pair.Key) == 0);
                        var displayName = id != null ? id.DisplayName : string.Empty;
                        results.Add(new PhoneOperationResult(new ConfigurationId(pair.Key, displayName), operationResult));
                    }
                    else
                    {
                        TraceTopics.Configuration.warning("Could not parse phone operation result {}.", strResult);
                    }
                }
            }
            else
                TraceTopics.Configuration.warning(
                    @"An error occured while executing ReloadPhones. Inconsistent data returned from server.");
            
            return results.AsReadOnly();
        }

        /// <summary>
        /// This function reloads the phones specified
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneIds">The phone ids to reload</param>
        /// <param name="reloadTime">The time the phone should be reloaded (specified as DateTime.Now)</param>
        /// <returns> the results of the reload function's execute </returns>
        public static ReadOnlyCollection<PhoneOperationResult> ReloadPhones(ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds, DateTime reloadTime)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            // A null or empty id collection is rejected before any request is sent.
            Guard.ArgumentCollectionNotNullOrEmpty(phoneIds, "phoneIds");

            try
            {
                return ReloadPhonesImpl(configurationManager, phoneIds, reloadTime);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This function reloads the phones specified immediately
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneIds">The phone ids to reload</param>
        /// <returns> the results of the reload function's execute </returns>
        public static ReadOnlyCollection<PhoneOperationResult> ReloadPhones(ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            Guard.ArgumentCollectionNotNullOrEmpty(phoneIds, "phoneIds");

            try
            {
                // DateTime.Now is captured before the comparison in the implementation, so this
                // overload always reloads immediately.
                return ReloadPhonesImpl(configurationManager, phoneIds, DateTime.Now);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This function returns the Parameters used for the Unprovision Phones functionality
        /// </summary>
        /// <param name="phoneIds">The Configuration Ids of the phones to unprovision</param>
        /// <returns>ExecuteFunctionParameters to be used after execute requests are sent</returns>
        private static ExecuteFunctionParameters UnprovisionPhoneParameters(IEnumerable<ConfigurationId> phoneIds)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();

            parameters.AddParameterValues(_PhonesToUnprovisionParameterName,
                                          phoneIds.Select(p => p.Id)
                                             .ToArray());
            return parameters;
        }

        /// <summary>
        /// This is the implementation of the function to unprovision a set of phones.
        /// </summary>
        /// <param name="configurationManager">The configuration manager in use.</param>
        /// <param name="phoneIds">The phone ids to unprovision</param>
        /// <returns> the result of the unprovision operation </returns>
        private static ReadOnlyCollection<PhoneOperationResult> UnprovisionPhonesImpl(ConfigurationManager configurationManager,
                                                                               IEnumerable<ConfigurationId>
                                                                                   phoneIds)
        {
            var results = new List<PhoneOperationResult>(phoneIds.Count());

            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager, _UnprovisionPhoneFunctionName, @"1");
            var result = functionHelper.Execute(UnprovisionPhoneParameters(phoneIds));

            // A count mismatch leaves the collection empty. The warning text names
            // CancelScheduledReloadPhones, so a trace line with that name may come from this
            // unprovision call.
            if (result != null && result.Count == phoneIds.Count())
            {
                foreach (var pair in result)
                {
                    string strResult = pair.Value.Values.Select(value => value).FirstOrDefault();
                    int intResult;

                    if (Int32.TryParse(strResult, out intResult))
                    {
                        PhoneOperationResultType operationResult = ToPhoneOperationResultType(intResult);

                        var id = phoneIds.FirstOrDefault(cid => string.Compare(cid.Id, pair.Key) == 0);
                        var displayName = id != null ? id.DisplayName : string.Empty;

                        results.Add(
                            new PhoneOperationResult(new ConfigurationId(pair.Key, displayName),
                                                     operationResult));
                    }
                    else
                    {
                        TraceTopics.Configuration.warning("Could not parse phone operation result {}.", strResult);
                    }
                }
            }
            else
                TraceTopics.Configuration.warning(
                    "An error occured while executing CancelScheduledReloadPhones. Inconsistent data returned from server.");

            return results.AsReadOnly();
        }

        /// <summary>
        /// This function unprovisions the specified managed phones and returns the given results
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneIds">The enumerable of ConfigurationIds used to specify which managed phones to unprovision</param>
        /// <returns>operation results</returns>
        public static ReadOnlyCollection<PhoneOperationResult> UnprovisionPhones(ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds)
        {
            Guard.ArgumentNotNull(configurationManager, "ConfigurationManager");
            // At least one phone id is required; the guard runs before the server is asked.
            Guard.ArgumentCollectionNotNullOrEmpty(phoneIds, "phoneIds");

            try
            {
                return UnprovisionPhonesImpl(configurationManager, phoneIds);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }

        /// <summary>
        /// This function unprovisions the specified managed phone and returns the given result
        /// </summary>
        /// <param name="configurationManager">The configuration manager to use for sessions and manager info.</param>
        /// <param name="phoneId">The ConfigurationId used to specify which managed phone to unprovision</param>
        /// <returns>operation results</returns>
        public static ReadOnlyCollection<PhoneOperationResult> UnprovisionPhone(ConfigurationManager configurationManager, ConfigurationId phoneId)
        {
            Guard.ArgumentNotNull(configurationManager, "ConfigurationManager");
            // As with the batch call, only a null id is rejected before the request is sent.
            Guard.ArgumentNotNull(phoneId, "phoneId");

            try
            {
                // The single id goes through the batch path, so the result is a collection of at
                // most one entry.
                return UnprovisionPhonesImpl(configurationManager, new []{phoneId});
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the server's numeric phone operation codes, 0 to 6, to PhoneOperationResultType.
        /// Any other number is logged and becomes None, so None covers both unknown codes and the
        /// defaults used when parsing fails.
        /// </summary>
        private static PhoneOperationResultType ToPhoneOperationResultType(int phoneOperationResultType)
        {
            PhoneOperationResultType result;
            switch (phoneOperationResultType)
            {
                case 0:
                    result = PhoneOperationResultType.Success;
                    break;
                case 1:
                    result = PhoneOperationResultType.PhoneDoesNotExist;
                    break;
                case 2:
                    result = PhoneOperationResultType.ReloadScheduled;
                    break;
                case 3:
                    result = PhoneOperationResultType.NotProvisioned;
                    break;
                case 4:
                    result = PhoneOperationResultType.NoIpAddress;
                    break;
                case 5:
                    result = PhoneOperationResultType.NoStatus;
                    break;
                case 6:
                    result = PhoneOperationResultType.ReloadNotScheduled;
                    break;
                default:
                    TraceTopics.Configuration.warning("Unknown PhoneOperationResultType found: {}",
                                                      phoneOperationResultType);
                    result = PhoneOperationResultType.None;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps the server's apply-template codes. Code 0 maps to None, the same value unknown
        /// codes get, so None alone does not show whether the server sent 0 or an unrecognised
        /// number.
        /// </summary>
        private static ApplyTemplateToPhonesResultType ToApplyTemplateToPhonesResultType(int applyTemplateToPhonesResultType)
        {
            ApplyTemplateToPhonesResultType result;
            switch (applyTemplateToPhonesResultType)
            {
                case 0:
                    result = ApplyTemplateToPhonesResultType.None;
                    break;
                case 1:
                    result = ApplyTemplateToPhonesResultType.Success;
                    break;
                case 2:
                    result = ApplyTemplateToPhonesResultType.TemplateDoesNotExist;
                    break;
                case 3:
                    result = ApplyTemplateToPhonesResultType.PhoneDoesNotExist;
                    break;
                case 4:
                    result = ApplyTemplateToPhonesResultType.PhoneManufacturerDoesNotMatch;
                    break;
                case 5:
                    result = ApplyTemplateToPhonesResultType.PhoneModelDoesNotMatch;
                    break;
                case 6:
                    result = ApplyTemplateToPhonesResultType.PhoneTypeDoesNotMatch;
                    break;
                case 7:
                    result = ApplyTemplateToPhonesResultType.PhoneTypeDoesNotMatch;
                    break;
                case 8:
                    result = ApplyTemplateToPhonesResultType.DsError;
                    break;
                default:
                    TraceTopics.Configuration.warning("Unknown ApplyTemplateToPhonesResultType found: {}",
                                                      applyTemplateToPhonesResultType);
                    result = ApplyTemplateToPhonesResultType.None;
                    break;
            }
            return result;
        }

        private static ReadOnlyCollection<ApplyTemplateToPhonesResult> ApplyTemplateToPhonesImpl(
            ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds, string templateId)
        {
            // phoneIds is enumerated several times here as well, so it must yield the same ids
            // each time.
            var results = new List<ApplyTemplateToPhonesResult>(phoneIds.Count());

            var functionHelper = new ExecuteFunctionHelper<Property>(configurationManager,
                                                                     _ApplyTemplateToPhonesMethodName,
                                                                     @"1");
            var result = functionHelper.Execute(GetApplyTemplateToPhonesParameters(phoneIds, templateId));

            // One entry per requested phone is required. On a mismatch, or on a null result, an
            // empty collection is returned after a warning.
            if (result != null && result.Count == phoneIds.Count())
            {
                foreach (var pair in result)
                {
                    string strResult = pair.Value.Values.Select(value => value).FirstOrDefault();
                    int intResult;

                    if (Int32.TryParse(strResult, out intResult))
                    {
                        ApplyTemplateToPhonesResultType operationResult = ToApplyTemplateToPhonesResultType(intResult);

                        // The display name is copied from the caller's matching id; a key with no
                        // match gets an empty name.
                        var id = phoneIds.FirstOrDefault(cid => string.Compare(cid.Id, pair.Key) == 0);
                        var displayName = id != null ? id.DisplayName : string.Empty;

                        results.Add(new ApplyTemplateToPhonesResult(new ConfigurationId(pair.Key, displayName),
                                                                    operationResult));
                    }
                    else
                    {
                        TraceTopics.Configuration.warning("Could not parse ApplyTemplateToPhones result {}.", strResult);
                    }
                }
            }
            else
                TraceTopics.Configuration.warning(
                    "An error occured while executing ApplyTemplateToPhones. Inconsistent data returned from server.");

            return results.AsReadOnly();
        }

        /// <summary>
        /// This function returns the Parameters used for the ApplyTemplateToPhone function execution requests.
        /// </summary>
        /// <param name="phoneIds">IEnumerable of ConfigurationIds that specifies the phones to update</param>
        /// <param name="templateId">The template id that should be applied to the managed phones</param>
        /// <returns> Parameters for posting the ApplyTemplateToPhones request</returns>
        private static ExecuteFunctionParameters GetApplyTemplateToPhonesParameters(IEnumerable<ConfigurationId> phoneIds, string templateId)
        {
            ExecuteFunctionParameters parameters = new ExecuteFunctionParameters();

            parameters.AddParameterValues(_ApplyTemplateToPhonesParameterName,
                                          phoneIds.Select(p => p.Id).ToArray());
            // The template is sent by id only. The phones are updated on the server, and this
            // object's cached values are not touched.
            parameters.AddParameterValues(_ApplyTemplateToPhonesTemplateParameterName, templateId);

            return parameters;
        }

        /// <summary>
        /// Applies a managed phone template to a set of phones.
        /// This is a server side operation, no round trrips.
        /// The server will validate that the phone is ready to receive the configuration assignments
        /// </summary>
        /// <param name="configurationManager">Tthe manager object backing this configuration</param>
        /// <param name="phoneIds">The managed phone to operate the template update</param>
        /// <param name="templateId">The template Id that we want to work with</param>
        public static ReadOnlyCollection<ApplyTemplateToPhonesResult> ApplyTemplateToPhones(
            ConfigurationManager configurationManager, IEnumerable<ConfigurationId> phoneIds, string templateId)
        {
            Guard.ArgumentNotNull(configurationManager, "configurationManager");
            // Duplicate ids count twice toward the expected result count.
            Guard.ArgumentCollectionNotNullOrEmpty(phoneIds, "phoneIds");
            // The template id must be a non-empty string. The phone list must hold at least one
            // id, or the count check could never mean anything.
            Guard.ArgumentNotNullOrEmptyString(templateId, @"templateId");

            try
            {
                return ApplyTemplateToPhonesImpl(configurationManager, phoneIds, templateId);
            }
            catch (Exception ex)
            {
                TraceTopics.Configuration.exception(ex);
                throw;
            }
        }
        #endregion

        #region Private Data Structures
        // This classes allows storage of information needed for asynchronous tasks
        private class AsyncManagedPhoneConfigurationState : AsyncTaskState
        {
            // The func callback
            public readonly EventHandler<AsyncCompletedEventArgs> _CompletedCallback;

            // The template id
            public readonly ConfigurationId _TemplateId;

            // Constructor, for operations without a template
            public AsyncManagedPhoneConfigurationState(long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // The template id stays null here, and the model-defaults task never reads it.
                _CompletedCallback = completedCallback;
            }
            // Constructor, for operations that use a template
            public AsyncManagedPhoneConfigurationState(ConfigurationId templateId, long taskId, EventHandler<AsyncCompletedEventArgs> completedCallback, object userState)
                : base(taskId, userState)
            {
                // Both fields are readonly, so the state cannot change once the task has been
                // handed to the tracker.
                _TemplateId = templateId;
                _CompletedCallback = completedCallback;
            }
        }

        #endregion

        #region Static Data
        /// <summary>
        /// Defines the set of rights queries that can be performed to get a right's status for a configuration object.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Right that tests if the object is administrable.
            /// </summary>
            public static PELMEDEX.IceLib.Configuration.RightsQueryFilter<ManagedPhoneConfiguration> Admin { get; private set; }

            /// <summary>
            /// Right that tests if the object is viewable.
            /// </summary>
            public static PELMEDEX.IceLib.Configuration.RightsQueryFilter<ManagedPhoneConfiguration> View { get; private set; }

            /// <summary>
            /// A static constructor to initialize the rights when the class is first used/
            /// </summary>
            static Rights()
            {
                // The Xml values are the right names sent in rights queries. Editing IP phones is
                // checked with AdminRightIPPhones, while viewing uses the generic ViewRight.
                Admin = new PELMEDEX.IceLib.Configuration.RightsQueryFilter<ManagedPhoneConfiguration> { Xml = @"AdminRightIPPhones" };
                View = new PELMEDEX.IceLib.Configuration.RightsQueryFilter<ManagedPhoneConfiguration> { Xml = @"ViewRight" };
            }
        }

        /// <summary>
        /// Defines the set of configuration properties that are available for a Managed Phone Configuration object.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// A variably sized list of <see cref="ManagedExternalRegistrationAppearanceConfiguration"/> master + detail objects defining the external registration appearances related to this managed Phone.
            /// </summary>
            [ConfigurationSubObjectMap("ExternalAppearance")]
            ManagedExternalRegistrationAppearances = 5035,

            /// <summary>
            /// A variably sized list of <see cref="ManagedSharedStationAppearanceConfiguration"/> master + detail objects defining the shared station appearances related to this managed Phone.
            /// </summary>
            [ConfigurationSubObjectMap("SharedStationAppearance")]
            ManagedSharedStationAppearances = 5036,

            /// <summary>
            /// A variably sized list of <see cref="ManagedStationAppearanceConfiguration"/> master + detail objects defining the station appearances related to this managed Phone.
            /// </summary>
            [ConfigurationSubObjectMap("StationAppearance")]
            ManagedStationAppearances = 5037,

            /// <summary>
            /// A dictionary of string values with the key being the attribute id and the value of the element being the phone model attribute for this managed Phone.
            /// </summary>
            PhoneModelAttributes = 5038,

            #region Appended 4.0 SU2 to prevent update issues.
            #region Managed Phone Standard Properties

            // Note that the Managed Phone has a Standard Property grouping

            /// <summary>
            /// A single value dictionary-based property containing a dictionary of custom attribute key/value pairs associated with this managed phone.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,

            /// <summary>
            /// A required string value property indicating the id of this managed phone.
            /// </summary>
            Id = 5040,

            /// <summary>
            /// A required string value property indicating the user-facing display name of this managed phone.
            /// </summary>
            DisplayName = 5039,

            /// <summary>
            /// A required read-only DateTime property that notes the time that this managed phone was created.
            /// </summary>
            StandardProperties_DateCreated = 3000,

            /// <summary>
            /// A required read-only DateTime property that notes the time that this managed phone was last modified.
            /// </summary>
            StandardProperties_DateLastModified = 3001,

            /// <summary>
            /// A required string value property containing notes for the managed phone.
            /// </summary>
            StandardProperties_Notes = 3002,

            #endregion

            #region Managed Phone Properties

            /// <summary>
            /// The access control group assignment of this managed phone.
            /// </summary>
            Phone_AccessControlGroupAssignment = 5500,

            /// <summary>
            /// The audio protocol of this managed phone.
            /// </summary>
            Phone_AudioProtocol = 5501,

            /// <summary>
            /// The expansion modules of this managed phone.
            /// </summary>
            Phone_ExpansionModules = 5502,

            /// <summary>
            /// Indicates whether this managed phone is active.
            /// </summary>
            Phone_IsActive = 5503,

            /// <summary>
            /// Indicates whether the phone model supports a MAC address.
            /// </summary>
            Phone_IsSupportedMacAddress = 5504,

            /// <summary>
            /// Indicates whether the phone model supports ring sets.
            /// </summary>
            Phone_IsSupportedRingSets = 5505,

            /// <summary>
            /// Indicates whether the phone model supports SRTP.
            /// </summary>
            Phone_IsSupportedSrtp = 5506,

            /// <summary>
            /// Indicates whether the phone model supports shared appearances.
            /// </summary>
            Phone_IsSupportedSharedAppearances = 5507,

            /// <summary>
            /// Indicates whether the phone model supports a time zone.
            /// </summary>
            Phone_IsSupportedTimeZone = 5508,

            /// <summary>
            /// The time this managed phone was last reloaded.
            /// </summary>
            Phone_LastReloaded = 5509,

            /// <summary>
            /// The maximum number of calls per line key.
            /// </summary>
            Phone_MaxCallsPerLineKey = 5510,

            /// <summary>
            /// The maximum number of expansion modules.
            /// </summary>
            Phone_MaxExpansionModules = 5511,

            /// <summary>
            /// The maximum number of line keys.
            /// </summary>
            Phone_MaxLineKeys = 5512,

            /// <summary>
            /// The maximum number of line keys per expansion module.
            /// </summary>
            Phone_MaxLineKeysPerExpansionModule = 5513,

            /// <summary>
            /// The maximum number of registrations.
            /// </summary>
            Phone_MaxRegistrations = 5514,

            /// <summary>
            /// The maximum number of registrations per expansion module.
            /// </summary>
            Phone_MaxRegistrationsPerExpansionModule = 5515,

            /// <summary>
            /// The network id of this managed phone.
            /// </summary>
            Phone_NetworkID = 5516,

            /// <summary>
            /// The manufacturer of this managed phone.
            /// </summary>
            Phone_PhoneManufacturer = 5517,

            /// <summary>
            /// The model of this managed phone.
            /// </summary>
            Phone_PhoneModel = 5518,

            /// <summary>
            /// The type of this managed phone.
            /// </summary>
            Phone_PhoneType = 5519,

            /// <summary>
            /// The preferred language of this managed phone.
            /// </summary>
            Phone_PreferredLanguage = 5520,

            /// <summary>
            /// The registration group of this managed phone.
            /// </summary>
            Phone_RegistrationGroup = 5521,

            /// <summary>
            /// The scheduled reload of this managed phone.
            /// </summary>
            Phone_ScheduledReload = 5522,

            /// <summary>
            /// The status of this managed phone.
            /// </summary>
            Phone_Status = 5523,

            /// <summary>
            /// The time zone of this managed phone.
            /// </summary>
            Phone_TimeZone = 5524,

            #endregion

            #region ManagedSip Properties

            /// <summary>
            /// Configures whether audio is sent, received, or both sent and received over RTP in the direction of outbound proxy.
            /// Value 0 = Sip_Send
            /// Value 1 = Sip_Receive
            /// Value 2 = Sip_SendReceive
            /// </summary>
            Sip_AudioPath = 5000,

            /// <summary>
            /// The payload used for outgoing DTMF digits. Valid range is from 96 through 127 (default value) (inclusive).
            /// When using SIP, both Interaction Gateway and the station should have the same RTP payload DTMF value. If not, 
            /// Interaction Gateway cannot send digits to the station. This value is not used when the RTP session is using 
            /// encrypted media.
            /// </summary>
            Sip_DtmfPayload = 5001,

            /// <summary>
            /// An integer value that can be a number from 0 – 255 indicating the value of bits in the IP header that will 
            /// enable the network to give a higher performance to that service. Typically, this field is set to 184 
            /// which equals Expedited Forwarding (EF). When setting Type of Service in manual mode, the value of 0 is permitted.
            /// 
            /// If the Autoenable TOS field is checked, then the TOS field will be locked and read-only and the default value 
            /// for DiffServ is 184. The installer might need to specify a different number that is also used by the 
            /// connected SIP Server.
            /// </summary>            
            Sip_RtpDscpValue = 5002,

            /// <summary>
            /// This field contains the value that tells SIP Services to use the number in the TOS Field in the IP Header 
            /// (described above).
            /// 
            /// Notes:
            /// 
            /// When using SIP Services, and a station is registered to SIP Services (rather than the station registered to 
            /// the IC Server), a phone might appear blocked but work. This is because there might not be a registry setting on the machine 
            /// that runs SIP Services. To clear it, make sure that the setting is activated locally on the station running on the SIP Services machine.
            /// 
            /// When this feature is enabled at the system level (under Interaction Administrator > System Configuration > 
            /// Audio Settings > Audio) and a station is enabled with Windows Client, at start-up the station's current TOS and 
            /// DiffServ settings are displayed on the station's System Information page.
            /// </summary>
            Sip_IsRtpDscpValueEnabled = 5003,

            /// <summary>
            /// Voice Activation is always considered enabled for SIP Phones and, as a result, the "Enable Voice Activation" check 
            /// box is always checked. Note, however, that an admin can change this value.
            ///
            /// Whether an admin user can change this setting depends on whether the "station_has_voice_activation" Configuration 
            /// setting is set to false. This Configuration setting is added to the db by the installer and is false by default. Its 
            /// default value is a signal to the admin program that an admin user cannot change this setting. For example:
            /// 
            /// <station_has_voice_activation bit_size="0">0</station_has_voice_activation>
            /// 
            /// When this setting is set to false (as it is by default):
            /// * the "Enable Voice Activation" check box is "locked" (i.e., visually indicated to be disabled), and always 
            /// checked (it cannot be unchecked)
            /// * the value that is written out to the db is 1 (i.e., true)
            /// 
            /// To enable admin users to change this setting (and, in this case, it would no longer be "locked"), the 
            /// "station_has_voice_activation" Configuration setting must be changed to true, which pertains to all SIP phones and 
            /// have all of them use the same setting value.
            ///
            /// The setting can also be changed in the .enf file outside of admin in order to affect a specific SIP Endpoint 
            /// (station). Typically, to change an ENF setting, the ENF is exported using IceRenderer.exe; then, edited; then, 
            /// imported using IceRenderer.exe.
            /// </summary>
            Sip_HasVoiceActivation = 5004,
            
            /// <summary>
            /// Indicates whether Echo cancellation is enabled (i.e., the server is expected to do echo cancellation) and, if it is 
            /// not, the station must be assumed to be doing it).
            /// 
            /// This should remain checked unless your station is known to have issues with it.
            /// 
            /// When enabling echo cancellation, the user would expect the SIP Server to do the echo cancellation; in order to enable 
            /// that, the check in this check box must be cleared.
            /// </summary>
            Sip_HasEchoCancellation = 5005,

            /// <summary>
            /// Check this if you want to use a proxy instead of the default server.
            /// </summary>
            Sip_UseProxy = 5006,

            /// <summary>
            /// Sets the TLS field for SIP signaling and RTP encryption for media. AES_128_SHA1_80 is supported as the encryption method.
            /// If TLS is specified, the Expires value is set automatically to 3600 seconds (1 hour).
            /// 
            /// Enumeration Values:
            /// * Sip_None - No security.
            /// * Sip_Tls ("TLS" and no SRTP) - SIP signalling protected by the Transport Layer Security (“TLS”); media uses regular 
            /// RTP (no encryption) of the audio stream.
            /// * Sip_TlsandSrtpKeyCreate ("TLS and SRTP/ Create AES_128_SHA1_80") - SIP signalling protected by TLS; media protected 
            /// with SRTP using AES_128_SHA1_80 encryption.
            /// SRTP AES_128_SHA1_80: The session encryption key length is 128 bits (AES_128), the session integrity signing key 
            /// length is SHA-1, and the signing tag length is 80 bits.
            /// </summary>
            Sip_Security = 5007,

            /// <summary>
            /// This field is only used if TOS is enabled. 
            /// 
            /// The value of the byte that is associated with both Type Of Service (TOS) and DiffServ. In IPv4, this field is called "TOS" 
            /// and in IPv6, this field is called "Traffic Class."
            /// 
            /// The values for this byte are discussed in standards RFC 1122 and RFC 2474, and described below: 
            /// * PRECEDENCE (3 bits; Packet Ordering): Used to differentiate packets to the Stack; for example: network control 
            /// type packets are handled differently than Voice packets.
            /// * TOS (4 bits; Type-of-service): Used in the network when sorting the packets so that they are routed efficiently on 
            /// the network, and are sent out either with high reliability, low latency, low cost, or some combination of the three.
            /// 
            /// If TOS is not clear selected, the default value for Qos Byte is 184, which equates to Expedited Forwarding (in binary, this number is 
            /// 1011 1000). In the Current TOS memo field, the value is in hexadecimal, and the per-hop behaviors (DiffServ) 
            /// are listed as well as the proposed priority. In the example this was used, only the priority and delay bits are listed 
            /// and under Proposed TOS.
            /// 
            /// Interaction Desktop, however, allows users to configure which part of the TOS button info is carried out in the packets. 
            /// In Desktop this function is called DSCP (Differentiated Services Code Point), and DSCP markings let network administrators 
            /// understand the priorities of different kinds of network traffic, which are then treated accordingly. 
            /// Interaction Administrator’s default behaviors are set to match Interaction Desktop’s values.
            /// </summary>
            Sip_QosByte = 5008,

            /// <summary>
            /// Enables version 4, session expiration.
            /// </summary>
            Sip_UseSessionTimer = 5009,
            
            /// <summary>
            /// An integer field that assigns a duration in seconds for how long the session stays active after an invite is 
            /// sent to SIP Services. This is a form of keep-alive to make sure that other stations don't try to call stations 
            /// that are already on a call. Less then 90 seconds is not allowed; -1 must be entered for infinite time. Default is 
            /// 900 which is 15 minutes.
            /// 
            /// Note that Forwarding to SIP endpoints is deactivated when the host call is terminated, even if “Transfer/Forward 
            /// SIP calls after station call is completed” is selected.
            /// </summary>
            Sip_SessionTimeout = 5010,
            
            /// <summary>
            /// Value 59 – 65536; 59 seconds is the minimum amount of time that a station can be set to re-register with SIP Services.
            /// 
            /// Note: If left at -1, the default is for one station to register once every hour; the time interval is two hours.
            /// </summary>
            Sip_RegisterInterval = 5011,

            /// <summary>
            /// If not checked, then the RTP can have silence for longer than normal and the other endpoint still thinks the call is connected. 
            /// This is because packets can get sent some time apart if network conditions are bad. This setting typically is 
            /// used to help keep single call that is going on indefinitely, like over night, so that the calls do not suddenly disconnect 
            /// due to normal intermittent packet loss on these long calls.
            /// </summary>
            Sip_WillDisconnectOnBrokenRtp = 5012,
            
            /// <summary>
            /// Will disable RTP timing checks, but allow receipt of media packets that carry timing information to 
            /// continue to be used for timestamping data within Interaction Client.
            /// </summary>
            Sip_IsMediaTimingDisabled = 5013,

            /// <summary>
            /// Specifies whether media timing should be applied to the media server, stopping the media server from re-
            /// inviting the passthru session when there is anything unusual about the incoming media.
            /// </summary>
            Sip_IsMediaReinviteTimingDisabled = 5014,

            /// <summary>
            /// Will disconnect a call as soon as SIP answer is detected. This is useful to shave off a few milliseconds for the 
            /// endpoint to process the audio stream.
            /// </summary>
            Sip_WillTerminateCallAnalysisOnConnect = 5015,

            /// <summary>
            /// If using a media server, the media for both parties will be hair-pinned back through the media server and will not 
            /// be sent directly between the two participants. Setting this attribute as true will disable hairpinning.
            /// </summary>
            Sip_IsMediaServerPassthruDisabled = 5016,

            /// <summary>
            /// Stops sending RTP when a station is put on hold causing the RTP to adapt to the changing NAT.
            /// The reason this works is that when the RTP stops, the VoIP endpoints believe the call timed out and create a new 
            /// RTP session. (Usually, stopping sending media or putting the call on hold will cause the stations to lose 
            /// NAT holes in all routers between the client and the Internet. As a result, when the Interaction Desktop user 
            /// tries to send data outside the LAN after taking the call out of hold, the response is likely to not 
            /// be seen on the other side of the session.)
            /// </summary>
            Sip_AreStationConnectionsPersistent = 5017,

            /// <summary>
            /// In seconds; camps the call on a SIP endpoint for a specified period of time to let media transfer. 
            /// Used to avoid clickey pops when a call is connected. Default is 2 seconds; -1 for infinite time.
            /// </summary>
            Sip_ConnectionCallWarmDownTime = 5018,
            
            /// <summary>
            /// The number of calls per station.
            /// </summary>
            Sip_CallsPerStation = 5019,

            /// <summary>
            /// If Authentication is Subscriber, the “local” user must authenticate before using SIP services.
            /// If set to Global, the "global" user account must authenticate before using SIP services, 
            /// if it has been specified in the System Configuration page in Interaction Administrator. If the 
            /// “global” user has not been specified, the “local” user is used.
            /// 
            /// Ignore means that there is no authentication;
            /// 
            /// Subscriber means that there is authentication based only on the user information on the station’s Authentication page.
            /// 
            /// Global means that authentication uses the "global" user name and password in Interaction Administrator’s System 
            /// Configuration/ SIP Streamer/ SIP Services tab (i.e., the user name and password that can be used by any Interaction 
            /// Client user connecting to SIP Services). If the global user name and password are not specified, the station's 
            /// local user name will be used as the user name; and the global password will be blank.
            /// </summary>
            Sip_Authentication = 5020,

            /// <summary>
            /// Use a Subscriber authentication account to perform SIP authentication if you have selected this option.
            /// </summary>
            Sip_UserName = 5021,

            /// <summary>
            /// Subscriber authentication password.
            /// </summary>
            Sip_Password = 5022,

            /// <summary>
            /// If your network is a LAN only and there is no Internet network, or you are using VPN, choose Use Station IP Address. 
            /// This is the recommended behavior for stations that sit behind a NAT.
            /// 
            /// If Publicly know IP is selected, the station will use the routed IP address to register with SIP Services; so, it is 
            /// the IP address from when this machine is on the Internet. With this option, then, it is possible for the station to 
            /// have one IP address when it registers with SIPS, but another IP address when it contacts the IC Server or it 
            /// contacts IC Media. This is not recommended.
            /// </summary>
            Sip_Location = 5023,

            /// <summary>
            /// Send dtmf via in-band, SIP/Cisco proprietary, or RFC 2833 signaling
            /// </summary>
            Sip_DtmfType = 5024,

            /// <summary>
            /// The address that is sent in outgoing calls as the "from" address (e.g., "sip:user@sip.example").
            /// If the information contains a reserved name in SIP (i.e., blank Address, Xfer, Conf, or a blank address that 
            /// follows Address:), then the address is wrapped up in quotes.
            /// </summary>
            Sip_IdentificationAddress = 5025,

            /// <summary>
            /// Specifies how the Identification Address named in Station Properties is synchronized with the SIP signalling 
            /// address sent to outside callers.
            /// 
            /// If it is Active, an outside caller sees the identification address combined with the phone context, while an 
            /// inside station sees the user's "from" address. If the Identification Address is enabled but the "Synchronize..." 
            /// option is not active, an outside caller sees the identification address and an inside station sees the same 
            /// "from" address.
            /// </summary>
            Sip_IdentificationAddressSyncMode = 5026,

            /// <summary>
            /// The sound of this station’s caller's voice when sent to other parties in a conference call (including supervised calls such 
            /// as taking the call out of silent monitoring).
            /// </summary>
            Sip_BusGain = 5027,

            /// <summary>
            /// Increases the volume of the caller’s voice as it is sent to the remote station. This may be useful if callers are speaking softly.
            /// * 1.0 is no change from default.
            /// * A decimal value less than one decreases the volume by that percentage. For example, 0.5 gives a 50% reduction in volume from the default.
            /// * The effect is almost a doubling of the volume. A decimal value greater than one increases the volume by that percentage. For example, 1.5 yields a 50% increase in volume; 1.8 yields an 80% increase, etc..
            /// * This attribute can also be used to compensate for audio signal loss. Volume decreases the further a station is from a server. Using "Outbound Gain" can help compensate for this.
            /// </summary>
            Sip_NetworkGain = 5028,

            /// <summary>
            /// This setting has no extra significance when registry is not enabled. When registry is enabled and this setting is true, the station registers normally. When it is false, then it will invite any number preceded by a ‘+’.
            /// </summary>
            Sip_AllowRegistration = 5029,

            /// <summary>
            /// Used to distinguish multiple stations sharing the same configuration values. The default is 1, and 
            /// it designates that the line keys on the phone set (in which the agent has a DN that can be used to contact the 
            /// agent) are represented in a phone section; specifically, the “ThPhoneContactLine” section. If 
            /// the value is set to 2, the line keys are represented in that of the “ThPhoneContactLine2” phone section, etc.
            /// 
            /// An exception is that this configuration value cannot be set to “agent_contact_line = -1” for a shared 
            /// station, because the shared station has no extension. Notice the difference between the agent_contact_line and station_line in this regard.
            /// </summary>
            Sip_ContactLine = 5030,

            /// <summary>
            /// A distinguishing range that is based on configuration values. Valid values are positive integers. 
            /// 
            /// For example, if this station is the third station configured for a shared station, the line keys 
            /// are represented in the phone section corresponding to the number of stations being shared minus one.  Notice 
            /// that the reference is to the station_line in this regard, in contrast to the agent_contact_line; the shared 
            /// station is configured in the .enf file as if it is a main station. The value for “station_line” is in 
            /// addition to station_line; the “LineX” suffix is added when that is part of the section name format. For 
            /// example, the station_line_2 setting is configured as “station_line” (say value y). The line keys are represented 
            /// in the “ThPhoneLine(y-1)LineX” phone section where y-1 is configured as an integer value.
            /// </summary>
            Sip_StationLine = 5031,

            /// <summary>
            /// This checkbox determines the order in which the audio codecs get negotiated for media sessions. If
            /// checked then the external device's preferences are used, and if not checked then the SIP Media's
            /// preferences are used instead.
            /// 
            /// For example, sip external device's codec preferences are PCMA, PCMU, G729, and SIP's media codec 
            /// preferences are PCMU, PCMA, G729. If the checkbox is not checked, then we'll negotiate with PCMU first 
            /// so the codec is PCMU. Otherwise PCMA should be negotiated as our first codec.
            /// </summary>
            Sip_ExternalDevicesDetermineCodecs = 5032,

            /// <summary>
            /// If the intended recipient is indicated that a call is on hold or a supervisor is monitoring the call,
            /// a tone will be placed in the Music or Silence audio stream. This enables the active call participant to 
            /// hear the tone and be aware that they are no longer privy to the entire conversation.
            /// </summary>
            Sip_EmitCallWaitingTone = 5033,
            
            /// <summary>
            /// Determines how long a SIP endpoint can be registered when station registry is being used.  This is in seconds.  
            /// It may be useful to set this value to be larger than the value in "Re-Register Interval" to help mitigate 
            /// temporary problems with the network.
            ///
            /// This setting is most relevant when no maximum binding count is set as that 
            /// setting will automatically handle expiring existing bindings as necessary.
            /// </summary>            
            Sip_ContactExpiration = 5034
            #endregion
            #endregion
        }
        #endregion
    }
}
