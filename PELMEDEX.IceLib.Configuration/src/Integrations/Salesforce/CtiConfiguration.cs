using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.Internal;
using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.Integrations.Salesforce
{
    /// <summary>
    /// Represent an instance of a Cti Query Children settings.
    /// </summary>
    [Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    public class CtiQueryChildrenSettings : QueryChildrenSettings<CtiConfiguration.Property>
    {
        private readonly object _SyncRoot = new object();
        private QuerySettings<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> _attributeMappings;

        /// <summary>
        /// Query the attribute mappings.
        /// </summary>
        public QuerySettings<CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> AttributeMappings
        {
            get
            {
                // Reads and writes of the settings reference are serialized on a private sync
                // root.
                lock (_SyncRoot)
                {
                    return _attributeMappings;
                }
            }
            set
            {
                lock (_SyncRoot)
                {
                    _attributeMappings = value;
                }
            }
        }

        /// <summary>
        /// Drops CtiAttributeMaps from the requested properties because children are fetched
        /// through AttributeMappings. Working on a copy leaves the caller's collection unchanged.
        /// </summary>
        internal override ReadOnlyCollection<CtiConfiguration.Property> FilterOutChildObjects(ReadOnlyCollection<CtiConfiguration.Property> items)
        {
            List<CtiConfiguration.Property> resultItems = new List<CtiConfiguration.Property>(items);
            resultItems.Remove(CtiConfiguration.Property.CtiAttributeMaps);
            return resultItems.AsReadOnly();
        }

        internal CtiQueryChildrenSettings(CtiQueryChildrenSettings source)
        {
            // Copy constructor; it deep-copies the map settings through Clone. A source with no
            // AttributeMappings set yields a copy with none.
            AttributeMappings = source.AttributeMappings != null ? source.AttributeMappings.Clone() : null;
        }

        /// <summary>
        /// Represent an instance of a Cti Query Children settings.
        /// </summary>
        public CtiQueryChildrenSettings()
        {
        }

        internal override QueryChildrenSettings<CtiConfiguration.Property> Clone()
        {
            // Clone relies on the copy constructor.
            return new CtiQueryChildrenSettings(this);
        }
    }
    
    /// <summary>
    /// Represents an instance of a CtiConfiguration.
    /// </summary>
    [Obsolete("The PELMEDEX.IceLib.Configuration.Integrations.Salesforce namespace is no longer available.")]
    public class CtiConfiguration : EditableListConfigurationObject<CtiConfiguration.Property>
    {
        /// <summary>
        /// The sub-object map for CtiAttributeMaps is looked up once here; a null result is handled
        /// later, when child validators are read.
        /// </summary>
        internal CtiConfiguration(CtiConfigurationCacheData cacheData) :
            base(cacheData.ConfigurationManager, cacheData.Id)
        {
            _CacheData = cacheData;
            _StandardProperties = new StandardProperties<CtiConfiguration, CtiConfiguration.Property>(this);
            _CtiAttributeMapsConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(CtiConfiguration.Property.CtiAttributeMaps);
        }
        private CtiConfigurationCacheData _CacheData;
        private readonly ConfigurationSubObjectMap _CtiAttributeMapsConfigurationSubObjectMap;

        internal override ICacheData CacheData
        {
            get
            {
                return _CacheData;
            }
            set
            {
                lock (_CacheData)
                {
                    _CacheData = (CtiConfigurationCacheData)value;
                }
            }
        }
        
        /// <summary>
        /// Property for CreateCallLogOnInteractionsNotConnected that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> CreateCallLogOnInteractionsNotConnected
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.CreateCallLogOnInteractionsNotConnected);
            }
        }
        /// <summary>
        /// Property for OpenAndEditCallLogOnDisconnect that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> OpenAndEditCallLogOnDisconnect
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.OpenAndEditCallLogOnDisconnect);
            }
        }
        /// <summary>
        /// Property for PopAccountCodeDialogOnDisconnect that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> PopAccountCodeDialogOnDisconnect
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.PopAccountCodeDialogOnDisconnect);
            }
        }
        /// <summary>
        /// Property for SendScreenPopOnAlerting that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> SendScreenPopOnAlerting
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.SendScreenPopOnAlerting);
            }
        }
        /// <summary>
        /// Property for ShowAdvancedTransferButton that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> ShowAdvancedTransferButton
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.ShowAdvancedTransferButton);
            }
        }
        /// <summary>
        /// Property for ShowSpeedDial that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> ShowSpeedDial
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.ShowSpeedDial);
            }
        }
        /// <summary>
        /// Property for SpeedDialDirectory that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, string> SpeedDialDirectory
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, string>>(Property.SpeedDialDirectory);
            }
        }
        /// <summary>
        /// Property for SpeedDialNumber that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, string> SpeedDialNumber
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, string>>(Property.SpeedDialNumber);
            }
        }
        /// <summary>
        /// Property for UseAdvancedDial that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> UseAdvancedDial
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.UseAdvancedDial);
            }
        }
        /// <summary>
        /// Property for CreateCallLogForInternalCalls that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, bool> CreateCallLogForInternalCalls
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, bool>>(Property.CreateCallLogForInternalCalls);
            }
        }
        /// <summary>
        /// Property for SaveWrapTimeField that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, string> SaveWrapTimeField
        {
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, string>>(Property.SaveWrapTimeField);
            }
        }
        /// <summary>
        /// Property for CtiAttributeMaps that returns the encapsulation object for the value.
        /// </summary>
        public GeneralConfigurationProperty<CtiConfiguration.Property, System.Collections.ObjectModel.Collection<CtiAttributeMapConfiguration>> AttributeMappings
        {
            get
            {
                // The collection of map entries is exposed through the CtiAttributeMaps property
                // id.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<CtiConfiguration.Property, System.Collections.ObjectModel.Collection<CtiAttributeMapConfiguration>>>(Property.CtiAttributeMaps);
            }
        }
        
        /// <summary>
        /// Get a list of properties that have changed since the object was last committed in a save or create.
        /// </summary>
        public ReadOnlyCollection<CtiConfiguration.Property> PropertiesChanged
        {
            get
            {
                // Returns a read-only view of the changed-property list, so callers cannot edit
                // the change tracking.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }
        
        private readonly StandardProperties<CtiConfiguration, CtiConfiguration.Property> _StandardProperties;
        /// <summary>
        /// Gets an object that provides access to Standard Properties such as
        /// DateCreated, DateLastModified, Notes and Custom Attributes.
        /// </summary>
        public StandardProperties<CtiConfiguration, CtiConfiguration.Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }

        internal override void WriteChildValidatorRequestXml(XmlWriter xmlWriter)
        {
            // None of the child validator ED's call query our children, this is ok, no need to
            // pull all the params again.
            if (AttributeMappings.Value != null && AttributeMappings.Value.Count > 0)
            {
                xmlWriter.WriteStartElement(AttributeMappings.Value[0].XmlStringForGetValidators);
                xmlWriter.WriteEndElement();
            }
        }

        internal override void GetChildValidators(XPathNavigator validatorConfig)
        {
            // Without the sub-object map the child validators cannot be located, so they are
            // skipped and only a warning is traced.
            if (_CtiAttributeMapsConfigurationSubObjectMap != null)
            {
                XPathNodeIterator iterator = validatorConfig.Select(_CtiAttributeMapsConfigurationSubObjectMap.SubObjectXmlType);
                foreach (XPathNavigator nav in iterator)
                {
                    // Reads the validators for each matching child node from the server reply.
                    ValidatorMetadataRegistry.GetAllValidatorsFromWire<CtiAttributeMapConfiguration.Property>(nav);
                }
            }
            else
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Configuration.warning("Could not determine SubObject information for CtiAttributeMaps property.");
            }
        }

        internal override void PrepareForEditImpl()
        {
            // The base preparation runs first, then the collection size, then each child entry is
            // prepared for editing.
            base.PrepareForEditImpl();

            if (_CacheData != null)
            {
                ObjectCollectionConfigurationProperty<CtiConfiguration.Property, CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property> collection =
                    _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<CtiConfiguration.Property, CtiAttributeMapConfiguration, CtiAttributeMapConfiguration.Property>>(Property.CtiAttributeMaps);
                // The collection size is calculated before edit so later change tracking has a
                // baseline.
                collection.CalculateCollectionSize();
            }
            
            // This loop runs even when _CacheData is null, and AttributeMappings reads through
            // _CacheData; when there are no entries the loop does nothing.
            if (AttributeMappings.Value != null)
            {
                foreach (CtiAttributeMapConfiguration attributeMapping in AttributeMappings.Value)
                {
                    attributeMapping.PrepareForEdit();
                }
            }
        }
        
        /// <summary>
        /// Rights are strings used to describe specific types of permissons that server objects may have.
        /// </summary>
        public static class Rights
        {
            static Rights()
            {
                // Admin is the CTI-configuration-specific right; View is the shared ViewRight
                // string.
                Admin = new RightsQueryFilter<CtiConfiguration> { Xml = "AdminRightSalesforceCTIConfiguration" };
                View = new RightsQueryFilter<CtiConfiguration> { Xml = "ViewRight" };
            }
            /// <summary>
            /// Modify right to modify the configuration entry. This is
            /// used by security components.
            /// </summary>
            public static RightsQueryFilter<CtiConfiguration> Admin { get; private set; }
            /// <summary>
            /// View right to view the configuration entry. This is used in
            /// the display name right.
            /// </summary>
            public static RightsQueryFilter<CtiConfiguration> View { get; private set; }
        }
        
        /// <summary>
        /// Provides the list of possible properties that are available on this configuration object.
        /// Usually these are just the properties of the object. However, there are two additional
        /// required properties - DisplayName that is required for filtering on the display name,
        /// and Id that is required for querying.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// Property for the property CreateCallLogOnInteractionsNotConnected.
            /// </summary>
            CreateCallLogOnInteractionsNotConnected = 0,
            /// <summary>
            /// Property for the property OpenAndEditCallLogOnDisconnect.
            /// </summary>
            OpenAndEditCallLogOnDisconnect = 1,
            /// <summary>
            /// Property for the property UseAdvancedDial.
            /// </summary>
            UseAdvancedDial = 2,
            /// <summary>
            /// Property for the property SendScreenPopOnAlerting.
            /// </summary>
            SendScreenPopOnAlerting = 3,
            /// <summary>
            /// Property for the property PopAccountCodeDialogOnDisconnect.
            /// </summary>
            PopAccountCodeDialogOnDisconnect = 4,
            /// <summary>
            /// Property for the property ShowAdvancedTransferButton.
            /// </summary>
            ShowAdvancedTransferButton = 5,
            /// <summary>
            /// Property for the property ShowSpeedDial.
            /// </summary>
            ShowSpeedDial = 6,
            /// <summary>
            /// Property for the property SpeedDialDirectory.
            /// </summary>
            SpeedDialDirectory = 7,
            /// <summary>
            /// Property for the property SpeedDialNumber.
            /// </summary>
            SpeedDialNumber = 8,
            /// <summary>
            /// Property for the property CreateCallLogForInternalCalls.
            /// </summary>
            CreateCallLogForInternalCalls = 9,
            /// <summary>
            /// Property for the property SaveWrapTimeField.
            /// </summary>
            SaveWrapTimeField = 10,
            /// <summary>
            /// Property for the property CtiAttributeMaps.
            /// </summary>
            CtiAttributeMaps = 11,
            /// <summary>
            /// Required property used for querying and filtering on the display name so that
            /// the UI can show it in the list. If this object is a list entry, you may also use
            /// this as a query filter. Filtering for DateCreated is not supported.
            /// </summary>
            DisplayName = 12,
            /// <summary>
            /// Required property used to query and save this configuration object. This will
            /// be a unique id based on the configuration object type. For example, interactions
            /// use a number rather than a guid.
            /// </summary>
            Id = 13,
            /// <summary>
            /// Property for the property DateCreated in the collection "Standard Properties".
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// Property for the property DateLastModified in the collection "Standard Properties".
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>
            /// Property for the property Notes in the collection "Standard Properties".
            /// </summary>
            StandardProperties_Notes = 3002,
            /// <summary>
            /// Property for the property CustomAttributes in the collection "Standard Properties".
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
        }
        
    }
}
