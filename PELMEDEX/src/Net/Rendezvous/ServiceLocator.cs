/*
 * Finds instances of a configured service over UDP. LocateService sends the service GUID to the
 * configured address and port, collects replies on a background delegate until the wait ends, and
 * returns one HostResponse per reply whose leading GUID matches and whose dictionary deserializes
 * under EndpointPropertiesBinder. Each public overload stores the chosen ServiceData in the static
 * m_CurrentService, which the private overload then reads.
 */
namespace PELMEDEX.Net.Rendezvous {
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.IO;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters;
	using System.Runtime.Serialization.Formatters.Binary;

    using PELMEDEX.Configuration;
    using PELMEDEX.Net.Rendezvous.Configuration;

	/// <summary>
	/// Pairs the replying host's address with the endpoint properties it published. Equality and
	/// hashing use the address alone, so two replies from one host compare equal even when their
	/// properties differ.
	/// </summary>
	public struct HostResponse {
		private readonly IPAddress address;
		private readonly IDictionary endpointProps;

		public IPAddress IPAddress {
			get {
				return this.address;
			}
		}

		public IDictionary EndpointProperties {
			get {
				return this.endpointProps;
			}
		}

		internal HostResponse(IPAddress address, IDictionary endpointProps) {
			this.address = address;
			this.endpointProps = endpointProps;
		}

		public override bool Equals(object obj) {
			return (obj is HostResponse) && (this.address.Equals(((HostResponse) obj).address));
		}

		public override int GetHashCode() {
			return this.address.GetHashCode();
		}

		public static bool operator ==(HostResponse a, HostResponse b) {
			return a.address.Equals(b.address);
		}

		public static bool operator !=(HostResponse a, HostResponse b) {
			return !(a == b);
		}
	}

	// Restricts the types that may be read from an endpoint response packet.
	internal sealed class EndpointPropertiesBinder : SerializationBinder {
		/// <summary>
		/// These are the types a reply's serialized graph may name. DictionaryNode is fetched by
		/// name because it is a private nested type that typeof cannot reach.
		/// </summary>
		static readonly Type[] AllowedTypes = {
			typeof(Hashtable),
			typeof(HybridDictionary),
			typeof(ListDictionary),
			typeof(ListDictionary).Assembly.GetType("System.Collections.Specialized.ListDictionary+DictionaryNode"),
			typeof(string),
			typeof(Guid),
			typeof(DateTime),
			typeof(TimeSpan)
		};

