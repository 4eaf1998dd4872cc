/*
 * Reads a wire timestamp as UTC and hands it out in local time. Writing converts back to UTC and
 * formats it with a literal T and Z, so a round trip keeps the instant to the second.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a point in time. The wire holds it in UTC as "yyyy-MM-ddTHH:mm:ssZ"; the value
    /// read is in local time.
    /// </summary>
    internal class DateTimePropertyConverter : SingleValuePropertyConverter<DateTime, string>
    {
        internal const string WireFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref DateTime item)
        {
            DateTime value;
            // AssumeUniversal treats a value without an offset as UTC, and AdjustToUniversal keeps
            // the parsed result in UTC until the local conversion.
            if (!DateTime.TryParse(wireProtocolValue, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out value))
            {
                TraceTopics.Configuration.warning("Could not parse DateTime value from server. Value: {}", wireProtocolValue);
                return false;
            }

            item = value.ToLocalTime();
            return true;
        }

        protected override string ItemToWireProtocol(DateTime item)
        {
            // ToUniversalTime treats Unspecified values as local. For example, local 09:30 at
            // UTC+2 is written with the time 07:30:00Z.
            DateTime utc = item.Kind == DateTimeKind.Utc ? item : item.ToUniversalTime();
            return utc.ToString(WireFormat, CultureInfo.InvariantCulture);
        }
    }
}
