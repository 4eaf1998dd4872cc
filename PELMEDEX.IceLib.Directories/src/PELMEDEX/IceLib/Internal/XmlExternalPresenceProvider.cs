/*
 * Maps an ExternalPresenceProvider XML element for XmlSerializer, with ProviderName, ID and
 * StatusUri child elements; any element left out keeps its empty-string default instead of null.
 */
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Internal
{
    [XmlRoot("ExternalPresenceProvider")]
    public class XmlExternalPresenceProvider
    {
        private string _ProviderName = string.Empty;
        private string _Id = string.Empty;
        private string _StatusUri = string.Empty;

        [XmlElement("ProviderName")]
        public string ProviderName { get { return _ProviderName; } set { _ProviderName = value; } }
        [XmlElement("ID")]
        public string Id { get { return _Id; } set { _Id = value; } }
        [XmlElement("StatusUri")]
        public string StatusUri { get { return _StatusUri; } set { _StatusUri = value; } }
    }
}
