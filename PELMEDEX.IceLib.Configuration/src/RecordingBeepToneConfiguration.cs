using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// This object will be stored in a list in the configuration manager
	/// </summary>
	public class RecordingBeepToneConfiguration : EditableListConfigurationObject<RecordingBeepToneConfiguration.Property> {
		public enum Property {
			/// <summary>
			/// Own properties count up from 0. The standard properties are fixed at 3000 to 3003,
			/// apart from them.
			/// </summary>
			ToneFrequencyOne,
			ToneFrequencyTwo,
			ToneAmplitudeOne,
			ToneAmplitudeTwo,
			ToneDuration,
			ToneInterval,
			DisplayName,
			Id,
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified = 3001,
			StandardProperties_Notes = 3002,
			StandardProperties_CustomAttributes = 3003,
		}

		/// <summary>
		/// Queries for rights on the RecordingBeepToneConfiguration
		/// </summary>
		public static class Rights {
			/// <summary>Admin Right to this configuration object</summary>
			public static RightsQueryFilter<RecordingBeepToneConfiguration> Admin { get; private set; }

			/// <summary>Gets whether this object has View rights</summary>
			public static RightsQueryFilter<RecordingBeepToneConfiguration> View { get; private set; }

			static Rights() {
				// The filters are built once, in the static constructor, and each is identified by
				// its Xml name.
				Admin = new RightsQueryFilter<RecordingBeepToneConfiguration>() {
					Xml = "AdminRight"
				};

				View = new RightsQueryFilter<RecordingBeepToneConfiguration>() {
					Xml = "ViewRight"
				};
			}
		}

		#region Private Members
		/// <summary>Underlying cache data</summary>
		private RecordingBeepToneConfigurationCacheData _CacheData;

		/// <summary>
		/// Backing standard properties object
		/// </summary>
		private readonly StandardProperties<RecordingBeepToneConfiguration, Property> _StandardProperties;
		#endregion

		#region Internal constructors
		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="cacheData">Cache data that will be instantiated within the object</param>
		internal RecordingBeepToneConfiguration(RecordingBeepToneConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id) {
			// The cache data must be set before StandardProperties is built, since that object is
			// given this instance.
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<RecordingBeepToneConfiguration, Property>(this);
		}
		#endregion

		#region internal Members
		/// <summary>
		/// Underlying cache data object
		/// </summary>
		internal override ICacheData CacheData {
			get { return _CacheData; }
			set {
				// The lock is on the cache data instance being replaced.
				lock(_CacheData)
					_CacheData = (RecordingBeepToneConfigurationCacheData)value;
			}
		}
		#endregion

		#region Public Properties
		
		public GeneralConfigurationProperty<Property, int> ToneFrequencyOne {
			// Every tone property reads from the current cache data on each access, so a cache
			// data swap shows up immediately.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ToneFrequencyOne); }
		}

		public GeneralConfigurationProperty<Property, int> ToneFrequencyTwo {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ToneFrequencyTwo); }
		}

		public GeneralConfigurationProperty<Property, int> ToneAmplitudeOne {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ToneAmplitudeOne); }
		}

		public GeneralConfigurationProperty<Property, int> ToneAmplitudeTwo {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ToneAmplitudeTwo); }
		}

		public GeneralConfigurationProperty<Property, int> ToneDuration {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ToneDuration); }
		}

		public GeneralConfigurationProperty<Property, int> ToneInterval {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, int>>(Property.ToneInterval); }
		}

		
		/// <summary>
		/// Retrieves the standard properties collection
		/// </summary>
		public StandardProperties<RecordingBeepToneConfiguration, Property> StandardProperties {
			get { return _StandardProperties; }
		}

		/// <summary>
		/// Gets the list of properties that have changed on this object
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged {
			// A read-only view over the cache data's list of changed properties.
			get { return _CacheData.PropertiesChanged.AsReadOnly(); }
		}
		#endregion
	}
}
