/*
 * Reads and writes one property value as the text of a single value element, so subclasses only
 * supply the step between the parsed wire type and the item type. ConvertValueFromWire checks the
 * hasValue attribute, finds the value element, parses its text with TryParseWireText, then calls
 * WireProtocolToItem. Any failure along that path returns GetDefaultValue with defined set to
 * false. The written element, the filter text and the validatable values all come from
 * ItemToWireProtocol, so they always agree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Base of the converters for a property holding one value. On the wire the property element
    /// holds one value element whose text is the value (of type TWire before conversion); a
    /// property without a value carries hasValue="false" or no value element.
    /// </summary>
    internal abstract class SingleValuePropertyConverter<TItem, TWire> : IPropertyConverter<TItem>
    {
        #region Abstract Members

        /// <summary>
        /// item arrives preset to GetDefaultValue, and returning false discards whatever was
        /// written to it.
        /// </summary>
        protected abstract bool WireProtocolToItem(TWire wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TItem item);

        protected abstract string ItemToWireProtocol(TItem item);

        #endregion

        #region IPropertyConverter Members

        /// <summary>
        /// Subclasses override this to choose what an absent, unset or unreadable value becomes.
        /// </summary>
        public virtual TItem GetDefaultValue()
        {
            return default(TItem);
        }

        public TItem ConvertValueFromWire(XPathNavigator valueContainer, out bool defined)
        {
            TItem value = GetDefaultValue();
            defined = false;

            if (valueContainer == null)
            {
                return value;
            }

            // hasValue="FALSE" also matches because the comparison ignores case. A missing
            // attribute yields an empty string and does not match.
            if (string.Equals(valueContainer.GetAttribute(WireProtocolHelpers.ValueHasValueAttributeName, string.Empty),
                WireProtocolHelpers.ValueHasValueFalseAttributeValue, StringComparison.OrdinalIgnoreCase))
            {
                return value;
            }

            // Only the first value element is read; any further ones are ignored.
            XPathNavigator valueNode = valueContainer.SelectSingleNode(WireProtocolHelpers.ValueNodeName);
            if (valueNode == null)
            {
                return value;
            }

            // Value is the concatenated text of the element and all its descendants.
            string wireText = valueNode.Value;
            try
            {
                TWire wireValue;
                if (TryParseWireText(wireText, out wireValue))
                {
                    // Working on a copy keeps value at the default if the override writes to item
                    // and then returns false.
                    TItem item = value;
                    if (WireProtocolToItem(wireValue, valueNode, ref item))
                    {
                        value = item;
                        defined = true;
                    }
                }
                else
                {
                    TraceTopics.Configuration.warning("Could not parse {} value from server. Value: {}", typeof(TWire), wireText);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from WireProtocolToItem, and so from subclass conversions, end up
                // here and are only traced.
                TraceTopics.Configuration.exception(ex, "Could not convert {} value from server. Value: {}", typeof(TItem), wireText);
            }

            return value;
        }

        public void ConvertValueToWire(XmlWriter xmlWriter, TItem value)
        {
            xmlWriter.WriteElementString(WireProtocolHelpers.ValueNodeName, ItemToWireProtocol(value));
        }

        public string ConvertValueToFilterValue(TItem value)
        {
            return ItemToWireProtocol(value);
        }

        public string ConvertValueToValidatableWireProtocolValue(TItem value)
        {
            return ItemToWireProtocol(value);
        }

        public ReadOnlyCollection<string> ConvertValueToValidatableWireProtocolValues(TItem values)
        {
            // Always a one-item list, because a single value has exactly one wire form.
            return new List<string> { ItemToWireProtocol(values) }.AsReadOnly();
        }

        #endregion

        /// <summary>
        /// The text a query filter compares the item with.
        /// </summary>
        public string ItemToFilterValue(TItem item)
        {
            return ConvertValueToFilterValue(item);
        }

        /// <summary>
        /// Reads the value element's text as TWire, with the invariant culture. Bools are written
        /// "true"/"false" and also read from "1"/"0".
        /// </summary>
        protected virtual bool TryParseWireText(string wireText, out TWire wireValue)
        {
            object parsed;
            Type wireType = typeof(TWire);

            // Strings never fail: null text becomes empty, so an empty value element gives a
            // defined empty string.
            if (wireType == typeof(string))
            {
                parsed = wireText ?? string.Empty;
            }
            else if (string.IsNullOrEmpty(wireText))
            {
                wireValue = default(TWire);
                return false;
            }
            else if (wireType == typeof(bool))
            {
                // Trimming first lets " 1 " read as true. Any other text goes to bool.TryParse,
                // which accepts "True" or "false" in any case.
                string trimmed = wireText.Trim();
                if (trimmed == "1")
                {
                    parsed = true;
                }
                else if (trimmed == "0")
                {
                    parsed = false;
                }
                else
                {
                    bool boolValue;
                    if (!bool.TryParse(trimmed, out boolValue))
                    {
                        wireValue = default(TWire);
                        return false;
                    }
                    parsed = boolValue;
                }
            }
            else
            {
                try
                {
                    // For int, " 42 " gives 42, while "4.2" throws FormatException and
                    // "99999999999" throws OverflowException; each exception becomes false.
                    // Decimal values use a dot whatever the machine's culture.
                    parsed = Convert.ChangeType(wireText.Trim(), wireType, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    wireValue = default(TWire);
                    return false;
                }
                catch (InvalidCastException)
                {
                    wireValue = default(TWire);
                    return false;
                }
                catch (OverflowException)
                {
                    wireValue = default(TWire);
                    return false;
                }
            }

            // The unboxing cast matches because each branch above built parsed as a TWire.
            wireValue = (TWire)parsed;
            return true;
        }
    }
}
