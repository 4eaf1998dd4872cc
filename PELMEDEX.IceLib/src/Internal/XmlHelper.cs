using System;
using System.Globalization;
using System.Xml;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Reads attribute and element values from the library's XML cache files, falling back to a
    /// default where a value is missing or cannot be read.
    /// </summary>
    internal static class XmlHelper
    {
        /// <summary>Reads an Int32 written with the invariant culture.</summary>
        public static readonly Func<string, int> IntValueConverter =
            value => int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);

        /// <summary>Reads an XML boolean ("true", "false", "1" or "0").</summary>
        public static readonly Func<string, bool> BooleanValueConverter = XmlConvert.ToBoolean;

        /// <summary>Reads a DateTime written as the invariant text of <see cref="DateTime.ToBinary"/>.</summary>
        public static readonly Func<string, DateTime> DateTimeFromBinaryValueConverter =
            value => DateTime.FromBinary(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));

        /// <summary>
        /// Returns the value of the node's attribute, or null when the node or the attribute is
        /// missing.
        /// </summary>
        public static string TryReadAttribute(XmlNode node, string attributeName)
        {
            if (node == null || node.Attributes == null)
            {
                return null;
            }
            XmlAttribute attribute = node.Attributes[attributeName];
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// Returns the converted value of the node's attribute, or <paramref name="defaultValue"/>
        /// when it is missing or the converter cannot read it.
        /// </summary>
        public static T TryReadAttribute<T>(XmlNode node, string attributeName, Func<string, T> converter, T defaultValue)
        {
            return Convert(TryReadAttribute(node, attributeName), converter, defaultValue);
        }

        /// <summary>
        /// Returns the text of the node, or null when the node is missing.
        /// </summary>
        public static string TryGetNodeValue(XmlNode node)
        {
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Returns the converted text of the node, or <paramref name="defaultValue"/> when the node
        /// is missing or the converter cannot read its text.
        /// </summary>
        public static T TryGetNodeValue<T>(XmlNode node, Func<string, T> converter, T defaultValue)
        {
            return Convert(TryGetNodeValue(node), converter, defaultValue);
        }

        private static T Convert<T>(string value, Func<string, T> converter, T defaultValue)
        {
            if (value == null)
            {
                return defaultValue;
            }
            try
            {
                return converter(value);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                TraceTopics.Session.warning("Could not read the XML value '{}', using {}: {}", value, defaultValue, e.Message);
                return defaultValue;
            }
        }
    }
}
