using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.MonitoredMailboxType" /> enumeration.
    /// </summary>
    internal class MonitoredMailboxTypePropertyConverter : EnumAsStringPropertyConverter<MonitoredMailboxType>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string _DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MonitoredMailboxType.Inbound" />.
        /// </summary>
        private const string _InboundWireValue = "Inbound Mailbox";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MonitoredMailboxType.Outbound" />.
        /// </summary>
        private const string _OutboundWireValue = "Outbound Mailbox";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MonitoredMailboxType.OutboundAndInbound" />.
        /// </summary>
        private const string _OutboundAndInboundWireValue = "Outbound and Inbound Mailbox";

        /// <summary>
        /// Creates an instance of the <see cref="MonitoredMailboxTypePropertyConverter"/> class.
        /// </summary>
        public MonitoredMailboxTypePropertyConverter()
        {
            // None has no mapping here, so MonitoredMailboxType.None is always written as empty
            // text. The wire strings contain spaces and must match exactly.
            AddEnumMapping(MonitoredMailboxType.Inbound, _InboundWireValue);
            AddEnumMapping(MonitoredMailboxType.Outbound, _OutboundWireValue);
            AddEnumMapping(MonitoredMailboxType.OutboundAndInbound, _OutboundAndInboundWireValue);
        }

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override MonitoredMailboxType WireProtocolToEnum(string wireProtocolValue)
        {
            MonitoredMailboxType enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                // Unknown text reads as None, which writes back as empty text; that empty text
                // then reads as None again.
                TraceTopics.Configuration.warning("Read unknown value for MonitoredMailboxType. Using MonitoredMailboxType.None. Value:{}",
                                                  wireProtocolValue);
                enumValue = MonitoredMailboxType.None;
            }
            
            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(MonitoredMailboxType enumValue)
        {
            string wireProtocolValue;
            if (!TryGetWireProtocolValue(enumValue, out wireProtocolValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for MonitoredMailboxType. Using '{}'. Value:{}",
                                                   _DefaultWireValue, enumValue);
                wireProtocolValue = _DefaultWireValue;
            }

            return wireProtocolValue;
        }
    }
}
