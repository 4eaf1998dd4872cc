/*
 * Exposes the SIP settings of one configuration object as typed, read-only properties. Each getter
 * passes a member of the nested Property enum to GetPropertyValue. That method converts the member
 * by its number into the owner's TPropertyEnum, casts the owner's current CacheData, and asks it
 * for an InheritableConfigurationProperty wrapper of the setting's data type. The only state is
 * the owner reference stored by the constructor, and nothing is cached here. The owner must
 * therefore have its CacheData in place before any getter is read.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Typed view over the SIP settings held in a configuration object's cache data, shared by any
	/// object type whose property enum carries the same numeric values as the Property enum below.
	/// </summary>
	internal class SipProperties<TConfigurationObject, TPropertyEnum> where TConfigurationObject : ConfigurationObject where TPropertyEnum : struct
	{
		/// <summary>
		/// Stores the owner without checking it, so a null owner is only noticed on the first
		/// property read, when CacheData is dereferenced and throws NullReferenceException.
		/// </summary>
		internal SipProperties(TConfigurationObject configurationObject)
		{
			this._ConfigurationObject = configurationObject;
		}

		/// <summary>
		/// Translates the local Property value into the owner's TPropertyEnum by number, so each
		/// SIP member of TPropertyEnum must have the same numeric value as its counterpart here.
		/// </summary>
		private TConfigurationProperty GetPropertyValue<TConfigurationProperty>(SipProperties<TConfigurationObject, TPropertyEnum>.Property property) where TConfigurationProperty : ConfigurationProperty<TPropertyEnum>
		{
			// Enum.ToObject keeps the number and ignores the name: Sip_DtmfPayload (4501) becomes
			// whichever TPropertyEnum value is 4501. A number the owner's enum does not define
			// still comes back as an undefined value without an exception. If TPropertyEnum is a
			// struct but not an enum, ToObject throws ArgumentException.
			TPropertyEnum configurationObjectProperty = (TPropertyEnum)Enum.ToObject(typeof(TPropertyEnum), property);
			// The "as" cast gives null when the owner's cache data is not a CacheData of these two
			// type arguments, and the next line then throws NullReferenceException.
			CacheData<TConfigurationObject, TPropertyEnum> cacheData = this._ConfigurationObject.CacheData as CacheData<TConfigurationObject, TPropertyEnum>;
			// The type argument chosen by each getter fixes the wrapper type requested. Its value
			// type must therefore agree with the kind of setting stored under that key.
			return cacheData.GetPropertyValue<TConfigurationProperty>(configurationObjectProperty);
		}

		/// <summary>
		/// Every property below reads the current value from cache data on each access, so it
		/// reflects whatever cache data the owner holds at that moment.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.AudioPath> AudioPath
		{
			get
			{
				// Sip_AudioPath is the base value 4500, so the owner's enum needs a member
				// numbered 4500 for this lookup.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.AudioPath>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_AudioPath);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.AudioProtocol> AudioProtocol
		{
			get
			{
				// Reads key 4507 even though this getter comes second in the class. The order of
				// the getters has no effect on keys; only the numbering of the Property enum does.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.AudioProtocol>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_AudioProtocol);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> Authentication
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_Authentication);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, int> CallsPerStation
		{
			get
			{
				// Key 4520, returned as a plain int wrapper. No bounds are applied here.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, int>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_CallsPerStation);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, TimeSpan> ConnectionCallWarmDownTime
		{
			get
			{
				// Key 4519, typed as TimeSpan, so callers get a duration rather than a raw count.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, TimeSpan>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_ConnectionCallWarmDownTime);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> IsMediaReinviteTimingDisabled
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_IsMediaReinviteTimingDisabled);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> IsMediaTimingDisabled
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_IsMediaTimingDisabled);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> IsRtpDscpValueEnabled
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_IsRtpDscpValueEnabled);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> IsMediaServerPassthruDisabled
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_IsMediaServerPassthruDisabled);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> WillDisconnectOnBrokenRtp
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_WillDisconnectOnBrokenRtp);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, int> DtmfPayload
		{
			get
			{
				// Key 4501 holds a number. The DTMF mode is a separate lookup under 4527
				// (DtmfType) and is typed with its own DataTypes enum.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, int>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_DtmfPayload);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.DtmfType> DtmfType
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.DtmfType>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_DtmfType);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> HasEchoCancellation
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_HasEchoCancellation);
			}
		}

		/// <summary>
		/// Returned as an ordinary string property like the others; nothing here masks or
		/// transforms it.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, string> Password
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, string>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_Password);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> AreStationConnectionsPersistent
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_AreStationConnectionsPersistent);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.PhoneManufacturer> PhoneManufacturer
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.PhoneManufacturer>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_PhoneManufacturer);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, string> PhoneModel
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, string>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_PhoneModel);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, ConfigurationId> Location
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, ConfigurationId>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_Location);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, TimeSpan> RegisterInterval
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, TimeSpan>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_RegisterInterval);
			}
		}

		/// <summary>
		/// Typed as ConfigurationId rather than a number, as are QosByte, Location, ContactLine and
		/// StationLine.
		/// </summary>
		public InheritableConfigurationProperty<TPropertyEnum, ConfigurationId> RtpDscpValue
		{
			get
			{
				// Key 4502. Its on/off switch, IsRtpDscpValueEnabled, is key 4503 and is read
				// independently; this getter does not consult it.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, ConfigurationId>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_RtpDscpValue);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.SecurityLevel> Security
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.SecurityLevel>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_Security);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, TimeSpan> SessionTimeout
		{
			get
			{
				// Key 4511. UseSessionTimer (4510) is fetched separately, and nothing in this
				// class combines the two.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, TimeSpan>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_SessionTimeout);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, ConfigurationId> QosByte
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, ConfigurationId>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_QosByte);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> WillTerminateCallAnalysisOnConnect
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_WillTerminateCallAnalysisOnConnect);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> UseProxy
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_UseProxy);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, string> UserName
		{
			get
			{
				// Key 4522, directly before Password at 4523. Both are returned as string
				// wrappers.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, string>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_UserName);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> UseSessionTimer
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_UseSessionTimer);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> HasVoiceActivation
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_HasVoiceActivation);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, int> BusGain
		{
			get
			{
				// Key 4529. BusGain and NetworkGain (4530) are both int wrappers, and neither is
				// clamped or validated here.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, int>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_BusGain);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, int> NetworkGain
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, int>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_NetworkGain);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> AllowRegistration
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_AllowRegistration);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, string> IdentificationAddress
		{
			get
			{
				// Key 4532, while its sync mode, IdentificationAddressSyncMode, sits earlier at
				// 4528. Adjacent getters need not have adjacent keys.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, string>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_IdentificationAddress);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.SyncMode> IdentificationAddressSyncMode
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, PELMEDEX.IceLib.Configuration.DataTypes.SyncMode>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_IdentificationAddressSyncMode);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, ConfigurationId> ContactLine
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, ConfigurationId>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_ContactLine);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> ExternalDevicesDetermineCodecs
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_ExternalDevicesDetermineCodecs);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, bool> EmitCallWaitingTone
		{
			get
			{
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, bool>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_EmitCallWaitingTone);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, ConfigurationId> StationLine
		{
			get
			{
				// Key 4534, typed as ConfigurationId like ContactLine at 4533.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, ConfigurationId>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_StationLine);
			}
		}

		public InheritableConfigurationProperty<TPropertyEnum, DateTime> ContactExpiration
		{
			get
			{
				// Key 4537 is the highest value in Property, and this is the only setting here
				// typed as DateTime.
				return this.GetPropertyValue<InheritableConfigurationProperty<TPropertyEnum, DateTime>>(SipProperties<TConfigurationObject, TPropertyEnum>.Property.Sip_ContactExpiration);
			}
		}

		/// <summary>
		/// Assigned once by the constructor and never replaced. The owner's CacheData behind it can
		/// be swapped, which is why each getter goes back through this reference instead of holding
		/// cache data itself.
		/// </summary>
		private readonly TConfigurationObject _ConfigurationObject;

		/// <summary>
		/// Values start at 4500 and rise by one in declaration order, so Sip_DtmfPayload is 4501
		/// and Sip_ContactExpiration is 4537. Inserting or reordering members shifts every later
		/// number and breaks the mapping to the owner's enum.
		/// </summary>
		internal enum Property
		{
			/// <summary>
			/// Every SIP key is counted from this anchor. Changing 4500 moves all 38 keys, from
			/// 4500 to 4537, together.
			/// </summary>
			Sip_AudioPath = 4500,
			Sip_DtmfPayload,
			Sip_RtpDscpValue,
			Sip_IsRtpDscpValueEnabled,
			Sip_HasVoiceActivation,
			Sip_HasEchoCancellation,
			Sip_UseProxy,
			Sip_AudioProtocol,
			Sip_Security,
			Sip_QosByte,
			Sip_UseSessionTimer,
			Sip_SessionTimeout,
			Sip_RegisterInterval,
			Sip_WillDisconnectOnBrokenRtp,
			Sip_IsMediaTimingDisabled,
			Sip_IsMediaReinviteTimingDisabled,
			Sip_WillTerminateCallAnalysisOnConnect,
			Sip_IsMediaServerPassthruDisabled,
			Sip_AreStationConnectionsPersistent,
			Sip_ConnectionCallWarmDownTime,
			Sip_CallsPerStation,
			Sip_Authentication,
			Sip_UserName,
			/// <summary>
			/// Resolves to 4523. The lookup uses only this number, so renaming the member does not
			/// change which setting is read.
			/// </summary>
			Sip_Password,
			Sip_PhoneManufacturer,
			Sip_PhoneModel,
			Sip_Location,
			Sip_DtmfType,
			Sip_IdentificationAddressSyncMode,
			Sip_BusGain,
			Sip_NetworkGain,
			Sip_AllowRegistration,
			Sip_IdentificationAddress,
			Sip_ContactLine,
			Sip_StationLine,
			Sip_ExternalDevicesDetermineCodecs,
			Sip_EmitCallWaitingTone,
			/// <summary>
			/// New members appended after this one take 4538 and up and leave every existing number
			/// intact. The owner's enum would need matching values for them.
			/// </summary>
			Sip_ContactExpiration
		}
	}
}
