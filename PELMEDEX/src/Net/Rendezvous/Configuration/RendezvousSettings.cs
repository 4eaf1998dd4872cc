/*
 * Configuration section holding the named service entries that ServiceLocator and ServicePublisher
 * look up by name.
 */
namespace PELMEDEX.Net.Rendezvous.Configuration {
	using System.Configuration;

    using PELMEDEX.Configuration; 

	public class RendezvousSettings : SerializableConfigurationSection {
		#region Constants
		// The section name in the configuration file
		public const string SectionName = "rendezvousConfiguration";

        const string servicesProperty = "services";
		#endregion

		[ConfigurationProperty(servicesProperty)]
		public NamedElementCollection<ServiceData> Services {
			get {
                if (this[servicesProperty] != null) {
                    return (NamedElementCollection<ServiceData>)this[servicesProperty];
                }
                return null;
			}
		    set {
		        this[servicesProperty] = value;
		    }
		}

		public static RendezvousSettings GetSettings(IConfigurationSource configurationSource) {
			return GetSettings(configurationSource, SectionName);
		}

		public static RendezvousSettings GetSettings(IConfigurationSource configurationSource, string sectionName) {
			// The section found under sectionName is cast directly, so a section of another type
			// throws InvalidCastException and a missing one yields null.
			return (RendezvousSettings)configurationSource.GetSection(sectionName);
		}
	}
}
