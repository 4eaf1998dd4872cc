/*
 * Reads and writes each element of a collection of grouped configuration ids by reusing the
 * single-value converter's static parse and format methods, so single properties and collection
 * properties follow the same rules.
 */
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class GroupedConfigurationIdCollectionPropertyConverter :
        CollectionPropertyConverter<GroupedConfigurationId>
    {
        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out GroupedConfigurationId item)
        {
            // An out parameter must be assigned before it can be passed by ref. The Impl call then
            // overwrites it with None or with the parsed id.
            item = null;
            return GroupedConfigurationIdPropertyConverter.WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        protected override string ItemToWireProtocol(GroupedConfigurationId item)
        {
            return GroupedConfigurationIdPropertyConverter.ItemToWireProtocolImpl(item);
        }
        #endregion
    }
}
