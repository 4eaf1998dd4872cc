using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneType" /> enumeration.
    /// </summary>
    internal class ManagedPhoneTypePropertyConverter : EnumAsStringPropertyConverter<ManagedPhoneType>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneType.StandAlonePhone" />.
        /// </summary>
        private const string StandAlonePhoneWireValue = "Stand-alone Phone";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneType.Workstation" />.
        /// </summary>
        private const string WorkstationWireValue = "Workstation";

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override ManagedPhoneType WireProtocolToEnum(string wireProtocolValue)
        {
            // The stand-alone wire text contains a hyphen and spaces: "Stand-alone Phone".
            ManagedPhoneType enumValue;
            if (String.Compare(wireProtocolValue, StandAlonePhoneWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = ManagedPhoneType.StandAlonePhone;
            }
            else if (String.Compare(wireProtocolValue, WorkstationWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = ManagedPhoneType.Workstation;
            }
            else
            {
                // Unknown text falls back to Workstation, but an out-of-range enum is written as
                // empty text, which then reads back as Workstation.
                TraceTopics.Configuration.warning("Read unknown value for ManagedPhoneType. Using ManagedPhoneType.Workstation. Value:{}",
                                                  wireProtocolValue);
                enumValue = ManagedPhoneType.Workstation;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(ManagedPhoneType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case ManagedPhoneType.StandAlonePhone:
                    wireProtocolValue = StandAlonePhoneWireValue;
                    break;
                case ManagedPhoneType.Workstation:
                    wireProtocolValue = WorkstationWireValue;
                    break;
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for ManagedPhoneType. Using '{}'. Value:{}",
                                                       DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
