/*
 * Maps PhoneManufacturer to and from vendor name strings with hand-written comparisons and a
 * switch, without a registered table. Reading compares the wire text against each name while
 * ignoring case and falls back to Generic. Writing emits the exact-case name and falls back to an
 * empty string. Both fallbacks log a warning through the configuration trace topic.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a PhoneManufacturer value
    /// </summary>
    class PhoneManufacturerPropertyConverter : EnumAsStringPropertyConverter<PhoneManufacturer>
    {
        /// <summary>
        /// Written only for an enum value outside the four handled cases; reading it back yields
        /// Generic.
        /// </summary>
        private const string DefaultWireValue = "";
        private const string PolycomWireValue = "Polycom";
        private const string CiscoWireValue = "Cisco";
        private const string GenericWireValue = "Generic";
        private const string AastraWireValue = "Aastra";

         /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override PhoneManufacturer WireProtocolToEnum(string wireProtocolValue)
        {
            const PhoneManufacturer defaultValue = PhoneManufacturer.Generic;
            
            // OrdinalIgnoreCase lets "cisco" or "CISCO" match Cisco, while a padded value such as
            // " Cisco" still fails. A null input compares unequal to every name and falls through
            // to the default.
            if (string.Compare(wireProtocolValue, PolycomWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneManufacturer.Polycom; }
            if (string.Compare(wireProtocolValue, CiscoWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneManufacturer.Cisco; }
            if (string.Compare(wireProtocolValue, GenericWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneManufacturer.Generic; }
            if (string.Compare(wireProtocolValue, AastraWireValue, System.StringComparison.OrdinalIgnoreCase) == 0) { return PhoneManufacturer.Aastra; }

            TraceTopics.Configuration.warning("Read unknown value for PhoneManufacturer. Using PhoneManufacturer.Generic. Value:{}", wireProtocolValue);
            return defaultValue;
        }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override string EnumToWireProtocol(PhoneManufacturer enumValue)
        {
            const string defaultWireValue = DefaultWireValue;
            switch (enumValue)
            {
                case PhoneManufacturer.Polycom:
                    return PolycomWireValue;

                case PhoneManufacturer.Cisco:
                    return CiscoWireValue;

                case PhoneManufacturer.Generic:
                    return GenericWireValue;

                case PhoneManufacturer.Aastra:
                    return AastraWireValue;

                // A PhoneManufacturer value cast from an unlisted integer lands here and is
                // written as "", which the read path above turns into Generic.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for PhoneManufacturer. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    return defaultWireValue;
            }
        }
    }
}
