using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Passes strings through unchanged in both directions. Parsing never fails, and empty values
    /// are kept.
    /// </summary>
    internal class StringCollectionPropertyConverter : CollectionPropertyConverter<string>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out string item)
        {
            item = wireProtocolValue;

            return true;
        }

        protected override string ItemToWireProtocol(string item)
        {
            return item;
        }
    }
}
