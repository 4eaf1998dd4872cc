using System;
using System.Globalization;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Holds values related to a specific station.
    /// </summary>
    public class StationInfo
    {
        private StationType _Type;
        private String _Id = String.Empty;
        private String _Extension = String.Empty;
        private String _SipAddress = String.Empty;
        private String _SipUser = String.Empty;
        private String _SipPassword = String.Empty;
        private Boolean _DNDStatusSyncAvailable;

        /// <summary>
        /// Creates a new StationInfo object.
        /// </summary>
        public StationInfo()
        {
        }

        /// <summary>
        /// Creates a new StationInfo object.
        /// </summary>
        /// <param name="stationInfo">The station to copy the base settings from.</param>
        protected StationInfo(StationInfo stationInfo)
        {
            // The copy applies the same null-to-empty rule as the setters. The station type is
            // copied without validation.
            Guard.ArgumentNotNull(stationInfo, "stationInfo");
            _Id = stationInfo.Id ?? String.Empty;
            _Extension = stationInfo.Extension ?? String.Empty;
            _Type = stationInfo.Type;
            this.CanBeDialed = stationInfo.CanBeDialed;
            this.RingAlways = stationInfo.RingAlways;
            _SipAddress = stationInfo.SipAddress ?? String.Empty;
            _SipUser = stationInfo.SipUser ?? String.Empty;
            _SipPassword = stationInfo.SipPassword ?? String.Empty;
            // The stored field is copied rather than the property, whose getter always returns
            // true.
            _DNDStatusSyncAvailable = stationInfo.DNDStatusSyncAvailable;
        }

        /// <summary>
        /// Creates a clone of this station.
        /// </summary>
        /// <returns>A clone of this station.</returns>
        public StationInfo Clone()
        {
            // Only the base fields are copied. Values added by derived classes are not carried
            // over.
            return new StationInfo(this);
        }

        /// <summary>
        /// Gets or sets the station identifier...the same as the extension (for now).
        /// </summary>
        public String Id
        {
            get { return _Id; }
            // Null is stored as empty, so Id, Extension and the SIP fields are never null.
            set { _Id = value ?? String.Empty; }
        }

        /// <summary>
        /// Gets or sets the station's extension.
        /// </summary>
        public String Extension
        {
            get { return _Extension; }
            set { _Extension = value ?? String.Empty; }
        }

        /// <summary>
        /// Gets or sets the station type.
        /// </summary>
        public StationType Type
        {
            get { return _Type; }
            set
            {
                try
                {
                    // An invalid type is traced and rethrown, and the previous type stays in
                    // place.
                    Guard.ArgumentIsValidEnumValue(value, "value");
                    _Type = value;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the station can be dialed.
        /// </summary>
        public bool CanBeDialed { get; set; }

        /// <summary>
        /// Gets or sets whether the station rings whenever a call is routed to it.
        /// </summary>
        public bool RingAlways { get; set; }

        /// <summary>
        /// Gets or sets the station's SIP.
        /// </summary>
        public String SipAddress
        {
            get { return _SipAddress; }
            set { _SipAddress = value ?? String.Empty; }
        }

        /// <summary>
        /// Gets or sets the SipUser for this station.
        /// </summary>
        public String SipUser
        {
            get { return _SipUser; }
            set { _SipUser = value ?? String.Empty; }
        }

        /// <summary>
        /// Gets or sets the associated SipPassword.
        /// </summary>
        public String SipPassword
        {
            get { return _SipPassword; }
            set { _SipPassword = value ?? String.Empty; }
        }

        [Obsolete("DNDStatusSyncAvailable has been deprecated.")]
        public Boolean DNDStatusSyncAvailable
        {
            get
            {
                // The getter reports true whatever was last set, and the setter only updates the
                // stored field.
                return true;
            }
            set
            {
                _DNDStatusSyncAvailable = value;
            }
        }

        /// <summary>
        /// String used in Tracing
        /// </summary>
        /// <returns>String containing station information.</returns>
        public override string ToString()
        {
            // The password is shown as asterisks, or as empty when no password is set, so trace
            // output does not hold the real value.
            return string.Format(CultureInfo.InvariantCulture,
                                 "[{0}: Id={1}, Extension={2}, Type={3}, CanBeDialed={4}, RingAlways={5}, Sip={6}, SipUser={7}, SipPass={8}, DNDStatusSync={9}",
                                 GetType().Name, Id, Extension, Type, CanBeDialed, RingAlways, SipAddress,
                                 SipUser, String.IsNullOrEmpty(SipPassword) ? String.Empty : "********", this.DNDStatusSyncAvailable);
        }

        /// <summary>
        /// Reads a station object from the specified reader.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <returns>The station that was read.</returns>
        internal static StationInfo Read(NotifierReader reader)
        {
            // The fields are read from the stream in this fixed order: extension, type, can be
            // dialed, ring always, SIP address, SIP user, SIP password. Changing the order would
            // misread every later field. Id is not read and stays empty.
            return new StationInfo
            {
                Extension = reader.ReadString(),
                Type = ToStationType((IceLib.Internal.InternalStationType)reader.ReadInt32()), CanBeDialed = reader.ReadBoolean(),
                RingAlways = reader.ReadBoolean(), SipAddress = reader.ReadString(), SipUser = reader.ReadString(),
                SipPassword = reader.ReadString()
            };
        }

        /// <summary>
        /// Reads a station object from the specified reader.
        /// </summary>
        /// <param name="stationInfoMessage">The message to read from.</param>
        /// <returns>The station that was read.</returns>
        internal static StationInfo Read(IceLib.Internal.Messages.StationInfo stationInfoMessage)
        {
            return new StationInfo
            {
                Extension = stationInfoMessage.Extension,
                Type = ToStationType((IceLib.Internal.InternalStationType)stationInfoMessage.StationType),
                CanBeDialed = stationInfoMessage.CanBeDialed,
                RingAlways = stationInfoMessage.RingAlways,
                SipAddress = stationInfoMessage.SipAddress,
                SipUser = stationInfoMessage.SipUser,
                SipPassword = stationInfoMessage.SipPassword
            };
        }

        /// <summary>
        /// Unknown wire types become Unknown without a warning, unlike the conversions in
        /// SessionSettings.
        /// </summary>
        private static StationType ToStationType(IceLib.Internal.InternalStationType internalStationType)
        {
            switch (internalStationType)
            {
                case IceLib.Internal.InternalStationType.eStationTypeUnknown:
                    return StationType.Unknown;
                case IceLib.Internal.InternalStationType.eStationTypeLocal:
                    return StationType.Local;
                case IceLib.Internal.InternalStationType.eStationTypeRemote:
                    return StationType.Remote;
                case IceLib.Internal.InternalStationType.eStationTypeSIP:
                    return StationType.Sip;
                case IceLib.Internal.InternalStationType.eStationTypeTAPI:
                    return StationType.Tapi;
            }
            return StationType.Unknown;
        }
    }

}
