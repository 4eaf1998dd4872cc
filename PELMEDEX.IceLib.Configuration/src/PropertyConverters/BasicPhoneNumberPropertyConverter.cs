/*
 * Splits the wire value at pipes into number, extension and auto-dial flag. Escaped pipes in the
 * first two fields are restored only after the split, so they never cause one; writing escapes
 * them before joining. Missing trailing fields are tolerated on read.
 */
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a phone number with its extension, written "number|extension|1" where the last
    /// field says whether the extension is dialed automatically ("1") or not ("0"). A pipe inside
    /// a field travels as "&amp;pipe;".
    /// </summary>
    internal class BasicPhoneNumberPropertyConverter : SingleValuePropertyConverter<BasicPhoneNumber, string>
    {
        private const string _DelimiterWireValue = "|";
        private const string _SerializedDelimiterWireValue = "&pipe;";

        /// <summary>
        /// Returns false only when the split yields no fields; otherwise an item is always built.
        /// </summary>
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref BasicPhoneNumber item)
        {
            string[] parts = WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, _DelimiterWireValue);
            if (parts.Length == 0)
            {
                return false;
            }

            string number = parts[0].Replace(_SerializedDelimiterWireValue, _DelimiterWireValue);
            string extension = parts.Length > 1 ? parts[1].Replace(_SerializedDelimiterWireValue, _DelimiterWireValue) : string.Empty;
            // Only a trimmed "1" counts as true. "0", "true" or an absent third field all give
            // false.
            bool dialExtensionAutomatically = parts.Length > 2 && parts[2].Trim() == "1";
            // A value with fewer than three fields still loads; the note only goes to the trace.
            if (parts.Length < 3)
            {
                TraceTopics.Configuration.note("Phone number value without all three fields. Value: {}", wireProtocolValue);
            }

            item = new BasicPhoneNumber(number, extension, dialExtensionAutomatically);
            return true;
        }

        /// <summary>
        /// Null fields are written as empty text. For example, Number "100" with no extension and
        /// no auto-dial produces "100||0".
        /// </summary>
        protected override string ItemToWireProtocol(BasicPhoneNumber item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            return (item.Number ?? string.Empty).Replace(_DelimiterWireValue, _SerializedDelimiterWireValue)
                + _DelimiterWireValue
                + (item.Extension ?? string.Empty).Replace(_DelimiterWireValue, _SerializedDelimiterWireValue)
                + _DelimiterWireValue
                + (item.DialExtensionAutomatically ? "1" : "0");
        }
    }
}
