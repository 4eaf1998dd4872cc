/*
 * Parses with the invariant culture and keeps only year, month and day. Writing formats just
 * those, again with the invariant culture, so the result never depends on the machine's locale.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a calendar date, written "yyyy-MM-dd"; the time of a longer wire value is dropped.
    /// </summary>
    internal class DatePropertyConverter : SingleValuePropertyConverter<Date, string>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref Date item)
        {
            DateTime value;
            // On failure, false is returned after a warning and the item is left untouched.
            if (!DateTime.TryParse(wireProtocolValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                TraceTopics.Configuration.warning("Could not parse Date value from server. Value: {}", wireProtocolValue);
                return false;
            }

            item = new Date(value.Year, value.Month, value.Day);
            return true;
        }

        protected override string ItemToWireProtocol(Date item)
        {
            // A null date is written as empty text.
            return item == null ? string.Empty : item.DateValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
