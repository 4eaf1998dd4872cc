/*
 * Parses and formats the elements of an integer collection one at a time.
 */
using System.Xml.XPath;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class IntCollectionPropertyConverter :
        CollectionPropertyConverter<int>
    {
        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out int item)
        {
            // Parses with the current culture and integer style, so "12" and " 12 " succeed. "1.5"
            // or "abc" logs a warning, leaves item at 0 and returns false.
            if (int.TryParse(wireProtocolValue, out item))
            {
                return true;
            }
            
            TraceTopic.Configuration.warning("Could not parse the value '{}' into an int.", wireProtocolValue);
            return false;
        }

        protected override string ItemToWireProtocol(int item)
        {
            // Also formats with the current culture, so reading and writing agree on the sign
            // symbol.
            return item.ToString();
        }
        #endregion
    }
}
