using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.MailboxDirectoryType" /> enumeration.
    /// </summary>
    internal class MailboxDirectoryTypePropertyConverter : EnumAsStringPropertyConverter<MailboxDirectoryType>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string _DefaultWireValue = "0";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxDirectoryType.Unknown" />.
        /// </summary>
        private const string _UnknownWireValue = "0";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxDirectoryType.Mailbox" />.
        /// </summary>
        private const string _MailboxWireValue = "1";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxDirectoryType.DistributionList" />.
        /// </summary>
        private const string _DistributionListWireValue = "2";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxDirectoryType.ForumEntry" />.
        /// </summary>
        private const string _ForumEntryWireValue = "3";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxDirectoryType.External" />.
        /// </summary>
        private const string _ExternalWireValue = "4";

        /// <summary>
        /// Creates an instance of the <see cref="MailboxDirectoryTypePropertyConverter"/> class.
        /// </summary>
        public MailboxDirectoryTypePropertyConverter()
        {
            // Unlike the string-comparing converters, these mappings go into the base class table,
            // and lookups go through TryGetEnumValue and TryGetWireProtocolValue. Matching rules
            // such as case sensitivity are those of the base class.
            AddEnumMapping(MailboxDirectoryType.Unknown, _UnknownWireValue);
            AddEnumMapping(MailboxDirectoryType.Mailbox, _MailboxWireValue);
            AddEnumMapping(MailboxDirectoryType.DistributionList, _DistributionListWireValue);
            AddEnumMapping(MailboxDirectoryType.ForumEntry, _ForumEntryWireValue);
            AddEnumMapping(MailboxDirectoryType.External, _ExternalWireValue);
        }

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override MailboxDirectoryType WireProtocolToEnum(string wireProtocolValue)
        {
            // Forwards to the public method so the same conversion can be called from outside the
            // class hierarchy.
            return WireProtocolToEnumImpl(wireProtocolValue);
        }

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        public MailboxDirectoryType WireProtocolToEnumImpl(string wireProtocolValue)
        {
            // The wire values are digit strings, not names; "2" reads as DistributionList.
            MailboxDirectoryType enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                // The fallback, Unknown, shares the wire value "0" with the default, so an unknown
                // read and an unknown write both end up as "0".
                TraceTopics.Configuration.warning("Read unknown value for MailboxDirectoryType. Using MailboxDirectoryType.Unknown. Value:{}",
                                                  wireProtocolValue);
                enumValue = MailboxDirectoryType.Unknown;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(MailboxDirectoryType enumValue)
        {
            string wireProtocolValue;
            if (!TryGetWireProtocolValue(enumValue, out wireProtocolValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for MailboxDirectoryType. Using '{}'. Value:{}",
                                                   _DefaultWireValue, enumValue);
                wireProtocolValue = _DefaultWireValue;
            }

            return wireProtocolValue;
        }
    }
}
