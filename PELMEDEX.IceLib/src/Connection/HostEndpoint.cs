using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using PELMEDEX.Diagnostics;


using System.Net.Sockets;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Represents a 'host:port' pair used to uniquely identify a server.
	/// </summary>
	public class HostEndpoint
	{
		/// <summary>
		/// The default TCP port if not specified.
		/// </summary>
		public const int DefaultPort = 3952;

        private const string _SchemeSeparator = "://";
        private const string _WsScheme = "ws://";
        private const string _WssScheme = "wss://";
        /// <summary>
        /// Port the pelmedex URI parser reports when none is given; zero means unspecified.
        /// </summary>
        private const int _UriParserPelmedexHostnameDefaultPort = 0;
        private const int _InvalidPort = -1;
        /// <summary>
        /// URI default port for ws schemes; treated as not given, not as an explicit 80.
        /// </summary>
        private const int _UriParserDefaultPort = 80;
        /// <summary>
        /// 0 means the Session Manager protocol and 1 means WebSocket.
        /// </summary>
        private int _ProtocolType;

        private List<HostEndpoint> _ResolvedEndpoints;

        // Default host
        public static readonly string DefaultHost;

        /// <summary>
        /// Field initializers run before any constructor body, so a bare instance starts on the
        /// default host and port.
        /// </summary>
        private string _Host = DefaultHost;
        private int _Port = DefaultPort;
        private ServerType _ServerType = ServerType.None;

        /// <summary>
        /// Gets the protocol type for this host endpoint.
        /// </summary>
        /// <value>
        /// The protocol type.
        /// </value>
        internal int ProtocolType
        {
            get
            {
                return _ProtocolType;
            }

            private set
            {
                _ProtocolType = value;
            }
        }

        /// <summary>
        /// Returns true when a URI parse supplied no real port: -1, 0 or 80.
        /// </summary>
        private bool IsDefaultPort(int port)
        {
            return port == _InvalidPort ||
                   port == _UriParserPelmedexHostnameDefaultPort ||
                   port == _UriParserDefaultPort;
        }

        private bool IsDefaultSessionManagerPort(int port)
        {
            return port == DefaultPort;
        }

        static HostEndpoint()
        {
            DefaultHost = InitializeDefaultHost();

            // Registers the pelmedex URI scheme with the appropriate default port
            UriParser.Register(new System.NetTcpStyleUriParser(), "pelmedex", _UriParserPelmedexHostnameDefaultPort);
        }

        public HostEndpoint()
            : this(DefaultHost, DefaultPort, false)
        {
        }

        public HostEndpoint(string host)
            : this(host, DefaultPort, false)
        {
        }

        public HostEndpoint(string host, int port)
            : this(host, port, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HostEndpoint"/> class.
        /// </summary>
        /// <param name="host">The host computer name.</param>
        /// <param name="port">The port.</param>
        /// <param name="resolveToSelf">If <c>true</c>, the resolved endpoint(s) should just point to
        /// the current <see cref="HostEndpoint"/> object.</param>
        /// <remarks>
        /// If <paramref name="resolveToSelf"/> is <c>true</c>, then <see cref="HostEndpoint.ResolvedEndpoints"/>
        /// will initially be set to a list of one item, the <see cref="HostEndpoint"/> object on which
        /// <see cref="HostEndpoint.ResolvedEndpoints"/> was retrieved.
        /// </remarks>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public HostEndpoint(string host, int port, bool resolveToSelf)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            if (host.Length == 0)
            {
                throw new ArgumentException(host, "host");
            }

            // Valid ports are 1 through 65535; 0 is rejected even though the parser uses it
            // internally.
            if (port < 1 || port > 65535)
            {
                throw new ArgumentOutOfRangeException("port");
            }

            // Initializes the default value
            ServerType = ServerType.None;
            _Port = port;
            SetHost(host);
            // Resolved endpoints created by ResolveEndpoint use this flag so they never resolve
            // again.
            if (resolveToSelf)
            {
                // No need to resolve :)
                _ResolvedEndpoints = new List<HostEndpoint>();
                _ResolvedEndpoints.Add(this);
            }
        }

        private static string InitializeDefaultHost()
        {
            return PELMEDEX.ThinBridge.PooledIPBridgeClient.GetDefaultHost();
        }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>The host.</value>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public string Host
        {
            get
            {
                return _Host;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (value.Length == 0)
                {
                    throw new ArgumentException(value, "value");
                }

                // Invalidate the current resolved endpoints
                _ResolvedEndpoints = null;
                SetHost(value);
            }
        }

        /// <summary>
        /// Gets the string representation of host and port.
        /// </summary>
        public string HostDisplayString
        {
            get
            {
                // The port is left out when it is one of the defaults, for example "srv" rather
                // than "srv:3952".
                if (IsDefaultPort(_Port) || IsDefaultSessionManagerPort(_Port))
                {
                    return _Host;
                }

                string hostDisplayString = _Host;

                if (IsWebSocketHost(_Host))
                {
                    // Generate a URI that just contains the hostname and port instead of the whole directory setup
                    Uri uri = new Uri(_Host);
                    hostDisplayString = uri.Scheme + _SchemeSeparator + uri.Host + ":" + _Port + uri.PathAndQuery;
                }
                else
                {
                    hostDisplayString += ":" + Port;
                }

                return hostDisplayString;
            }
        }

        /// <summary>
        /// Gets or sets the port on which the Server is listening.
        /// </summary>
        /// <value>The port on which the Server is listening.</value>
        public int Port
        {
            get
            {
                return _Port;
            }

            set
            {
                if (value < 1 || value > 65535)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                // Invalidate the current resolved endpoints
                _ResolvedEndpoints = null;
                _Port = value;
            }
        }

        /// <summary>
        /// The server type that represents this host setting, or <see cref="ServerType.None"/> if unknown.
        /// </summary>
        internal ServerType ServerType
        {
            get
            {
                return _ServerType;
            }

            set
            {
                _ServerType = value;
            }
        }

        /// <summary>
        /// Gets a read-only collection of the resolved endpoints for this <see cref="HostEndpoint"/>
        /// </summary>
        internal ReadOnlyCollection<HostEndpoint> ResolvedEndpoints
        {
            get
            {
                // Resolution runs lazily on first read and does blocking DNS work.
                if (_ResolvedEndpoints == null)
                {
                    ResolveEndpoint();
                }

                // The result is never null; it is empty only if ResolveEndpoint set nothing.
                return (_ResolvedEndpoints ?? new List<HostEndpoint>()).AsReadOnly();
            }
        }

        /// <summary>
        /// Determines whether the specified host is using a WS or WSS endpoint
        /// </summary>
        /// <param name="host">The host.</param>
        /// <returns>
        /// <c>true</c> if it uses the web socket protocol; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsWebSocketHost(string host)
        {
            return host.StartsWith(_WsScheme, StringComparison.InvariantCultureIgnoreCase)
                || host.StartsWith(_WssScheme, StringComparison.InvariantCultureIgnoreCase);
        }

        private ArrayList GetResolvedAddresses(string host)
        {
            // Determine the possible server ips to use
            ArrayList resolvedAddressesList = new ArrayList();
            IPAddress[] hostAddresses = null;

            // Determine the possible server ips to use
            try
            {
                // Lookup failures are swallowed; the caller then falls back to this endpoint
                // alone.
                hostAddresses = Dns.GetHostAddresses(host);
            }
            catch (Exception ex)
            {
                IceLib.Internal.TraceTopics.Session.exception(ex, "Could not acquire host addresses for '{}', defaulting to use only '{}'", host, this);
            }

            if (hostAddresses != null)
            {
                foreach (IPAddress hostaddress in hostAddresses)
                {
                    // host should be a valid ipaddress or resolvable by name so the ipaddress returned
                    // should be valid. Use hostname over ipaddress, doing so will allow tcp directory pool support
                    string resolvedHost = host;

                    // A literal IP keeps its original text, and a name is replaced by each address
                    // it resolves to.
                    if (string.Compare(hostaddress.ToString(), host, true) != 0)
                    {
                        resolvedHost = hostaddress.ToString();
                    }

                    // Don't add duplicated ips
                    if (!resolvedAddressesList.Contains(resolvedHost))
                    {
                        resolvedAddressesList.Add(resolvedHost);
                    }
                }
            }

            return resolvedAddressesList;
        }

        private void ResolveEndpoint()
        {
            using (var scope = IceLib.Internal.TraceTopics.Session.scope())
            {
                _ResolvedEndpoints = new List<HostEndpoint>();

                if (IsWebSocketHost(_Host))
                {
                    // No need to resolve endpoints for WebSocket yet... just use it directly for now.
                    _ResolvedEndpoints.Add(this);
                }
                else
                {
                    ArrayList resolvedAddresses = GetResolvedAddresses(_Host);
                    if (resolvedAddresses.Count > 0)
                    {
                        // Create a host endpoint for each of the resolved addresses
                        foreach (string address in resolvedAddresses)
                        {
                            // Each endpoint keeps this port and resolves only to itself.
                            HostEndpoint endpoint = new HostEndpoint(address, _Port, true);
                            IceLib.Internal.TraceTopics.Session.note("Adding {} as a resolved endpoint of {}", endpoint, this);
                            _ResolvedEndpoints.Add(endpoint);
                        }
                    }
                    else
                    {
                        // Couldn't resolve, so just use us as the only resolved endpoint
                        _ResolvedEndpoints.Add(this);
                    }
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            HostEndpoint other = obj as HostEndpoint;
            if (other == null)
            {
                return false;
            }

            // Equality ignores the server type and host case; the hash below lower-cases the host
            // to stay consistent with this.
            return string.Compare(Host, other.Host, true) == 0 &&
                Port == other.Port &&
                ProtocolType == other.ProtocolType;
        }

        public override int GetHashCode()
        {
            return Host.ToLowerInvariant().GetHashCode() ^ Port ^ ProtocolType;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}: Host={1}, Port={2}, ServerType={3}, ProtocolType={4}]", GetType().Name, Host, Port, ServerType, GetProtocolTypeString(ProtocolType));
        }

        /// <summary>
        /// The clone keeps host and port but not the server type, the resolution cache or the
        /// alternate settings.
        /// </summary>
        public virtual HostEndpoint Clone()
        {
            return new HostEndpoint(_Host, _Port);
        }

        /// <summary>
        /// Determines whether the specified host is an IP address v6 but doesn't have the brackets around it.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <returns>
        /// <c>true</c> if it is improperly formatted IP V6 URI; otherwise, <c>false</c>.
        /// </returns>
        private bool IsImproperlyFormattedIpV6Uri(string host)
        {
            IPAddress ipAddress;
            // For example, "::1" matches, and "[::1]" does not.
            return IPAddress.TryParse(host, out ipAddress) &&
                   ipAddress.AddressFamily == AddressFamily.InterNetworkV6 &&
                   !host.StartsWith("[");
        }

        private void GetHostAndPortForWebSocketUri(string host)
        {
            Uri uri = new Uri(host);
            // The port is removed from the stored host, so it lives only in Port.
            _Host = uri.Scheme + _SchemeSeparator + uri.Host + uri.PathAndQuery;

            if (!IsDefaultPort(uri.Port))
            {
                // A URI port is taken only while Port is still 3952, so an explicitly set port is
                // not replaced.
                if (IsDefaultSessionManagerPort(Port))
                {
                    Port = uri.Port;
                }
            }
        }

        private void SetHost(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                _Host = string.Empty;
                return;
            }

            _Host = host;

            if (IsWebSocketHost(host))
            {
                // WebSocket protocol type
                ProtocolType = 1;
                try
                {
                    GetHostAndPortForWebSocketUri(host);
                }
                catch (UriFormatException)
                {
                    // Since this is a websocket uri, let's see if the host itself is by chance an IP Address and there is a chance they forgot the brackets.

                    string actualHost = host;
                    string scheme = string.Empty;
                    if (actualHost.StartsWith(_WsScheme, StringComparison.InvariantCultureIgnoreCase))
                    {
                        scheme = _WsScheme;
                        actualHost = actualHost.Substring(_WsScheme.Length, actualHost.Length - _WsScheme.Length);
                    }

                    if (actualHost.StartsWith(_WssScheme, StringComparison.InvariantCultureIgnoreCase))
                    {
                        scheme = _WssScheme;
                        actualHost = actualHost.Substring(_WssScheme.Length, actualHost.Length - _WssScheme.Length);
                    }

                    if (IsImproperlyFormattedIpV6Uri(actualHost))
                    {
                        // Retries with brackets added; if the text is not IPv6, the host stays as
                        // given.
                        GetHostAndPortForWebSocketUri(scheme + "[" + actualHost + "]");
                    }
                }
            }
            else
            {
                // Session Manager protocol type
                ProtocolType = 0;
                try
                {
                    string uriHostFormat = "pelmedex://{0}";

                    // Because the uri parser doesn't support getting host:port for ipv6 if it isn't wrapped correctly, we need to do our best to manually do it.
                    if (IsImproperlyFormattedIpV6Uri(host))
                    {
                        // Brackets let Uri split an IPv6 address from a port.
                        uriHostFormat = "pelmedex://[{0}]";
                    }

                    Uri uri = new Uri(string.Format(CultureInfo.InvariantCulture, uriHostFormat, host));
                    _Host = uri.Host;

                    if (!IsDefaultPort(uri.Port))
                    {
                        // Through the property, so the range check applies and the cache is
                        // cleared.
                        Port = uri.Port;
                    }
                }
                catch (UriFormatException)
                {
                    // If we can't determine the port, then we will just assume the default port
                    // from the HostEndpoint constructor.
                }
            }

            IceLib.Internal.TraceTopics.Session.note("SetHost for '{}' to '{}' port '{}' with protocol type '{}'.", host, _Host, Port, GetProtocolTypeString(ProtocolType));
        }

        private string GetProtocolTypeString(int protocolType)
        {
            string type;
            switch (protocolType)
            {
                case 1:
                    type = "WebSocket";
                    break;

                default:
                    type = "Session Manager";
                    break;
            }

            return type;
        }
    }
}
