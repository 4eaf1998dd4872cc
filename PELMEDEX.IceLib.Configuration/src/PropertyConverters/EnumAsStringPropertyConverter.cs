/*
 * Maps an enum to and from the single word that stands for it on the wire, on top of the
 * single-value converter. Reading passes the parsed string to WireProtocolToEnum, and writing
 * takes the word from EnumToWireProtocol. The two dictionaries form a lookup table that subclasses
 * can fill once and then query from those overrides.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Base of the converters for an enum written on the wire as a word. Subclasses either
    /// convert in their overrides or register the pairs with <see cref="AddEnumMapping"/> and look
    /// them up; wire words are matched ignoring case.
    /// </summary>
    internal abstract class EnumAsStringPropertyConverter<TEnum> :
        SingleValuePropertyConverter<TEnum, string> where TEnum : struct
    {
        #region Variables

        /// <summary>
        /// AddEnumMapping fills both maps together, so each registered pair can be read either way.
        /// The reverse map ignores case, so "ON" and "on" find the same value.
        /// </summary>
        private readonly Dictionary<TEnum, string> _EnumToWireProtocolMappings = new Dictionary<TEnum, string>();
        private readonly Dictionary<string, TEnum> _WireProtocolToEnumMappings = new Dictionary<string, TEnum>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Abstract Members

        protected abstract TEnum WireProtocolToEnum(string wireProtocolValue);
        protected abstract string EnumToWireProtocol(TEnum enumValue);

        #endregion

        #region Protected Members

        /// <summary>
        /// Dictionary.Add throws ArgumentException when an enum value is repeated, or when a word
        /// equals an earlier one ignoring case.
        /// </summary>
        protected void AddEnumMapping(TEnum enumValue, string wireProtocolValue)
        {
            _EnumToWireProtocolMappings.Add(enumValue, wireProtocolValue);
            _WireProtocolToEnumMappings.Add(wireProtocolValue, enumValue);
        }

        protected bool TryGetEnumValue(string wireProtocolValue, out TEnum enumValue)
        {
            // Dictionary.TryGetValue throws on a null key, so null is reported as not found
            // instead.
            if (wireProtocolValue == null)
            {
                enumValue = default(TEnum);
                return false;
            }
            return _WireProtocolToEnumMappings.TryGetValue(wireProtocolValue, out enumValue);
        }

        protected bool TryGetWireProtocolValue(TEnum enumValue, out string wireProtocolValue)
        {
            return _EnumToWireProtocolMappings.TryGetValue(enumValue, out wireProtocolValue);
        }

        #endregion

        #region SingleValuePropertyConverter Members

        protected override bool WireProtocolToItem(string wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TEnum item)
        {
            // ConvertValueFromWire catches and logs any exception thrown here, then keeps the
            // default and reports the value as undefined.
            item = WireProtocolToEnum(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(TEnum item)
        {
            return EnumToWireProtocol(item);
        }

        #endregion
    }
}
