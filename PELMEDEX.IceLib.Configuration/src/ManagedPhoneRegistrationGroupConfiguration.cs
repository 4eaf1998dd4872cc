/*
 * Represents one phone registration group as an editable list entry whose values live in
 * replaceable cache data keyed by the Property enumeration. The typed GroupType getter and
 * PropertiesChanged both read the current cache data. Rights supplies filters for querying with
 * admin or view rights.
 */
using System.Collections.ObjectModel;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedPhoneRegistrationGroupConfiguration : EditableListConfigurationObject<ManagedPhoneRegistrationGroupConfiguration.Property>
	{
		#region Public Enumerations

		/// <summary>
		/// GroupType, DisplayName and Id take 0, 1 and 2; the standard properties start again at
		/// 3000, so their values run from 3000 to 3003.
		/// </summary>
		public enum Property
		{
			GroupType = 0,
			DisplayName,
			Id,
			StandardProperties_DateCreated = 3000,
			StandardProperties_DateLastModified,
			StandardProperties_Notes,
			StandardProperties_CustomAttributes,
		}

		#endregion

		#region Rights

		/// <summary>
		/// The static constructor sets both filters before either property is first read, and the
		/// private setters keep them fixed afterwards.
		/// </summary>
		public static class Rights
		{
			static Rights()
			{
				Admin = new RightsQueryFilter<ManagedPhoneRegistrationGroupConfiguration>
				{
					Xml = "AdminRightIPPhoneProxyGroups"
				};
				View = new RightsQueryFilter<ManagedPhoneRegistrationGroupConfiguration>
				{
					Xml = "ViewRight"
				};
			}

			public static RightsQueryFilter<ManagedPhoneRegistrationGroupConfiguration> Admin
			{
				get; private set;
			}

			public static RightsQueryFilter<ManagedPhoneRegistrationGroupConfiguration> View
			{
				get; private set;
			}
		}

		#endregion

		#region Private Members

		private ManagedPhoneRegistrationGroupConfigurationCacheData _CacheData;
		private readonly StandardProperties<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property> _StandardProperties;

		#endregion

		#region Public Properties

		internal override ICacheData CacheData
		{
			get { return _CacheData; }
			// The cast throws InvalidCastException for cache data of another type and leaves the
			// field unchanged. The lock is taken on the instance being replaced.
			set { lock (_CacheData) { _CacheData = (ManagedPhoneRegistrationGroupConfigurationCacheData)value; } }
		}

		public GeneralConfigurationProperty<Property, PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneRegistrationGroupType> GroupType
		{
			get { return _CacheData.GetPropertyValue<GeneralConfigurationProperty<Property, PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneRegistrationGroupType>>(Property.GroupType); }
		}

		public StandardProperties<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property> StandardProperties
		{
			get { return _StandardProperties; }
		}

		/// <summary>
		/// AsReadOnly wraps the cache data's list rather than copying it, so later changes to that
		/// list show through.
		/// </summary>
		public ReadOnlyCollection<Property> PropertiesChanged
		{
			get { return _CacheData.PropertiesChanged.AsReadOnly(); }
		}

		#endregion

		#region Construction

		internal ManagedPhoneRegistrationGroupConfiguration(ManagedPhoneRegistrationGroupConfigurationCacheData cacheData)
			: base(cacheData.ConfigurationManager, cacheData.Id)
		{
			_CacheData = cacheData;
			_StandardProperties = new StandardProperties<ManagedPhoneRegistrationGroupConfiguration, ManagedPhoneRegistrationGroupConfiguration.Property>(this);
		}

		#endregion
	}
}
