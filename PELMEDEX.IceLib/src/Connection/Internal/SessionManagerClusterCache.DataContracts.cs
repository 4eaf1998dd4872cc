using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Connection.Internal
{
    /// <summary>
    /// Represents a the session manager cluster cache.
    /// </summary>
    [DataContract]
// ReSharper disable InconsistentNaming
    public class SessionManagerClusterCache
// ReSharper restore InconsistentNaming
    {
        /// <summary>
        /// Gets the session manager clusters.
        /// </summary>
        /// <value>The session manager clusters.</value>
        [DataMember]
        public SessionManagerCluster[] SessionManagerClusters { get; set; }
    }

    /// <summary>
    /// Represents a SessionManagerCluster
    /// </summary>
    [DataContract]
    public class SessionManagerCluster
    {
        /// <summary>
        /// Gets the name of the session manager cluster.
        /// </summary>
        /// <value>The name of the session manager cluster.</value>
        [DataMember]
        [XmlAttribute]
        public string HostKey { get; set; }

        /// <summary>
        /// Gets the default location id.
        /// </summary>
        /// <value>The default location id.</value>
        [DataMember]
        [XmlAttribute]
        public string DefaultLocationId { get; set; }

        /// <summary>
        /// Gets the user location mappings.
        /// </summary>
        /// <value>The user location mappings.</value>
        [DataMember]
        [XmlArrayItem("UserLocationMapping")]
        public LocationMapping[] UserLocationMappings { get; set; }

        /// <summary>
        /// Gets the station location mappings.
        /// </summary>
        /// <value>The station location mappings.</value>
        [DataMember]
        [XmlArrayItem("StationLocationMapping")]
        public LocationMapping[] StationLocationMappings { get; set; }

        /// <summary>
        /// Gets all of the SessionManagerInstance of a cluster.
        /// </summary>
        /// <value>The session manager instances.</value>
        [DataMember]
        public SessionManagerInstance[] SessionManagerInstances { get; set; }

        /// <summary>
        /// Gets the locations.
        /// </summary>
        /// <value>The locations.</value>
        [DataMember]
        public Location[] Locations { get; set; }
    }

    /// <summary>
    /// Represents a session manager instance.
    /// </summary>
    [DataContract]
    public class SessionManagerInstance
    {
        /// <summary>
        /// Gets the name of the session manager instance.
        /// </summary>
        /// <value>The name of the session manager.</value>
        [DataMember]
        [XmlAttribute]
        public string SessionManagerName { get; set; }

        /// <summary>
        /// Gets the server name.
        /// </summary>
        /// <value>The name of the server.</value>
        [DataMember]
        [XmlAttribute]
        public string ServerName { get; set; }

        /// <summary>
        /// Gets the location id.
        /// </summary>
        /// <value>The location id.</value>
        [DataMember]
        [XmlAttribute]
        public string LocationId { get; set; }

        /// <summary>
        /// Gets the qualified names of the SessionManager.
        /// </summary>
        /// <value>The qualified names.</value>
        [DataMember]
        public List<string> QualifiedNames { get; set; }

        /// <summary>
        /// Gets the instance type.
        /// </summary>
        /// <value>The instance type.</value>
        [DataMember]
        [XmlAttribute]
        public SessionManagerInstanceType InstanceType { get; set; }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        [XmlIgnore]
        public Dictionary<string, object> AdditionalProperties { get; set; }

        /// <summary>
        /// Gets or sets the synthetic switch type.
        /// </summary>
        /// <value>The type of the switch.</value>
        [DataMember]
        [XmlAttribute]
        public SwitchType SwitchType { get; set; }

        /// <summary>
        /// Gets the serializable version of the AdditionalProperties.
        /// </summary>
        /// <value>The additional properties array.</value>
        [IgnoreDataMember]
        [XmlArray("AdditionalProperties")]
        [XmlArrayItem("AdditionalProperties")]
        public System.Collections.DictionaryEntry[] AdditionalPropertiesArray
        {
            // XmlSerializer cannot write a Dictionary, which is why AdditionalProperties carries
            // XmlIgnore and is written through this array of key and value pairs.
            get
            {
                // A null dictionary maps to a null array and back again in the setter, so a
                // missing dictionary stays null after a round trip instead of becoming an empty
                // one.
                if (AdditionalProperties == null)
                {
                    return null;
                }
                // A new array is built on every get, so changing an element of the returned array
                // never changes AdditionalProperties; assign the whole array through the setter
                // instead. The entries are listed in the dictionary's enumeration order.
                return AdditionalProperties.Select(kvp => new System.Collections.DictionaryEntry(kvp.Key, kvp.Value)).ToArray();
            }
            // XmlSerializer assigns the finished array here when it reads, so AdditionalProperties
            // is rebuilt from the XML and replaces any dictionary set before.
            set
            {
                // Keys are run through Convert.ToString because they come back from XML as
                // objects; a null key becomes an empty string. ToDictionary throws an
                // ArgumentException if two entries end up with the same key, for example "1" and 1
                // both becoming "1", so a duplicate in the XML fails the whole read.
                AdditionalProperties = value == null ? null : value.ToDictionary(entry => Convert.ToString(entry.Key), entry => entry.Value);
            }
        }
    }

    /// <summary>
    /// Represents a location.
    /// </summary>
    [DataContract]
    public class Location
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        [DataMember]
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <value>The display text.</value>
        [DataMember]
        [XmlAttribute]
        public string DisplayText { get; set; }

        /// <summary>
        /// Gets the fallback locations.
        /// </summary>
        /// <value>The fallback locations.</value>
        [DataMember]
        public FallbackLocation[] FallbackLocations { get; set; }
    }

    /// <summary>
    /// Represents a location mapping.
    /// </summary>
    [DataContract]
    public class LocationMapping
    {
        /// <summary>
        /// Gets the ID that maps to a location.
        /// </summary>
        /// <value>The mapped id.</value>
        [DataMember]
        [XmlAttribute]
        public string MappedId { get; set; }

        /// <summary>
        /// Gets the location ID.
        /// </summary>
        /// <value>The location id.</value>
        [DataMember]
        [XmlAttribute]
        public string LocationId { get; set; }
    }

    /// <summary>
    /// Represents a fallback location.
    /// </summary>
    [DataContract]
    public class FallbackLocation
    {
        /// <summary>
        /// Gets the priority order index.
        /// </summary>
        /// <value>The index of the priority order.</value>
        [DataMember]
        [XmlAttribute]
        public int PriorityOrderIndex { get; set; }

        /// <summary>
        /// Gets the location id.
        /// </summary>
        /// <value>The location id.</value>
        [DataMember]
        [XmlAttribute]
        public string LocationId { get; set; }
    }
}
