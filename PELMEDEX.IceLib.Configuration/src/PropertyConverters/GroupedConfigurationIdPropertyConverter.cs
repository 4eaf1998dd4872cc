/*
 * Parses a configuration id that may name all items, all items in one group, all groups, or a
 * single item. It builds a GroupedConfigurationId that records the raw id, the optional
 * display_name attribute, a group type and a grouping kind. The static Impl methods are shared
 * with the collection converter. Writing emits only the raw id, so the display name is not sent
 * back.
 */
using System.Text.RegularExpressions;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class GroupedConfigurationIdPropertyConverter :
        SingleValuePropertyConverter<GroupedConfigurationId, string>
    {
        #region Variables

        private const string AllGroups = "[All Groups]";
        private static readonly Regex AllRegex = new Regex(@"^\[\[All\]\]$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        /// <summary>
        /// Matches "[[All]" followed by at least one character and a closing bracket, for example
        /// "[[All]Sales]". "[[All]]" is too short for this pattern and matches only AllRegex. Both
        /// patterns ignore case.
        /// </summary>
        private static readonly Regex AllGroupRegex = new Regex(@"^\[\[All\].+\]$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        #endregion

        public override GroupedConfigurationId GetDefaultValue()
        {
            return GroupedConfigurationId.None;
        }

        #region IPropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref GroupedConfigurationId item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        protected override string ItemToWireProtocol(GroupedConfigurationId item)
        {
            return ItemToWireProtocolImpl(item);
        }

        public static bool WireProtocolToItemImpl(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref GroupedConfigurationId item)
        {
            var parsedFromWireValue = false;
            // Null or empty input returns false with item set to None, which is also the value
            // GetDefaultValue gives.
            item = GroupedConfigurationId.None;

            if (string.IsNullOrEmpty(wireProtocolValue) == false)
            {
                var id = wireProtocolValue;
                var displayName = valueNodeForAttributes.GetAttribute("display_name", string.Empty);

                if (string.IsNullOrEmpty(displayName))
                {
                    item = new GroupedConfigurationId(id, GetGroupType(id), GetGrouping(id));
                    parsedFromWireValue = true;
                }
                else
                {
                    item = new GroupedConfigurationId(id, displayName, GetGroupType(id), GetGrouping(id));
                    parsedFromWireValue = true;
                }
            }

            return parsedFromWireValue;
        }

        /// <summary>
        /// Examples: "[[All]Sales]" gives "Sales", "[[All]]" gives an empty string, "[All Groups]"
        /// is kept as it is, and "[Sales]" or "Sales" gives "Sales".
        /// </summary>
        private static string GetGroupType(string id)
        {
            var trimmedId = id.Trim();

            if (AllGroupRegex.IsMatch(trimmedId))
            {
                return trimmedId.Replace("[[All]", string.Empty).Replace("]", string.Empty);
            }

            if (AllRegex.IsMatch(trimmedId))
            {
                return string.Empty;
            }

            // The comparison is ordinal, so the all-groups marker must match its case exactly,
            // unlike the regex forms.
            if (string.CompareOrdinal(AllGroups, trimmedId) == 0)
            {
                return trimmedId;
            }

            return trimmedId.Replace("[", string.Empty).Replace("]", string.Empty);
        }

        /// <summary>
        /// Checks the cases in the order All, Group, AllGroups, then Single. "[[All]]" is All,
        /// "[[All]Sales]" is Group, "[All Groups]" is AllGroups, and anything else, such as
        /// "Sales", is Single.
        /// </summary>
        private static ConfigurationIdGrouping GetGrouping(string id)
        {
            if (AllRegex.IsMatch(id))
            {
                return ConfigurationIdGrouping.All;
            }

            if (AllGroupRegex.IsMatch(id))
            {
                return ConfigurationIdGrouping.Group;
            }

            if (string.CompareOrdinal(AllGroups, id) == 0)
            {
                return ConfigurationIdGrouping.AllGroups;
            }

            return ConfigurationIdGrouping.Single;
        }

        public static string ItemToWireProtocolImpl(GroupedConfigurationId item)
        {
            // Returns the id exactly as it was received, so a parsed value writes back its
            // original text.
            return item.Id;
        }
        #endregion
    }
}
