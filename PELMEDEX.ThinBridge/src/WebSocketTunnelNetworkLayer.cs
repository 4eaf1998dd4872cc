using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Win32;
using WebSocketSharp;
using WebSocketSharp.Net;
using PELMEDEX.Security;

namespace PELMEDEX.ThinBridge
{
    internal class WebSocketTunnelNetworkLayer : NetworkAbstractionLayer
    {
        // How long to wait for the socket to connect in our Client CTOR.
        private static readonly TimeSpan _WebSocketConnectCompleteEventMaxWait = TimeSpan.FromMinutes(1);

        private const string portSeparator = ":";
        private const string schemeSeparator = "://";
        private const string _IgnoreWebSocketCertificateErrors = "ignoreWebSocketCertificateErrors";
        private const string _SettingRegistryLocation = @"SOFTWARE\Interactive Intelligence\CommonApplication";

        private WebSocket _WebSocket;
        private WebSocketTunnelNetworkStream _WebSocketTunnelNetworkStream;
        private int _Port;

        private String _Host = "";

        private readonly bool _ignoreCertificateChecks;

        private readonly AutoResetEvent _WebSocketConnectCompleteEvent;

        /// <summary>
        /// If we are unable to connect to a WebSocket, we'll return this exception if 
        /// it was provided by the WebSocket or return a BridgeClientException if no
        /// exception was provided and the error could not be determined.
        /// </summary>
        private Exception _WebSocketConnectException;


        /// <summary>
        /// Constructor for the client.
        /// </summary>
        public WebSocketTunnelNetworkLayer()
        {
            _ignoreCertificateChecks = IsAppSettingSet(_IgnoreWebSocketCertificateErrors);

            _WebSocketConnectCompleteEvent = new AutoResetEvent(false);
        }

        private static Boolean IsAppSettingSet(String settingName)
        {
            // Order of ops:
            //   1. App Config
            //   2. Registry - User
            //   3. Registry - Machine
            return "true".Equals(System.Configuration.ConfigurationManager.AppSettings[settingName], StringComparison.OrdinalIgnoreCase)
                || GetAppSettingValueFromRegistry(settingName, 0, Registry.CurrentUser) == 1
                || GetAppSettingValueFromRegistry(settingName, 0, Registry.LocalMachine) == 1;
        }

        private static T GetAppSettingValueFromRegistry<T>(String settingName, T defaultValue, RegistryKey baseRegistryKey)
        {
            var retVal = defaultValue;

            try
            {
                var commonApplicationRegistryKey = baseRegistryKey.OpenSubKey(_SettingRegistryLocation);
                if (commonApplicationRegistryKey != null)
                {
                    var value = commonApplicationRegistryKey.GetValue(settingName, defaultValue);

                    retVal = (T)value;
                }
            }
            catch (System.Security.SecurityException)
            {
                // We might not have rights...
                TraceTopics.BridgeClient.warning("SecurityException caught when trying to read {}, user must not have rights.", baseRegistryKey);
            }
            catch (Exception e)
            {
                TraceTopics.BridgeClient.exception(e);
            }

            return retVal;
        }

        /// <summary>
        /// This creates the ws object and connects.
        /// THIS WILL BLOCK UNTIL THE SOCKET CONNECTS.
        /// </summary>
        /// <param name="host">The hostname to connect to</param>
        /// <param name="port">The port to connect to</param>
        /// <returns>The newly created connected web socket's stream object.</returns>
        private Stream CreateWebSocket(String host, Int32 port)
        {
            _Host = host;
            _Port = port;

            var wsUrl = host + portSeparator + port;
            try
            {
                var uri = new Uri(host);
                wsUrl = uri.Scheme + schemeSeparator + uri.Host + portSeparator + port + uri.PathAndQuery;
            }
            catch (UriFormatException)
            {
                // if this fails just use wsUrl as it was passed to us,
                // this might happen when connecting to a non-WAN gateway.
            }

            TraceTopics.BridgeClient.status("Connecting to: {}", wsUrl);

            try
            {
                // create the web socket and define our events
                _WebSocketConnectException = null;
                _WebSocket = new WebSocket(wsUrl, "tunnel-protocol");
                _WebSocket.SslConfiguration.EnabledSslProtocols = SslProtocolVersion.GetAllowedSslProtocolVersion();
                _WebSocket.SslConfiguration.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => HandleServerCertificateValidation(sender, certificate, chain, sslPolicyErrors);
                _WebSocketTunnelNetworkStream = new WebSocketTunnelNetworkStream(_WebSocket);

                _WebSocket.OnOpen += HandleWebSocketOpened;
                _WebSocket.OnClose += HandleWebSocketClosed;
                _WebSocket.OnError += HandleWebSocketError;
                _WebSocket.Connect();

                // Wait till the socket opens so we can bubble up the exception in the non-async maner.
                if (_WebSocketConnectCompleteEvent.WaitOne(_WebSocketConnectCompleteEventMaxWait))
                {
                    if (_WebSocketConnectException != null)
                    {
                        throw _WebSocketConnectException;
                    }
                }
                else
                {
                    throw new BridgeClientException("WebSocket connection timed out.");
                }
            }
            catch (WebSocketException ex)
            {
                HandleWebSocketException(ex);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _WebSocketTunnelNetworkStream;
        }

        #region Web Socket Event Handlers

        private bool HandleServerCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // In the event that the app config says ignore, we say we're all good.
            if (_ignoreCertificateChecks)
            {
                return true;
            }
            // Typical end state, no errors
            if (sslPolicyErrors.Equals(SslPolicyErrors.None))
            {
                return true;
            }
            
            TraceTopics.BridgeClient.error("Certificate error:\n\n" +
                                            "sender:\n{}\n\n" +
                                            "cert:\n{}\n\n" +
                                            "chain:{}\n\n" +
                                            "SSL Policy Errors:\n{}",
                sender, certificate, chain, sslPolicyErrors);
        
            // We shouldn't continue then, we've failed and we're sunk.
            return false;
        }

