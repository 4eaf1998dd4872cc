using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Interactions;

namespace PELMEDEX.IceLib.Configuration {
	/// <summary>
	/// Type that holds and represents column definitions for a queue
	/// </summary>
	public class QueueColumnConfiguration : EditableListConfigurationObject<QueueColumnConfiguration.Property> {
		/// <summary>
		/// List of properties that belong in this configuration object
		/// </summary>
		public enum Property {
			/// <summary>
			/// The object's own properties count up from 0. The standard properties are fixed at
			/// 3000 to 3003 so the two ranges cannot clash.
			/// </summary>
			IsPermanent,
			AttributeType,
			Attribute,
			DisplayName,
			Id,
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified = 3001,
			StandardProperties_Notes = 3002,
			StandardProperties_CustomAttributes = 3003,
		}

		/// <summary>
		/// Queries for rights on the QueueColumnConfiguration
		/// </summary>
		public static class Rights {
			/// <summary>Gets whether this object has View rights</summary>
			public static RightsQueryFilter<QueueColumnConfiguration> View { get; private set; }

			/// <summary>Gets whether this object has Admin rights</summary>
			public static RightsQueryFilter<QueueColumnConfiguration> Admin { get; private set; }

			/// <summary>Gets whether this object has Substitute rights</summary>
			public static RightsQueryFilter<QueueColumnConfiguration> Substitute { get; private set; }

			static Rights() {
				// The filters are built once, in the static constructor, and each is identified by
				// its Xml name.
				View = new RightsQueryFilter<QueueColumnConfiguration>() {
					Xml = "ViewQueueControlColumns"
				};

				Admin = new RightsQueryFilter<QueueColumnConfiguration>() {
					Xml = "AdminRightQueueControlColumns"
				};

				Substitute = new RightsQueryFilter<QueueColumnConfiguration>() {
					Xml = "SubstituteQueueControlColumns"
				};
			}
		}

		#region Private Members

		/// <summary>Underlying cache data</summary>
		private QueueColumnConfigurationCacheData _CacheData;

		/// <summary>
		/// Backing standard properties object
		/// </summary>
		private readonly StandardProperties<QueueColumnConfiguration, Property> _StandardProperties;

		#endregion

		#region Internal constructors

		/// <summary>
		/// Internal constructor
		/// </summary>
		/// <param name="cacheData">Cache data that will be instantiated within the object</param>
		internal QueueColumnConfiguration(QueueColumnConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id) {
			// The cache data must be assigned before StandardProperties is built, because that
			// object is given this instance.
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<QueueColumnConfiguration, Property>(this);
		}

		#endregion

		#region internal Members

		/// <summary>
		/// Underlying cache data object
		/// </summary>
		internal override ICacheData CacheData {
			get { return _CacheData; }
			set {
				// The lock is taken on the cache data object being replaced, not on the new one.
				lock(_CacheData)
					_CacheData = (QueueColumnConfigurationCacheData)value;
			}
		}
		#endregion

		#region Public Properties
		
		/// <summary>
		/// Indicates whether the column is permanent
		/// </summary>
		public GeneralConfigurationProperty<Property, bool> IsPermanent {
			// Each getter reads from the current cache data, so a replacement through CacheData
			// shows up on the next read.
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, bool>>(Property.IsPermanent); }
		}

		/// <summary>
		/// Indicates the type of attribute (ice or custom attributes, or virtual queue
		/// </summary>
		public GeneralConfigurationProperty<Property, QueueColumnAttributeType> AttributeType {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, QueueColumnAttributeType>>(Property.AttributeType); }
		}

		/// <summary>
		/// Indicates the value of the attribute to display in the column. Empty string denote this column
		/// runs the default attribute of the queue
		/// </summary>
		public GeneralConfigurationProperty<Property, string> Attribute {
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, string>>(Property.Attribute); }
		}

		
		/// <summary>
		/// Retrieves the standard properties collection
		/// </summary>
		public StandardProperties<QueueColumnConfiguration, Property> StandardProperties {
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
