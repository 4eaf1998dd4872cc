using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a MultiLanguageString value
    /// </summary>
    class MultiLanguageStringPropertyConverter : IPropertyConverter<MultiLanguageString>
    {
        /// <summary>
        /// Returns the default value.
        /// </summary>
        public MultiLanguageString GetDefaultValue()
        {
            return new MultiLanguageString();
        }

        /// <summary>
        /// Converts the value from wire.
        /// </summary>
        /// <param name="valueContainer">The value container.</param>
        /// <param name="defined">if set to <c>true</c> [defined].</param>
        public MultiLanguageString ConvertValueFromWire(XPathNavigator valueContainer, out bool defined)
        {
            // The result stays the default even when the container is null, has no value children
            // or fails to parse, and defined is still reported as true in every case.
            var retVal = GetDefaultValue();
            defined = true;
            
            if (valueContainer != null)
            {
                try
                {
                    var valueIterator = valueContainer.SelectChildren(@"value", string.Empty);
                    var items = new Collection<KeyValuePair<string, string>>();
                    var defaultVal = string.Empty;
                    // With no value children the default instance is kept rather than building one
                    // from an empty default text and an empty item list.
                    if (valueIterator.Count > 0)
                    {
                        while (valueIterator.MoveNext())
                        {
                            var valueNavigator = valueIterator.Current;
                            // Skipping a null current node keeps one bad entry from abandoning the
                            // items already read.
                            if (valueNavigator == null)
                                continue;

                            var language = valueNavigator.GetAttribute("language", string.Empty);
                            var val = valueNavigator.Value;

                            // A value element without a language attribute, or with an empty one,
                            // is the default text; if several appear, the last one wins.
                            if (string.IsNullOrEmpty(language))
                                defaultVal = val;
                            else
                            {
                                try
                                {
                                    // A failure here is logged and only this item is dropped, so
                                    // the rest of the values are still read.
                                    items.Add(new KeyValuePair<string, string>(language, val));
                                }
                                catch (Exception e)
                                {
                                    TraceTopics.Configuration.exception(e, "Unknown value for MultiLanguageString item. Not adding. Value: {}", val);
                                }
                            }                            
                        }

                        retVal = new MultiLanguageString(defaultVal, items);
                    }
                }
                catch (Exception e)
                {
                    // Any parse failure leaves the default instance in place, so a partial list
                    // read so far is discarded.
                    TraceTopics.Configuration.exception(e, "Could not parse MultiLanguageString value from server. Value: {}", valueContainer.OuterXml);
                }
            }

            return retVal;
        }


        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="value">The value.</param>
        public void ConvertValueToWire(XmlWriter xmlWriter, MultiLanguageString value)
        {
            // The default text is always written first, as a value element without a language
            // attribute, matching how the reader tells it apart.
            xmlWriter.WriteStartElement("value");
            xmlWriter.WriteString(value.DefaultValue);
            xmlWriter.WriteEndElement();

            foreach (var item in value.Items)
            {
                var wireProtocolVal = ItemToWireProtocol(item);

                xmlWriter.WriteStartElement("value");
                xmlWriter.WriteAttributeString("language", string.Empty, item.Key);
                xmlWriter.WriteString(wireProtocolVal);
                xmlWriter.WriteEndElement();
            }

            // Removed items are written with is_deleted set to true so the server can drop those
            // languages; the reader above does not check this attribute.
            foreach (var removedItem in value.RemovedItems)
            {
                var wireProtocolVal = ItemToWireProtocol(removedItem);

                xmlWriter.WriteStartElement("value");
                xmlWriter.WriteAttributeString("language", string.Empty, removedItem.Key);
                xmlWriter.WriteAttributeString("is_deleted", string.Empty, "true");
                xmlWriter.WriteString(wireProtocolVal);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Converts the value to filter value.
        /// </summary>
        /// <param name="value">The value.</param>
        public string ConvertValueToFilterValue(MultiLanguageString value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Converts the value to validatable wire protocol value.
        /// </summary>
        /// <param name="value">The value.</param>
        public string ConvertValueToValidatableWireProtocolValue(MultiLanguageString value)
        {
            // Returning null here and in the plural form below means this type supplies no
            // validatable wire value.
            return null;
        }

        /// <summary>
        /// Converts the value to validatable wire protocol values.
        /// </summary>
        /// <param name="values">The values.</param>
        public ReadOnlyCollection<string> ConvertValueToValidatableWireProtocolValues(MultiLanguageString values)
        {
            return null;
        }

        /// <summary>
        /// Converts the wire protocol to item.
        /// </summary>
        /// <param name="valueNodeForAttributes">The value node for attributes.</param>
        /// <param name="item">The item.</param>
        public bool WireProtocolToItem(XPathNavigator valueNodeForAttributes, out KeyValuePair<string, string> item)
        {
            // Always reports failure; items are read inline in ConvertValueFromWire instead.
            item = new KeyValuePair<string,string>();
            return false;
        }

        /// <summary>
        /// Items to wire protocol.
        /// </summary>
        /// <param name="item">The item.</param>
        public string ItemToWireProtocol(KeyValuePair<string, string> item)
        {
            return item.Value;
        }
    }
}
