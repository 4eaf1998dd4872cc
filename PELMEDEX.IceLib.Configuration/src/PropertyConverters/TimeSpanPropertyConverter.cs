/*
 * Stores a TimeSpan as a whole number of seconds in invariant-culture text. The static Impl
 * methods carry the logic and are also called by the collection converter.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class TimeSpanPropertyConverter : SingleValuePropertyConverter<TimeSpan, string>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TimeSpan item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        public static bool WireProtocolToItemImpl(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TimeSpan item)
        {
            var result = false;
            int totalSeconds;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -30"
            // parses to minus thirty seconds and "90" gives 00:01:30.
            if (int.TryParse(wireProtocolValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out totalSeconds))
            {
                item = new TimeSpan(0, 0, totalSeconds);
                result = true;
            }
            else
            {
                // On failure, item keeps its incoming value and the method returns false.
                TraceTopics.Configuration.warning("Could not parse TimeSpan value from server. Value: {}", wireProtocolValue);
            }

            return result;
        }

        protected override string ItemToWireProtocol(TimeSpan item)
        {
            return ItemToWireProtocolImpl(item);
        }

        public static string ItemToWireProtocolImpl(TimeSpan item)
        {
            // The cast truncates toward zero, so 1.9 seconds is written as "1" and milliseconds
            // are lost.
            return ((int)item.TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