        private void HandleWebSocketOpened(object sender, EventArgs e)
        {
            TraceTopics.BridgeClient.status("Web Socket opened on {}", _WebSocket.Url);
            _WebSocketConnectCompleteEvent.Set();
        }

        private void HandleWebSocketClosed(object sender, CloseEventArgs e)
        {
            TraceTopics.BridgeClient.status("Web Socket closed. Code: {}. Reason: {}. Was Clean: {}.", e.Code, e.Reason, e.WasClean);
            _WebSocketConnectCompleteEvent.Set();
        }

        private void HandleWebSocketError(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            try
            {
                if (e != null && e.Exception != null)
                {
                    TraceTopics.BridgeClient.exception(e.Exception,"Web Socket Error: {}", e.Message);
                    if (typeof(WebSocketException) == e.Exception.GetType())
                    {
                        HandleWebSocketException(e.Exception as WebSocketException);
                    }
                    else
                    {
                        throw e.Exception;
                    }
                }
            }
            catch (Exception ex)
            {
                _WebSocketConnectException = ex;
                _WebSocketConnectCompleteEvent.Set();
                throw ex;
            }

            _WebSocketConnectException = new BridgeClientException("Unknown error in WebSocket connection attempt.");
            _WebSocketConnectCompleteEvent.Set();
        }

        private void HandleWebSocketException(WebSocketException ex)
        {
            // Make an attempt to expose `actual` items that are otherwise
            // hidden behind WebSocketException base. Otherwise we would always
            // have to probe WebSocketException.InnerException in outside code
            // in order to do what we want.
            if (ex.InnerException != null)
            {
                throw ex.InnerException;
            }

            throw ex;
        }

        #endregion Web Socket Event Handlers


        #region Network stuff - pretty much copied from TcpClientNetworkLayer

        /// <summary>
        /// Attempts to reconnect to a Bridge server
        /// </summary>
        public override void Reconnect()
        {
            lock (StreamLocker)
            {
                // Check if we have a network stream, if so close it
                if (Stream != null)
                {
                    Stream.Close();
                    Stream = null;
                }

                // Check if we have a websocket, if so close it
                if (_WebSocket != null)
                {
                    _WebSocket.Close();
                    _WebSocket = null;
                }

                // Create a web socket, this will create our Stream object.
                Stream = CreateWebSocket(_Host, _Port);
            }
        }

        public override void Connect(IPAddress address, int port)
        {
            InternalConnect(address.ToString(), port, CreateWebSocket(address.ToString(), port));
        }

        public override void Connect(String host, int port)
        {
            InternalConnect(host, port, CreateWebSocket(host, port));
        }

        private void InternalConnect(String host, int port, Stream stream)
        {
            base.InternalConnect(host, port, () =>
            {
                TraceTopics.BridgeClient.always("Host: {}, Port: {}", host, port);

                // CreateWebSocket() already created our stream
                return stream;
            });
        }

        protected override void DisposeInLock()
        {
            base.DisposeInLock();

            // Remove the websocket
            if (_WebSocket != null)
            {
                _WebSocket.Close();
                _WebSocket = null;
            }

            // Remove our client
            if (_WebSocketTunnelNetworkStream != null)
            {
                _WebSocketTunnelNetworkStream.Close();
                _WebSocketTunnelNetworkStream = null;
            }
        }
        #endregion
    }
}
