/*
 * Turns a property element's attribute children into a case-insensitive dictionary and back.
 * Reading starts from a fresh default dictionary and fills it one child at a time; writing emits
 * one attribute element per entry. Two further forms serve other consumers: a pipe-joined
 * name=value string for filters, and the bare list of values for validation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts an object's custom attributes. Each attribute is an element
    /// &lt;attribute name="..."&gt;&lt;value&gt;...&lt;/value&gt;&lt;/attribute&gt; inside the
    /// property element; names are matched ignoring case.
    /// </summary>
    internal class CustomAttributesPropertyConverter : IPropertyConverter<IDictionary<string, string>>
    {
        private const string _AttributeNodeName = "attribute";
        private const string _NameAttributeName = "name";
        private const string _ValueNodeName = "value";

        /// <summary>
        /// Returns a new dictionary on each call, so callers never share one. The ignore-case
        /// comparer makes "Color" and "color" the same key.
        /// </summary>
        public IDictionary<string, string> GetDefaultValue()
        {
            return new PropertyValueDictionary<string, string>(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
        }

        public IDictionary<string, string> ConvertValueFromWire(XPathNavigator valueContainer, out bool defined)
        {
            IDictionary<string, string> value = GetDefaultValue();
            // Always reported as defined, even with no container, in which case an empty
            // dictionary comes back.
            defined = true;

            if (valueContainer == null)
            {
                return value;
            }

            XPathNodeIterator children = valueContainer.SelectChildren(_AttributeNodeName, string.Empty);
            while (children.MoveNext())
            {
                XPathNavigator attributeNode = children.Current;
                string name = attributeNode.GetAttribute(_NameAttributeName, string.Empty);
                // Nameless elements are skipped with a warning instead of failing the whole
                // property.
                if (string.IsNullOrEmpty(name))
                {
                    TraceTopics.Configuration.warning("Custom attribute without a name. Value: {}", attributeNode.OuterXml);
                    continue;
                }

                XPathNavigator valueNode = attributeNode.SelectSingleNode(_ValueNodeName);
                // Using the indexer rather than Add lets a repeated name replace the earlier
                // value. A missing value child gives empty text.
                value[name] = valueNode != null ? valueNode.Value : string.Empty;
            }

            return value;
        }

        public void ConvertValueToWire(XmlWriter xmlWriter, IDictionary<string, string> value)
        {
            foreach (KeyValuePair<string, string> attribute in value)
            {
                xmlWriter.WriteStartElement(_AttributeNodeName);
                xmlWriter.WriteAttributeString(_NameAttributeName, attribute.Key);
                // A null value is written as an empty element, so it reads back as empty text, not
                // null.
                xmlWriter.WriteElementString(_ValueNodeName, attribute.Value ?? string.Empty);
                xmlWriter.WriteEndElement();
            }
        }

        public string ConvertValueToFilterValue(IDictionary<string, string> value)
        {
            var pairs = new List<string>();
            foreach (KeyValuePair<string, string> attribute in value)
            {
                pairs.Add(attribute.Key + "=" + attribute.Value);
            }
            // For example, Color=red and Size=2 give "Color=red|Size=2", in the dictionary's
            // enumeration order.
            return string.Join("|", pairs.ToArray());
        }

        public string ConvertValueToValidatableWireProtocolValue(IDictionary<string, string> value)
        {
            // Validated attribute by attribute, through the multi-value method below.
            return null;
        }

        /// <summary>
        /// Only the values are returned; names take no part in validation.
        /// </summary>
        public ReadOnlyCollection<string> ConvertValueToValidatableWireProtocolValues(IDictionary<string, string> values)
        {
            return new List<string>(values.Values).AsReadOnly();
        }
    }
}
