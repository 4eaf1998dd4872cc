using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <c>LyncOption</c> flag property.
    /// </summary>
    internal class LyncOptionPropertyConverter : EnumAsFlagPropertyConverter<LyncOption>
    {
        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.None" />
        /// </summary>
        private const long _NoneWireProtocolValue = 0x0L;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.PublicConnectivity" />.
        /// </summary>
        private const long _PublicConnectivityWireProtocolValue = 0x1L;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.RemoteCallControl" />.
        /// </summary>
        private const long _RemoteCallControlWireProtocolValue = 0x10L;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.OrganizeMeetingWithAnonymousParticipants" />.
        /// </summary>
        private const long _OrganizeMeetingWithAnonymousParticipantsWireProtocolValue = 0x40L;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.UnifiedCommunications" />.
        /// </summary>
        private const long _UnifiedCommunicationsWireProtocolValue = 0x80L;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.EnhancedPresence" />.
        /// </summary>
        private const long _EnhancedPresenceWireProtocolValue = 0x100L;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.RemoteCallControlDualMode" />.
        /// </summary>
        private const long _RemoteCallControlDualModeWireProtocolValue = 0x200;

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="LyncOption.AutoAttendantEnabled" />.
        /// </summary>
        private const long _AutoAttendantEnabledWireProtocolValue = 0x400;

        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const long _DefaultWireValue = _NoneWireProtocolValue;

        /// <summary>
        /// Gets the default internal value to be used when the wire protocol value is empty.
        /// </summary>
        public override LyncOption DefaultInternalValue
        {
            // Used when the wire value is empty; None maps to zero, the same as the default wire
            // value, so empty input and zero agree.
            get { return LyncOption.None; }
        }

        /// <summary>
        /// Gets the default wire value to be used when the internal value representation is empty.
        /// </summary>
        public override long DefaultWireValue
        {
            // Zero means no option bits set and corresponds to LyncOption.None.
            get { return _DefaultWireValue; }
        }

        /// <summary>
        /// Creates an instance of the <see cref="LyncOptionPropertyConverter"/> class.
        /// </summary>
        public LyncOptionPropertyConverter()
        {
            // Each wire constant is a distinct single bit apart from None, so a combined wire
            // value such as 0x11 carries PublicConnectivity together with RemoteCallControl. The
            // bit values are fixed by the wire protocol and must not be renumbered.
            AddEnumMapping(LyncOption.None, _NoneWireProtocolValue);
            AddEnumMapping(LyncOption.PublicConnectivity, _PublicConnectivityWireProtocolValue);
            AddEnumMapping(LyncOption.RemoteCallControl, _RemoteCallControlWireProtocolValue);
            AddEnumMapping(LyncOption.OrganizeMeetingWithAnonymousParticipants, _OrganizeMeetingWithAnonymousParticipantsWireProtocolValue);
            AddEnumMapping(LyncOption.UnifiedCommunications, _UnifiedCommunicationsWireProtocolValue);
            AddEnumMapping(LyncOption.EnhancedPresence, _EnhancedPresenceWireProtocolValue);
            AddEnumMapping(LyncOption.RemoteCallControlDualMode, _RemoteCallControlDualModeWireProtocolValue);
            AddEnumMapping(LyncOption.AutoAttendantEnabled, _AutoAttendantEnabledWireProtocolValue);
        }

        /// <summary>
        /// Converts from the wire protocol value to the enum value.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The enum value converted from the wire protocol value.</returns>
        protected override LyncOption WireProtocolToEnum(long wireProtocolValue)
        {
            // Splitting a combined value into flags and handling unmapped bits are left to the
            // base class.
            return ConvertToEnumValue(wireProtocolValue);
        }

        /// <summary>
        /// Converts from the enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert from.</param>
        /// <returns>The wire protocol value of the enum.</returns>
        protected override long EnumToWireProtocol(LyncOption enumValue)
        {
            return ConvertToWireProtocolValue(enumValue);
        }
    }
}
