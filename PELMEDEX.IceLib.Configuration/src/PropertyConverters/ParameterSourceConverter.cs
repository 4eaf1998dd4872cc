/*
 * Maps ParameterSource to and from the strings "FixedToDefault", "UserSupplied" and "Null". The
 * constructor registers the three pairs with the EnumAsStringPropertyConverter base, and the
 * overrides look values up through its TryGet helpers. When a lookup fails, either direction logs
 * a warning and uses FixedToDefault, so reading and writing agree on the same fallback.
 */
using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a ParameterSource value
    /// </summary>
    class ParameterSourceConverter : EnumAsStringPropertyConverter<ParameterSource>
    {
        const String _FixedToDefault = "FixedToDefault";
        const String _UserSupplied = "UserSupplied";
        /// <summary>
        /// "Null" is an ordinary token naming ParameterSource.Null, not a missing value.
        /// </summary>
        const String _Null = "Null";
        const String _DefaultWireValue = _FixedToDefault;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ParameterSourceConverter()
        {
            // Both overrides rely on these three pairs; a ParameterSource member not added here
            // would be converted through the FixedToDefault fallback.
            AddEnumMapping(ParameterSource.FixedToDefault, _FixedToDefault);
            AddEnumMapping(ParameterSource.UserSupplied, _UserSupplied);
            AddEnumMapping(ParameterSource.Null, _Null);
        }

        /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override ParameterSource WireProtocolToEnum(string wireProtocolValue)
        {
            ParameterSource retVal;
 
            // An unmatched wire string is logged and read as FixedToDefault instead of throwing.
            if (!TryGetEnumValue(wireProtocolValue, out retVal))
            {
                TraceTopics.Configuration.warning("Read unknown value for ParameterSource. Using ParameterSource.FixedToDefault. Value:{}", wireProtocolValue);
                retVal = ParameterSource.FixedToDefault;
            }

            return retVal;
        }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override string EnumToWireProtocol(ParameterSource enumValue)
        {
            string retVal;

            if (!TryGetWireProtocolValue(enumValue, out retVal))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for ParameterSource. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                retVal = _DefaultWireValue;
            }

            return retVal;
        }
    }
}
