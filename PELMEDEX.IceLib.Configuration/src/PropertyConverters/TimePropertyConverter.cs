/*
 * Converts a Time of day to and from a culture-independent string. Reading accepts anything
 * DateTime.Parse understands in the invariant culture and keeps only the hour, minute and second.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class TimePropertyConverter : SingleValuePropertyConverter<Time, string>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref Time item)
        {
            var result = false;

            try
            {
                // Any date part or fraction of a second is discarded: "2:05:30 PM" and
                // "14:05:30.7" both become Time(14, 5, 30).
                var value = DateTime.Parse(wireProtocolValue, System.Globalization.CultureInfo.InvariantCulture);
                item = new Time(value.Hour, value.Minute, value.Second);
                result = true;
            }
            catch (Exception)
            {
                // Any parse exception makes the method return false and leaves item as it was
                // passed in.
                TraceTopics.Configuration.warning("Could not parse Time value from server. Value: {}", wireProtocolValue);
            }

            return result;
        }

        protected override string ItemToWireProtocol(Time item)
        {
            // The invariant "T" pattern is 24-hour HH:mm:ss, so 2:05:30 PM is written as
            // "14:05:30".
            return item.TimeValue.ToString("T", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
