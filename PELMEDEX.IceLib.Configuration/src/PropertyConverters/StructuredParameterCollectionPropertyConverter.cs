/*
 * Converts a collection of StructuredParameter by handing each item to the static methods of
 * StructuredParameterPropertyConverter, so single values and collection items share one format.
 */
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class StructuredParameterCollectionPropertyConverter :
        CollectionPropertyConverter<StructuredParameter>
    {
        // Wire Protocol Values
        // Values: Each value is stored in a single string and is delimited by commas.
        protected override bool WireProtocolToItem(string wireProtocolValue,
										 XPathNavigator valueNodeForAttributes, out StructuredParameter item)
        {
            // The out parameter is set before being passed by ref. A false return from the shared
            // method means the item did not parse.
            item = null;
            return StructuredParameterPropertyConverter.WireProtocolToItemImpl(wireProtocolValue,valueNodeForAttributes, ref item);
        }

        protected override string ItemToWireProtocol(StructuredParameter item)
        {
            return StructuredParameterPropertyConverter.ItemToWireProtocolImpl(item);
        }
    }
}
