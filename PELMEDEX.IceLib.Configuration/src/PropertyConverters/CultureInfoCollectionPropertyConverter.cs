using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a list of cultures, each written as its name ("en-US").
    /// </summary>
    internal class CultureInfoCollectionPropertyConverter : CollectionPropertyConverter<CultureInfo>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out CultureInfo item)
        {
            // An unknown culture name throws; the collection converter traces and skips it.
            item = new CultureInfo(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(CultureInfo item)
        {
            return item.Name;
        }
    }
}
