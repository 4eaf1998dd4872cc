/*
 * Maps PhoneNumberType to and from the strings "All", "Internal", "External", "Unknown" and
 * "None", using explicit comparisons on read and a switch on write. Reading ignores case and
 * treats unmatched or null text as All after logging a warning. Writing returns the exact-case
 * name for each of the five members, and an empty string with a warning for anything else. An
 * empty string read back therefore becomes All.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a PhoneNumberType value
    /// </summary>
    class PhoneNumberTypePropertyConverter : EnumAsStringPropertyConverter<PhoneNumberType>
    {
        private const string DefaultWireValue = "";
        private const string AllWireValue = "All";
        private const string InternalWireValue = "Internal";
        private const string ExternalWireValue = "External";
        private const string UnknownWireValue = "Unknown";
        private const string NoneWireValue = "None";

         /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override PhoneNumberType WireProtocolToEnum(string wireProtocolValue)
        {
            // All, not Unknown or None, is the fallback; "Unknown" on the wire is a real value,
            // separate from unrecognised text.
            const PhoneNumberType defaultValue = PhoneNumberType.All;
            
            // Each test is a whole-string, case-insensitive equality, so "internal" matches
            // Internal but "Int" matches nothing. The order of the tests does not change the
            // result, because no two names are equal when case is ignored.
            if (string.Compare(wireProtocolValue, AllWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneNumberType.All; }
            if (string.Compare(wireProtocolValue, InternalWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneNumberType.Internal; }
            if (string.Compare(wireProtocolValue, ExternalWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneNumberType.External; }
            if (string.Compare(wireProtocolValue, UnknownWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneNumberType.Unknown; }
            if (string.Compare(wireProtocolValue, NoneWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneNumberType.None; }

            TraceTopics.Configuration.warning("Read unknown value for PhoneNumberType. Using PhoneNumberType.All. Value:{}", wireProtocolValue);
            return defaultValue;
        }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override string EnumToWireProtocol(PhoneNumberType enumValue)
        {
            const string defaultWireValue = DefaultWireValue;
            switch (enumValue)
            {
                case PhoneNumberType.All:
                    return AllWireValue;

                case PhoneNumberType.Internal:
                    return InternalWireValue;
                
                case PhoneNumberType.External:
                    return ExternalWireValue;

                case PhoneNumberType.Unknown:
                    return UnknownWireValue;

                case PhoneNumberType.None:
                    return NoneWireValue;

                // Reached only for a value cast from an integer outside the five members; the ""
                // written here reads back as All.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for PhoneNumberType. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    return defaultWireValue;
            }
        }
    }
}
