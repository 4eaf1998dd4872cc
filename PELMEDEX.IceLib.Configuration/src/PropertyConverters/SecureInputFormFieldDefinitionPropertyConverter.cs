/*
 * Converts a SecureInputFormFieldDefinition to and from one wire string holding two pipe-separated
 * components, Id then DisplayName. The conversion lives in public static Impl methods, so the
 * collection converter can reuse them for each item. The protected overrides only delegate to
 * those methods.
 */
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class SecureInputFormFieldDefinitionPropertyConverter : SingleValuePropertyConverter<SecureInputFormFieldDefinition, string>
    {
        // Constants
        private const string _DelimiterWireValue = "|";

        // Static Methods
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, 
															      ref SecureInputFormFieldDefinition item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        /// <summary>
        /// Any number of components other than two, such as "id" alone or "a|b|c", logs a warning
        /// and leaves item null. The method returns true in both cases, so a caller learns of a
        /// malformed value only from the null item.
        /// </summary>
        public static bool WireProtocolToItemImpl(string wireProtocolValue,XPathNavigator valueNodeForAttributes, ref SecureInputFormFieldDefinition item)
        {
            item = null;
            string[] definitionComponents = WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, _DelimiterWireValue);

            if (definitionComponents.Length != 2)
            {
                // Display and Id are required
                TraceTopics.Configuration.warning("A secure input form field definition consists of an Id and DisplayName.  At least one is missing.");
            }
            else
            {
                // Order matters and is set according to the wire value.  Be sure to check the wire protocol if something breaks.
                item = new SecureInputFormFieldDefinition(
                    definitionComponents[0],
                    definitionComponents[1]
                );
            }

            return true;
        }

        protected override string ItemToWireProtocol(SecureInputFormFieldDefinition item)
        {
            return ItemToWireProtocolImpl(item);
        }

        /// <summary>
        /// item must not be null. For example, Id "f1" and DisplayName "Name" give "f1|Name", and
        /// splitting that string gives the two components the reader expects.
        /// </summary>
        public static string ItemToWireProtocolImpl(SecureInputFormFieldDefinition item)
        {
            string wireValue =
                item.Id + _DelimiterWireValue + item.DisplayName;

            return wireValue;
        }
    }
}
