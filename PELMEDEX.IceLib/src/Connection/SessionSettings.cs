/*
 * Collects the values sent when a session is opened and converts them to and from a flat string
 * dictionary. The dictionary constructor parses known keys into typed properties and routes every
 * other key into CustomSettings. SetParameters does the reverse: it writes the typed values, the
 * custom entries, version and host data, and the local time zone into a caller's dictionary. The
 * private casting helpers map public enums to internal enums or bit values in both directions.
 * Host computer name and version strings are captured at construction, except for session-watch
 * settings, whose public getters hide them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security;
using System.Security.Permissions;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;
using System.Collections;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Contains all the settings that can be used when establishing a new session.
    /// </summary>
    public class SessionSettings
    {
        /// <summary>
        /// Keys shared by the dictionary constructor and SetParameters. Matching in the
        /// constructor's switch is exact and case-sensitive, so a key such as "Product" falls
        /// through into the custom settings.
        /// </summary>
        private const String _ClientIdCustomSetting = "clientid";
        private const String _ApplicationProfileNameCustomSetting = "profilename";
        private const String _MarketPlaceApplicationLicenseNameCustomSetting = "marketplaceapplicationlicensename";
        private const String _MarketPlaceApplicationCodeCustomSetting = "marketplaceapplicationcode";
        private const String _DeviceTypeCustomSetting = "devicetype";
        private const String _LanguageCustomSetting = "language";
        private const String _ProductCustomSetting = "product";
        private const String _ReadyForCallsCustomSetting = "readyforcalls";
        private const String _ServiceClassCustomSetting = "serviceclass";
        /// <summary>
        /// The license has no typed field. The License property keeps it inside _CustomSettings
        /// under this key, so it travels through the custom-settings merge in SetParameters.
        /// </summary>
        private const String _LicenseCustomSetting = "license";
        /// <summary>
        /// SetParameters writes this key only when the trace id is non-empty.
        /// </summary>
        private const String _ApplicationTraceIdCustomSetting = "trace-profile-id";
        /// <summary>
        /// Holds the enum's default value until set. SetParameters maps it through
        /// ToInternalClassOfService, which falls back to the general internal value for anything
        /// unmapped.
        /// </summary>
        private ClassOfService _ClassOfService;
        /// <summary>
        /// True only while MachineName was last assigned a value that differs from the captured
        /// host computer name; ResetMachineName clears it.
        /// </summary>
        private bool _MachineNameExplicitlySet;
        /// <summary>
        /// When true, the host and icelib version getters return empty strings and the internal
        /// constructor skips capturing host data. Clone carries it over explicitly.
        /// </summary>
        internal bool IsPartOfSessionWatchSettings;

        /// <summary>
        /// Field initializers run for every instance before any constructor body, so each
        /// construction queries the current process once.
        /// </summary>
        private String _ApplicationName = InitializeApplicationName();
        private String _ApplicationProfileName = string.Empty;
        private String _MarketPlaceApplicationLicenseName = string.Empty;
        private String _MarketPlaceApplicationCode = string.Empty;
        /// <summary>
        /// Defaults to the current UI culture name, for example "en-US".
        /// </summary>
        private String _IsoLanguage = CultureInfo.CurrentUICulture.Name;
        /// <summary>
        /// Starts from the same source that the constructors later read for the host computer name.
        /// </summary>
        private String _MachineName = IceLib.Internal.EnvironmentUtilities.SessionComputerName;
        /// <summary>
        /// Sent through ToInternalDeviceType by SetParameters.
        /// </summary>
        private DeviceType _DeviceType = DeviceType.Win32;
        private String _ApplicationTraceId = string.Empty;
        /// <summary>
        /// Holds every parsed entry whose key is not one of the known keys, plus the license. It is
        /// exposed live through CustomSettings.
        /// </summary>
        private readonly Dictionary<String, String> _CustomSettings = new Dictionary<String, String>();
        /// <summary>
        /// Both flags are set by default, which SetParameters sends as "3" (AfterLogin is bit 0x1,
        /// AfterChangeStation is bit 0x2).
        /// </summary>
        private ReadyForInteractionsType _ReadyForInteractions =
            ReadyForInteractionsType.AfterLogin | ReadyForInteractionsType.AfterChangeStation;
        /// <summary>
        /// Readonly, so only constructors assign these three. They stay String.Empty when capture
        /// is skipped or fails inside a try block.
        /// </summary>
        private readonly String _ApplicationHostComputerName = String.Empty;
        private readonly String _ApplicationHostFileVersion = String.Empty;
        private readonly String _ApplicationHostDisplayVersion = String.Empty;

        /// <summary>
        /// Returns the main module file name without its extension, so "app.exe" gives "app". An
        /// unrestricted permission demand runs first. A SecurityException is traced as a note, any
        /// other exception is traced as unexpected, and both fall through to the empty-string
        /// return.
        /// </summary>
        private static string InitializeApplicationName()
        {
            try
            {
                var permission = new PermissionSet(PermissionState.Unrestricted);
                permission.Demand();
                var currentProcess = Process.GetCurrentProcess();
                return Path.GetFileNameWithoutExtension(currentProcess.MainModule.ModuleName) ?? String.Empty;
            }
            catch (SecurityException ex)
            {
                TraceTopics.Session.note(
                    ("Caller has insufficient permissions to retrieve the current process, defaulting to empty string.\n" +
                     "Exception={} [{}]"), ex.Message, ex.GetType().FullName);
            }
            catch (Exception ex)
            {        // should be trapping SecurityException above, but needed as a safety.
                TraceTopics.Session.exception(ex,
                                              ("Non-SecurityException retrieved (unexpected)," +
                                               " unable to retrieve process name, returning empty string"));
            }
            return String.Empty;
        }

        /// <summary>
        /// Maintained only by the MachineName setter and ResetMachineName.
        /// </summary>
        internal bool MachineNameExplicitlySet
        {
            get { return _MachineNameExplicitlySet; }
        }

        /// <summary>
        /// Restores the session computer name and clears the flag directly, without going through
        /// the MachineName setter.
        /// </summary>
        internal void ResetMachineName()
        {
            _MachineNameExplicitlySet = false;
            _MachineName = IceLib.Internal.EnvironmentUtilities.SessionComputerName;
        }

        /// <summary>
        /// Compares ordinally and case-sensitively with the host name captured at construction. For
        /// session-watch settings that name stays empty, so any non-empty machine name counts as
        /// non-default.
        /// </summary>
        internal bool IsMachineNameDefault()
        {
            return (String.CompareOrdinal(_MachineName, _ApplicationHostComputerName) == 0);
        }

        /// <summary>
        /// Creates a <see cref="SessionSettings"/> object.
        /// </summary>
        public SessionSettings()
        {
            // Exceptions from reading the host name or version info are swallowed, leaving the
            // host fields at their empty defaults.
            try
            {
                _ApplicationHostComputerName = IceLib.Internal.EnvironmentUtilities.SessionComputerName;
                NativeMethods.GetHostAppVersionInfo(
                    out _ApplicationHostFileVersion, out _ApplicationHostDisplayVersion);
            }
            catch (Exception)
            {
                // There is a failure.
            }
        }

        /// <summary>
        /// With true, host data is never captured; the host fields stay empty, which matches the
        /// getters that hide them for session-watch settings anyway.
        /// </summary>
        internal SessionSettings(bool isPartOfSessionWatchSettings)
        {
            IsPartOfSessionWatchSettings = isPartOfSessionWatchSettings;
            if (!IsPartOfSessionWatchSettings)
            {
                try
                {
                    _ApplicationHostComputerName = IceLib.Internal.EnvironmentUtilities.SessionComputerName;
                    NativeMethods.GetHostAppVersionInfo(
                        out _ApplicationHostFileVersion, out _ApplicationHostDisplayVersion);
                }
                catch (Exception)
                {
                    // There is a failure.
                }
            }
        }

        /// <summary>
        /// Creates a <see cref="SessionSettings"/> object, using the specified settings.
        /// </summary>
        /// <param name="customSettings"></param>
        public SessionSettings(IDictionary<String, String> customSettings)
        {
            // A null dictionary is rejected up front. An empty one yields the defaults plus the
            // captured host data.
            Guard.ArgumentNotNull(customSettings, "customSettings");

            // Each known key is validated and then passed through its public setter, so null
            // normalisation and enum checks apply. Every known key except the ready-for-calls key
            // throws ArgumentException, named after the key, when its value is null or empty.
            foreach (var setting in customSettings)
            {
                switch (setting.Key)
                {
                    case _ProductCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _ProductCustomSetting);
                        }
                        // Replaces the default name derived from the current process.
                        ApplicationName = customSettings[setting.Key];
                        break;
                    case _LanguageCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _LanguageCustomSetting);
                        }
                        IsoLanguage = customSettings[setting.Key];
                        break;
                    case _ClientIdCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _ClientIdCustomSetting);
                        }
                        MachineName = customSettings[setting.Key];
                        break;
                    case _ApplicationProfileNameCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _ApplicationProfileNameCustomSetting);
                        }
                        ApplicationProfileName = customSettings[setting.Key];
                        break;
                    case _MarketPlaceApplicationLicenseNameCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _MarketPlaceApplicationLicenseNameCustomSetting);
                        }
                        MarketPlaceApplicationLicenseName = customSettings[setting.Key];
                        break;
                    case _MarketPlaceApplicationCodeCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _MarketPlaceApplicationCodeCustomSetting);
                        }
                        MarketPlaceApplicationCode = customSettings[setting.Key];
                        break;
                    case _ServiceClassCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _ServiceClassCustomSetting);
                        }
                        // Convert.ToInt32 throws FormatException for non-numeric text. A number
                        // with no mapping, such as "99", is traced by ToClassOfService and becomes
                        // General.
                        var internalClassOfService = (InternalClassOfService)Convert.ToInt32(customSettings[setting.Key]);
                        ClassOfService = ToClassOfService(internalClassOfService);
                        break;
                    case _DeviceTypeCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _DeviceTypeCustomSetting);
                        }
                        // Parsed like the service class: an unmapped number becomes
                        // DeviceType.General after a warning.
                        var internalDeviceType = (InternalDeviceType)Convert.ToInt32(customSettings[setting.Key]);
                        DeviceType = ToDeviceType(internalDeviceType);
                        break;
                    case _ReadyForCallsCustomSetting:
                        // Unlike the other known keys, an empty value here is not an error. It
                        // clears both flags by writing the field directly.
                        if(String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            _ReadyForInteractions = ReadyForInteractionsType.None;
                            break;
                        }
                        // The number is read as a bit mask: "1" gives AfterLogin, "3" gives both,
                        // and "4" gives None, because only bits 0x1 and 0x2 are examined.
                        var internalReadyForCalls = Convert.ToInt32(customSettings[setting.Key]);
                        ReadyForInteractions = ToReadyForInteractionsType(internalReadyForCalls);
                        break;
                    case _ApplicationTraceIdCustomSetting:
                        if (String.IsNullOrEmpty(customSettings[setting.Key]))
                        {
                            throw new ArgumentException("Invalid parameter", _ApplicationTraceIdCustomSetting);
                        }
                        // Assigned to the field directly, since the value is already known to be
                        // non-empty.
                        _ApplicationTraceId = customSettings[setting.Key];
                        break;
                    default:
                        // Unknown keys are kept verbatim. SetParameters merges them back later
                        // when no earlier entry uses the same key.
                        _CustomSettings.Add(setting.Key, setting.Value);
                        break;
                }
            }

            // Host data is captured after parsing and outside any try block, so a failure here
            // propagates out of this constructor, unlike the parameterless one.
            _ApplicationHostComputerName = IceLib.Internal.EnvironmentUtilities.SessionComputerName;
            NativeMethods.GetHostAppVersionInfo(
                out _ApplicationHostFileVersion, out _ApplicationHostDisplayVersion);
        }

        /// <summary>
        /// Gets or sets the application name.
        /// </summary>
        public String ApplicationName
        {
            get { return _ApplicationName; }
            set
            {
                // Null is stored as empty so the getter never returns null. The other string
                // setters in this class follow the same rule.
                if (value == null)
                {
                    value = String.Empty;
                }
                _ApplicationName = value;
            }
        }

        /// <summary>
        /// Gets or sets the application profile name.
        /// </summary>
        public String ApplicationProfileName
        {
            get { return _ApplicationProfileName; }
            set
            {
                if (value == null)
                {
                    value = String.Empty;
                }
                _ApplicationProfileName = value;
            }
        }

        /// <summary>
        /// Gets or sets the MarketPlace Application License Name.
        /// </summary>
        public string MarketPlaceApplicationLicenseName
        {
            get { return _MarketPlaceApplicationLicenseName; }
            set
            {
                if (value == null)
                {
                    value = String.Empty;
                }
                _MarketPlaceApplicationLicenseName = value;
            }
        }

        /// <summary>
        /// Gets or sets theMarketPlace Application Code.
        /// </summary>
        public string MarketPlaceApplicationCode
        {
            get { return _MarketPlaceApplicationCode; }
            set
            {
                if (value == null)
                {
                    value = String.Empty;
                }
                _MarketPlaceApplicationCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the IsoLanguage.
        /// </summary>
        public String IsoLanguage
        {
            get { return _IsoLanguage; }
            set
            {
                if (value == null)
                {
                    value = String.Empty;
                }
                _IsoLanguage = value;
            }
        }

        /// <summary>
        /// Gets or sets the machine name
        /// </summary>
        public String MachineName
        {
            get { return _MachineName; }
            set
            {
                if (value == null)
                {
                    value = String.Empty;
                }
                _MachineName = value;
                // Recomputed on every assignment, so setting the name back to the captured host
                // computer name clears the flag again.
                _MachineNameExplicitlySet = !IsMachineNameDefault();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ClassOfService"/>.
        /// </summary>
        public ClassOfService ClassOfService
        {
            get { return _ClassOfService; }
            set
            {
                try
                {
                    // An exception from the enum check is traced and rethrown unchanged, and the
                    // previous value stays in place.
                    Guard.ArgumentIsValidEnumValue(value, "value");
                    _ClassOfService = value;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="DeviceType"/>.
        /// </summary>
        public DeviceType DeviceType
        {
            get { return _DeviceType; }
            set
            {
                try
                {
                    // Same trace-and-rethrow pattern as ClassOfService.
                    Guard.ArgumentIsValidEnumValue(value, "value");
                    _DeviceType = value;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets a collection of destination attributes that is used to determine
        /// behavior once certain states are reached - such as remote agent/workgroup queue log in/log out timing.
        /// </summary>
        public ReadyForInteractionsType ReadyForInteractions
        {
            get { return _ReadyForInteractions; }
            set
            {
                try
                {
                    // Same trace-and-rethrow pattern as ClassOfService.
                    Guard.ArgumentIsValidEnumValue(value, "value");
                    _ReadyForInteractions = value;
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the per-application trace ID generation behavior for this session.
        /// </summary>
        public String ApplicationTraceId
        {
            get { return _ApplicationTraceId; }
            set
            {
                if (value == null)
                {
                    value = String.Empty;
                }
                _ApplicationTraceId = value;
            }

        }

        /// <summary>
        /// Gets/Sets the license name to check out when establishing a session. 
        /// </summary>
        public String License
        {
            get 
            {
                // Returns null, not an empty string, when no license has been set, unlike the
                // other string properties.
                if (!_CustomSettings.ContainsKey(_LicenseCustomSetting))
                {
                    return null;
                }
                return _CustomSettings[_LicenseCustomSetting];
            }
            set
            {
                // Null removes the entry so SetParameters sends no license key. Any other value,
                // including an empty string, is stored and sent.
                if (value == null)
                {
                    _CustomSettings.Remove(_LicenseCustomSetting);
                }
                else
                {
                    _CustomSettings[_LicenseCustomSetting] = value;
                }
            }
        }

        /// <summary>
        /// Gets the name of the computer hosting the application using this session.
        /// </summary>
        public String ApplicationHostComputerName
        {
            get
            {
                // This property is not relevant to the session watch settings.
                // We will return an empty string for this in that case.
                return IsPartOfSessionWatchSettings ? String.Empty : _ApplicationHostComputerName;
            }
        }

        /// <summary>
        /// Gets the file version of the host application using this session.
        /// </summary>
        public String ApplicationHostFileVersion
        {
            get
            {
                // This property is not relevant to the session watch settings.
                // We will return an empty string for this in that case.
                return IsPartOfSessionWatchSettings ? String.Empty : _ApplicationHostFileVersion;
            }
        }

        /// <summary>
        /// Gets the display version of the host application using this session.
        /// </summary>
        public String ApplicationHostDisplayVersion
        {
            get
            {
                // This property is not relevant to the session watch settings.
                // We will return an empty string for this in that case.
                return IsPartOfSessionWatchSettings ? String.Empty : _ApplicationHostDisplayVersion;
            }
        }

        /// <summary>
        /// Gets the file version of icelib.
        /// </summary>
        public String IcelibFileVersion
        {
            get
            {
                // This property is not relevant to the session watch settings.
                // We will return an empty string for this in that case.
                return IsPartOfSessionWatchSettings ? String.Empty : VersionInformation.FileVersion;
            }
        }

        /// <summary>
        /// Gets the display version of icelib.
        /// </summary>
        public String IcelibDisplayVersion
        {
            get
            {
                // This property is not relevant to the session watch settings.
                // We will return an empty string for this in that case.
                return IsPartOfSessionWatchSettings ? String.Empty : VersionInformation.ProductPatch;
            }
        }

        /// <summary>
        /// Gets additional name-value pairs that can be used to control session establishment.
        /// </summary>
        public IDictionary<String, String> CustomSettings
        {
            // Returns the live dictionary, not a copy. Entries added here are sent by
            // SetParameters and are re-parsed by Clone, so a known key added here goes through the
            // dictionary constructor's switch.
            get { return _CustomSettings; }
        }

        /// <summary>
        /// Creates a clone of the <see cref="SessionSettings"/> object.
        /// </summary>
        public virtual SessionSettings Clone()
        {
            // The dictionary constructor copies the custom entries into a new dictionary and
            // recaptures host data. The initializer then writes the typed fields directly,
            // bypassing setter validation, and restores the session-watch flag that this
            // constructor does not set.
            return new SessionSettings(_CustomSettings)
                {
                    _ApplicationName = _ApplicationName,
                    _ApplicationProfileName = _ApplicationProfileName,
                    _MarketPlaceApplicationLicenseName = _MarketPlaceApplicationLicenseName,
                    _MarketPlaceApplicationCode = _MarketPlaceApplicationCode,
                    _ApplicationTraceId = _ApplicationTraceId,
                    _MachineName = _MachineName,
                    _IsoLanguage = _IsoLanguage,
                    _ClassOfService = _ClassOfService,
                    _DeviceType = _DeviceType,
                    _ReadyForInteractions = _ReadyForInteractions,
                    IsPartOfSessionWatchSettings = IsPartOfSessionWatchSettings
                };
        }

        /// <summary>
        /// Includes the custom settings.
        /// </summary>
        internal virtual bool SetParameters(IDictionary<String, String> parameters)
        {
            return SetParameters(parameters, true);
        }

        /// <summary>
        /// Fills a caller-supplied dictionary and always returns true. Existing entries under the
        /// keys written here are overwritten.
        /// </summary>
        internal virtual bool SetParameters(IDictionary<String, String> parameters, bool includeCustomSettings)
        {
            //Required Parameters
            parameters[_ProductCustomSetting] = ApplicationName;
            // Product, language and client id are always written, possibly as empty strings,
            // because the setters store empty strings rather than null.
            parameters[_LanguageCustomSetting] = IsoLanguage;
            parameters[_ClientIdCustomSetting] = MachineName;

            //Optional Parameters
            if (!String.IsNullOrEmpty(ApplicationProfileName))
            {
                // Empty optional values are skipped, so any entry the caller's dictionary already
                // holds under that key is left in place.
                parameters[_ApplicationProfileNameCustomSetting] = ApplicationProfileName;
            }
            if (!String.IsNullOrEmpty(MarketPlaceApplicationLicenseName))
            {
                parameters[_MarketPlaceApplicationLicenseNameCustomSetting] = MarketPlaceApplicationLicenseName;
            }
            if (!String.IsNullOrEmpty(MarketPlaceApplicationCode))
            {
                parameters[_MarketPlaceApplicationCodeCustomSetting] = MarketPlaceApplicationCode;
            }
            var internalReadyForCalls = ToInternalReadyForInteractions(_ReadyForInteractions);
            // Written as invariant-culture digits, so both flags give "3", which the dictionary
            // constructor parses back.
            parameters[_ReadyForCallsCustomSetting] = internalReadyForCalls.ToString(CultureInfo.InvariantCulture);
            var internalClassOfService = ToInternalClassOfService(ClassOfService);
            // Cast to int before formatting, so the numeric value is sent rather than the enum
            // name.
            parameters[_ServiceClassCustomSetting] = ((int)internalClassOfService).ToString(CultureInfo.InvariantCulture);
            var internalDeviceType = ToInternalDeviceType(DeviceType);
            parameters[_DeviceTypeCustomSetting] = ((int)internalDeviceType).ToString(CultureInfo.InvariantCulture);
            // Custom entries are merged after the typed values and only for keys not already
            // present, so a custom "product" entry cannot replace ApplicationName.
            if (includeCustomSettings)
            {
                foreach (var setting in _CustomSettings)
                {
                    var key = setting.Key;

                    // IceLib should win out over any other settings that conflict.
                    if (!parameters.ContainsKey(key))
                    {
                        parameters[key] = setting.Value;
                    }
                }
            }

            // Name-value pairs holding additional session attribute information
            parameters["icelibfileversion"] = VersionInformation.FileVersion;
            // Written after the custom merge, so these entries overwrite any custom entry with the
            // same key.
            parameters["icelibdisplayversion"] = VersionInformation.ProductPatch;
            parameters["icelibproductrelease"] = VersionInformation.ProductRelease;
            // These come from the fields captured at construction and are written even for
            // session-watch settings, whose public getters hide them.
            parameters["apphostcomputername"] = _ApplicationHostComputerName;
            parameters["apphostfileversion"] = _ApplicationHostFileVersion;
            parameters["apphostdisplayversion"] = _ApplicationHostDisplayVersion;

            // Setting the tracing application identifier property for the logging subsystem by the server
            // is controlled by the "trace-profile-id" session custom setting.
            if (!_ApplicationTraceId.Equals(string.Empty))
            {
                parameters[_ApplicationTraceIdCustomSetting] = _ApplicationTraceId;
            }

            // Also include the processes UTC offset in minutes.
            double utcOffsetMins = System.TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes;
            // The offset is truncated to whole minutes; a zone five hours behind UTC gives "-300".
            parameters["utc-offset-mins"] = ((Int32)utcOffsetMins).ToString();
            // Sends the daylight name when the current time falls in daylight saving time,
            // otherwise the standard name.
            parameters["utc-offset-name"] = (System.TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now) ?
                System.TimeZoneInfo.Local.DaylightName : System.TimeZoneInfo.Local.StandardName);

            return true;
        }

        /// <summary>
        /// Gets a String describing these settings, suitable for Debug output or Trace messages.
        /// </summary>
        /// <returns>A String describing these settings, suitable for Debug output or Trace messages.</returns>
        public override string ToString()
        {
            // Lists only some of the settings. Custom settings, the license and the trace id are
            // not included.
            return string.Format(CultureInfo.InvariantCulture,
                                 "[{0}: ApplicationName={1}, ApplicationProfileName={2}, IsoLanguage={3}, MachineName={4}, ClassOfService={5}, DeviceType={6}, PartOfSessionWatch={7}, MarketPlaceApplicationLicenseName={8}]",
                                 this.GetType().Name, this.ApplicationName, this.ApplicationProfileName, this.IsoLanguage, this.MachineName, this.ClassOfService, this.DeviceType, this.IsPartOfSessionWatchSettings, this.MarketPlaceApplicationLicenseName);
        }

        #region Level Casting

        /// <summary>
        /// Maps the public class of service to the internal value. An unmapped value is traced as a
        /// warning and sent as general instead of failing.
        /// </summary>
        private static InternalClassOfService ToInternalClassOfService(ClassOfService classOfService)
        {
            switch (classOfService)
            {
                case ClassOfService.General:
                    return InternalClassOfService.eClassOfServiceGeneral;
                case ClassOfService.HighlyAvailable:
                    return InternalClassOfService.eClassOfServiceHighlyAvailable;
                case ClassOfService.SparselyAvailable:
                    return InternalClassOfService.eClassOfServiceSparselyAvailable;
            }

            TraceTopics.Session.warning("Unknown internal enum value: '{}'", classOfService);
            return InternalClassOfService.eClassOfServiceGeneral;
        }

        /// <summary>
        /// Builds the wire mask flag by flag: AfterLogin sets 0x1, AfterChangeStation sets 0x2, and
        /// other flags are dropped. For example, None gives 0 and the default gives 3.
        /// </summary>
        private static int ToInternalReadyForInteractions(ReadyForInteractionsType readyType)
        {
            int internalType = 0;
            if ((readyType & ReadyForInteractionsType.AfterLogin) > 0)
            {
                internalType |= 0x0001;
            }
            if ((readyType & ReadyForInteractionsType.AfterChangeStation) > 0)
            {
                internalType |= 0x0002;
            }
            return internalType;
        }

        /// <summary>
        /// Inverse of ToInternalClassOfService, used when parsing the service class key, with the
        /// same fallback to General for unmapped numbers.
        /// </summary>
        private static ClassOfService ToClassOfService(InternalClassOfService internalClassOfService)
        {
            switch (internalClassOfService)
            {
                case InternalClassOfService.eClassOfServiceGeneral:
                    return ClassOfService.General;
                case InternalClassOfService.eClassOfServiceHighlyAvailable:
                    return ClassOfService.HighlyAvailable;
                case InternalClassOfService.eClassOfServiceSparselyAvailable:
                    return ClassOfService.SparselyAvailable;
            }

            TraceTopics.Session.warning("Unknown enum value: '{}'", internalClassOfService);
            return ClassOfService.General;
        }

        /// <summary>
        /// Each of the eight listed public device types maps to one internal value. Anything else
        /// is traced and sent as the general internal device type.
        /// </summary>
        private static InternalDeviceType ToInternalDeviceType(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.General:
                    return InternalDeviceType.eDeviceTypeGeneral;
                case DeviceType.Win32:
                    return InternalDeviceType.eDeviceTypeWin32;
                case DeviceType.PocketPC:
                    return InternalDeviceType.eDeviceTypePocketPC;
                case DeviceType.Web:
                    return InternalDeviceType.eDeviceTypeWeb;
                case DeviceType.Phone:
                    return InternalDeviceType.eDeviceTypePhone;
                case DeviceType.Sip:
                    return InternalDeviceType.eDeviceTypeSIP;
                case DeviceType.Linux:
                    return InternalDeviceType.eDeviceTypeLinux;
                case DeviceType.Mac:
                    return InternalDeviceType.eDeviceTypeMac;
            }

            TraceTopics.Session.warning("Unknown internal enum value: '{}'", deviceType);
            return InternalDeviceType.eDeviceTypeGeneral;
        }

        /// <summary>
        /// Inverse mapping used when parsing the device type key. Unmapped numbers become
        /// DeviceType.General after a warning.
        /// </summary>
        private static DeviceType ToDeviceType(InternalDeviceType internalDeviceType)
        {
            switch (internalDeviceType)
            {
                case InternalDeviceType.eDeviceTypeGeneral:
                    return DeviceType.General;
                case InternalDeviceType.eDeviceTypeWin32:
                    return DeviceType.Win32;
                case InternalDeviceType.eDeviceTypePocketPC:
                    return DeviceType.PocketPC;
                case InternalDeviceType.eDeviceTypeWeb:
                    return DeviceType.Web;
                case InternalDeviceType.eDeviceTypePhone:
                    return DeviceType.Phone;
                case InternalDeviceType.eDeviceTypeSIP:
                    return DeviceType.Sip;
                case InternalDeviceType.eDeviceTypeLinux:
                    return DeviceType.Linux;
                case InternalDeviceType.eDeviceTypeMac:
                    return DeviceType.Mac;
            }

            TraceTopics.Session.warning("Unknown enum value: '{}'", internalDeviceType);
            return DeviceType.General;
        }

        /// <summary>
        /// Inverse of ToInternalReadyForInteractions: it starts from None and adds a flag for each
        /// of bits 0x1 and 0x2. For example, 2 gives AfterChangeStation alone and 7 gives both.
        /// </summary>
        private static ReadyForInteractionsType ToReadyForInteractionsType(int internalReadyForInteractions)
        {
            var readyType = ReadyForInteractionsType.None;
            if ((internalReadyForInteractions & 0x0001) > 0)
            {
                readyType |= ReadyForInteractionsType.AfterLogin;
            }
            if ((internalReadyForInteractions & 0x0002) > 0)
            {
                readyType |= ReadyForInteractionsType.AfterChangeStation;
            }
            return readyType;
        }

        #endregion

    }

}
