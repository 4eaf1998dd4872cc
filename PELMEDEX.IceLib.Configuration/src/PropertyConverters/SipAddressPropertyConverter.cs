/*
 * Converts a SipAddress to and from its string form. The logic sits in public static Impl methods,
 * which the overrides call and which need no instance.
 */
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class SipAddressPropertyConverter : SingleValuePropertyConverter<SipAddress, string>
    {
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref SipAddress item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        /// <summary>
        /// Always returns true. Any parse problem is left to SipAddress.ParseSipAddress, and the
        /// attribute navigator is not used.
        /// </summary>
        public static bool WireProtocolToItemImpl(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref SipAddress item)
        {
            item = SipAddress.ParseSipAddress(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(SipAddress item)
        {
            return ItemToWireProtocolImpl(item);
        }

        /// <summary>
        /// The wire form is whatever SipAddress.ToString returns.
        /// </summary>
        public static string ItemToWireProtocolImpl(SipAddress item)
        {
            return item.ToString();
        }
    }
}
