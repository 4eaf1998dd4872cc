/*
 * Parses and writes each item of a TimeSpan collection by reusing the static whole-seconds
 * conversions of TimeSpanPropertyConverter.
 */
using System;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class TimeSpanCollectionPropertyConverter : CollectionPropertyConverter<TimeSpan>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out TimeSpan item)
        {
            // The out parameter must be assigned before it can be passed by ref. MinValue stays as
            // the item when parsing fails and false is returned.
            item = TimeSpan.MinValue;
            return TimeSpanPropertyConverter.WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        protected override string ItemToWireProtocol(TimeSpan item)
        {
            return TimeSpanPropertyConverter.ItemToWireProtocolImpl(item);
        }
    }
}
