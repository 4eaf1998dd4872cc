/*
 * Represents one phone ring set as an editable list entry with a name, an id and the standard
 * properties. Its values are read from replaceable cache data keyed by the Property enumeration.
 * Rights supplies filters for querying with admin or view rights.
 */
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedPhoneRingSetConfiguration : EditableListConfigurationObject<ManagedPhoneRingSetConfiguration.Property>
	{
		#region Public Enumerations

		/// <summary>
		/// DisplayName and Id take 0 and 1; the standard properties run from 3000 to 3003.
		/// </summary>
		public enum Property
		{
			DisplayName = 0,
			Id,
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes,
		}

		#endregion

		#region Rights

		public static class Rights
		{
			static Rights()
			{
				Admin = new RightsQueryFilter<ManagedPhoneRingSetConfiguration>
				{
					Xml = "AdminRightIPPhoneRingSets"
				};
				View = new RightsQueryFilter<ManagedPhoneRingSetConfiguration>
				{
					Xml = "ViewRight"
				};
			}

			public static RightsQueryFilter<ManagedPhoneRingSetConfiguration> Admin
			{
				get; private set;
			}

			public static RightsQueryFilter<ManagedPhoneRingSetConfiguration> View
			{
				get; private set;
			}
		}

		#endregion

		#region Private Members

		private ManagedPhoneRingSetConfigurationCacheData _CacheData;
		private readonly StandardProperties<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property> _StandardProperties;

		#endregion

		#region Public Properties

		internal override ICacheData CacheData
		{
			get { return _CacheData; }
			// A value of another cache-data type throws InvalidCastException from the cast and
			// leaves the field unchanged.
			set { lock (_CacheData) { _CacheData = (ManagedPhoneRingSetConfigurationCacheData)value; } }
		}

		public StandardProperties<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property> StandardProperties
		{
			get { return _StandardProperties; }
		}

		public ReadOnlyCollection<Property> PropertiesChanged
		{
			get { return _CacheData.PropertiesChanged.AsReadOnly(); }
		}

		#endregion

		#region Construction

		/// <summary>
		/// The base receives the manager and id from the cache data, and StandardProperties is
		/// built only after the cache data is stored.
		/// </summary>
		internal ManagedPhoneRingSetConfiguration(ManagedPhoneRingSetConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<ManagedPhoneRingSetConfiguration, ManagedPhoneRingSetConfiguration.Property>(this);
		}

		#endregion
	}
}
