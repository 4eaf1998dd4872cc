/*
 * Converts a StructuredParameter to and from one pipe-delimited wire string: the name, the
 * parameter type name, the value count, then the values. A pipe inside the name or inside a
 * non-encrypted value is written as "&pipe;" and restored on reading. Encrypted values instead go
 * through the shared StringProcessor: ApplyFormatting when written and RemoveFormatting when read.
 * The work is done in public static Impl methods, which the collection converter also calls for
 * each item.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class StructuredParameterPropertyConverter : SingleValuePropertyConverter<StructuredParameter, string>
    {
        // Constants
        private const string _DelimiterWireValue = "|";
        /// <summary>
        /// Escape written for a "|" inside the name or inside a non-encrypted value, so splitting
        /// on the delimiter does not cut that text apart. Reading reverses it with the opposite
        /// Replace.
        /// </summary>
        private const string _SerializedDeliminator = "&pipe;";

        /// <summary>
        /// Reading compares these type names ignoring case; writing always uses these exact
        /// spellings.
        /// </summary>
        private const string _EncryptedParameterType = "Secrets";
        private const string _MultiStringParameterType = "Multi String";
        private const string _StringParameterType = "String";

        /// <summary>
        /// A single processor is obtained when the class is first initialized and shared by all
        /// calls. It is used only for Encrypted values.
        /// </summary>
        private static readonly StringProcessor _StringProcessor = ConfigurationManager.GetStringProcessor();

        // Static Methods
        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes,
																	 ref StructuredParameter item)
        {
            return WireProtocolToItemImpl(wireProtocolValue, valueNodeForAttributes, ref item);
        }

        /// <summary>
        /// Example: "Mode|String|2|a&amp;pipe;b|c" gives five components. The name is "Mode", the
        /// type is String, the count is 2, and components 3 and 4 become the values "a|b" and "c".
        /// </summary>
        public static bool WireProtocolToItemImpl(string wireProtocolValue,XPathNavigator valueNodeForAttributes, ref StructuredParameter item)
        {
            bool retVal = false;
            item = null;
            string[] paramComponents = WireProtocolHelpers.SplitDelimitedString(wireProtocolValue, _DelimiterWireValue);

            if (paramComponents.Length < 3)
            {
                // Name, Type, and Count are required (but values are optional)
                TraceTopics.Configuration.warning(
                    "A structured parameter must have 4 values the name, type, value count, " +
                    "and the values. At least one is missing. Count='{}'",paramComponents.Length);
            }
            // Only four or more components build an item. With fewer, item stays null and false is
            // returned. ItemToWireProtocolImpl ends a parameter with no values with an extra
            // delimiter, as in "P|String|0|", so its string still carries a fourth, empty
            // component.
            if (paramComponents.Length >= 4)
            {
                // Order matters and is set according to the wire value.  Be sure to check the wire protocol if something breaks.
                string name = paramComponents[0].Replace(_SerializedDeliminator, _DelimiterWireValue);

                StructuredParameterType paramType = ToStructuredParameterType(paramComponents[1]);
                string valueCount = paramComponents[2];

                List<string> values = new List<string>();
                int count;
                // A count that does not parse leaves count at 0, so no values are read and the
                // item gets an empty list.
                int.TryParse(valueCount, out count);

                // Reads the count values starting at index 3. Components after index count + 2 are
                // ignored.
                for (int i = 3; i < count+3; i++)
                {
                    string value = paramComponents[i];

                    // Encrypted values are never unescaped, and only non-empty ones go through
                    // RemoveFormatting. An empty encrypted value is kept as the empty string.
                    if (!string.IsNullOrEmpty(value) && paramType == StructuredParameterType.Encrypted)
                    {
                        value = _StringProcessor.RemoveFormatting(value);
                    }

                    if (paramType != StructuredParameterType.Encrypted)
                    {
                        value = value.Replace(_SerializedDeliminator, _DelimiterWireValue);
                    }

                    values.Add(value);
                }
                

                item = new StructuredParameter(name, paramType, values);
                retVal = true;
            }

            return retVal;
        }

        protected override string ItemToWireProtocol(StructuredParameter item)
        {
            return ItemToWireProtocolImpl(item);
        }

        /// <summary>
        /// Builds the name, type and count with the invariant culture, then appends each value
        /// after its own leading delimiter. Example: name "A|B", type MultiString and values "x"
        /// and "y|z" give "A&amp;pipe;B|Multi String|2|x|y&amp;pipe;z".
        /// </summary>
        public static string ItemToWireProtocolImpl(StructuredParameter item)
        {
            StringBuilder wireValue = new StringBuilder();

            wireValue.AppendFormat(CultureInfo.InvariantCulture,"{0}{1}{2}{1}{3}{4}",
                item.Name.Replace(_DelimiterWireValue, _SerializedDeliminator),
                _DelimiterWireValue,
                ToStructuredParameterTypeString(item.ParameterType),
                item.Values.Count,
                (item.Values.Count == 0) ? _DelimiterWireValue : string.Empty);
					

            // An Encrypted value is formatted but not escaped. A value of any other type is
            // escaped but not formatted, which mirrors what the reader undoes.
            foreach (string v in item.Values)
            {
                string val = v;
                if (item.ParameterType != StructuredParameterType.Encrypted)
                {
                    val = v.Replace(_DelimiterWireValue, _SerializedDeliminator);
                }
                if (item.ParameterType == StructuredParameterType.Encrypted)
                {
                    val = _StringProcessor.ApplyFormatting(val);
                }

                wireValue.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}",
                        _DelimiterWireValue, val);
            }

            return wireValue.ToString();
        }

        /// <summary>
        /// The comparison is case-insensitive with the invariant culture, so "secrets" or "MULTI
        /// STRING" are accepted. Any other string, including an empty one, gives None.
        /// </summary>
        private static StructuredParameterType ToStructuredParameterType(string value)
        {
            if (string.Compare(value, _EncryptedParameterType, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return StructuredParameterType.Encrypted;
            }
            if (string.Compare(value, _MultiStringParameterType, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return StructuredParameterType.MultiString;
            }
            if (string.Compare(value, _StringParameterType, System.StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return StructuredParameterType.String;
            }
            return StructuredParameterType.None;
        }

        /// <summary>
        /// None and any other unlisted value are written as the empty string, which
        /// ToStructuredParameterType reads back as None.
        /// </summary>
        private static string ToStructuredParameterTypeString(StructuredParameterType parameterType)
        {
            switch(parameterType)
            {
                case StructuredParameterType.Encrypted:
                    return _EncryptedParameterType;
                case StructuredParameterType.MultiString:
                    return _MultiStringParameterType;
                case StructuredParameterType.String:
                    return _StringParameterType;
                default:
                    return string.Empty;
            }
        }
    }
}
