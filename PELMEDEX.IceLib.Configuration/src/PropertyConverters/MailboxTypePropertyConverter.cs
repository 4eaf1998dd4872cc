using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Mailbox;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.Mailbox.MailboxType" /> enumeration.
    /// </summary>
    internal class MailboxTypePropertyConverter : EnumAsStringPropertyConverter<MailboxType>
    {
        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxType.None" />.
        /// </summary>
        private const string NoneWireValue = "None";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxType.InteractionMessageStore" />.
        /// </summary>
        private const string InteractionMessageStoreWireValue = "FBMC";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxType.ImapSmtp" />.
        /// </summary>
        private const string ImapSmtpWireValue = "IMAPSMTP";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MailboxType.GenericProvider" />.
        /// </summary>
        private const string GenericProviderWireValue = "GenericProvider";

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override MailboxType WireProtocolToEnum(string wireProtocolValue)
        {
            // The wire names differ from the enum names: InteractionMessageStore travels as "FBMC"
            // and ImapSmtp as "IMAPSMTP". Matching ignores case.
            MailboxType enumValue;
            if (String.Compare(wireProtocolValue, NoneWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MailboxType.None;
            }
            else if (String.Compare(wireProtocolValue, InteractionMessageStoreWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MailboxType.InteractionMessageStore;
            }
            else if (String.Compare(wireProtocolValue, ImapSmtpWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MailboxType.ImapSmtp;
            }
            else if (String.Compare(wireProtocolValue, GenericProviderWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MailboxType.GenericProvider;
            }
            else
            {
                // Any unmatched text, including empty or null, reads as None.
                TraceTopics.Configuration.warning("Read unknown value for MailboxType. Using MailboxType.None. Value:{}",
                                                  wireProtocolValue);
                enumValue = MailboxType.None;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(MailboxType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case MailboxType.None:
                    wireProtocolValue = NoneWireValue;
                    break;
                case MailboxType.InteractionMessageStore:
                    wireProtocolValue = InteractionMessageStoreWireValue;
                    break;
                case MailboxType.ImapSmtp:
                    wireProtocolValue = ImapSmtpWireValue;
                    break;
                case MailboxType.GenericProvider:
                    wireProtocolValue = GenericProviderWireValue;
                    break;
                // Out-of-range values are written as "None" rather than empty, so they read back
                // as MailboxType.None without a warning.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for MailboxType. Using '{}'. Value:{}",
                                                       NoneWireValue, enumValue);
                    wireProtocolValue = NoneWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
