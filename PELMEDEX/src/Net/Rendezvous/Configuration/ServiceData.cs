/*
 * Describes one rendezvous service: the GUID that identifies its packets, plus the multicast
 * address, port and router hops used to reach it. The optional values fall back to fixed defaults
 * when they are missing, empty, unparsable or not positive, so readers always get a usable value.
 */
namespace PELMEDEX.Net.Rendezvous.Configuration {
	using System;
	using System.Configuration;

    using PELMEDEX.Configuration;

    public class ServiceData : NamedConfigurationElement {
		#region constants
        const string serviceGuidProperty = "serviceGuid";
        const string addressProperty = "address";
        const string portProperty = "port";
        const string routerHopsProperty = "routerHops";
		#endregion

        /// <summary>
        /// This value is required. Both locator and publisher compare it against the first 16 bytes
        /// of each packet.
        /// </summary>
        [ConfigurationProperty(serviceGuidProperty, IsRequired = true)]
        public Guid ServiceGuid {
            get { return (Guid)this[serviceGuidProperty]; }
            set { this[serviceGuidProperty] = value; }
        }

		[ConfigurationProperty(addressProperty, IsRequired = false)]
		public string Address {
			get {
			    string address = string.Empty;
				if (this[addressProperty] != null) {
                    address = this[addressProperty].ToString();
				}
				if (address.Length <= 0) {
					address = "226.254.82.220";
				}
				return address;
			}
			set { this[addressProperty] = value; }
		}

        [ConfigurationProperty(portProperty, IsRequired = false)]
        public int Port {
            get {
                int port = 0;
                if(this[portProperty] != null) {
                    // TryParse leaves port at 0 when it fails, so both "abc" and "-5" end up as
                    // 30000.
                    int.TryParse(this[portProperty].ToString(), out port);
                }
                if (port <= 0) {
                    port = 30000;
                }
                return port;
            }
            set { this[portProperty] = value; }
        }

        [ConfigurationProperty(routerHopsProperty, IsRequired = false)]
        public int RouterHops {
            get {
                int hops = 0;
                if(this[routerHopsProperty] != null) {
                    // ServicePublisher passes this to JoinMulticastGroup as the time-to-live. When
                    // it is unset or "0", the getter returns 5.
                    int.TryParse(this[routerHopsProperty].ToString(), out hops);
                }
                if(hops <= 0) {
                    hops = 5;
                }
                return hops;
            }
            set { this[routerHopsProperty] = value; }
        }

        public override string ToString() {
            // Reads values through the getters, so the printed values include any defaults.
            return string.Format("Name = '{0}', ServiceGuid='{1}', Address = '{2}', Port = '{3}', RouterHops = '{4}'", Name, ServiceGuid, Address, Port, RouterHops);
        }
    }
}
