/*
 * Exposes SIP settings of a wrapped configuration object as typed properties, reading them from
 * that object's cache data rather than holding values of its own. Each getter passes one member of
 * the nested Property enum to GetPropertyValue. GetPropertyValue converts that member, by its
 * number alone, into the host object's own property enum TPropertyEnum, then asks the host's
 * current cache data for the matching typed property. Nothing is cached in this class, so every
 * read goes through the host's CacheData property at call time. A later replacement of that cache
 * data is therefore seen by the next read.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// TPropertyEnum is only constrained to struct. The conversion in GetPropertyValue uses
	/// Enum.ToObject, which throws ArgumentException when TPropertyEnum is not an enum type, so any
	/// non-enum argument fails on the first property read.
	/// </summary>
	class ManagedSipProperties<TConfigurationObject, TPropertyEnum>
		where TConfigurationObject : ConfigurationObject
		where TPropertyEnum : struct
	{
		/// <summary>
		/// Holds a reference to the host object, not a snapshot of its data. Getters reach the
		/// host's CacheData through this field each time they are called.
		/// </summary>
		private readonly TConfigurationObject _ConfigurationObject;

		/// <summary>
		/// Stores the host object without checking it. If null is passed, construction still
		/// succeeds, and the NullReferenceException surfaces only when a property is first read.
		/// </summary>
		internal ManagedSipProperties(TConfigurationObject configurationObject)
		{
			_ConfigurationObject = configurationObject;
		}

		#region Enumerations

		/// <summary>
		/// Properties available for the ManagedSipProperties. All of the 
		/// read/write properties can be used for filtering or sorting. Sorting 
		/// and filtering are defined using the lists' ReadFilter and ReadRange 
		/// properties.
		/// </summary>
		/// <seealso cref="PELMEDEX.IceLib.Configuration.EditableConfigurationList" />
		internal enum Property
		{
			/// <summary>
			/// The numbers run from 5000 to 5034 with no gaps. The number is the only link to a
			/// cached value, because GetPropertyValue carries it into TPropertyEnum unchanged.
			/// Renumbering a member therefore changes which cached property its getter reads. This
			/// range does not overlap the values used by the appearance Property enums in this
			/// document, which are 0 to 7 and 3000 to 3003.
			/// </summary>
			Sip_AudioPath = 5000,

			Sip_DtmfPayload = 5001,

			Sip_RtpDscpValue = 5002,

			Sip_IsRtpDscpValueEnabled = 5003,

			Sip_HasVoiceActivation = 5004,

			Sip_HasEchoCancellation = 5005,

			Sip_UseProxy = 5006,

			Sip_Security = 5007,

			Sip_QosByte = 5008,

			Sip_UseSessionTimer = 5009,

			Sip_SessionTimeout = 5010,

			Sip_RegisterInterval = 5011,

			Sip_WillDisconnectOnBrokenRtp = 5012,

			Sip_IsMediaTimingDisabled = 5013,

			Sip_IsMediaReinviteTimingDisabled = 5014,

			Sip_WillTerminateCallAnalysisOnConnect = 5015,

			Sip_IsMediaServerPassthruDisabled = 5016,

			Sip_AreStationConnectionsPersistent = 5017,

			Sip_ConnectionCallWarmDownTime = 5018,

			Sip_CallsPerStation = 5019,

			Sip_Authentication = 5020,

			Sip_UserName = 5021,

			Sip_Password = 5022,

			Sip_Location = 5023,

			Sip_DtmfType = 5024,

			Sip_IdentificationAddress = 5025,

			Sip_IdentificationAddressSyncMode = 5026,

			Sip_BusGain = 5027,

			Sip_NetworkGain = 5028,

			Sip_AllowRegistration = 5029,

			Sip_ContactLine = 5030,

			Sip_StationLine = 5031,

			Sip_ExternalDevicesDetermineCodecs = 5032,

			Sip_EmitCallWaitingTone = 5033,

			/// <summary>
			/// Any member added after this one needs a number no other member uses. Two members
			/// sharing a number would make their getters read the same cached property.
			/// </summary>
			Sip_ContactExpiration = 5034,
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Bridges the nested Property enum to the host's TPropertyEnum, then delegates to the
		/// cache data's typed lookup. For example, Property.Sip_AudioPath (5000) becomes the
		/// TPropertyEnum value 5000, and the cache is asked for the property stored under 5000.
		/// TConfigurationProperty is chosen by the calling getter and fixes the returned property's
		/// value type.
		/// </summary>
		private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(Property property)
			where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
		{
			// Enum.ToObject keeps the underlying numeric value, so the result is 5000 in
			// TPropertyEnum even when TPropertyEnum has no member named for 5000. The intermediate
			// object and the cast are needed because C# cannot cast directly from one enum to an
			// unrelated generic struct parameter.
			TPropertyEnum structValue = (TPropertyEnum)System.Enum.ToObject(typeof(TPropertyEnum), property);
			// The cast uses as, so a host whose cache data has a different CacheData type yields
			// null here. The following call then throws NullReferenceException instead of an
			// InvalidCastException.
			var cacheData = _ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;
			// Returns whatever the cache lookup returns for this number and property type. No
			// caching or conversion of the result happens in this class.
			return cacheData.GetPropertyValue<TConfigurationProperty>(structValue);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.DataTypes.AudioPath" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, AudioPath> AudioPath
		{
			// Sip_AudioPath is 5000, the first number in the range. The value type AudioPath fixes
			// the generic argument passed to GetPropertyValue.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, AudioPath>>(Property.Sip_AudioPath); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> Authentication
		{
			// Getters are not listed in enum order: Authentication reads 5020 although it appears
			// second. The enum number, not the position in this class, selects the value.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_Authentication); }
		}

		/// <summary>
		/// <see cref="System.Int32" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, int> CallsPerStation
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Sip_CallsPerStation); }
		}

		/// <summary>
		/// <see cref="System.TimeSpan" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, System.TimeSpan> ConnectionCallWarmDownTime
		{
			// TimeSpan-typed, like RegisterInterval and SessionTimeout. The cache lookup is asked
			// for a TimeSpan property under 5018.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, System.TimeSpan>>(Property.Sip_ConnectionCallWarmDownTime); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> IsMediaReinviteTimingDisabled
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_IsMediaReinviteTimingDisabled); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> IsRtpDscpValueEnabled
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_IsRtpDscpValueEnabled); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> IsMediaTimingDisabled
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_IsMediaTimingDisabled); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> IsMediaServerPassthruDisabled
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_IsMediaServerPassthruDisabled); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> WillDisconnectOnBrokenRtp
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_WillDisconnectOnBrokenRtp); }
		}

		/// <summary>
		/// <see cref="System.Int32" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, int> DtmfPayload
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Sip_DtmfPayload); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.DataTypes.DtmfType" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, DtmfType> DtmfType
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, DtmfType>>(Property.Sip_DtmfType); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> HasEchoCancellation
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_HasEchoCancellation); }
		}

		/// <summary>
		/// <see cref="System.String" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, string> Password
		{
			// Password is read like any other string property, through the same GetPropertyValue
			// path. This class applies no special handling to it.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Sip_Password); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> AreStationConnectionsPersistent
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_AreStationConnectionsPersistent); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.ConfigurationId" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> Location
		{
			// Location is typed ConfigurationId, so it returns a reference to another
			// configuration object rather than text.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Sip_Location); }
		}

		/// <summary>
		/// <see cref="System.TimeSpan" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, System.TimeSpan> RegisterInterval
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, System.TimeSpan>>(Property.Sip_RegisterInterval); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.ConfigurationId" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> RtpDscpValue
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Sip_RtpDscpValue); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.DataTypes.SecurityLevel" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, SecurityLevel> Security
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, SecurityLevel>>(Property.Sip_Security); }
		}

		/// <summary>
		/// <see cref="System.TimeSpan" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, System.TimeSpan> SessionTimeout
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, System.TimeSpan>>(Property.Sip_SessionTimeout); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.ConfigurationId" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> QosByte
		{
			// QosByte and RtpDscpValue are typed ConfigurationId, not int. Each getter's generic
			// argument must match the type the cache holds for that number.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Sip_QosByte); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> WillTerminateCallAnalysisOnConnect
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_WillTerminateCallAnalysisOnConnect); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> UseProxy
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_UseProxy); }
		}

		/// <summary>
		/// <see cref="System.String" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, string> UserName
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Sip_UserName); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> UseSessionTimer
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_UseSessionTimer); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> HasVoiceActivation
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_HasVoiceActivation); }
		}

		/// <summary>
		/// <see cref="System.Int32" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, int> BusGain
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Sip_BusGain); }
		}

		/// <summary>
		/// <see cref="System.Int32" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, int> NetworkGain
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, int>>(Property.Sip_NetworkGain); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> AllowRegistration
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_AllowRegistration); }
		}

		/// <summary>
		/// <see cref="System.String" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, string> IdentificationAddress
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, string>>(Property.Sip_IdentificationAddress); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.DataTypes.SyncMode" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, SyncMode> IdentificationAddressSyncMode
		{
			// Returns the SyncMode property stored under 5026. It sits beside
			// IdentificationAddress, which reads 5025.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, SyncMode>>(Property.Sip_IdentificationAddressSyncMode); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.ConfigurationId" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> ContactLine
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Sip_ContactLine); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> ExternalDevicesDetermineCodecs
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_ExternalDevicesDetermineCodecs); }
		}

		/// <summary>
		/// <see cref="System.Boolean" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, bool> EmitCallWaitingTone
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, bool>>(Property.Sip_EmitCallWaitingTone); }
		}

		/// <summary>
		/// <see cref="PELMEDEX.IceLib.Configuration.ConfigurationId" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, ConfigurationId> StationLine
		{
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, ConfigurationId>>(Property.Sip_StationLine); }
		}

		/// <summary>
		/// <see cref="System.DateTime" /> property.
		/// </summary>
		public GeneralConfigurationProperty<TPropertyEnum, System.DateTime> ContactExpiration
		{
			// ContactExpiration reads 5034, the highest number in the range. It is the only
			// DateTime-typed property here.
			get { return GetPropertyValue<GeneralConfigurationProperty<TPropertyEnum, System.DateTime>>(Property.Sip_ContactExpiration); }
		}
		#endregion
	}
}
