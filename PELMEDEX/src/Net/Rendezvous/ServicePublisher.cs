namespace PELMEDEX.Net.Rendezvous {
	using System;
	using System.Collections;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.Serialization.Formatters;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Threading;

    using PELMEDEX.Configuration; 
    using PELMEDEX.Net.Rendezvous.Configuration;

    public class ServicePublisher : IDisposable {
        #region properties
        private static RendezvousSettings m_RendezvousSettings = null;
        public static RendezvousSettings RendezvousSettings {
            get {
                if (m_RendezvousSettings == null) {
                    try {
                        IConfigurationSource configSource = ConfigurationSourceFactory.Create();
                        m_RendezvousSettings = RendezvousSettings.GetSettings(configSource);
                    }  catch ( NullReferenceException ) {
                        // This means there is not --machine-settings. In this
                        // case there will be a default below.
                    }

                    // Lets check if we are null, and if so, redefine with dlefaults.
                    if (m_RendezvousSettings == null) {
                        m_RendezvousSettings = new RendezvousSettings();
                    }
                }
                return m_RendezvousSettings;
            }
        }

        private static ServiceData m_CurrentService = null;
        public static ServiceData CurrentService {
            get {
                return m_CurrentService;
            }
        }
        #endregion properties

		UdpClient listener;
		byte[] response;
		ServiceData service;

        public ServicePublisher(string serviceName) {
            ServicePublisher.m_CurrentService = null;
            this.service = RendezvousSettings.Services.Get(serviceName);
            ServicePublisher.m_CurrentService = this.service;
        }

        public ServicePublisher(ServiceData serviceData) {
            this.service = serviceData;
            ServicePublisher.m_CurrentService = serviceData;
        }

		public void PublishServiceEndpoint(IDictionary endpointProps) {
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			// Remote client can check guid on connection response packets.
			ms.Write(this.service.ServiceGuid.ToByteArray(), 0, 16);
			bf.Serialize(ms, endpointProps);
			this.response = ms.ToArray();

			// Need to create a new socket, since this could be a re-publish.
			if (this.listener == null) {
				this.listener = new UdpClient(this.service.Port);
			}
            ListenForRequests();
		}

        private void ListenForRequests(){

            // A loopback address (a publisher found on this machine only) joins no group.
            if (!IPAddress.IsLoopback(IPAddress.Parse(this.service.Address)))
                listener.JoinMulticastGroup(IPAddress.Parse(this.service.Address), this.service.RouterHops);
            Thread t = new Thread(new ThreadStart(ThreadProc));
			t.Start();
        }

		public void Stop() {
			if (this.listener != null) {
				if (!IPAddress.IsLoopback(IPAddress.Parse(this.service.Address)))
					listener.DropMulticastGroup(IPAddress.Parse(this.service.Address));
				this.listener.Close();
				this.listener = null;
			}
		}

		// Receives messages and sends responses of known port.
		private void ThreadProc() {
			try {
				while (true)
					try {
						IPEndPoint remote = null;
						byte[] request = this.listener.Receive(ref remote);
						if (request.Length < 16) {
							continue;
						}

						byte[] gBytes = new byte[16];
						Array.Copy(request, gBytes, 16);
						Guid g = new Guid(gBytes);
						if (g == this.service.ServiceGuid) {
							this.listener.Send(this.response, this.response.Length, remote);
						}
					} catch (SocketException) {
						// ignore this, just means there was an error trying to talk to a client.
					}
			} catch (ObjectDisposedException) {
                // this just means the service was stopped properly
			} catch (NullReferenceException) {
            }
		}

        #region Disposable

        [field: NonSerialized]
        public event EventHandler Disposed;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                Stop();
                EventHandler handler = Disposed;
                if (handler != null) {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        #endregion End Disposable

    }
}
