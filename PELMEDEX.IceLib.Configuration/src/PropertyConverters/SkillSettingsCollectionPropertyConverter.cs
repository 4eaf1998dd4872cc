/*
 * Reads and writes skill assignments held as pipe-delimited id, proficiency and desire-to-use
 * values in a configuration collection. An optional display_name attribute from the value node is
 * attached to the id.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class SkillSettingsCollectionPropertyConverter : CollectionPropertyConverter<SkillSettings>
    {
        private const string DelimiterWireValue = "|";
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out SkillSettings item)
        {
            var result = false;
            item = null;
            var parts = WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, DelimiterWireValue);
            // At least three parts are required; any parts after the third are ignored.
            if (parts.Length < 3)
            {
                TraceTopics.Configuration.warning("A skill setting must have three values the id, proficiency, and desire to use. At least one is missing. Count='{}'", parts.Length);
            }

            if (parts.Length >= 3)
            {
                var objectId = parts[0].Trim();
                var displayName = valueNodeForAttributes.GetAttribute("display_name", string.Empty);
                ConfigurationId configId;
                if (string.IsNullOrEmpty(displayName))
                {
                    configId = new ConfigurationId(objectId);
                }
                else
                {
                    configId = new ConfigurationId(objectId, displayName);
                }

                // Convert.ToInt32 throws on non-numeric text, so a bad number raises an exception
                // instead of returning false; "id|50|80" gives proficiency 50 and desire 80.
                item = new SkillSettings(configId,
                                         Convert.ToInt32(parts[1]),
                                         Convert.ToInt32(parts[2]));
                result = true;
            }

            return result;
        }

        protected override string ItemToWireProtocol(SkillSettings item)
        {
            // Every value, the last included, is followed by the delimiter, so proficiency 50 and
            // desire 80 end the string as "|50|80|".
            return item.Id + DelimiterWireValue + item.Proficiency + DelimiterWireValue + item.DesireToUse + DelimiterWireValue;
        }
    }
}
