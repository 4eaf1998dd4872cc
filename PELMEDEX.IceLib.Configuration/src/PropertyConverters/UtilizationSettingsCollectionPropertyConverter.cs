/*
 * Reads and writes per-media-type utilization entries as three pipe-delimited fields: media type,
 * utilization and max assignable. The media type text is handled by a
 * MediaTypeCollectionPropertyConverter instance held by this converter.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class UtilizationSettingsCollectionPropertyConverter : CollectionPropertyConverter<UtilizationSettings>
    {
        private const string DefaultWireValue = "";
        private const string DelimiterWireValue = "|";
        private MediaTypeCollectionPropertyConverter _MediaTypeConverter = new MediaTypeCollectionPropertyConverter();

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out UtilizationSettings item)
        {
            var result = false;
            item = null;

            var parts = WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, DelimiterWireValue);
            // Only exactly three parts are accepted; any other count returns false with item null.
            if (parts.Length != 3)
            {
                TraceTopics.Configuration.warning("A utilization must have three values... media type, percent utilization and max assignable. Something is wrong. Count='{}'", parts.Length);
            }

            if (parts.Length == 3)
            {
                MediaType mediaType;
                _MediaTypeConverter.WireToMediaType(parts[0].Trim(), out mediaType);

                // Convert.ToInt32 throws on non-numeric text, so a malformed number raises an
                // exception instead of returning false.
                item = new UtilizationSettings(mediaType, Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]));
                result = true;
            }

            return result;    
        }

        protected override string ItemToWireProtocol(UtilizationSettings item)
        {
            // Index 0 in the format is the delimiter, so the fields come out as
            // media|utilization|max with no trailing delimiter, such as "<media>|80|3".
            return string.Format("{1}{0}{2}{0}{3}", DelimiterWireValue, _MediaTypeConverter.MediaTypeToWire(item.MediaType), item.Utilization, item.MaxAssignable);
        }
    }
}
