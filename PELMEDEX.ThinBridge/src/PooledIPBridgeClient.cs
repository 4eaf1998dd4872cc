using System;
using System.Diagnostics;
using System.Net;

using Microsoft.Win32;
using PELMEDEX.ThinBridge.MessagePipelines;

namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// BridgeClient that utilizes a single tcp connection for all communication.
    /// </summary>
    public class PooledIPBridgeClient : IDisposable, IBridgeClient, IBridgeClientEvents, IDisposedTracker, IBridgeClientMessageProvider
    {
        #region Fields

        private readonly NetworkAbstractionLayer _NetworkLayer;
        private MessagePipeline _MessagePipeline;
        private int _MessageVersion; // 0 == unset.
        private bool _Disposed;

        #endregion

        private Func<bool> _ShouldSuppressSensitiveDataTracingFunc = () => false;


        #region Ctor/Dtor

        /// <summary>
        /// When using this constructor you must also use one of the 
        /// connect methods before performing any bridge actions.
        /// </summary>
        public PooledIPBridgeClient()
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
        }

        internal PooledIPBridgeClient(NetworkAbstractionLayer networkAbstractionLayer)
        {
            _NetworkLayer = networkAbstractionLayer;
        }

        /// <summary>
        /// Stores a new public key for encryption. Mostly used for unit tests
        /// </summary>
        /// <param name="keyBytes"></param>
        public void StoreNewPublicKey(byte[] keyBytes)
        {
            KeyMaster.StoreNewPublicKey(_NetworkLayer, keyBytes);
        }

        /// <summary>
        /// Constructor that will attempt to connect immediately upon construction.
        /// </summary>
        /// <param name="address">the address to attempt to connect to</param>
        public PooledIPBridgeClient(IPAddress address)
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
            Connect(address, Ports.IP_BRIDGE_DEFAULT_PORT);
        }

        /// <summary>
        /// Constructor that will attempt to connect immediately upon construction.
        /// </summary>
        /// <param name="address">the address to attempt to connect to</param>
        /// <param name="port">the port to connect to</param>
        public PooledIPBridgeClient(IPAddress address, int port)
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
            Connect(address, port);
        }

        /// <summary>
        /// Constructor that will attempt to connect immediately upon construction.
        /// </summary>
        /// <param name="address">the address to attempt to connect to</param>
        /// <param name="port">the port to connect to</param>
        /// <param name="messageVersion">the version of the bridge messages to send</param>
        public PooledIPBridgeClient(IPAddress address, int port, int messageVersion)
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
            Connect(address, port, messageVersion);
        }

        /// <summary>
        /// Constructor that will attempt to connect immediately upon construction.
        /// </summary>
        /// <param name="address">the address to attempt to connect to</param>
        /// <param name="port">the port to connect to</param>
        /// <param name="messageVersion">the version of the bridge messages to send</param>
        /// <param name="protocolType">the protocol type this client will use to establish connection</param>
        public PooledIPBridgeClient(IPAddress address, int port, int messageVersion, int protocolType)
            : this(GetNetworkLayerBasedOnProtocolType(protocolType))
        {
            Connect(address, port, messageVersion);
        }

        /// <summary>
        /// Overload for the other constructors that takes a hostname
        /// </summary>
        /// <param name="host">the host to attempt to connect to</param>
        public PooledIPBridgeClient(String host)
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
            Connect(host, Ports.IP_BRIDGE_DEFAULT_PORT);
        }

        /// <summary>
        /// Overload for the other constructors that takes a hostname
        /// </summary>
        /// <param name="host">the host to attempt to connect to</param>
        /// <param name="port">the port to connect to</param>
        public PooledIPBridgeClient(String host, int port)
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
            Connect(host, port);
        }

        /// <summary>
        /// Overload for the other constructors that takes a hostname
        /// </summary>
        /// <param name="host">the host to attempt to connect to</param>
        /// <param name="port">the port to connect to</param>
        /// <param name="messageVersion">the version of the bridge messages to send</param>
        public PooledIPBridgeClient(String host, int port, int messageVersion)
            : this(GetNetworkLayerBasedOnProtocolType(ProtocolType.SESSION_MANAGER_PROTOCOL))
        {
            Connect(host, port, messageVersion);
        }

        /// <summary>
        /// Overload for the other constructors that takes a hostname
        /// </summary>
        /// <param name="host">the host to attempt to connect to</param>
        /// <param name="port">the port to connect to</param>
        /// <param name="messageVersion">the version of the bridge messages to send</param>
        /// <param name="protocolType">the protocol type this client will use to establish connection</param>
        public PooledIPBridgeClient(String host, int port, int messageVersion, int protocolType)
            : this(GetNetworkLayerBasedOnProtocolType(protocolType))
        {
            Connect(host, port, messageVersion);
        }

        private static NetworkAbstractionLayer GetNetworkLayerBasedOnProtocolType(int protocolType)
        {
            NetworkAbstractionLayer networkLayer = null;

            switch (protocolType)
            {
                case ProtocolType.WEBSOCKET_PROTOCOL:
                    networkLayer = new WebSocketTunnelNetworkLayer();
                    break;
                case ProtocolType.SESSION_MANAGER_PROTOCOL:
                default:
                    networkLayer = new TcpClientNetworkLayer();
                    break;
            }

            return networkLayer;
        }

        #region Connect methods

        #region Connect string methods
        /// <summary>
        /// Connects to a hostname. Uses the default port.
        /// </summary>
        /// <param name="host">The hostname to connect to</param>
        public void Connect(String host)
        {
            InternalConnect(() => _NetworkLayer.Connect(host, Ports.IP_BRIDGE_DEFAULT_PORT),
                false,
                default(int));
        }

        /// <summary>
        /// Connects to a hostname
        /// </summary>
        /// <param name="host">The hostname to connect to</param>
        /// <param name="port">The port to connect to</param>
        public void Connect(String host, int port)
        {
            InternalConnect(() => _NetworkLayer.Connect(host, port),
                false,
                default(int));
        }

        /// <summary>
        /// Connects to a hostname
        /// </summary>
        /// <param name="host">The hostname to connect to</param>
        /// <param name="port">The port to connect to</param>
        /// <param name="messageVersion">The version of the bridge messages to send</param>
        public void Connect(String host, int port, int messageVersion)
        {
            InternalConnect(() => _NetworkLayer.Connect(host, port),
                true,
                messageVersion);
        }
        #endregion

        #region Connect IPAddress methods
        /// <summary>
        /// Connects to an IP Address using the default port
        /// </summary>
        /// <param name="address">IPAddress to connect to</param>
        public void Connect(IPAddress address)
        {
            InternalConnect(() => _NetworkLayer.Connect(address, Ports.IP_BRIDGE_DEFAULT_PORT),
                false,
                default(int));
        }

        /// <summary>
        /// Connect to an IP Address using a specific port.
        /// </summary>
        /// <param name="address">remote address to connect to.</param>
        /// <param name="port">remote port to connect to.</param>
        public void Connect(IPAddress address, int port)
        {
            InternalConnect(() => _NetworkLayer.Connect(address, port),
                false,
                default(int));
        }

        /// <summary>
        /// Connect to an IP Address using a specific port.
        /// </summary>
        /// <param name="address">remote address to connect to.</param>
        /// <param name="port">remote port to connect to.</param>
        /// <param name="messageVersion">The version of the bridge messages to send</param>
        public void Connect(IPAddress address, int port, int messageVersion)
        {
            InternalConnect(() => _NetworkLayer.Connect(address, port),
                true,
                messageVersion);
        }
        #endregion

        /// <summary>
        /// Method to help reduce duplicate code for INTERNAL connecting
        /// </summary>
        private void InternalConnect(ConnectionAction connectAction, bool shouldSetMessageVersion, int messageVersion)
        {
            // Connect via the network abstraction layer
            connectAction();

            // With no version given or set before, speak TLS as the server does
            if (!shouldSetMessageVersion && _MessageVersion == default(int))
            {
                shouldSetMessageVersion = true;
                messageVersion = Version.MSGVERSION_TLS;
            }

            TraceTopics.BridgeClient.always("MessageVersion={}", shouldSetMessageVersion? messageVersion : _MessageVersion);

            // Set the version if asked to
            if (shouldSetMessageVersion)
            {
                MessageVersion = messageVersion;
            }

            _MessagePipeline.StartProcessing();
        }
        #endregion

        /// <summary>
        /// Destructor
        /// </summary>
        ~PooledIPBridgeClient()
        {
            // Just ensure we're always disposed
            Dispose(false);
        }

        /// <summary>
        /// Cleans up the object.  May be invoked via a ThreadPool thread.
        /// </summary>
        /// <param name="disposing">if is true, resources will be cleaned now, otherwise resources will be cleaned during next garbage collection</param>
        /// <remarks>
        /// This will be invoked once for when the object is manually disposed and again when
        /// the object is finalized. Using the _Disposed field to prevent multiple cleanups.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;

                // Dispose the MessagePipeline
                if (_MessagePipeline != null)
                {
                    _MessagePipeline.Dispose();
                }

                // Dispose the Network Abstraction Layer
                // Closes the network stream
                if (_NetworkLayer != null)
                {
                    _NetworkLayer.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // Stop finalization
            GC.SuppressFinalize(this);
        }
        #endregion


        #region Get/Set Methods/Properties

        /// <summary>
        /// The version of the bridge messages to send
        /// </summary>
        public int MessageVersion
        {
            get
            {
                return _MessageVersion;
            }

            set
            {
                if (_MessageVersion != default(int))
                {
                    throw new BridgeClientException("Version already set");
                }

                _MessagePipeline = MessagePipelineFactory.CreateFromMessageVersion(value, _NetworkLayer, this);

                TraceTopics.BridgeClient.verbose("MessageVersion = {} implying pipeline of {}", value, _MessagePipeline);

                _MessageVersion = value;

                _MessagePipeline.SetSuppressSensitiveDataTracingFilter(_ShouldSuppressSensitiveDataTracingFunc);
            }
        }

        /// <summary>
        /// Sets the filter/lambda to use to decide whether or not to suppress tracing message contents
        /// </summary>
        /// <param name="shouldSuppressSensitiveDataTracingFunc">Func to call when determining whether or not to suppress tracing</param>
        public void SetSuppressSensitiveDataTracingFilter(Func<bool> shouldSuppressSensitiveDataTracingFunc)
        {
            _ShouldSuppressSensitiveDataTracingFunc = shouldSuppressSensitiveDataTracingFunc;
            if (_MessagePipeline != null)
            {
                _MessagePipeline.SetSuppressSensitiveDataTracingFilter(_ShouldSuppressSensitiveDataTracingFunc);
            }
        }

        /// <summary>
        /// Sends a message to the remote bridge without waiting for a response.
        /// </summary>
        /// <param name="message">The Message to send.</param>
        public void SendNoResponse(Message message)
        {
            _MessagePipeline.Send(message);
        }

        /// <summary>
        /// Sends a message to the remote bridge and waits for a response.
        /// </summary>
        /// <param name="message">The message to sent to the bridge.</param>
        /// <returns>The response from the remote bridge, null upon disconnect.</returns>
        public virtual Message Send(Message message)
        {
            var result = BeginSend(message, null, null);
            return EndSend(result);
        }

        /// <summary>
        /// Begins an async send operation.
        /// </summary>
        /// <param name="message">The message to be sent(must not be null).</param>
        /// <param name="callback">The user provided callback method(must not be null).</param>
        /// <param name="state">The state object passed into the callback method(can be null).</param>
        /// <returns>The IAsyncResult object representing the AsyncOperation.</returns>
        public virtual IAsyncResult BeginSend(
            Message message,
            AsyncCallback callback,
            Object state)
        {
            return _MessagePipeline.BeginSend(message, callback, state);
        }

        /// <summary>
        /// Handles the end of a BeginSend/EndSend operation. EndSend is synchronous, but can be used with the callback method.
        /// </summary>
        /// <param name="asyncResult">The result of the BeginSend operation.</param>
        /// <returns>The result of the Send operation in the form of an Message object.</returns>
        public virtual Message EndSend(IAsyncResult asyncResult)
        {
            return _MessagePipeline.EndSend(asyncResult);
        }

        #region IBridgeClientEvents Implementation
        public event MessageReceivedEvent MessageReceived;

        void IBridgeClientEvents.OnMessageReceived(Message message)
        {
            // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
            var h = MessageReceived;
            if (h != null)
            {
                TraceTopics.BridgeClient.note("Firing MessageReceived");
                var s = Stopwatch.StartNew();
                h(this, message);
                s.Stop();
                if (s.ElapsedMilliseconds > 1000)
                {
                    TraceTopics.BridgeClient.warning("Took too long. {}", s.ElapsedMilliseconds);
                }
            }
        }

        bool IBridgeClientEvents.HasMessageReceivedSubscriber
        {
            get
            {
                // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
                var h = MessageReceived;
                return h != null;
            }
        }

        public event DisconnectedEvent Disconnected;
        void IBridgeClientEvents.OnDisconnected(Exception disconnectedException)
        {
            // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
            var h = Disconnected;
            if (disconnectedException != null && h != null)
            {
                h(this, disconnectedException);
            }
        }

        bool IBridgeClientEvents.HasDisconnectedSubscriber
        {
            get
            {
                // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
                var h = Disconnected;
                return h != null;
            }
        }

        public event RequestSentEvent RequestSent;

        void IBridgeClientEvents.OnRequestSent(Message message)
        {
            // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
            var h = RequestSent;
            if (h != null)
            {
                h(this, message);
            }
        }

        bool IBridgeClientEvents.HasRequestSentSubscriber
        {
            get
            {
                // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
                var h = RequestSent;
                return h != null;
            }
        }

        public event ResponseReceivedEvent ResponseReceived;

        void IBridgeClientEvents.OnResponseReceived(Message message)
        {
            // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
            var h = ResponseReceived;
            if (h != null)
            {
                h(this, message);
            }
        }

        bool IBridgeClientEvents.HasResponseReceivedSubscriber
        {
            get
            {
                // This code based on: http://stackoverflow.com/questions/786383/c-sharp-events-and-thread-safety
                var h = ResponseReceived;
                return h != null;
            }
        }

        #endregion

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return String.Format("[PooledIPBridgeClient: MessageVersion={0}, Address={1}, Port{2}]", _MessageVersion, _NetworkLayer.EndpointInfo.Address, _NetworkLayer.EndpointInfo.Port);
        }

        /// <summary>
        /// Returns the default Bridge host.
        /// </summary>
        /// <returns>The name or IP address of the default Bridge host.</returns>
        public static String GetDefaultHost()
        {
            return DefaultValues.Host;
        }

        #region IDisposedTracker Implementation
        bool IDisposedTracker.IsDisposed
        {
            get { return _Disposed; }
        }
        #endregion

        /// <summary>
        /// Cleans up all pending messages
        /// </summary>
        public void CleanupPendingRequests()
        {
            _MessagePipeline.CleanupPendingRequests();
        }
        #endregion

        private delegate void ConnectionAction();
    }
}
