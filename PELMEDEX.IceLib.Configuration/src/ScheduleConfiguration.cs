using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;

using PELMEDEX.IceLib.Configuration.Validators;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Class representing configuration for a single PELMEDEX Schedule.
	/// </summary>
	public class ScheduleConfiguration : EditableListConfigurationObject<ScheduleConfiguration.Property>
	{
		#region Private fields

		private ScheduleConfigurationCacheData _CacheData;

		// Cached variables for performance
		private readonly ConfigurationSubObjectMap _ScheduleRecurrenceConfigurationSubObjectMap;

		private readonly StandardProperties<ScheduleConfiguration, Property> _StandardProperties;

		#endregion

		#region Public properties

		#region Cached property accessors

		/// <summary>
		/// User or group that has administrative rights to this person
		/// </summary>
		public GeneralConfigurationProperty<Property, ConfigurationId> AccessControlGroupAssignment
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, ConfigurationId>>(Property.AccessControlGroupAssignment); }
		}

		/// <summary>
		/// Description of the schedule
		/// </summary>
		public GeneralConfigurationProperty<Property, string> Description
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Description); }
		}

		/// <summary>
		/// Determines whether the person is active or not.
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> IsActive
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsActive); }
		}

		/// <summary>
		/// Gets a list of keywords.
		/// </summary>
		public GeneralConfigurationProperty<Property, Collection<string>> Keywords
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<string>>>(Property.Keywords); }
		}

		/// <summary>
		/// The other objects that should be triggered by this object
		/// </summary>
		public GeneralConfigurationProperty<Property, Collection<ScheduleRecurrenceConfiguration>> ScheduleRecurrences
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, Collection<ScheduleRecurrenceConfiguration>>>(Property.ScheduleRecurrences); }
		}

		#endregion

		/// <summary>
		/// Provides a collection of standard properties associated with this method
		/// </summary>
		public StandardProperties<ScheduleConfiguration, Property> StandardProperties
		{
			get { return _StandardProperties; }
		}

		/// <summary>
		/// Gets the properties that have been changed.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged
		{
			get { return _CacheData.PropertiesChanged.AsReadOnly(); }
		}

		#endregion

		#region Internal properties
		internal override ICacheData CacheData
		{
			get
			{
				return _CacheData;
			}
			set
			{
				// The lock is taken on the cache data being replaced, so a caller that locks the
				// new instance does not serialize with this setter.
				lock (_CacheData)
				{
					// The cast throws InvalidCastException if a different cache data type is
					// assigned.
					_CacheData = (ScheduleConfigurationCacheData)value;
				}
			}
		}

		#endregion

		#region Public classes

		/// <summary>
		/// Class of constants for RightsFilter attribute
		/// </summary>
		public static class Rights
		{
			/// <summary>
			/// Filter for schedule read admin rights
			/// </summary>
			public static RightsQueryFilter<ScheduleConfiguration> Admin { get; private set; }

			/// <summary>
			/// Filter for view rights
			/// </summary>
			public static RightsQueryFilter<ScheduleConfiguration> View { get; private set; }
			static Rights()
			{
				Admin = new RightsQueryFilter<ScheduleConfiguration> { Xml = "AdminRightSchedulesList" };
				View = new RightsQueryFilter<ScheduleConfiguration> { Xml = "ViewRight" };
			}
		}

		#endregion

		#region Public enums

		/// <summary>
		/// Enum list of configuration properties for Schedule.
		/// </summary>
		public new enum Property
		{
			/// <summary>
			/// User or group that has administrative rights to this person
			/// </summary>
			AccessControlGroupAssignment = 0,

			/// <summary>
			/// Description of the schedule
			/// </summary>
			Description = 1,

			/// <summary>
			/// Determines whether the person is active or not.
			/// </summary>
			IsActive = 2,

			/// <summary>
			/// Gets a list of keywords.
			/// </summary>
			Keywords = 3,

			/// <summary>
			/// The other objects that should be triggered by this object
			/// </summary>
			ScheduleRecurrences = 4,

			/// <summary>
			/// Display name of the schedule
			/// </summary>
			DisplayName = 5,

			/// <summary>
			/// Id of the schedule
			/// </summary>
			Id = 6,

			/// <summary>
			/// Date the schedule was created
			/// </summary>
			StandardProperties_DateCreated = 3000,

			/// <summary>
			/// Date the schedule was last modified
			/// </summary>
			StandardProperties_DateLastModified = 3001,

			/// <summary>
			/// Notes for the schedule
			/// </summary>
			StandardProperties_Notes = 3002,

			/// <summary>
			/// Custom attributes of the schedule
			/// </summary>
			StandardProperties_CustomAttributes = 3003,
		}

		#endregion

		#region Internal methods

		internal ScheduleConfiguration(ScheduleConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<ScheduleConfiguration, Property>(this);
			// Looked up once per wrapper; GetChildValidators logs a warning and skips recurrence
			// validators when the registry has no map for ScheduleRecurrences.
			_ScheduleRecurrenceConfigurationSubObjectMap = ConfigurationMetadataRegistry.GetConfigurationSubObjectMap<Property>(Property.ScheduleRecurrences);
		}

		internal override void WriteChildValidatorRequestXml(XmlWriter xmlWriter)
		{
			// Only the first recurrence supplies the element name, since all recurrences share one
			// validator type; with no recurrences no child validators are requested.
			if (ScheduleRecurrences.Value != null && ScheduleRecurrences.Value.Count > 0)
			{
				xmlWriter.WriteStartElement(ScheduleRecurrences.Value[0].XmlStringForGetValidators);
				xmlWriter.WriteEndElement();
			}
		}

		internal override void GetChildValidators(XPathNavigator validatorConfig)
		{
			if (_ScheduleRecurrenceConfigurationSubObjectMap != null)
			{
				// Each child validator node matching the recurrence XML type is registered for
				// ScheduleRecurrenceConfiguration properties, not for the schedule itself.
				var subObjectValidators = validatorConfig.Select(_ScheduleRecurrenceConfigurationSubObjectMap.SubObjectXmlType);
				foreach (XPathNavigator subObject in subObjectValidators)
				{
					ValidatorMetadataRegistry.GetAllValidatorsFromWire<ScheduleRecurrenceConfiguration.Property>(subObject);
				}
			}
			else
			{
				TraceTopics.Configuration.warning("Could not determine SubObject information for ScheduleRecurrences property.");
			}
		}

		internal override void PrepareForEditImpl()
		{
			// The base runs first so the cache data is in its editable state before the recurrence
			// collection and its items are prepared.
			base.PrepareForEditImpl();

			if (_CacheData != null)
			{
				var objectCollectionProperty = _CacheData.GetPropertyValue<ObjectCollectionConfigurationProperty<Property, ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>>(Property.ScheduleRecurrences);
				// Recomputes the collection size from the current recurrences before editing, so
				// later additions and removals are measured against this count.
				objectCollectionProperty.CalculateCollectionSize();
			}

			// Call PrepareForEdit on all the Subobjects.
			foreach (ScheduleRecurrenceConfiguration subObject in ScheduleRecurrences.Value)
			{
				subObject.PrepareForEdit();
			}
		}

		#endregion
	}
}
