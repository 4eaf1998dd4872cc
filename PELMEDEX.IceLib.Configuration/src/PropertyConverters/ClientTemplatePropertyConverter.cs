/*
 * Parses a pipe-delimited client template from the server into a ClientTemplate holding an id, an
 * optional display name, HTML source and a publish time. The instance overrides forward to public
 * static Impl methods, so other code can reuse the same parsing. Reading splits the wire text and
 * builds the id from the first segment plus the node's display_name attribute. It then restores
 * encoded pipes in the HTML and turns the third segment, seconds since the Unix epoch, into a UTC
 * DateTime. Writing yields an empty string.
 */
using System;
using System.Globalization;
using System.Xml.XPath;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class ClientTemplatePropertyConverter :
        SingleValuePropertyConverter<DataTypes.ClientTemplate, string>
    {
        private const string _DelimiterWireValue = "|";
        /// <summary>
        /// A literal pipe inside the HTML segment arrives as this token so that it does not split
        /// the value; parsing turns it back into a pipe after the split.
        /// </summary>
        private const string _SerializedDelimiterWireValue = "&pipe;";
        /// <summary>
        /// The Unix epoch in UTC. Because the seconds are parsed as an Int32, the publish times it
        /// can reach run from December 1901 to January 2038.
        /// </summary>
        private static DateTime _JanuaryFirst = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);

        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref DataTypes.ClientTemplate item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        public static bool WireProtocolToItemImpl(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref DataTypes.ClientTemplate item)
        {
            bool parsedFromWireValue = false;

            string[] splitValue = DataTypes.WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, _DelimiterWireValue);

            // With fewer than three segments this warning is logged, and the else branch below
            // logs a second one. False is returned and item is left as it was passed in.
            if (splitValue.Length < 3)
            {
                TraceTopic.Configuration.warning("A client template must have three values: id, date last published and application id. At least one is missing. Count='{}'", splitValue.Length);
            }

            if (splitValue.Length >= 3)
            {
                string id = splitValue[0].Trim();
                // valueNodeForAttributes is dereferenced here, so it must be non-null whenever the
                // value has at least three segments.
                string displayName = valueNodeForAttributes.GetAttribute("display_name", String.Empty);

                ConfigurationId configId = (String.IsNullOrEmpty(displayName) ? new ConfigurationId(id) :
                                                                                new ConfigurationId(id, displayName));

                // Example: the segments "abc", "<p>a&pipe;b</p>" and "60" give id "abc", HTML
                // "<p>a|b</p>" and a publish time of 00:01:00 UTC on 1 January 1970. Segments
                // after the third are ignored.
                string htmlSource = splitValue[1].Replace(_SerializedDelimiterWireValue, _DelimiterWireValue);

                int totalSeconds;
                // A non-numeric or out-of-range count returns false without a warning and leaves
                // item untouched. NumberStyles.Integer allows a sign and surrounding whitespace.
                if (Int32.TryParse(splitValue[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out totalSeconds))
                {
                   DateTime datePublished = _JanuaryFirst.AddSeconds(totalSeconds);

                    item = new DataTypes.ClientTemplate(configId, htmlSource, datePublished);

                    parsedFromWireValue = true;
                }
            }
            else
            {
                TraceTopic.Configuration.warning("Could not parse ClientTemplate value from server. Value: {}", wireProtocolValue);
            }

            return parsedFromWireValue;
        }

        protected override string ItemToWireProtocol(DataTypes.ClientTemplate item)
        {
            return ItemToWireProtocolImpl(item);
        }

        public static string ItemToWireProtocolImpl(DataTypes.ClientTemplate item)
        {
            return string.Empty;
        }
        #endregion
    }
}
