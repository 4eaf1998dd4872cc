using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Station settings used when connecting to Interaction Connect.
    /// </summary>
    public abstract class StationSettings
    {
        /// <summary>
        /// Key names in the station parameter dictionary; they must match on both the parse and the
        /// SetParameters side.
        /// </summary>
        const string _MediaFlagsParameter = "mediaflags";
        const string _PersistLoginParameter = "persistlogin";

        SupportedMedia _SupportedMedia;
        StationConnectionMode _StationConnectionMode;

        /// <summary>
        /// Parses settings from a parameter dictionary. A missing "mediaflags" key throws
        /// ArgumentException, and a non-numeric value throws from Convert.ToInt32.
        /// </summary>
        internal StationSettings(IDictionary<string, string> parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            string mediaFlagsText;
            if (!parameters.TryGetValue(_MediaFlagsParameter, out mediaFlagsText))
            {
                throw new ArgumentException();
            }

            var mediaFlags = Convert.ToInt32(mediaFlagsText);
            // Goes through the property setter, so the decoded flags are also checked as a valid
            // enum value.
            SupportedMedia = ToSupportedMedia(mediaFlags);
        }

        /// <summary>
        /// Returns the station ID of the current station setting. This should not be null or empty, so that the server can uniquely identify the connection information.
        /// </summary>
        public abstract string StationId { get; }

        /// <summary>
        /// Performs a deep copy of the station settings.
        /// </summary>
        /// <returns>The cloned station settings.</returns>
        public abstract StationSettings Clone();

        /// <summary>
        /// Initializes an empty instance of the <see cref="StationSettings"/> class.
        /// </summary>
        protected StationSettings()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="StationSettings"/> class.
        /// </summary>
        /// <param name="supportedMedia">The widget and <see cref="PELMEDEX.IceLib.Interactions.Interaction">Interaction</see> media types
        /// that are supported by the station.</param>
        /// <exception cref="ArgumentNullException"><paramref name="supportedMedia"/> is <see langword="null"/></exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="supportedMedia"/> is not a valid <see cref="SupportedMedia"/> enumeration value.</exception>
        /// <seealso cref="SupportedMedia"/>
        protected StationSettings(SupportedMedia supportedMedia)
        {
            // Unlike the property setter, this stores the value without validation; derived
            // constructors validate it themselves.
            _SupportedMedia = supportedMedia;
        }

        #region Public properties
        /// <summary>
        /// Gets or sets the widget and <see cref="PELMEDEX.IceLib.Interactions.Interaction">Interaction</see> media types
        /// that are supported by the station.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <see cref="StationSettings.SupportedMedia"/> property is set to <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The <see cref="StationSettings.SupportedMedia"/> property is set to a value
        /// that is outside the acceptable range.</exception>
        public SupportedMedia SupportedMedia
        {
            get { return _SupportedMedia; }
            set
            {
                try
                {
                    // The enum check and any failure are logged before being rethrown.
                    Guard.ArgumentIsValidEnumValue<SupportedMedia>(value, "value");
                    _SupportedMedia = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="StationConnectionMode"/> used to connect to Interaction Connect
        /// for stations.
        /// </summary>
        /// <remarks>This property is set by the <see cref="Session"/> object before connecting.</remarks>
        public StationConnectionMode StationConnectionMode
        {
            get { return _StationConnectionMode; }
            internal set { _StationConnectionMode = value; }
        }

        internal bool InternalPersistStationLogin { get; set; }
        #endregion

        #region Helper methods
        /// <summary>
        /// Writes the media flags, and the persist-login key only when it is true. When false, the
        /// key is left as it was, so a reused dictionary can keep an earlier "True".
        /// </summary>
        internal virtual bool SetParameters(IDictionary<string, string> parameters)
        {
            int internalMediaSupport = ToInternalMediaSupport(SupportedMedia);
            parameters[_MediaFlagsParameter] = internalMediaSupport.ToString(CultureInfo.InvariantCulture);

            if (InternalPersistStationLogin)
            {
                // bool.ToString gives "True", unlike the "1"/"0" form used for the persistent key.
                parameters[_PersistLoginParameter] = InternalPersistStationLogin.ToString();
            }

            return true;
        }

        /// <summary>
        /// Maps each SupportedMedia flag to its wire bit. Bits 0x80 and 0x200 are never used. For
        /// example, Call plus Email gives 0x01 | 0x04 = 5.
        /// </summary>
        internal static int ToInternalMediaSupport(SupportedMedia supportedMedia)
        {
            int internalMediaSupport = 0;

            if ((supportedMedia & SupportedMedia.Call) > 0)
            {
                internalMediaSupport |= 0x01;
            }
            if ((supportedMedia & SupportedMedia.Chat) > 0)
            {
                internalMediaSupport |= 0x02;
            }
            if ((supportedMedia & SupportedMedia.Email) > 0)
            {
                internalMediaSupport |= 0x04;
            }
            if ((supportedMedia & SupportedMedia.Generic) > 0)
            {
                internalMediaSupport |= 0x08;
            }
            if ((supportedMedia & SupportedMedia.BrowserSync) > 0)
            {
                internalMediaSupport |= 0x10;
            }
            if ((supportedMedia & SupportedMedia.Callback) > 0)
            {
                internalMediaSupport |= 0x20;
            }
            if ((supportedMedia & SupportedMedia.DualForm) > 0)
            {
                internalMediaSupport |= 0x40;
            }
            if ((supportedMedia & SupportedMedia.SmsMessage) > 0)
            {
                internalMediaSupport |= 0x100;
            }
            if ((supportedMedia & SupportedMedia.WorkItem) > 0)
            {
                internalMediaSupport |= 0x400;
            }

            return internalMediaSupport;
        }

        /// <summary>
        /// Any mode not listed falls back to 0, the same level as Default.
        /// </summary>
        internal static int ToInternalLoginExpirationLevel(StationConnectionMode stationConnectionMode)
        {
            switch (stationConnectionMode)
            {
                case StationConnectionMode.Default:
                    return 0;
                case StationConnectionMode.IndependentOfSession:
                    return 1;
                case StationConnectionMode.IndependentConnectionsLogoutWithSession:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of ToInternalMediaSupport. Unknown bits are dropped, so 0x85 decodes to Call and
        /// Email only.
        /// </summary>
        internal static SupportedMedia ToSupportedMedia(int internalMediaSupport)
        {
            SupportedMedia supportedMedia = SupportedMedia.None;

            if ((internalMediaSupport & 0x01) > 0)
            {
                supportedMedia |= SupportedMedia.Call;
            }
            if ((internalMediaSupport & 0x02) > 0)
            {
                supportedMedia |= SupportedMedia.Chat;
            }
            if ((internalMediaSupport & 0x04) > 0)
            {
                supportedMedia |= SupportedMedia.Email;
            }
            if ((internalMediaSupport & 0x08) > 0)
            {
                supportedMedia |= SupportedMedia.Generic;
            }
            if ((internalMediaSupport & 0x10) > 0)
            {
                supportedMedia |= SupportedMedia.BrowserSync;
            }
            if ((internalMediaSupport & 0x20) > 0)
            {
                supportedMedia |= SupportedMedia.Callback;
            }
            if ((internalMediaSupport & 0x40) > 0)
            {
                supportedMedia |= SupportedMedia.DualForm;
            }
            if ((internalMediaSupport & 0x100) > 0)
            {
                supportedMedia |= SupportedMedia.SmsMessage;
            }
            if ((internalMediaSupport & 0x400) > 0)
            {
                supportedMedia |= SupportedMedia.WorkItem;
            }

            return supportedMedia;
        }
        #endregion
    }

    /// <summary>
    /// Settings for connecting using a remote phone number.
    /// </summary>
    public class RemoteNumberSettings : StationSettings
    {
        /// <summary>
        /// "persistent" is written as "1" or "0", and parsing accepts only those two strings.
        /// </summary>
        const string _PersistentParameter = "persistent";
        const string _RemoteNumberParameter = "remotenumber";
        const string _RemoteStationParameter = "remotestation";

        string _RemoteNumber = string.Empty;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteNumberSettings"/> class.
        /// </summary>
        public RemoteNumberSettings()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="RemoteNumberSettings"/> class.
        /// </summary>
        /// <param name="supportedMedia">The widget and <see cref="PELMEDEX.IceLib.Interactions.Interaction">Interaction</see> media types
        /// that are supported by the station.</param>
        /// <param name="remoteNumber">Direct-in phone number that employees can call to access their Interaction Connect queues and
        /// message lists.</param>
        /// <param name="persistentConnection">Indicates whether the remote phone connection ID is persistent.  Specify <see langword="true" />
        /// if the remote phone number will always equal the remote station ID.</param>
        /// <exception cref="ArgumentNullException"><paramref name="supportedMedia"/> is <see langword="null"/></exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="supportedMedia"/> is not a valid <see cref="SupportedMedia"/> enumeration value.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="remoteNumber"/> is <see langword="null"/></exception>
        /// <seealso cref="SupportedMedia"/>
        public RemoteNumberSettings(SupportedMedia supportedMedia, string remoteNumber, bool persistentConnection)
            : base(supportedMedia)
        {
            // The base constructor stores the value unchecked, so validation happens here after it
            // has already been stored.
            Guard.ArgumentIsValidEnumValue<SupportedMedia>(supportedMedia, "supportedMedia");
            Guard.ArgumentNotNull(remoteNumber, "remoteNumber");

            _RemoteNumber = remoteNumber;
            PersistentConnection = persistentConnection;
        }

        /// <summary>
        /// Private copy constructor behind Clone; copies all settings, including the internal
        /// persist and mode values.
        /// </summary>
        RemoteNumberSettings(RemoteNumberSettings copy)
            : base(copy.SupportedMedia)
        {
            _RemoteNumber = copy.RemoteNumber;
            PersistentConnection = copy.PersistentConnection;
            InternalPersistStationLogin = copy.InternalPersistStationLogin;
            StationConnectionMode = copy.StationConnectionMode;
        }

        /// <summary>
        /// Needs "mediaflags", a non-empty "remotenumber", and "persistent" as exactly "0" or "1";
        /// anything else throws ArgumentException.
        /// </summary>
        internal RemoteNumberSettings(IDictionary<string, string> parameters)
            : base(parameters)
        {
            string remoteNumberText;
            if (!parameters.TryGetValue(_RemoteNumberParameter, out remoteNumberText))
            {
                throw new ArgumentException();
            }

            if (string.IsNullOrEmpty(remoteNumberText))
            {
                throw new ArgumentException("Invalid parameter: " + _RemoteNumberParameter);
            }

            RemoteNumber = remoteNumberText;

            string persistentText;
            if (!parameters.TryGetValue(_PersistentParameter, out persistentText))
            {
                throw new ArgumentException();
            }

            switch (persistentText)
            {
                case "0":
                    PersistentConnection = false;
                    break;
                case "1":
                    PersistentConnection = true;
                    break;
                default:
                    throw new ArgumentException("Invalid parameter: " + _PersistentParameter);
            }
        }
        #endregion

        /// <summary>
        /// Gets the value that NotificationServerId is set to in the server. For remote numbers, this is the remote number.
        /// </summary>
        public override string StationId
        {
            // The remote number is the station ID, and it may be empty when the default
            // constructor was used.
            get { return RemoteNumber; }
        }

        #region Public properties
        /// <summary>
        /// Gets or sets the remote number that employees can call to access their Interaction Connect
        /// queues and message lists.
        /// </summary>
        /// <exception cref="ArgumentException"><see cref="RemoteNumberSettings.RemoteNumber"/> is set to an empty string.</exception>
        public string RemoteNumber
        {
            get { return _RemoteNumber; }
            set
            {
                if (value == null)
                {
                    // Null is stored as empty, so the getter never returns null.
                    value = string.Empty;
                }
                _RemoteNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the remote phone number will always equal the remote station ID.
        /// Specify <see langword="true" /> if the remote phone number will always 
        /// equal the remote station ID.
        /// </summary>
        public bool PersistentConnection { get; set; }

        /// <summary>
        /// Gets or sets a value inicating whether the connection to the server should
        /// persist beyond the initial login. Specify <see langword="true" />
        /// to indicate that the connection will persist beyond the intial login.
        /// </summary>
        public bool PersistStationLogin
        {
            get { return InternalPersistStationLogin; }
            set { InternalPersistStationLogin = value; }
        }
        #endregion

        /// <summary>
        /// Performs a deep copy of the station settings.
        /// </summary>
        /// <returns>The cloned station settings.</returns>
        public override StationSettings Clone()
        {
            return new RemoteNumberSettings(this);
        }
        #region System.Object virtual methods
        /// <summary>
        /// Returns a string representation of the current object instance.
        /// </summary>
        /// <returns>The value of the property for the current instance is returned.</returns>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "[{0}: SupportedMedia={1}, RemoteNumber={2}, PersistentConnection={3}]",
                GetType().Name,
                SupportedMedia,
                RemoteNumber,
                PersistentConnection);
        }
        #endregion

        internal override bool SetParameters(IDictionary<string, string> parameters)
        {
            base.SetParameters(parameters);

            // An empty remote-station entry is always sent alongside the remote number for this
            // station type.
            parameters[_RemoteStationParameter] = string.Empty;
            parameters[_RemoteNumberParameter] = RemoteNumber;
            parameters[_PersistentParameter] = PersistentConnection ? "1" : "0";

            return true;
        }
    }

    /// <summary>
    /// Settings for connecting from a remote station.
    /// </summary>
    /// <remarks>The station settings provide connection for a remote phone
    /// without specifying a call-me number or a station. The settings only
    /// specify the media that will be possibly received.</remarks>
    public class RemoteStationSettings : StationSettings
    {
        const string _RemoteNumberParameter = "remotenumber";
        const string _RemoteStationParameter = "remotestation";

        /// <summary>
        /// Defaults to this machine's name when the default constructor is used.
        /// </summary>
        string _Workstation = IceLib.Internal.EnvironmentUtilities.SessionComputerName;
        string _RemoteNumber = string.Empty;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteStationSettings"/> class.
        /// </summary>
        public RemoteStationSettings()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="RemoteStationSettings"/> class.
        /// </summary>
        /// <param name="workstation">IC server network address of the client. This is typically the name of the client machine.</param>
        /// <param name="supportedMedia">The widget and <see cref="PELMEDEX.IceLib.Interactions.Interaction">Interaction</see> media types
        /// that are supported by the station.</param>
        /// <param name="remoteNumber">Direct-in phone number that employees can call to access their Interaction Connect queues and
        /// message list.</param>
        /// <exception cref="ArgumentNullException"><paramref name="workstation"/> is <see langword="null"/></exception>
        /// <exception cref="ArgumentNullException"><paramref name="supportedMedia"/> is <see langword="null"/></exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="supportedMedia"/> is not a valid <see cref="SupportedMedia"/> enumeration value.</exception>
        /// <seealso cref="SupportedMedia"/>
        /// <seealso cref="Session.InitializedEvent"/>
        public RemoteStationSettings(string workstation, SupportedMedia supportedMedia, string remoteNumber)
            : base(supportedMedia)
        {
            Guard.ArgumentNotNull(workstation, "workstation");
            Guard.ArgumentIsValidEnumValue<SupportedMedia>(supportedMedia, "supportedMedia");

            _Workstation = workstation;
            // A null remote number is stored as empty, matching the RemoteNumber setter.
            _RemoteNumber = remoteNumber ?? string.Empty;
        }

        /// <summary>
        /// Obsolete. Initializes an instance of the <see cref="RemoteStationSettings"/> class.
        /// </summary>
        /// <param name="workstation">IC server network address of the client. This is typically the name of the client machine.</param>
        /// <param name="supportedMedia">The widget and <see cref="PELMEDEX.IceLib.Interactions.Interaction">Interaction</see> media types
        /// that are supported by the station.</param>
        /// <param name="remoteNumber">Direct-in phone number that employees can call to access their Interaction Connect queues and
        /// message list.</param>
        /// <param name="persistentConnection">Indicates whether the remote phone connection ID is persistent.  Specify <see langword="true" />
        /// if the remote phone number will always equal the remote station ID.</param>
        /// <exception cref="ArgumentNullException"><paramref name="workstation"/> is <see langword="null"/></exception>
        /// <exception cref="ArgumentNullException"><paramref name="supportedMedia"/> is <see langword="null"/></exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="supportedMedia"/> is not a valid <see cref="SupportedMedia"/> enumeration value.</exception>
        /// <seealso cref="SupportedMedia"/>
        /// <seealso cref="Session.InitializedEvent"/>
        [Obsolete("Please use an overload that does not use a persistentConnection parameter.")]
        public RemoteStationSettings(string workstation, SupportedMedia supportedMedia, string remoteNumber, bool persistentConnection)
            : this(workstation, supportedMedia, remoteNumber)
        {
        }

        RemoteStationSettings(RemoteStationSettings copy)
            : base(copy.SupportedMedia)
        {
            _Workstation = copy.Workstation;
            _RemoteNumber = copy.RemoteNumber;
            // The obsolete property is copied so clones keep its value.
            PersistentConnection = copy.PersistentConnection;
            InternalPersistStationLogin = copy.InternalPersistStationLogin;
            StationConnectionMode = copy.StationConnectionMode;
        }

        /// <summary>
        /// Needs "mediaflags" and "remotestation"; "remotenumber" is optional and becomes empty
        /// when absent.
        /// </summary>
        internal RemoteStationSettings(IDictionary<string, string> parameters)
            : base(parameters)
        {
            // Workstation
            string workstation;
            if (!parameters.TryGetValue(_RemoteStationParameter, out workstation))
            {
                throw new ArgumentException();
            }
            // The property turns a null value into empty.
            Workstation = workstation;

            // Remote number
            string remoteNumber;
            if (parameters.TryGetValue(_RemoteNumberParameter, out remoteNumber))
            {
                RemoteNumber = remoteNumber ?? string.Empty;
            }
            else
            {
                RemoteNumber = string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Gets the value that NotificationServerId is set to in the server. For remote stations, this is the workstation.
        /// </summary>
        public override string StationId
        {
            // Workstation is never null because its setter and constructors turn null into empty,
            // so the RemoteNumber fallback is never taken.
            get { return Workstation ?? RemoteNumber; }
        }

        #region Public properties
        /// <summary>
        /// Gets or sets the IC server's network address of the client. This is typically the name of the client machine.
        /// </summary>
        /// <example>Set <see cref="RemoteStationSettings.Workstation"/> to <c>192.168.1.77</c> to specify the
        /// workstation by its IP address.</example>
        /// <exception cref="ArgumentException"><see cref="RemoteStationSettings.Workstation"/> is set to an empty string.</exception>
        /// <exception cref="ArgumentNullException"><see cref="RemoteStationSettings.Workstation"/> is set to <see langword="null"/>.</exception>
        public string Workstation
        {
            get { return _Workstation; }
            // A null value is stored as empty rather than rejected.
            set { _Workstation = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the direct-dial phone number that employees can call to access their 
        /// Interaction Connect queues and message list.
        /// </summary>
        public string RemoteNumber
        {
            get { return _RemoteNumber; }
            set { _RemoteNumber = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the remote phone number will always equal the remote station ID.
        /// Specify <see langword="true" /> if the remote phone number will always 
        /// equal the remote station ID.
        /// </summary>
        [Obsolete("PersistentConnection is not valid for RemoteStationSettings.")]
        public bool PersistentConnection { get; set; }

        /// <summary>
        /// Gets or sets a value inicating whether the connection to the server should
        /// persist beyond the initial login. Specify <see langword="true" />
        /// to indicate that the connection will persist beyond the intial login.
        /// </summary>
        public bool PersistStationLogin
        {
            get { return InternalPersistStationLogin; }
            set { InternalPersistStationLogin = value; }
        }
        #endregion

        /// <summary>
        /// Performs a deep copy of the station settings.
        /// </summary>
        /// <returns>The cloned station settings.</returns>
        public override StationSettings Clone()
        {
            return new RemoteStationSettings(this);
        }
        #region System.Object virtual methods
        /// <summary>
        /// Returns a string representation of the current object instance.
        /// </summary>
        /// <returns>The value of the property for the current instance is 
        /// returned.</returns>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "[{0}: Workstation={1}, SupportedMedia={2}, RemoteNumber={3}]",
                GetType().Name,
                Workstation,
                SupportedMedia,
                RemoteNumber);
        }
        #endregion

        internal override bool SetParameters(IDictionary<string, string> parameters)
        {
            base.SetParameters(parameters);

            parameters[_RemoteStationParameter] = Workstation;

            // The remote number key is written only when there is a value; an existing entry in a
            // reused dictionary is left unchanged.
            if (!string.IsNullOrEmpty(RemoteNumber))
            {
                parameters[_RemoteNumberParameter] = RemoteNumber;
            }

            return true;
        }
    }
}
