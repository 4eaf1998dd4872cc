/*
 * Reads and writes object references. The static Impl methods hold the logic so that collection
 * and composite converters reuse it on their own fields. An empty value reads as
 * ConfigurationId.None and a null reference writes as empty text, so both ends agree.
 */
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts a reference to a configuration object: the value is its id, the display_name
    /// attribute its display name. No value reads as <see cref="ConfigurationId.None"/>.
    /// </summary>
    internal class ConfigurationIdPropertyConverter : SingleValuePropertyConverter<ConfigurationId, string>
    {
        public override ConfigurationId GetDefaultValue()
        {
            return ConfigurationId.None;
        }

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref ConfigurationId item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, out item);
        }

        protected override string ItemToWireProtocol(ConfigurationId item)
        {
            return ItemToWireProtocolImpl(item);
        }

        /// <summary>
        /// Always returns true, so callers may ignore the result. A non-empty display_name
        /// attribute is attached to the id; otherwise the id is built alone.
        /// </summary>
        internal static bool WireProtocolToItemImpl(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out ConfigurationId item)
        {
            if (string.IsNullOrEmpty(wireProtocolValue))
            {
                item = ConfigurationId.None;
                return true;
            }

            // A null navigator means no display name is read.
            string displayName = valueNodeForAttributes == null
                ? string.Empty
                : valueNodeForAttributes.GetAttribute(WireProtocolHelpers.ValueNodeDisplayNameAttributeName, string.Empty);
            item = string.IsNullOrEmpty(displayName)
                ? new ConfigurationId(wireProtocolValue)
                : new ConfigurationId(wireProtocolValue, displayName);
            return true;
        }

        internal static string ItemToWireProtocolImpl(ConfigurationId item)
        {
            return item == null ? string.Empty : item.Id;
        }
    }
}
