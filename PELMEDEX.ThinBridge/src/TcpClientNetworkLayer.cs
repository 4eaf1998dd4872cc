using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace PELMEDEX.ThinBridge
{
    internal class TcpClientNetworkLayer : NetworkAbstractionLayer
    {
        /// <summary>
        /// Every client assigned to this field passes through ApplyTcpOptions, so NoDelay is always
        /// set.
        /// </summary>
        private TcpClient _TcpClient = ApplyTcpOptions(new TcpClient());

        /// <summary>
        /// Attempts to reconnect to a Bridge server
        /// </summary>
        public override void Reconnect()
        {
            // Teardown and rebuild happen under one lock, so other lock holders never see Stream
            // and _TcpClient half-replaced.
            lock (StreamLocker)
            {
                // Check if we have a network stream, if so close it
                if (Stream != null)
                {
                    Stream.Close();
                    Stream = null;
                }

                // Check if we have a tcp client, if so close it
                if (_TcpClient != null)
                {
                    _TcpClient.Close();
                    _TcpClient = null;
                }

                // Create a TCP client
                _TcpClient = ApplyTcpOptions(new TcpClient(EndpointInfo.Address, EndpointInfo.Port));

                // Create new stream
                Stream = _TcpClient.GetStream();
            }
        }

        public override void Connect(IPAddress address, int port)
        {
            // The TcpClient connects while arguments are evaluated, outside the lock. A failure
            // throws before any endpoint is recorded.
            InternalConnect(address.ToString(), port, new TcpClient(address.ToString(), port));
        }

        public override void Connect(String host, int port)
        {
            InternalConnect(host, port, new TcpClient(host, port));
        }

        private void InternalConnect(String host, int port, TcpClient connectedClient)
        {
            base.InternalConnect(host, port, () =>
            {
                _TcpClient = ApplyTcpOptions(connectedClient);
                TraceTopics.BridgeClient.always("Local End point:{}", _TcpClient.Client.LocalEndPoint);
                return _TcpClient.GetStream();
            });
        }

        protected override void DisposeInLock()
        {
            // The stream is closed before the client that owns it.
            base.DisposeInLock();

            // Remove our client
            if (_TcpClient != null)
            {
                _TcpClient.Close();
                _TcpClient = null;
            }
        }

        private static TcpClient ApplyTcpOptions(TcpClient client)
        {
            // Disables send coalescing so small packets go out immediately, trading
            // throughput for lower latency.
            client.NoDelay = true;

            return client;
        }
    }
}
