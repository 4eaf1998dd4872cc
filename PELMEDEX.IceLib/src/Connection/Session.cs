/*
 * Keeps one client connection's state and its setup and teardown. The static constructor runs
 * once, before the first Session is used. It traces network availability and every adapter,
 * installs the message-trace filters, and re-traces whenever the network changes. Each instance
 * records its UI culture and its calling context, and arms a reconnect timer whose interval is
 * random per instance. Internal handlers are added both to an event and to a matching list.
 * Dispose uses those lists to unsubscribe exactly those handlers after deregistering and
 * disconnecting, then releases the bridge client and the auth settings. ConnectImpl disconnects
 * first, replaces all four settings with clones, and then establishes the connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib;
using PELMEDEX.ThinBridge;
using Version = System.Version;
using InstanceId = PELMEDEX.IceLib.Internal.InstanceId;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// A connection to an Interaction Center Server.  This class provides the core methods for sending and receiving
    /// messages to and from the Interaction Center Server.
    /// </summary>
    /// <remarks>
    /// The class is only to be used for client applications on either the desktop or web platforms, and is only compatible with 64-bit.
    /// </remarks>
    public partial class Session : IDisposable
    {
        /// <summary>
        /// Converts the reconnect interval, chosen in whole seconds, into the milliseconds that
        /// System.Timers.Timer.Interval expects; for example, 20 seconds becomes 20000.
        /// </summary>
        private const int _MillisecondsPerSecond = 1000;

        /// <summary>
        /// Parameter name paired with the four single-character codes that follow; each code is
        /// tied by its constant's name to one authentication kind.
        /// </summary>
        private const string _AuthTypeStringConstant = "authtype";
        private const string _IcAuthTypeStringConstant = "1";
        private const string _WindowsAuthTypeStringConstant = "2";
        private const string _AlternateWindowsAuthTypeStringConstant = "3";
        private const string _StsAuthTypeStringConstant = "4";
        private const string _InteractiveUpdateServerUriParameterName = "iUpdateServerUri";
        private const string _InteractiveUpdateServerEnabledParameterName = "iUpdateServerEnabled";
        private const string _ZenreFenIntegrationEnabledParameterName = "zenreFenIntegrationEnabled";
        private const string _SuppressSensitiveDataTracingParameterName = "suppressSensitiveDataTracing";
        private const string _SensitiveAttributesParameterName = "sensitiveAttributes";

        private const string _PortSeparator = ":";
        private const string _SchemeSeparator = "://";

        /// <summary>
        /// The K specifier writes the time-zone designator, which is "Z" for a UTC value; with no
        /// fraction, this is the pattern tried first.
        /// </summary>
        private const string _UtcDateTimeFormatDefault = "yyyyMMddHHmmssK";

        /// <summary>
        /// Alternative layouts: one with a literal T between date and time, and two with up to
        /// seven fractional-second digits; F drops trailing zeros, so fewer digits also match.
        /// </summary>
        private static readonly string[] _UtcDateTimeFormats =
            {
                _UtcDateTimeFormatDefault,
                "yyyyMMdd'T'HHmmssZ",
                "yyyyMMdd'T'HHmmss'.'FFFFFFFK",
                "yyyyMMddHHmmss'.'FFFFFFFK",
            };

        // The following structures are used to categorize the possible server error messages that may signify a session is bad and
        // can no longer be used. FATAL errors indicate the need to log-off the Session whereas NON-FATAL errors simply indicate that
        // the session must be re-negotiated in the normal logon or log-on path.
        private static readonly int[] _FatalHighPriorityErrorCodes =
            {
                InternalHRESULTs.E_I3ERR_UNKNOWN_USER,
                InternalHRESULTs.E_I3ERR_IC_AUTH_DISABLED,
                InternalHRESULTs.E_I3ERR_INTEGRATED_WINDOWS_AUTH_DISABLED,
                InternalHRESULTs.E_I3ERR_ALTERNATE_WINDOWS_AUTH_DISABLED,
                InternalHRESULTs.E_I3ERR_AUTHENTICATION,
                InternalHRESULTs.E_I3ERR_UNKNOWN_STATION,
                InternalHRESULTs.E_I3ERR_STATION_INACTIVE,
                -2147221494,
                InternalHRESULTs.E_I3ERR_NO_RIGHTS,
                -2147221357,
                InternalHRESULTs.E_I3ERR_REMOTE_AT_LOCAL,
                -2147024891,
                -2147467259,
            };
        private static readonly int[] _NonFatalHighPriorityErrorCodes =
            {
                InternalHRESULTs.E_I3ERR_SESSION_REFUSED_BY,
                InternalHRESULTs.E_I3ERR_SOCKET,
                InternalHRESULTs.E_I3ERR_INVALID_SESSION_ID,
                InternalHRESULTs.E_I3ERR_BC_WAIT_TIMEOUT,
            };
        /// <summary>
        /// Server-busy and no-server-found codes, kept apart from both high-priority lists above.
        /// </summary>
        private static readonly int[] _LowPriorityErrorCodes =
            {
                InternalHRESULTs.E_I3ERR_SERVER_TOO_BUSY,
                InternalHRESULTs.E_I3ERR_NO_SERVER_FOUND,
            };

        // Parameters added to this list will not appear in any trace output
        private static readonly List<string> _TraceParametersToIgnore = new List<string> { "passwd", "password", "marketplaceapplicationcode" };

        /// <summary>
        /// The constructor arguments are days, hours, minutes and seconds, so this span is two
        /// minutes.
        /// </summary>
        private static readonly TimeSpan _MaxReconnectTime = new TimeSpan(0, 0, 2, 0);

        /// <summary>
        /// Included in nearly every trace message here, so output from several Session objects in
        /// one process can be told apart.
        /// </summary>
        private readonly InstanceId _InstanceId = new InstanceId();
        private readonly object _SyncRoot = new object();

        /// <summary>
        /// Constructed unsignaled (false).
        /// </summary>
        private readonly ManualResetEvent _CommunicationFailure = new ManualResetEvent(false);
        private string _ConnectionStateMessage = string.Empty;

        private bool _Disposed;
        private bool _IsInteractiveUpdateEnabled;
        private string _InteractiveUpdateProviderUri;
        private bool _IsZenreFenIntegrationEnabled;

        private int _SubsequentReconnectAttemptInterval = -1;
        /// <summary>
        /// Enabled by default; the AutoReconnectEnabled setter changes this and then notifies
        /// AutoReconnectEnabledChanged.
        /// </summary>
        private bool _AutoReconnectEnabled = true;

        private readonly Collection<HostEndpoint> _SessionManagerTooBusyEndPoints = new Collection<HostEndpoint>();
        /// <summary>
        /// These defaults hold until ConnectImpl stores clones of the caller's settings.
        /// _AuthSettings alone is disposed and set to null, by both Dispose and ConnectImpl, so any
        /// code reading it must allow null.
        /// </summary>
        private SessionSettings _SessionSettings = new SessionSettings();
        private HostSettings _HostSettings = new HostSettings();
        private AuthSettings _AuthSettings = new RestrictedAuthSettings();
        private StationSettings _StationSettings = new StationlessSettings();

        /// <summary>
        /// Released by CleanupBridgeClient during Dispose, after the session has disconnected.
        /// </summary>
        private PooledIPBridgeClientProxy _BridgeClient;
        
        /// <summary>
        /// Maintained only through SetSessionId; zero means no session ID is held.
        /// </summary>
        private uint _SessionId;
        /// <summary>
        /// Holds the last nonzero session ID, so a transition can be traced even after the ID has
        /// passed through zero.
        /// </summary>
        private uint _PreviousSessionId;
        private string _UserId = string.Empty;
        private string _DisplayName = string.Empty;

        private string _SessionManagerNameFQDN = string.Empty;
        private string _SessionManagerNameRDN = string.Empty;
        private Version _SessionManagerVersion = new Version(0, 0, 0, 0);
        private Version _InteractionCenterReleaseVersion = new Version(0, 0, 0, 0);
        private Version _SessionManagerReleaseVersion = new Version(0, 0, 0, 0);
        private string _ICServer = string.Empty;
        private string _ICNamePairOrSessionManagerName = string.Empty;
        private string _CustomerName = string.Empty;
        private readonly string _UserLogOnId = string.Empty;
        private string _UserAgreement = string.Empty;

        private string _EffectiveStation = string.Empty;
        private StationInfo _StationInfo = new StationInfo();
        private HostEndpoint _Endpoint;
        private bool _SessionManagerClusterUpdated;
        private ThinBridge.Message _CommunicationFailureMessage;

        private ConnectionState _ConnectionState;
        private ConnectionStateReason _ConnectionStateReason;
        private SensitiveDataContext _SensitiveDataContext = new SensitiveDataContext();

        /// <summary>
        /// Built in the constructor with Enabled false and AutoReset true, so once started it fires
        /// every _ReconnectAttemptInterval until it is stopped.
        /// </summary>
        private readonly System.Timers.Timer _ReconnectTimer;
        /// <summary>
        /// A whole number of seconds from 15 to 24, fixed for the life of this instance.
        /// </summary>
        private readonly int _DefaultReconnectInterval;
        /// <summary>
        /// Milliseconds; starts as _DefaultReconnectInterval times 1000.
        /// </summary>
        private int _ReconnectAttemptInterval;
        private DateTime _FirstReconnectAttemptTime;
        /// <summary>
        /// DateTime.MinValue marks that no attempt has started yet.
        /// </summary>
        private DateTime _ReconnectAttemptStart = DateTime.MinValue;
        private DateTime _LastReconnectAttemptStart = DateTime.MinValue;
        private int _LocationBasedReconnectCount;

        private DateTime _LastUpdateReconnectInterval;
        private int _ConsecutiveReconnects;
        private bool _Hibernating;
        private bool _AutoReconnecting;
        private bool _ConnectionUpSinceLastReconnect;
        private bool _ForcedLogoutReceived;
        private IEnumerable<string> _InteractiveUpdateProviderHints;
        private ConnectionStateReason _ForcedLogoutReason;
        private bool _AttemptToSetThreadCulture = true;

        /// <summary>
        /// Cleared in ConnectImpl's finally block, whether the connect succeeds or throws.
        /// </summary>
        private bool _ConnectionInProgress;
        private bool _DisconnectInProgress;
        private string _CallingContext = string.Empty;

        /// <summary>
        /// Taken from the constructing thread's CurrentUICulture, not from its CurrentCulture.
        /// </summary>
        private CultureInfo _CultureInfo;
        private SupportedMedia _SupportedMedia;
        private bool _SMSupportsNewPersistenceModel;
        private TimeSpan _ClockSkew;
        /// <summary>
        /// Zero ticks, so no extra offset is applied unless it is set.
        /// </summary>
        private TimeSpan _AdditionalUtcOffset = new TimeSpan(0L);

        private uint _KeepAlivePingMinutes;
        private System.Threading.Timer _KeepAliveTimer;
        /// <summary>
        /// Created last in the constructor because it receives this fully initialized instance.
        /// </summary>
        private readonly SessionManagerCertificate _CertificateCache;

#region Tracing manipulation routines

        /// <summary>
        /// Any exception escaping a static constructor would make every later use of Session throw
        /// TypeInitializationException. For that reason the trace helpers catch their own errors,
        /// and the cluster-cache migration is wrapped here.
        /// </summary>
        static Session()
        {
            TraceNetworkAvailability();
            TraceAllNetworkInterfaces();

            MessageTracingFilters.SetRequestTraceFilter(InternalThinManagerNoTrace.ContainsEntry);
            MessageTracingFilters.SetRequestTraceObfuscateFilter(InternalThinManagerObfuscateTracing.ContainsEntry);
            MessageTracingFilters.SetEventTraceObfuscateFilter(InternalThinSessionObfuscateTracing.ContainsEntry);

            // These handlers are static, so one subscription serves every Session, however many
            // exist.
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;

            // An IOException from the migration is ignored without a trace; any other exception is
            // traced and then swallowed.
            try
            {
                SessionManagerClusterCache.TryPerformMigration();
            }
            catch (System.IO.IOException)
            {
            }
            catch (Exception e)
            {
                TraceTopics.Session.exception(e);
            }
        }

        /// <summary>
        /// A change of address re-dumps the full adapter listing, so the trace shows the new
        /// configuration.
        /// </summary>
        private static void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            TraceAllNetworkInterfaces();
        }

        private static void TraceAllNetworkInterfaces()
        {
            // Returns before enumerating adapters when Note-level tracing is off, so the costly
            // walk runs only when its output would be kept.
            if (!TraceTopics.Session.should_trace(I3Trace.TraceLevel_Note))
            {
                return;
            }

            // Enumeration errors are caught and noted because this runs from the static
            // constructor and from a network event, and neither should throw.
            try
            {
                var sb = new StringBuilder();
                // The format item {0} is used twice, so the heading is followed by a blank line.
                sb.AppendFormat("All Network Adapters:{0}{0}", Environment.NewLine);

                var allInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                for (var i = 0; i < allInterfaces.Length; i++)
                {
                    sb.AppendFormat("Name: {0}{1}", allInterfaces[i].Name, Environment.NewLine);
                    sb.AppendFormat("Id: {0}{1}", allInterfaces[i].Id, Environment.NewLine);
                    sb.AppendFormat("Description: {0}{1}", allInterfaces[i].Description, Environment.NewLine);
                    sb.AppendFormat("IsReceiveOnly: {0}{1}", allInterfaces[i].IsReceiveOnly, Environment.NewLine);
                    sb.AppendFormat("NetworkInterfaceType: {0}{1}", allInterfaces[i].NetworkInterfaceType, Environment.NewLine);
                    sb.AppendFormat("OperationalStatus: {0}{1}", allInterfaces[i].OperationalStatus, Environment.NewLine);
                    sb.AppendFormat("Speed: {0}{1}", allInterfaces[i].Speed, Environment.NewLine);
                    sb.AppendFormat("SupportsMulticast: {0}{1}", allInterfaces[i].SupportsMulticast, Environment.NewLine);

                    // IP-level data comes from each adapter's own properties; its address
                    // collections may be empty, and then their loops add nothing.
                    var ipProps = allInterfaces[i].GetIPProperties();
                    sb.AppendFormat("DNS Suffix: {0}{1}", ipProps.DnsSuffix, Environment.NewLine);
                    sb.AppendFormat("IsDnsEnabled: {0}{1}", ipProps.IsDnsEnabled, Environment.NewLine);
                    sb.AppendFormat("IsDynamicDnsEnabled: {0}{1}", ipProps.IsDynamicDnsEnabled, Environment.NewLine);

                    foreach (var any in ipProps.AnycastAddresses)
                    {
                        BuildIPAddressInformationString(any, "Anycast Address", ref sb);
                    }

                    foreach (var multi in ipProps.MulticastAddresses)
                    {
                        BuildIPAddressInformationString(multi, "Multicast Address", ref sb);
                    }

                    foreach (var uni in ipProps.UnicastAddresses)
                    {
                        BuildIPAddressInformationString(uni, "Unicast Address", ref sb);
                    }

                    foreach (var gateway in ipProps.GatewayAddresses)
                    {
                        sb.AppendFormat("Gateway IP Address: {0}{1}", gateway.Address, Environment.NewLine);
                    }

                    foreach (var dhcp in ipProps.DhcpServerAddresses)
                    {
                        sb.AppendFormat("DHCP Server Address: {0}{1}", dhcp, Environment.NewLine);
                    }

                    foreach (var dns in ipProps.DnsAddresses)
                    {
                        sb.AppendFormat("DNS Address: {0}{1}", dns, Environment.NewLine);
                    }

                    foreach (var wins in ipProps.WinsServersAddresses)
                    {
                        sb.AppendFormat("WINS Server Address: {0}{1}", wins, Environment.NewLine);
                    }

                    sb.AppendLine();
                }

                // The trace API uses {} placeholders, unlike the indexed {0} items that
                // StringBuilder.AppendFormat needs above.
                TraceTopics.Session.note("Network Interfaces{}{}", Environment.NewLine, sb.ToString());
            }
            catch (Exception e)
            {
                TraceTopics.Session.note("Error caught in TraceAllNetworkInterfaces: {}", e.Message);
            }
        }

        /// <summary>
        /// Appends one line such as "Unicast Address: IP Address=..., IsDnsEligible=...,
        /// IsTransient=..." followed by a newline.
        /// </summary>
        private static void BuildIPAddressInformationString(IPAddressInformation info, string prefix, ref StringBuilder sb)
        {
            sb.AppendFormat(
                "{0}: IP Address={1}, IsDnsEligible={2}, IsTransient={3}{4}",
                prefix,
                info.Address,
                info.IsDnsEligible,
                info.IsTransient,
                Environment.NewLine);
        }

        private static void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            TraceNetworkAvailability();
        }

        /// <summary>
        /// Traced at the always level, so availability is recorded whatever the trace level; any
        /// error is noted instead of thrown.
        /// </summary>
        private static void TraceNetworkAvailability()
        {
            try
            {
                TraceTopics.Session.always("Network available: {}", NetworkInterface.GetIsNetworkAvailable());
            }
            catch (Exception e)
            {
                TraceTopics.Session.note("Error caught in TraceNetworkAvailability: {}", e.Message);
            }
        }
#endregion

#region Event Handlers

        /// <summary>
        /// Handles the events that occur when the connection state changes.
        /// </summary>
        /// <remarks>Event occurs on background thread.</remarks>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        /// <summary>
        /// MethodImplOptions.Synchronized on the add and remove accessors makes each lock on this
        /// instance, so concurrent subscribe and unsubscribe calls do not lose handlers.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler<ConnectionStateChangedEventArgs> InternalConnectionStateChanged;

        /// <summary>
        /// Handles the events that occur when the station settings change.
        /// </summary>
        /// <remarks>Event occurs on background thread.</remarks>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event EventHandler StationSettingsChanged;
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler InternalStationChanged;

        /// <summary>
        /// Handles the events that occur when the effective station changes.
        /// </summary>
        /// <remarks>Event occurs on background thread.</remarks>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event EventHandler<EffectiveStationChangedEventArgs> EffectiveStationChanged;
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler<EffectiveStationChangedEventArgs> InternalEffectiveStationChanged;

        /// <summary>
        /// Handles the events that occur when the logged in user's account has too many queued operations, and
        /// notifications are suspended to help the system recover from what may be a transient condition.
        /// </summary>
        /// <remarks>Event occurs on background thread.</remarks>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler<InternalSessionManagerTooBusyChangedEventArgs> InternalQueueNotificationsSuspendedChanged;

        /// <summary>
        /// The three message events carry MessageEventArgs for sent requests, received responses
        /// and received notifications.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler<MessageEventArgs> InternalRequestSent;
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler<MessageEventArgs> InternalResponseReceived;
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        internal event EventHandler<MessageEventArgs> InternalNotificationReceived;

        /// <summary>
        /// Each list records the handlers added through the matching Register method, so Dispose
        /// can remove exactly those from the events.
        /// </summary>
        private readonly List<EventHandler<ConnectionStateChangedEventArgs>> _InternalConnectionStateChangedHandlers = new List<EventHandler<ConnectionStateChangedEventArgs>>();
        private readonly List<EventHandler<EffectiveStationChangedEventArgs>> _InternalEffectiveStationChangedHandlers = new List<EventHandler<EffectiveStationChangedEventArgs>>();
        private readonly List<EventHandler<InternalSessionManagerTooBusyChangedEventArgs>> _InternalQueueNotificationsSuspendedChangedHandlers = new List<EventHandler<InternalSessionManagerTooBusyChangedEventArgs>>();

        /// <summary>
        /// Built in the constructor with this instance as its owner.
        /// </summary>
        private readonly AsyncTaskTracker<AsyncSessionState> _AsyncTaskTracker;

        /// <summary>
        /// A null handler is ignored. The list add and the event add happen under one lock on the
        /// list, the same lock Dispose takes. Registering one handler twice adds it twice to both,
        /// and Dispose's loop then removes it twice.
        /// </summary>
        internal void RegisterInternalConnectionStateChangedHandler(EventHandler<ConnectionStateChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
            {
                return;
            }

            lock (_InternalConnectionStateChangedHandlers)
            {
                _InternalConnectionStateChangedHandlers.Add(eventHandler);
                InternalConnectionStateChanged += eventHandler;
            }
        }

        /// <summary>
        /// Same pattern as the connection-state registration: null is ignored, and the list and the
        /// event are updated together under the list's lock.
        /// </summary>
        internal void RegisterInternalEffectiveStationChangedHandler(EventHandler<EffectiveStationChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
            {
                return;
            }

            lock (_InternalEffectiveStationChangedHandlers)
            {
                _InternalEffectiveStationChangedHandlers.Add(eventHandler);
                InternalEffectiveStationChanged += eventHandler;
            }
        }

        /// <summary>
        /// Same pattern again, for the queue-notifications-suspended event.
        /// </summary>
        internal void RegisterInternalQueueNotificationsSuspendedChangedHandler(EventHandler<InternalSessionManagerTooBusyChangedEventArgs> eventHandler)
        {
            if (eventHandler == null)
            {
                return;
            }

            lock (_InternalQueueNotificationsSuspendedChangedHandlers)
            {
                _InternalQueueNotificationsSuspendedChangedHandlers.Add(eventHandler);
                InternalQueueNotificationsSuspendedChanged += eventHandler;
            }
        }

        /// <summary>
        /// Handler lists keyed by a long. Dispose empties the dictionary under a lock on the
        /// dictionary itself, so other users must lock on it too.
        /// </summary>
        private readonly Dictionary<long, List<EventHandler<MessageReceivedEventArgs>>> _MessageHandlers = new Dictionary<long, List<EventHandler<MessageReceivedEventArgs>>>();
#endregion

#region Session Creation/Destruction Routines

        /// <summary>
        /// Initializes a new instance of the Session class.
        /// </summary>
        public Session()
        {
            // The UI culture of the thread that creates the session is kept as its culture.
            _CultureInfo = Thread.CurrentThread.CurrentUICulture;
            Instructions = MessageInstructions.None;
            FeatureVersionSettings = new SessionFeatureVersionSettings();
            _AsyncTaskTracker = new AsyncTaskTracker<AsyncSessionState>(this);

            // Establish reconnect timer
            var rand = new Random(DateTime.Now.Millisecond);
            _DefaultReconnectInterval = rand.Next(15, 25);
            _ReconnectAttemptInterval = _DefaultReconnectInterval * _MillisecondsPerSecond;

            // The timer stays disabled here; each elapse calls ReconnectTimerElapsed, and
            // AutoReset keeps it repeating once started.
            _ReconnectTimer = new System.Timers.Timer();
            _ReconnectTimer.Interval = _ReconnectAttemptInterval;
            _ReconnectTimer.Enabled = false;
            _ReconnectTimer.Elapsed += ReconnectTimerElapsed;
            _ReconnectTimer.AutoReset = true;

            // Paired with DeRegisterSession, the first step of Dispose(true).
            SystemEventsMonitor.RegisterSession(this);

            // Walks the constructing thread's stack, so it reflects whoever called new Session().
            CacheContext();

            // Created after every other field is set, since it takes this instance.
            _CertificateCache = new SessionManagerCertificate(this);
        }

        /// <summary>
        /// Builds a pipe-terminated list of "scope:Class.Method|" entries for frames on the current
        /// stack. Frames from the core library, the web development host, the hosting process and
        /// Microsoft.Practices modules are skipped, as are types whose names start with "System.".
        /// The first entries are CacheContext and the Session constructor themselves, since their
        /// module is not filtered. For example, a frame in App.exe for App.Main.Run adds
        /// "App.exe:App.Main.Run|".
        /// </summary>
        private void CacheContext()
        {
            var sb = new StringBuilder();

            try
            {
                var st = new StackTrace();
                var frames = st.GetFrames();
                if (frames != null)
                {
                    foreach (var f in frames)
                    {
                        var m = f.GetMethod();
                        // Frames without a method or a declaring type give no class name, so they
                        // are skipped.
                        if (m == null || m.DeclaringType == null)
                            continue;

                        var scopeName = m.Module.ScopeName;

                        if (string.Compare(scopeName, "CommonLanguageRuntimeLibrary", StringComparison.OrdinalIgnoreCase) == 0)
                            continue;

                        if (string.Compare(scopeName, "WebDev.WebHost.dll", StringComparison.OrdinalIgnoreCase) == 0)
                            continue;

                        if (string.Compare(scopeName, "Microsoft.VisualStudio.HostingProcess.Utilities.dll", StringComparison.OrdinalIgnoreCase) == 0)
                            continue;

                        if (scopeName.StartsWith("Microsoft.Practices", StringComparison.OrdinalIgnoreCase))
                            continue;

                        var className = m.DeclaringType.FullName;
                        if (className.StartsWith("System.", StringComparison.OrdinalIgnoreCase))
                            continue;

                        // Frames from modules named App_Code.* or App_Web_* are written with the
                        // label GeneratedAssembly in place of their module scope name.
                        if (scopeName.StartsWith("App_Code.", StringComparison.OrdinalIgnoreCase) ||
                            scopeName.StartsWith("App_Web_", StringComparison.OrdinalIgnoreCase))
                        {
                            sb.AppendFormat("GeneratedAssembly:{0}.{1}|", className, m.Name);
                        }
                        else
                        {
                            sb.AppendFormat("{0}:{1}.{2}|", scopeName, className, m.Name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A stack-walk failure is traced at status level, and the constructor continues
                // with whatever was gathered.
                TraceTopics.Session.status("Failed to retrieve callingcontext, continuing. InstanceId={}\nException={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);
            }

            // Stored even after an exception, so it may hold a partial list or an empty string.
            _CallingContext = sb.ToString();
        }

        /// <summary>
        /// Closes the connection to the server.
        /// </summary>
        public void Dispose()
        {
            // Errors from Dispose(true) are traced with the instance ID and swallowed, so Dispose
            // does not throw to the caller; SuppressFinalize runs in either case.
            using (TraceTopics.Session.scope())
            {
                try
                {
                    Dispose(true);
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e, "InstanceId={}", _InstanceId);
                }
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Invokes the protected Dispose(Boolean) method of the base class.
        /// </summary>
        /// <param name="disposing">Whether deterministic or nondeterministic disposition must occur.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated call returns at once, so teardown runs at most once.
            if (_Disposed)
            {
                return;
            }

            // With disposing false, every managed cleanup step is skipped and only the disposed
            // flag is set.
            if (disposing)
            {
                SystemEventsMonitor.DeRegisterSession(this);
                // Deregistration and the disconnect come before any handler is removed.
                Disconnect(true, false);
                lock (_MessageHandlers)
                {
                    _MessageHandlers.Clear();
                }
                // Each recorded handler is unsubscribed once per list entry, and then the list is
                // emptied; the other two event lists follow the same steps.
                lock (_InternalConnectionStateChangedHandlers)
                {
                    foreach (var handler in _InternalConnectionStateChangedHandlers)
                    {
                        InternalConnectionStateChanged -= handler;
                    }
                    _InternalConnectionStateChangedHandlers.Clear();
                }
                lock (_InternalEffectiveStationChangedHandlers)
                {
                    foreach (var handler in _InternalEffectiveStationChangedHandlers)
                    {
                        InternalEffectiveStationChanged -= handler;
                    }
                    _InternalEffectiveStationChangedHandlers.Clear();
                }
                lock (_InternalQueueNotificationsSuspendedChangedHandlers)
                {
                    foreach (var handler in _InternalQueueNotificationsSuspendedChangedHandlers)
                    {
                        InternalQueueNotificationsSuspendedChanged -= handler;
                    }
                    _InternalQueueNotificationsSuspendedChangedHandlers.Clear();
                }

                // The bridge client is released only after the disconnect and the handler cleanup
                // above.
                CleanupBridgeClient();
                
                // The null check is needed because ConnectImpl can leave this field null.
                if (_AuthSettings != null)
                {
                    // The field is set to null after Dispose, so no later step can dispose the
                    // same object twice.
                    _AuthSettings.Dispose();
                    _AuthSettings = null;
                }
            }

            _Disposed = true;
        }
#endregion

        /// <summary>
        /// Builds a PooledIPBridgeClientProxy from host, port, message version and protocol type,
        /// in that order.
        /// </summary>
        private static Func<string, int, int, int, PooledIPBridgeClientProxy> BridgeFactory => _BridgeFactory;

        /// <summary>
        /// The field is not readonly; anything that reassigns it changes how every Session builds
        /// its bridge client.
        /// </summary>
        private static Func<string, int, int, int, PooledIPBridgeClientProxy> _BridgeFactory = (host, port, messageVersion, protocolType) =>
            new PooledIPBridgeClientProxy(host, port, messageVersion, protocolType);

        internal InstanceId InstanceId => _InstanceId;

        internal SessionFeatureVersionSettings FeatureVersionSettings { get; private set; }

        internal bool IsInteractiveUpdateEnabled => _IsInteractiveUpdateEnabled;

        internal bool IsZenreFenIntegrationEnabled => _IsZenreFenIntegrationEnabled;

        /// <summary>
        /// Gets the session's instance of session sensitive data context.
        /// </summary>
        public SensitiveDataContext SensitiveDataContext => _SensitiveDataContext;

        /// <summary>
        /// Gets or sets whether the session will automatically attempt to reconnect after a failure.
        /// </summary>
        public bool AutoReconnectEnabled
        {
            get => _AutoReconnectEnabled;
            // AutoReconnectEnabledChanged runs on every set, even when the value does not change.
            set
            {
                _AutoReconnectEnabled = value;
                AutoReconnectEnabledChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the connection is automatically reconnecting.
        /// </summary>
        public bool AutoReconnecting => _AutoReconnecting;

        /// <summary>
        /// Gets a value indicating whether the connection is encrypted.
        /// </summary>
        /// <remarks>
        /// As of 4.0 of IceLib, this property is no longer used.
        /// <para>
        /// For use with 3.0 or older Interaction Center Servers only.  Connections to 4.0 or newer Interaction Center servers are always secure.
        /// </para>
        /// </remarks>
        [Obsolete("As of 4.0 IceLib, this property is no longer used, connections to any 4.0+ IC Server is always encrypted.", false)]
        public bool IsEncrypted => true;

        /// <summary>
        /// Gets the connection endpoint details.
        /// </summary>
        public HostEndpoint Endpoint => _Endpoint.Clone();

        /// <summary>
        /// Gets the enumeration of what state the connection is in.
        /// </summary>
        public ConnectionState ConnectionState => _ConnectionState;

        /// <summary>
        /// Gets the reason for the current connection state.
        /// </summary>
        public ConnectionStateReason ConnectionStateReason => _ConnectionStateReason;

        /// <summary>
        /// Gets a detailed message about the current connection state.
        /// </summary>
        public string ConnectionStateMessage => _ConnectionStateMessage;

        /// <summary>
        /// Represents the Interaction Center Server session ID.
        /// </summary>
        public long SessionId => _SessionId;

        /// <summary>
        /// Represents the Interaction Center Server session ID.
        /// </summary>
        [CLSCompliant(false)]
        public uint RawSessionId => _SessionId;

        /// <summary>
        /// Gets a value that represents which media are currently supported.
        /// </summary>
        public SupportedMedia SupportedMedia => _SupportedMedia;

        /// <summary>
        /// The effective station when using different stations than specified in the configuration.
        /// </summary>
        /// <remarks>
        /// An empty string is returned when connecting without a station.
        /// </remarks>
        public string EffectiveStation
        {
            get
            {
                // Precedence: first a nonempty effective station, then the configured StationId
                // when the settings are not stationless, and otherwise an empty string.
                if (!string.IsNullOrEmpty(_EffectiveStation))
                    return _EffectiveStation;

                if (!(_StationSettings is StationlessSettings))
                    return _StationSettings.StationId;

                return string.Empty;
            }
        }

        /// <summary>
        /// True when a station is configured or an effective station has been set; for example,
        /// stationless settings with effective station "X" give true.
        /// </summary>
        internal bool HasEffectiveStation => !(_StationSettings is StationlessSettings) || !string.IsNullOrEmpty(_EffectiveStation);

        internal bool AppendIcUsernameToIconCachePath { get; set; }

        internal static bool FileCacheSpecialProcessingEnabled { get; set; }

        internal MessageInstructions Instructions { get; private set; }

        /// <summary>
        /// Trace: with a current ID of 5, a new ID of 7 sets previous to 5, traces 5→7 in both
        /// contexts, and leaves previous at 7. A change to 0 then keeps previous at 7 without a
        /// trace, and a later 9 traces 7→9. The first ID after 0 is not traced, because previous is
        /// still 0.
        /// </summary>
        private void SetSessionId(uint newSessionId)
        {
            // Setting the same ID again changes nothing and writes no trace.
            if (newSessionId == _SessionId)
            {
                return;
            }

            if (_SessionId != 0)
            {
                _PreviousSessionId = _SessionId;
            }

            // The session ID has changed. We want to change the context for all tracing that occurs after this point.
            if ((newSessionId != 0) && (_PreviousSessionId != 0))
            {
                // Let all of the listening for the old context know that it is ending        
                using (TraceContext.SessionId.create(_PreviousSessionId))
                {
                    TraceTopics.Session.status("Transition to a new session ID old:{} new:{}. InstanceId={}", _PreviousSessionId, newSessionId, _InstanceId);
                }

                // And inform that the switch to the new context has occured; routers should register their context
                // to ensure that subsequent calls have this trace message recorded as well, though it will not be part
                // of this method's context.
                using (TraceContext.SessionId.create(newSessionId))
                {
                    TraceTopics.Session.status("Transition to a new session ID old:{} new:{}. InstanceId={}", _PreviousSessionId, newSessionId, _InstanceId);
                }

                // After a traced transition, the previous ID equals the new current ID.
                _PreviousSessionId = newSessionId;
            }

            _SessionId = newSessionId;
        }

        /// <summary>
        /// The new settings are cloned, so changes the caller makes to its own objects afterwards
        /// do not reach this session. IceLibException passes through with its stack intact, and any
        /// other exception is wrapped in IceLibConnectionException with code 0. A null settings
        /// argument therefore surfaces wrapped rather than as a bare NullReferenceException.
        /// </summary>
        private void ConnectImpl(SessionSettings sessionSettings, HostSettings hostSettings, AuthSettings authSettings, StationSettings stationSettings, bool useLocationOnlyIfAvailable)
        {
            try
            {
                // Any current connection is torn down before new settings replace the old ones.
                Disconnect();

                if (_AuthSettings != null)
                {
                    // The old auth settings are released first, and the field is nulled. If
                    // cloning the new settings then throws, Dispose sees null and does not dispose
                    // the released object again.
                    _AuthSettings.Dispose();
                    _AuthSettings = null;
                }

                _SessionSettings = sessionSettings.Clone();
                _HostSettings = hostSettings.Clone();
                _AuthSettings = authSettings.Clone();
                _StationSettings = stationSettings.Clone();

                // Only after all four clones are stored is the connection attempted, so
                // EstablishConnection reads the new settings.
                EstablishConnection(useLocationOnlyIfAvailable);
            }
            catch (IceLibException)
            {
                // Pass IceLibExceptions through as-is.
                throw;
            }
            catch (Exception outerException)
            {
                throw new IceLibConnectionException(0, outerException.Message, outerException);
            }
            finally
            {
                // Cleared on success and on failure, so a failed attempt does not leave the
                // session marked as still connecting.
                _ConnectionInProgress = false;
            }
        }
    }
}
