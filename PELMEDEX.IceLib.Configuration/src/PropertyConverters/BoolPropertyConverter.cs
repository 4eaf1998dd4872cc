using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a bool, written "true" or "false" (read also from "1" and "0").
    /// </summary>
    internal class BoolPropertyConverter : SingleValuePropertyConverter<bool, bool>
    {
        protected override bool WireProtocolToItem(bool wireProtocolValue, XPathNavigator valueNodeForAttributes, ref bool item)
        {
            item = wireProtocolValue;
            return true;
        }

        protected override string ItemToWireProtocol(bool item)
        {
            return item ? "true" : "false";
        }
    }
}
