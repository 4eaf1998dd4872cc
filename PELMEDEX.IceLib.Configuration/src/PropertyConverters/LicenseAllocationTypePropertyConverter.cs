using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.LicenseAllocationType" /> enumeration.
    /// </summary>
    internal class LicenseAllocationTypePropertyConverter
                : EnumAsStringPropertyConverter<LicenseAllocationType>
    {
        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LicenseAllocationType.Assignable" />.
        /// </summary>
        private const string AssignableWireValue = "Assigned";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LicenseAllocationType.Concurrent" />.
        /// </summary>
        private const string ConcurrentWireValue = "Pooled";

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override LicenseAllocationType WireProtocolToEnum(string wireProtocolValue)
        {
            // The enum names differ from the wire text: Assignable travels as "Assigned" and
            // Concurrent as "Pooled", so the enum names must never be sent as wire text.
            LicenseAllocationType enumValue;
            if (String.Compare(wireProtocolValue, AssignableWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = LicenseAllocationType.Assignable;
            }
            else if (String.Compare(wireProtocolValue, ConcurrentWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = LicenseAllocationType.Concurrent;
            }
            else
            {
                // Unknown text falls back to Assignable, the same value used for writing, so a bad
                // value read and written again becomes "Assigned".
                TraceTopics.Configuration.warning("Read unknown value for LicenseAllocationType. Using LicenseAllocationType.Assignable. Value:{}",
                                                  wireProtocolValue);
                enumValue = LicenseAllocationType.Assignable;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(LicenseAllocationType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case LicenseAllocationType.Assignable:
                    wireProtocolValue = AssignableWireValue;
                    break;
                case LicenseAllocationType.Concurrent:
                    wireProtocolValue = ConcurrentWireValue;
                    break;
                default:
                    // Out-of-range enum values are written as "Assigned", which reads back as
                    // Assignable, keeping the round trip consistent.
                    TraceTopics.Configuration.warning("Tried to convert unknown value for LicenseAllocationType. Using '{}'. Value:{}",
                                                       AssignableWireValue, enumValue);
                    wireProtocolValue = AssignableWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