		/// <summary>
		/// Matches by full type name only and ignores assemblyName. Any other name makes
		/// deserialization throw, which ResponseAccumProcImpl catches so it can skip that packet.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) {
			foreach (Type type in AllowedTypes) {
				if (type != null && type.FullName == typeName) {
					return type;
				}
			}
			throw new SerializationException("Type not allowed in endpoint properties: " + typeName);
		}
	}

	public static class ServiceLocator {
		#region properties
		private static RendezvousSettings m_RendezvousSettings = null;
		public static RendezvousSettings RendezvousSettings {
			get {
				// Settings are loaded on first read. A NullReferenceException during loading, or a
				// source without the section, leaves a new empty RendezvousSettings cached
				// instead.
				if (m_RendezvousSettings == null) {
                    try {
                        IConfigurationSource configSource = ConfigurationSourceFactory.Create();
                        m_RendezvousSettings = RendezvousSettings.GetSettings(configSource);
                    } catch (NullReferenceException) {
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
        #endregion

		static int m_DefaultTimeout = 30000;
		internal delegate HostResponse[] ResponseAccumProc(UdpClient udpClient, Guid groupID);

        public static HostResponse[] LocateService(ServiceData serviceData) {
            return LocateService(serviceData, m_DefaultTimeout);
        }
        public static HostResponse[] LocateService(ServiceData serviceData, TimeSpan timeout) {
            // Timeouts above int.MaxValue milliseconds are capped before the cast, and the private
            // overload then clamps them further.
            return LocateService(serviceData, (int)Math.Min(timeout.TotalMilliseconds, int.MaxValue));
        }
        public static HostResponse[] LocateService(ServiceData serviceData, int millisecondTimeout) {
            m_CurrentService = serviceData;
            return LocateService(millisecondTimeout);
        }

        public static HostResponse[] LocateService(string serviceName) {
            return LocateService(serviceName, m_DefaultTimeout);
        }
        public static HostResponse[] LocateService(string serviceName, TimeSpan timeout) {
            return LocateService(serviceName, (int)Math.Min(timeout.TotalMilliseconds, int.MaxValue));
        }
        public static HostResponse[] LocateService(string serviceName, int millisecondTimeout) {
            m_CurrentService = null;
            m_CurrentService = RendezvousSettings.Services.Get(serviceName);
            return LocateService(millisecondTimeout);
        }

		private static HostResponse[] LocateService(int millisecondTimeout) {
			// Specify bounds on timeout, 100ms and 7s.
			if (millisecondTimeout < 100) {
				millisecondTimeout = 100;
			} else if (millisecondTimeout > 7000) {
				millisecondTimeout = 7000;
			}

			// Send multicast request.
			UdpClient udpc = new UdpClient();
			// The request is just the 16 raw GUID bytes. Publishers answer only when those bytes
			// match their own GUID.
			byte[] requestBytes = m_CurrentService.ServiceGuid.ToByteArray();
			IPEndPoint iep = new IPEndPoint(IPAddress.Parse(m_CurrentService.Address), m_CurrentService.Port);
			udpc.Send(requestBytes, requestBytes.Length, iep);

			// Start an async delegate for receiving responses.
			ResponseAccumProc dlgt = new ResponseAccumProc(ResponseAccumProcImpl);
			// Receiving runs on another thread while this one sleeps for the whole timeout, so
			// every call lasts that long however early the replies arrive.
			IAsyncResult ar = dlgt.BeginInvoke(udpc, m_CurrentService.ServiceGuid, null, null);

			// Wait for the timeout, then close.
			System.Threading.Thread.Sleep(millisecondTimeout);
			// Closing the client ends the receive loop, because the blocked Receive then throws,
			// and ResponseAccumProcImpl treats that as the end of collection.
			udpc.Close();

			// Finish receiving responses which haven't been read.
			HostResponse[] responses = dlgt.EndInvoke(ar);

			return responses;
		}

		internal static HostResponse[] ResponseAccumProcImpl(UdpClient udpClient, Guid serviceGuid) {
			ArrayList responses = new ArrayList();
			// Receive responses in a loop until timeout.
			try {
				while (true) {
					IPEndPoint remote = null;
					byte[] responseBytes = udpClient.Receive(ref remote);
					MemoryStream ms = new MemoryStream(responseBytes, false);
					// Packets too short to hold a GUID are ignored.
					if (responseBytes.Length < 16) {
						continue;
					}

					byte[] gBytes = new byte[16];
					ms.Read(gBytes, 0, 16);
					Guid g = new Guid(gBytes);
					// Replies for other services on the same group and port are skipped.
					if (g != serviceGuid) {
						continue;
					} else {
						BinaryFormatter bf = new BinaryFormatter();
						bf.Binder = new EndpointPropertiesBinder();

						object obj;
						try {
							// The stream is already positioned after the GUID, so only the
							// serialized properties are read here.
							obj = bf.Deserialize(ms);
						} catch (SerializationException) {
							continue;
						}
						responses.Add(new HostResponse(remote.Address, (IDictionary)obj));
					}
				}
			} catch (ObjectDisposedException) {
				// This just means we received a timeout and closed.
			} catch (SocketException) {
			}
			// Returns an empty array when nothing matched before the socket closed.
			return responses.ToArray(typeof(HostResponse)) as HostResponse[];
		}
    }
}
