/*
 * Reads and writes routing table entries stored as pipe-delimited strings in a configuration
 * collection. On read, the value is split into fields and the destination id is paired with an
 * optional display_name attribute from the XML value node. The destination and substitution fields
 * are turned into enums by case-insensitive comparison. On write, the fields are joined in a fixed
 * order with the same delimiter. Both enum helpers fall back to None with a warning instead of
 * failing, so a read returns false only when the field count is wrong.
 */
using System;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class RoutingTableEntrySettingsCollectionPropertyConverter : CollectionPropertyConverter<RoutingTableEntrySettings>
    {
        private const char DelimiterWireValue = '|';
        private const string ReplaceValue = "Replace";
        private const string PrefixValue = "Prefix";
        private const string UserValue = "User";
        private const string WorkgroupValue = "Workgroup";
        private const string StationValue = "Station";
        private const string NoneValue = "None";

        /// <summary>
        /// Returns false and leaves item null unless the split yields exactly seven fields;
        /// otherwise it builds the entry and returns true.
        /// </summary>
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out RoutingTableEntrySettings item)
        {
            var result = false;
            item = null;

            // Only the whole value and the destination field are trimmed. Other fields are used as
            // they are, so " User" with a leading space does not match a destination type and
            // becomes None.
            var parts = wireProtocolValue.Trim().Split('|');
            if (parts.Length != 7)
            {
                TraceTopics.Configuration.warning("A routing table entry must have seven values the dnis, destination, destination type, description, and defer substitution. At least one is missing. Count='{}'", parts.Length);
            }

            if (parts.Length == 7)
            {
                var destination = parts[1].Trim();
                // XPathNavigator.GetAttribute returns an empty string when the attribute is
                // absent, which selects the id-only ConfigurationId.
                var displayName = valueNodeForAttributes.GetAttribute("display_name", string.Empty);
                var configId = string.IsNullOrEmpty(displayName)
                                         ? new ConfigurationId(destination)
                                         : new ConfigurationId(destination, displayName);

                // Field 0 is passed first, field 1 becomes the destination id and field 2 the
                // destination type; then fields 5, 3 and 4 (as substitution type) follow in that
                // order. Field 6 is not read.
                item = new RoutingTableEntrySettings(parts[0],
                                          configId,
                                          WireToDestinationType(parts[2]),
                                          parts[5],
                                          parts[3],
                                          WireToSubstitutionType(parts[4]));
                result = true;
            }
            else
            {
                // Logs the full raw value alongside the count warning above, so the malformed
                // entry can be found.
                TraceTopics.Configuration.warning("Received a value that does not contain all of the required routing table entry parts: {}.", wireProtocolValue);
            }

            return result;
        }

        /// <summary>
        /// Writes dnis, destination id, destination type, description and substitution type, each
        /// followed by the delimiter; a User destination with Prefix substitution ends in
        /// "|User|&lt;description&gt;|Prefix|".
        /// </summary>
        protected override string ItemToWireProtocol(RoutingTableEntrySettings item)
        {
            var result = item.Dnis + DelimiterWireValue
                    + item.Destination.Id + DelimiterWireValue
                    + RoutingTableDestinationTypeToWire(item.DestinationType) + DelimiterWireValue
                    + item.Description + DelimiterWireValue
                    + RoutingTableSubstitutionTypeToWire(item.SubstitutionType) + DelimiterWireValue;

            return result;
        }

        private static RoutingTableDestinationType WireToDestinationType(string wireProtocolValue)
        {
            RoutingTableDestinationType enumValue;

            // The comparison is ordinal and ignores case, so "user" and "USER" both match.
            if (string.Compare(wireProtocolValue, UserValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = RoutingTableDestinationType.User;
            }
            else if (string.Compare(wireProtocolValue, StationValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = RoutingTableDestinationType.Station;
            }
            else if (string.Compare(wireProtocolValue, WorkgroupValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = RoutingTableDestinationType.Workgroup;
            }
            else
            {
                // An unrecognised type degrades to None instead of rejecting the whole entry.
                TraceTopics.Configuration.warning("Read unknown value for RoutingTableDestinationType. Using RoutingTableDestinationType.None. Value:{}", wireProtocolValue);
                enumValue = RoutingTableDestinationType.None;
            }

            return enumValue;
        }

        private static string RoutingTableDestinationTypeToWire(RoutingTableDestinationType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case RoutingTableDestinationType.User:
                    wireProtocolValue = UserValue;
                    break;
                case RoutingTableDestinationType.Workgroup:
                    wireProtocolValue = WorkgroupValue;
                    break;
                case RoutingTableDestinationType.Station:
                    wireProtocolValue = StationValue;
                    break;
                // None and any unlisted value are written as "None". Reading that back matches
                // none of User, Station or Workgroup, so it returns None with a warning.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for RoutingTableDestinationType. Using '{}'. Value:{}", NoneValue, enumValue);
                    wireProtocolValue = NoneValue;
                    break;
            }

            return wireProtocolValue;
        }

        private static RoutingTableSubstitutionType WireToSubstitutionType(string wireProtocolValue)
        {
            RoutingTableSubstitutionType enumValue;

            if (string.Compare(wireProtocolValue, ReplaceValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = RoutingTableSubstitutionType.Replace;
            }
            else if (string.Compare(wireProtocolValue, PrefixValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = RoutingTableSubstitutionType.Prefix;
            }
            else if (string.IsNullOrEmpty(wireProtocolValue))
            {
                enumValue = RoutingTableSubstitutionType.None;
            }
            else
            {
                TraceTopics.Configuration.warning("Read unknown value for RoutingTableSubstitutionType. Using RoutingTableSubstitutionType.None. Value:{}", wireProtocolValue);
                enumValue = RoutingTableSubstitutionType.None;
            }

            return enumValue;
        }

        private static string RoutingTableSubstitutionTypeToWire(RoutingTableSubstitutionType enumValue)
        {
            string wireProtocolValue;

            switch (enumValue)
            {
                case RoutingTableSubstitutionType.Prefix:
                    wireProtocolValue = PrefixValue;
                    break;
                case RoutingTableSubstitutionType.Replace:
                    wireProtocolValue = ReplaceValue;
                    break;
                // None is written as an empty string, which the read side maps back to None
                // without a warning, so this pair round-trips quietly.
                case RoutingTableSubstitutionType.None:
                    wireProtocolValue = string.Empty;
                    break;
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for RoutingTableDestinationType. Using an empty string value. Value:{}", enumValue);
                    wireProtocolValue = string.Empty;
                    break;
            }

            return wireProtocolValue;
        }

    }
}
