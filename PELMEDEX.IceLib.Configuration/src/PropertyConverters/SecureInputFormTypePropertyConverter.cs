/*
 * Converts SecureInputFormType values to and from the wire strings "Custom" and "Simple" through
 * the base class's mapping table. Reading any other string gives SecureInputFormType.None, and
 * writing an unmapped value gives an empty string, each with a warning.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// This class is responsible for converting between the wire protocol values and enumeration values
    /// for SecureInputFormType.
    /// </summary>
    internal class SecureInputFormTypePropertyConverter : EnumAsStringPropertyConverter<SecureInputFormType>
    {
        // Wire Protocol Values
        private const string _DefaultWireValue = "";
        private const string _CustomWireValue = "Custom";
        private const string _SimpleWireValue = "Simple";

        /// <summary>
        /// Only Custom and Simple are mapped. None has no entry, so it is the fallback when
        /// reading.
        /// </summary>
        public SecureInputFormTypePropertyConverter()
        {
            // Setup the conversion between the wire protocol value and enumeration value.
            AddEnumMapping(SecureInputFormType.Custom, _CustomWireValue);
            AddEnumMapping(SecureInputFormType.Simple, _SimpleWireValue);
        }

        protected override SecureInputFormType WireProtocolToEnum(string wireProtocolValue)
        {
            SecureInputFormType value;
            // The lookup runs against the two mappings added in the constructor. The empty default
            // string also has no entry and reads as None.
            if (!this.TryGetEnumValue(wireProtocolValue, out value))
            {
                TraceTopics.Configuration.warning("Read unknown value for SecureInputFormType. Using SecureInputFormType.None. Value:{}", wireProtocolValue);
                value = SecureInputFormType.None;
            }

            return value;
        }

        protected override string EnumToWireProtocol(SecureInputFormType enumValue)
        {
            string value;
            // None is written as the empty default. Reading that string back gives None, so None
            // round-trips with a warning in each direction.
            if (!this.TryGetWireProtocolValue(enumValue, out value))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for SecureInputFormType. Using '{}'. Value:{}", _DefaultWireValue, enumValue);
                value = _DefaultWireValue;
            }

            return value;
        }
    }
}
