using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a list of references to configuration objects, one value element each; empty
    /// values are dropped.
    /// </summary>
    internal class ConfigurationIdCollectionPropertyConverter : CollectionPropertyConverter<ConfigurationId>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out ConfigurationId item)
        {
            ConfigurationIdPropertyConverter.WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, out item);
            return !string.IsNullOrEmpty(wireProtocolValue);
        }

        protected override string ItemToWireProtocol(ConfigurationId item)
        {
            return ConfigurationIdPropertyConverter.ItemToWireProtocolImpl(item);
        }
    }
}
