using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.ManagedPhoneStatus" /> enumeration.
    /// </summary>
    internal class ManagedPhoneStatusPropertyConverter : EnumAsStringPropertyConverter<ManagedPhoneStatus>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string _DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneStatus.Unprovisioned" />.
        /// </summary>
        private const string _UnprovisionedWireValue = "Unprovisioned";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneStatus.Current" />.
        /// </summary>
        private const string _CurrentWireValue = "Current";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneStatus.ReloadRequired" />.
        /// </summary>
        private const string _ReloadRequiredWireValue = "Reload Required";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneStatus.ReloadScheduled" />.
        /// </summary>
        private const string _ReloadScheduledWireValue = "Reload Scheduled";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneStatus.Reloading" />.
        /// </summary>
        private const string _ReloadingWireValue = "Reloading";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="ManagedPhoneStatus.NotConnected" />.
        /// </summary>
        private const string _NotConnectedWireValue = "Not Connected";

        /// <summary>
        /// Creates an instance of the <see cref="ManagedPhoneStatusPropertyConverter"/> class.
        /// </summary>
        public ManagedPhoneStatusPropertyConverter()
        {
            // The wire strings contain spaces, such as "Reload Required", and must be sent exactly
            // as written here. ManagedPhoneStatus.None has no mapping, so it is always written as
            // empty text.
            AddEnumMapping(ManagedPhoneStatus.Current, _CurrentWireValue);
            AddEnumMapping(ManagedPhoneStatus.NotConnected, _NotConnectedWireValue);
            AddEnumMapping(ManagedPhoneStatus.Reloading, _ReloadingWireValue);
            AddEnumMapping(ManagedPhoneStatus.ReloadRequired, _ReloadRequiredWireValue);
            AddEnumMapping(ManagedPhoneStatus.ReloadScheduled, _ReloadScheduledWireValue);
            AddEnumMapping(ManagedPhoneStatus.Unprovisioned, _UnprovisionedWireValue);
        }

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override ManagedPhoneStatus WireProtocolToEnum(string wireProtocolValue)
        {
            ManagedPhoneStatus enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                // None is returned for unknown text even though None itself has no wire value; on
                // write it takes the empty-string default.
                TraceTopics.Configuration.warning("Read unknown value for ManagedPhoneStatus. Using ManagedPhoneStatus.None. Value:{}",
                                                  wireProtocolValue);
                enumValue = ManagedPhoneStatus.None;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(ManagedPhoneStatus enumValue)
        {
            string wireProtocolValue;
            if (!TryGetWireProtocolValue(enumValue, out wireProtocolValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for ManagedPhoneStatus. Using '{}'. Value:{}",
                                                   _DefaultWireValue, enumValue);
                wireProtocolValue = _DefaultWireValue;
            }

            return wireProtocolValue;
        }
    }
}
