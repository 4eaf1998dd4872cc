using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Each item in the collection uses the same Id|DisplayName format as a single
    /// SecureInputFormFieldDefinition, through the shared static helpers.
    /// </summary>
    internal class SecureInputFormFieldDefinitionCollectionPropertyConverter :
        CollectionPropertyConverter<SecureInputFormFieldDefinition>
    {
        // Wire Protocol Value:
        // The component values that make up a SecureInputFormFieldDefinition's wire protocol value
        // are delimited by the pipe operator.
        protected override bool WireProtocolToItem(string wireProtocolValue,XPathNavigator valueNodeForAttributes, out SecureInputFormFieldDefinition item)
        {
            item = null;            
            // The single-value helper takes a ref parameter. item is given a value first because
            // this method's parameter is out.
            return SecureInputFormFieldDefinitionPropertyConverter.WireProtocolToItemImpl(wireProtocolValue,valueNodeForAttributes, ref item);
        }

        protected override string ItemToWireProtocol(SecureInputFormFieldDefinition item)
        {
            return SecureInputFormFieldDefinitionPropertyConverter.ItemToWireProtocolImpl(item);
        }
    }
}
