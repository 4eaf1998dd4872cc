using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converts CIC's string value wire protocol for Collections to and from configuration object property values.
    /// </summary>
    internal abstract class CollectionPropertyConverter<TItem>
        : IPropertyConverter<Collection<TItem>>
    {
        #region Overrided Methods
        /// <summary>
        /// Converts CIC's wire protocol value to an item.
        /// </summary>
        /// <param name="wireProtocolValue">The original value reported by CIC for the property.</param>
        /// <param name="valueNodeForAttributes">If there are attributes on the CIC wire protocol value, this XPathNavigator should be used to retrieve the attributes. You should only call MoveToAttribute. Checking elements, accessing anything else, not listed above is undefined behavior.</param>
        /// <param name="item">The converted value used by Icelib.</param>
        /// <returns>True if the value was handled, false if the value was not known, but it is acceptable to ignore.</returns>
        /// <exception cref="Exception">Will throw an exception if there are any unhandled problems converting the item.</exception>
        protected abstract bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, out TItem item);

        /// <summary>
        /// Converts an item to CIC's wire protocol value.
        /// </summary>
        /// <param name="item">Item to convert.</param>
        /// <returns>The CIC wire protocol value(s).</returns>
        /// <exception cref="Exception">Will throw an exception if there are any unhandled problems converting the item.</exception>
        protected abstract string ItemToWireProtocol(TItem item);

        /// <summary>
        /// Gets the default value for the property.
        /// </summary>
        /// <returns>The default value for the property.</returns>
        public Collection<TItem> GetDefaultValue()
        {
            // A new collection is returned on each call, so callers may change it without touching
            // shared state.
            return new PropertyValueCollection<TItem>();
        }

        /// <summary>
        /// Converts from CIC's wire protocol property value to an IceLib property value.
        /// </summary>
        /// <param name="valueContainer">The property containing the value. May be null.</param>
        /// <param name="defined"><b>True</b> if the value is defined in CIC, <b>false</b> if using the default value.</param>
        /// <returns>The IceLib property value.</returns>
        public Collection<TItem> ConvertValueFromWire(XPathNavigator valueContainer, out bool defined)
        {
            // Starts from an empty collection, so a null container or an unparseable value yields
            // an empty collection rather than null.
            Collection<TItem> value = GetDefaultValue();
            // This is true even when valueContainer is null; no path here sets it false.
            defined = true;

            // Does it exist on the server in its current form?
            if (valueContainer != null)
            {
                try
                {
                    // Only direct children named "value", with no namespace, are read. Any other
                    // children are ignored.
                    XPathNodeIterator children = valueContainer.SelectChildren("value", String.Empty);

                    if (0 < children.Count)
                    {
                        while (children.MoveNext())
                        {
                            XPathNavigator valueNode = children.Current;
                            string childValue = valueNode.Value;

                            try
                            {
                                TItem item;
                                // If the converter returns false, the item is dropped without any
                                // trace message.
                                if (WireProtocolToItem(childValue, valueNode, out item))
                                {
                                    value.Add(item);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A bad item is traced and skipped, so the rest of the collection
                                // still loads.
                                TraceTopics.Configuration.exception(ex, "Unknown value for {} property collection item. Not adding. Value: {}", typeof(TItem), childValue);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure outside a single item is traced, and the result keeps whatever
                    // items were added before it.
                    TraceTopics.Configuration.exception(ex, "Could not parse {} collection value from server. Value: {}", typeof(TItem), valueContainer.OuterXml);
                }
            }

            return value;
        }

        /// <summary>
        /// Converts from an IceLib property value to CIC's wire protocol.
        /// This value is used verbatim in an XML fragment to CIC.  You should
        /// use the XML APIs to produce well formed XML, and include only
        /// the output that you want to show up for the property.  In other words,
        /// the root element will be named for you, and the result of your XML
        /// will be used after the node, e.g. &lt;Property&gt;YOUR RESULT&lt;/Property&gt;.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to use to fill in the wire protocol value. It will be dealing with a string.</param>
        /// <param name="value">The IceLib property value.</param>
        public void ConvertValueToWire(XmlWriter xmlWriter, Collection<TItem> value)
        {
            // Writes one value element per item, in collection order; an empty collection writes
            // nothing.
            foreach (TItem item in value)
            {
                string valueString = ItemToWireProtocol(item);
                xmlWriter.WriteElementString("value", valueString);
            }
        }

        /// <summary>
        /// This method is for internal use by IceLib only.
        /// Converts from an IceLib internal property value to a string representing
        /// the value to use when filtering.
        /// </summary>
        /// <param name="value">The IceLib internal property value.</param>
        /// <returns>A string representing the value to use when filtering.</returns>
        public string ConvertValueToFilterValue(Collection<TItem> value)
        {
            // This relies on the collection's ToString; the item values do not appear in the
            // filter string.
            return value.ToString();
        }

        /// <summary>
        /// Converts from an IceLib property value to a single string wire protocol version of the value. 
        /// This value is not returned verbatim to CIC, and should be the actual CIC value. In XML, 
        /// the &lt; and &gt; characters are disallowed, for example, so they should be returned as 
        /// &amp;lt; &amp;gt; respectively. This value is used solely to validate the value of the 
        /// property.
        /// 
        /// If the property has multiple values on the wire protocol (already encoded into the XML), 
        /// ConvertValueToValidatableWireProtocolValue should return null, but 
        /// ConvertValueToValidatableWireProtocolValues should return enough values that when 
        /// concatenated, the result is the same as the returned wire protocol XML value. Validation 
        /// will only call one or the other of these methods, depending on the type of conversion 
        /// being done. There is a protocol adaptor for each.
        /// </summary>
        /// <param name="value">The IceLib property value.</param>
        public string ConvertValueToValidatableWireProtocolValue(Collection<TItem> value)
        {
            // Always null, because collection values are validated through the multi-value method
            // below.
            return null;
        }

        /// <summary>
        /// Converts from an IceLib property value to a collection of strings wire protocol version of the value.
        /// This value is not returned verbatim to CIC, and should be the actual CIC value.
        /// In XML, the &lt; and &gt; characters are disallowed, for example, so they should
        /// be returned as &amp;lt; &amp;gt; respectively. This value is used solely to validate the
        /// value of the property.
        /// 
        /// If the property has multiple values on the wire protocol (already encoded into the XML), 
        /// ConvertValueToValidatableWireProtocolValue should return null, but 
        /// ConvertValueToValidatableWireProtocolValues should return enough values that when concatenated,
        /// the result is the same as the returned wire protocol XML value. Validation will only call one
        /// or the other of these methods, depending on the type of conversion being done. There is a
        /// protocol adaptor for each.
        /// </summary>
        /// <param name="values">The IceLib property value.</param>
        public ReadOnlyCollection<string> ConvertValueToValidatableWireProtocolValues(Collection<TItem> values)
        {
            // Each item is converted with the same ItemToWireProtocol used for the XML output, so
            // validated values match what is sent.
            List<string> wireValues = new List<string>();
            foreach (TItem item in values )
            {
                string wireValue = ItemToWireProtocol(item);
                wireValues.Add(wireValue);
            }

            return wireValues.AsReadOnly();
        }
        #endregion
    }
}
