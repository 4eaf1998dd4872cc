/*
 * Maps Orientation to and from the strings "Portrait" and "Landscape". The constructor registers
 * both pairs with the EnumAsStringPropertyConverter base, and the two overrides look values up
 * through its TryGet helpers. If a lookup fails, either direction logs a warning and uses
 * Portrait, so a value that cannot be mapped still reads or writes as Portrait.
 */
using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a Orientation value
    /// </summary>
    class OrientationPropertyConverter : EnumAsStringPropertyConverter<Orientation>
    {
        const String _Portrait = "Portrait";
        const String _Landscape = "Landscape";
        const String _DefaultWireValue = _Portrait;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public OrientationPropertyConverter()
        {
            // The lookups in both overrides depend on these pairs; a member registered in neither
            // call would be converted through the Portrait fallback.
            AddEnumMapping(Orientation.Portrait, _Portrait);
            AddEnumMapping(Orientation.Landscape, _Landscape);
        }

        /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override Orientation WireProtocolToEnum(string wireProtocolValue)
        {
            Orientation retVal;
 
            // An unmatched wire string, for example "Upside", is logged and read as Portrait.
            if (!TryGetEnumValue(wireProtocolValue, out retVal))
            {
                TraceTopics.Configuration.warning("Read unknown value for Orientation. Using Orientation.Portrait. Value:{}", wireProtocolValue);
                retVal = Orientation.Portrait;
            }

            return retVal;
        }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override string EnumToWireProtocol(Orientation enumValue)
        {
            string retVal;

            // _DefaultWireValue equals _Portrait, so the write fallback agrees with the read
            // fallback above.
            if (!TryGetWireProtocolValue(enumValue, out retVal))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for Orientation. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                retVal = _DefaultWireValue;
            }

            return retVal;
        }
    }
}
