/*
 * Base for converters that carry a flags enum as a 64-bit bit mask on the wire, where each enum
 * flag may map to a different wire bit. Subclasses register pairs with AddEnumMapping and
 * implement the two abstract conversions; the bitwise helpers here combine the registered pairs.
 * The overrides at the bottom call those conversions and format the result as invariant text.
 * Mappings must be registered before any conversion runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.XPath;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal abstract class EnumAsFlagPropertyConverter<TEnum> :
        SingleValuePropertyConverter<TEnum, long> where TEnum : struct
    {
        #region Variables

        /// <summary>
        /// The two dictionaries are kept in step so that each direction has a keyed table. Each
        /// enum value and each wire value may appear only once.
        /// </summary>
        private readonly Dictionary<TEnum, long> _EnumToWireProtocolMappings = new Dictionary<TEnum, long>();
        private readonly Dictionary<long, TEnum> _WireProtocolToEnumMappings = new Dictionary<long, TEnum>();
        private readonly Type _EnumType = typeof(TEnum);

        #endregion

        #region protected EnumAsFlagPropertyConverter()

        protected EnumAsFlagPropertyConverter()
        {
        }

        #endregion

        #region Abstract Members

        public abstract TEnum DefaultInternalValue
        {
            get;
        }

        public abstract long DefaultWireValue
        {
            get;
        }

        protected abstract TEnum WireProtocolToEnum(long wireProtocolValue);
        protected abstract long EnumToWireProtocol(TEnum enumValue);

        #endregion

        #region Protected Members

        /// <summary>
        /// A duplicate enum value or wire value makes Dictionary.Add throw ArgumentException.
        /// </summary>
        protected void AddEnumMapping(TEnum enumValue, long wireProtocolValue)
        {
            _EnumToWireProtocolMappings.Add(enumValue, wireProtocolValue);
            _WireProtocolToEnumMappings.Add(wireProtocolValue, enumValue);
        }

        /// <summary>
        /// Starts from DefaultInternalValue and ORs in every mapped flag whose wire bits are all
        /// set. Example: with wire 1 mapped to A=1 and wire 4 mapped to B=2, input 5 gives A|B and
        /// input 4 gives B. A wire key of 0 always matches.
        /// </summary>
        protected TEnum ConvertToEnumValue(long wireProtocolValue)
        {
            TEnum enumValue = DefaultInternalValue;

            foreach (var item in _WireProtocolToEnumMappings.Where(keyValuePair => (wireProtocolValue & keyValuePair.Key) == keyValuePair.Key))
            {
                var existingValue = Convert.ToInt64(enumValue);
                var additionalValue = Convert.ToInt64(item.Value);
                enumValue = (TEnum)Enum.ToObject(_EnumType, existingValue | additionalValue);
            }

            return enumValue;
        }

        /// <summary>
        /// Mirrors the read path: it ORs into DefaultWireValue the wire bits of each enum key fully
        /// contained in the value. Dictionary order does not matter because OR is commutative. An
        /// enum key of 0 always contributes its bits.
        /// </summary>
        protected long ConvertToWireProtocolValue(TEnum enumValue)
        {
            var wireValue = DefaultWireValue;
            var length = Convert.ToInt64(enumValue);

            foreach (var item in _EnumToWireProtocolMappings)
            {
                var keyValue = Convert.ToInt64(item.Key);
                if ((length & keyValue) == keyValue)
                {
                    wireValue |= item.Value;
                }
            }

            return wireValue;
        }

        #endregion

        #region IPropertyConverter Members

        /// <summary>
        /// This always reports success; any fallback for unmapped bits is left to the subclass's
        /// WireProtocolToEnum.
        /// </summary>
        protected override bool WireProtocolToItem(long wireProtocolValue, XPathNavigator valueNodeForAttributes, ref TEnum item)
        {
            item = WireProtocolToEnum(wireProtocolValue);
            return true;
        }

        protected override string ItemToWireProtocol(TEnum item)
        {
            var wireValue = EnumToWireProtocol(item);
            string wireValueText = wireValue.ToString(CultureInfo.InvariantCulture);

            return wireValueText;
        }

        #endregion
    }
}
