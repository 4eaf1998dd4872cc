using System.Xml.XPath;
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts the list of client templates published to an object, one value element each in
    /// the form ClientTemplatePropertyConverter reads.
    /// </summary>
    internal class ClientTemplateCollectionPropertyConverter : CollectionPropertyConverter<DataTypes.ClientTemplate>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out DataTypes.ClientTemplate item)
        {
            item = null;
            return ClientTemplatePropertyConverter.WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        protected override string ItemToWireProtocol(DataTypes.ClientTemplate item)
        {
            return ClientTemplatePropertyConverter.ItemToWireProtocolImpl(item);
        }
    }
}
