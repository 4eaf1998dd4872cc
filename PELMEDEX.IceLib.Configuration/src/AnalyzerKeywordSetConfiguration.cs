namespace PELMEDEX.IceLib.Configuration
{
	using System.Collections.Generic;
    using System.Collections.ObjectModel;
	using System.Linq;

    using PELMEDEX.IceLib.Configuration.Validators;
    using PELMEDEX.IceLib.Internal;
	using PELMEDEX.IceLib.Interactions;

    using System.Xml;
    using System.Xml.XPath;

    // Generated class for AnalyzerKeywordSetConfiguration

	/// <summary>
	/// Summary description for AnalyzerKeywordSetConfiguration.
	/// </summary>
	public class AnalyzerKeywordSetConfiguration : EditableListConfigurationObject<AnalyzerKeywordSetConfiguration.Property>
	{
        // Internal cache data reference
		private AnalyzerKeywordSetConfigurationCacheData _CacheData;
        // Accessor to cache data
		internal  AnalyzerKeywordSetConfigurationCacheData AnalyzerKeywordSetConfigurationCacheData
		{
			get
			{
				return _CacheData;
			}
		}

        // Sub-object maps are only used for validators currently.
        private readonly ConfigurationSubObjectMap _KeywordsConfigurationSubObjectMap;

        // Standard Properties instance
        private readonly StandardProperties<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> _StandardProperties;

        // Class constructor
		internal AnalyzerKeywordSetConfiguration(AnalyzerKeywordSetConfigurationCacheData cacheData)
			:base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;

            _StandardProperties = new StandardProperties<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property>(this);

            // Sub-object maps are only used for validators currently.
            _KeywordsConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap(Property.Keywords);
		}

        /// <summary>
        /// Accessor to common cache data.
        /// </summary>
        internal override ICacheData CacheData
        {
            set
            {
                // The setter casts its value. Anything other than
                // AnalyzerKeywordSetConfigurationCacheData throws InvalidCastException, and the
                // field is left unchanged.
                lock (_CacheData)
                {
                    _CacheData = (AnalyzerKeywordSetConfigurationCacheData) value;
                }
            }
            get
            {
                return _CacheData;
            }
        }

		/// <summary>
		/// Category for keywords in this set.
		/// </summary>
		/// <returns>GeneralConfigurationProperty containing Category</returns>
		public GeneralConfigurationProperty<Property, string> Category
		{
            get
            {
                // Every property getter reads through _CacheData on each call, so after CacheData
                // is replaced they return values from the new cache data.
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Category);
            }
		}

		/// <summary>
		/// List of analyzer keywords in this set.
		/// </summary>
		/// <returns>GeneralConfigurationProperty containing Keywords</returns>
		public GeneralConfigurationProperty<Property, Collection<AnalyzerKeywordConfiguration>> Keywords
		{
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<AnalyzerKeywordConfiguration>>>(Property.Keywords);
            }
		}

		/// <summary>
		/// <para>Access Control Group Assignment of this object.</para>
		/// <para>When writing data to the EditableConfigurationObject object, please be aware ACGAs may alter the
        /// behavior of permissions queries.  A user will not always have the right to view or edit this configuration 
        /// even if the proper rights are present within his assigned user roles.</para>
		/// </summary>
		/// <returns>GeneralConfigurationProperty containing AccessControlGroupAssignment</returns>
		public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
		{
            get
            {
                return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment);
            }
		}

        /// <summary>
        /// Standard properties access
        /// </summary>
        public StandardProperties<AnalyzerKeywordSetConfiguration, AnalyzerKeywordSetConfiguration.Property> StandardProperties
        {
            get
            {
                return _StandardProperties;
            }
        }

        public ReadOnlyCollection<AnalyzerKeywordSetConfiguration.Property> PropertiesChanged
        {
            get
            {
                // Callers get a read-only wrapper and cannot add to or remove from the cache
                // data's record of changed properties.
                return _CacheData.PropertiesChanged.AsReadOnly();
            }
        }

        /// <summary>
        /// Writes one empty element named by the first keyword's validator type. Nothing is written
        /// when the keyword list is null or empty, so validators for keywords are only requested
        /// while the set holds at least one keyword.
        /// </summary>
        internal override void WriteChildValidatorRequestXml(XmlWriter xmlWriter)
        {
            // The first keyword stands for the type of every keyword in the set, so a single
            // element is enough whatever the count.
            if (Keywords.Value != null && Keywords.Value.Count > 0)
            {
                // Write out the configuration object type
                xmlWriter.WriteStartElement(Keywords.Value[0].XmlStringForGetValidators);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads keyword validators from the server's reply, matching the element type requested in
        /// WriteChildValidatorRequestXml.
        /// </summary>
        internal override void GetChildValidators(XPathNavigator validatorConfig)
        {
            if (_KeywordsConfigurationSubObjectMap != null)
            {
                // Every node of the keyword sub-object type is handed to the validator registry
                // under AnalyzerKeywordConfiguration.Property. Zero matches simply registers
                // nothing.
                XPathNodeIterator iterator = validatorConfig.Select(_KeywordsConfigurationSubObjectMap.SubObjectXmlType);

                foreach (XPathNavigator navigator in iterator)
                {
                   ValidatorMetadataRegistry.GetAllValidatorsFromWire<AnalyzerKeywordConfiguration.Property>(navigator);
                }
            }
            else
            {
                // Without a sub-object map no keyword validators can be located. This only logs a
                // warning and carries on rather than throwing.
                TraceTopics.Configuration.warning("Could not determine SubObject information for Keywords property.");
            }
        }

        /// <summary>
        /// Prepare the object for edit by converting query only property value to editable and storing original values.
        /// </summary>
        internal override void PrepareForEditImpl()
        {
            // Base preparation runs first so the set's own values are made editable before its
            // keyword collection and children are touched.
            base.PrepareForEditImpl();

            if (_CacheData != null)
            {
                var keywordsProperty = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<Property, AnalyzerKeywordConfiguration, AnalyzerKeywordConfiguration.Property>>(Property.Keywords);
                // The keyword collection is read here as an object collection property so its size
                // can be calculated before the children are prepared.
                keywordsProperty.CalculateCollectionSize();
            }

            // Each keyword is prepared for edit in turn, so the individual keywords become
            // editable together with the set that holds them.
            foreach (var item in Keywords.Value)
            {
                item.PrepareForEdit();
            }
       }
       
        /// <summary>
        /// Holds constants for the various rights filters.
        /// </summary>
        public static class Rights
        {
            /// <summary>
            /// Construct an admin right query
            /// </summary>	
            public static RightsQueryFilter<AnalyzerKeywordSetConfiguration> Admin
            { get; private set; }

            /// <summary>
            /// Construct a view right query
            /// </summary>	
            public static RightsQueryFilter<AnalyzerKeywordSetConfiguration> View
            { get; private set; }

            /// <summary>
            /// Runs once, before Admin or View is first used. Both filters are single shared
            /// instances for every keyword set.
            /// </summary>
            static Rights()
            {
                // The admin filter uses a right name specific to keyword sets, while the view
                // filter uses the general view right.
                Admin = new RightsQueryFilter<AnalyzerKeywordSetConfiguration>
                {
                    Xml = "AdminRightKeywordSets"
                };

                View = new RightsQueryFilter<AnalyzerKeywordSetConfiguration>
                {
                    Xml = "ViewRight"
                };
            }
        }        
        #region Property enumeration
		/// <summary>
		/// Enumerates the property names of <see cref="AnalyzerKeywordSetConfiguration" />
		/// </summary>
		public enum Property
		{
            /// <summary>
			/// Access Control Group Assignment of this object.  When writing data to the EditableConfigurationObject object, please be aware ACGAs may alter the behavior of permissions queries.  A user will not always have the right to view or edit this configuration even if the proper rights are present within his assigned user roles.		/// </summary>
			AccessControlGroupAssignment,
            /// <summary>
			/// Category for keywords in this set.		/// </summary>
			Category,
            /// <summary>
			/// List of analyzer keywords in this set.		/// </summary>
			Keywords,
            /// <summary>
			/// Display name for this keyword set
		/// </summary>
			DisplayName,
			/// <summary>
			/// Unique string identifier for configuration object.
		/// </summary>
			Id,

 		#region Standard properties
			/// <summary>
            /// Date object created (UTC)
            /// </summary>
            StandardProperties_DateCreated = 3000,
            /// <summary>
            /// Date last modified (UTC)
            /// </summary>
            StandardProperties_DateLastModified = 3001,
            /// <summary>
            /// Notes on this object.
            /// </summary>
            StandardProperties_Notes = 3002,
            /// <summary>
            /// Custom attributes.
            /// </summary>
            StandardProperties_CustomAttributes = 3003,
		#endregion			
		}
		#endregion
	}
}
