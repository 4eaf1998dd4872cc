/*
 * Exposes 22 phone template settings of a configuration object as typed, read-only properties.
 * Each getter passes one member of the nested Property enum to GetPropertyValue, which converts it
 * by number to the caller's TPropertyEnum and asks the object's CacheData for the property wrapper
 * of the requested value type. No values are held here: every access goes back to the wrapped
 * object's cache, so results follow whatever that cache holds at the time. The wrapper type each
 * getter asks for fixes the value type, such as int for MaxLineKeys or string for PhoneModel.
 */
namespace PELMEDEX.IceLib.Configuration
{
	using System;

	using PELMEDEX.IceLib;
	using PELMEDEX.IceLib.Configuration.DataTypes;


    /// <summary>
    /// Typed accessors over the phone template properties of any configuration object whose cache
    /// data is keyed by TPropertyEnum.
    /// </summary>
    internal class ManagedPhoneTemplateProperties<TConfigurationObject, TPropertyEnum>
		where TConfigurationObject : ConfigurationObject
		where TPropertyEnum : struct
    {

#region Members

		/// <summary>
		/// The only state. It is set once in the constructor and read on every property access.
		/// </summary>
		private readonly TConfigurationObject _ConfigurationObject;

		/// <summary>
		/// The argument is stored without a null check. A null object fails only on the first
		/// property access, when CacheData is read from it.
		/// </summary>
		internal ManagedPhoneTemplateProperties(TConfigurationObject configurationObject)
		{
			_ConfigurationObject = configurationObject;
		}

		/// <summary>
		/// Requires the cache data to be CacheData of TConfigurationObject and TPropertyEnum; any
		/// other type makes the cast yield null and the next call throw.
		/// </summary>
		private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(ManagedPhoneTemplateProperties<TConfigurationObject, TPropertyEnum>.Property property) 			where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>

		{
			// Converts by numeric value, so TPropertyEnum must define members with the same
			// numbers as Property, for example 6011 for MaxLineKeys.
			var enumValue = (TPropertyEnum)Enum.ToObject(typeof(TPropertyEnum), property);
			// CacheData is read on each call rather than captured in the constructor, so a cache
			// the object replaces later is still the one consulted.
			var cacheData = _ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;
			// The type argument comes from the getter and must match what the cache holds for that
			// key. For example, IsActive asks for a bool wrapper and MaxRegistrations asks for an
			// int wrapper.
			return cacheData.GetPropertyValue<TConfigurationProperty>(enumValue);
		}

	// Properties

		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> AccessControlGroupAssignment { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.PhoneTemplate_AccessControlGroupAssignment); } }

		/// <summary>
		/// Like every getter here, this builds nothing itself. Each read repeats the enum
		/// conversion and the cache lookup.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, DataTypes.AudioProtocol> AudioProtocol { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DataTypes.AudioProtocol>>(Property.PhoneTemplate_AudioProtocol); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> ExpansionModules { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_ExpansionModules); } }

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsActive { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.PhoneTemplate_IsActive); } }

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedMacAddress { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.PhoneTemplate_IsSupportedMacAddress); } }

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedRingSets { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.PhoneTemplate_IsSupportedRingSets); } }

		/// <summary>
		/// Declaration order here does not follow the numbers: IsSupportedSharedAppearances is 6007
		/// but appears before IsSupportedSrtp, which is 6006. Getters bind by enum name, so
		/// reordering them is harmless.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedSharedAppearances { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.PhoneTemplate_IsSupportedSharedAppearances); } }

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedSrtp { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.PhoneTemplate_IsSupportedSrtp); } }

		public GeneralConfigurationProperty<TPropertyEnum, bool> IsSupportedTimeZone { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.PhoneTemplate_IsSupportedTimeZone); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxCallsPerLineKey { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_MaxCallsPerLineKey); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxExpansionModules { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_MaxExpansionModules); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxLineKeys { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_MaxLineKeys); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxLineKeysPerExpansionModule { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_MaxLineKeysPerExpansionModule); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxRegistrations { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_MaxRegistrations); } }

		public GeneralConfigurationProperty<TPropertyEnum, int> MaxRegistrationsPerExpansionModule { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.PhoneTemplate_MaxRegistrationsPerExpansionModule); } }

		public GeneralConfigurationProperty<TPropertyEnum, string> PhoneManufacturer { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.PhoneTemplate_PhoneManufacturer); } }

		public GeneralConfigurationProperty<TPropertyEnum, string> PhoneModel { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.PhoneTemplate_PhoneModel); } }

		public GeneralConfigurationProperty<TPropertyEnum, DataTypes.ManagedPhoneType> PhoneType { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DataTypes.ManagedPhoneType>>(Property.PhoneTemplate_PhoneType); } }

		/// <summary>
		/// RegistrationGroup (6019) is declared before PreferredLanguage (6018). As above, only the
		/// enum member named in the getter matters.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> RegistrationGroup { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.PhoneTemplate_RegistrationGroup); } }

		public GeneralConfigurationProperty<TPropertyEnum, string> PreferredLanguage { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.PhoneTemplate_PreferredLanguage); } }

		public GeneralConfigurationProperty<TPropertyEnum, DataTypes.ManagedPhoneStatus> Status { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DataTypes.ManagedPhoneStatus>>(Property.PhoneTemplate_Status); } }

		/// <summary>
		/// TimeZone holds a ConfigurationId, not a string or a number. AccessControlGroupAssignment
		/// and RegistrationGroup hold the same kind of value.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> TimeZone { get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.PhoneTemplate_TimeZone); } }

		/// <summary>
		/// These values are matched to TPropertyEnum by number; renumbering one breaks the link for
		/// every caller enum.
		/// </summary>
		internal enum Property
		{
			/// <summary>
			/// The values run without gaps from 6000 to 6021, one for each of the 22 getters. A
			/// caller enum needs members at these same numbers for every property it reads.
			/// </summary>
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
			/// <summary>
			/// A new member needs a getter above and a matching number in each TPropertyEnum that
			/// is used. Enum.ToObject does not reject numbers that have no named member, so a
			/// missing counterpart shows up only at the cache lookup.
			/// </summary>
			PhoneTemplate_TimeZone = 6021,
		}


#endregion
    }
}
