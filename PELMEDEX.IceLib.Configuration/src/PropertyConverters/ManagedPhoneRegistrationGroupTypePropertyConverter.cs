using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneRegistrationGroupType" /> enumeration.
    /// </summary>
    internal class ManagedPhoneRegistrationGroupTypePropertyConverter : EnumAsStringPropertyConverter<ManagedPhoneRegistrationGroupType>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneRegistrationGroupType.Regular" />.
        /// </summary>
        private const string RegularWireValue = "Internal";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneRegistrationGroupType.External" />.
        /// </summary>
        private const string ExternalWireValue = "External";

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override ManagedPhoneRegistrationGroupType WireProtocolToEnum(string wireProtocolValue)
        {
            // Regular travels as "Internal", not "Regular", so sending the enum name would read
            // back as unknown.
            ManagedPhoneRegistrationGroupType enumValue;
            if (String.Compare(wireProtocolValue, RegularWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = ManagedPhoneRegistrationGroupType.Regular;
            }
            else if (String.Compare(wireProtocolValue, ExternalWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = ManagedPhoneRegistrationGroupType.External;
            }
            else
            {
                // An unknown value reads as Regular, but an out-of-range enum is written as empty
                // text, so the two fallbacks are not symmetric.
                TraceTopics.Configuration.warning("Read unknown value for ManagedPhoneRegistrationGroupType. " +
                                                  "Using ManagedPhoneRegistrationGroupType.Regular. Value:{}",
                                                  wireProtocolValue);
                enumValue = ManagedPhoneRegistrationGroupType.Regular;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(ManagedPhoneRegistrationGroupType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case ManagedPhoneRegistrationGroupType.Regular:
                    wireProtocolValue = RegularWireValue;
                    break;
                case ManagedPhoneRegistrationGroupType.External:
                    wireProtocolValue = ExternalWireValue;
                    break;
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for ManagedPhoneRegistrationGroupType. Using '{}'. Value:{}",
                                                       DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
