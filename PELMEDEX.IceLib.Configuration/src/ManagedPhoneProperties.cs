/*
 * Exposes a fixed set of phone properties for a configuration object whose property enumeration is
 * given as a type argument, so several configuration types can share one set of typed getters.
 * Each getter passes a member of the nested Property enumeration to GetPropertyValue. That method
 * converts the member by its numeric value into TPropertyEnum and reads the typed property from
 * the wrapped object's current cache data. The only state is the wrapped object, fixed at
 * construction. TPropertyEnum must be an enumeration with the same numeric values starting at
 * 5500, and the object's cache data must be a CacheData with the same two type arguments.
 */
using System;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	internal class ManagedPhoneProperties<TConfigurationObject, TPropertyEnum> where TConfigurationObject : ConfigurationObject where TPropertyEnum : struct
	{
		#region Private Members

		/// <summary>
		/// Its CacheData is read again on every property access rather than kept here, so a getter
		/// reflects whatever cache data the object holds at that moment. It is not checked for
		/// null, so a null object fails at the first getter call.
		/// </summary>
		private readonly TConfigurationObject _ConfigurationObject;

		#endregion

		#region Internal Enumerations

		/// <summary>
		/// Each member after the first takes the next value, so Phone_AudioProtocol is 5501,
		/// Phone_IsActive is 5503 and Phone_TimeZone is 5524. These numbers, not the names, are
		/// what reach TPropertyEnum. Inserting, removing or reordering a member shifts every later
		/// value and changes which TPropertyEnum member each getter reads.
		/// </summary>
		internal enum Property
		{
			Phone_AccessControlGroupAssignment = 5500,
			Phone_AudioProtocol,
			Phone_ExpansionModules,
			Phone_IsActive,
			Phone_IsSupportedMacAddress,
			Phone_IsSupportedRingSets,
			Phone_IsSupportedSrtp,
			Phone_IsSupportedSharedAppearances,
			Phone_IsSupportedTimeZone,
			Phone_LastReloaded,
			Phone_MaxCallsPerLineKey,
			Phone_MaxExpansionModules,
			Phone_MaxLineKeys,
			Phone_MaxLineKeysPerExpansionModule,
			Phone_MaxRegistrations,
			Phone_MaxRegistrationsPerExpansionModule,
			Phone_NetworkID,
			Phone_PhoneManufacturer,
			Phone_PhoneModel,
			Phone_PhoneType,
			Phone_PreferredLanguage,
			Phone_RegistrationGroup,
			Phone_ScheduledReload,
			Phone_Status,
			Phone_TimeZone,
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Every getter below has this shape: the type argument names the value type the property
		/// holds, and the Property member picks which cache-data entry is returned.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> AccessControlGroupAssignment
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Phone_AccessControlGroupAssignment); }
		}

		/// <summary>
		/// The enumeration type is written with its full namespace because, inside this class, the
		/// bare name AudioProtocol refers to this property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.AudioProtocol> AudioProtocol
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.AudioProtocol>>(Property.Phone_AudioProtocol); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> ExpansionModules
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_ExpansionModules); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsActive
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Phone_IsActive); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedMacAddress
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Phone_IsSupportedMacAddress); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedRingSets
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Phone_IsSupportedRingSets); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedSrtp
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Phone_IsSupportedSrtp); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedSharedAppearances
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Phone_IsSupportedSharedAppearances); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedTimeZone
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Phone_IsSupportedTimeZone); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, DateTime> LastReloaded
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DateTime>>(Property.Phone_LastReloaded); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxCallsPerLineKey
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_MaxCallsPerLineKey); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxExpansionModules
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_MaxExpansionModules); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxLineKeys
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_MaxLineKeys); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxLineKeysPerExpansionModule
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_MaxLineKeysPerExpansionModule); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxRegistrations
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_MaxRegistrations); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxRegistrationsPerExpansionModule
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Phone_MaxRegistrationsPerExpansionModule); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, string> NetworkID
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Phone_NetworkID); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, string> PhoneManufacturer
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Phone_PhoneManufacturer); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, string> PhoneModel
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Phone_PhoneModel); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneType> PhoneType
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneType>>(Property.Phone_PhoneType); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, string> PreferredLanguage
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Phone_PreferredLanguage); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> RegistrationGroup
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Phone_RegistrationGroup); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, DateTime> ScheduledReload
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DateTime>>(Property.Phone_ScheduledReload); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneStatus> Status
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneStatus>>(Property.Phone_Status); }
		}

		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> TimeZone
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Phone_TimeZone); }
		}

		#endregion

		#region Construction

		/// <summary>
		/// Only stores the reference; nothing is read from the object until a property is
		/// requested.
		/// </summary>
		internal ManagedPhoneProperties(TConfigurationObject configurationObject)
		{
			_ConfigurationObject = configurationObject;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Worked example: Status passes Phone_Status, which is 5523. Enum.ToObject builds the
		/// TPropertyEnum value 5523, and the cache data returns its entry for that key as the
		/// requested property class. The constraint ties the requested type to TPropertyEnum so the
		/// cache data can look it up by that enumeration.
		/// </summary>
		private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(Property property) where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
		{
			// Enum.ToObject converts by number and does not check that TPropertyEnum defines a
			// member with that value. It throws ArgumentException if TPropertyEnum is a struct
			// that is not an enumeration.
			var enumProperty = (TPropertyEnum)Enum.ToObject(typeof(TPropertyEnum), property);
			// The as cast gives null, not an exception, when the object's cache data is of another
			// CacheData type, and the call below then throws NullReferenceException.
			CacheData<TConfigurationObject, TPropertyEnum> cacheData = _ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;

			return cacheData.GetPropertyValue<TConfigurationProperty>(enumProperty);
		}

		#endregion
	}
}
