/*
 * Maps AudioProtocol to and from its wire strings through the base class table, which the
 * constructor fills. An unmapped wire string or enum value falls back to Rtp with a warning, so
 * reads and writes agree on the default.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class AudioProtocolPropertyConverter : EnumAsStringPropertyConverter<AudioProtocol>
    {
        private const string _RtpWireValue = "RTP";
        private const string _SrtpWireValue = "SRTP";

        /// <summary>
        /// Both mappings must exist before any conversion runs, since every lookup goes through
        /// this table.
        /// </summary>
        public AudioProtocolPropertyConverter()
        {
            AddEnumMapping(AudioProtocol.Rtp, _RtpWireValue);
            AddEnumMapping(AudioProtocol.Srtp, _SrtpWireValue);
        }

        protected override AudioProtocol WireProtocolToEnum(string wireProtocolValue)
        {
            AudioProtocol enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                TraceTopics.Configuration.warning("Read unknown value for AudioProtocol. Using AudioProtocol.Rtp. Value:{}", wireProtocolValue);
                enumValue = AudioProtocol.Rtp;
            }

            return enumValue;
        }

        /// <summary>
        /// An enum value outside the table, such as a cast number, is written as "RTP" instead of
        /// failing the write.
        /// </summary>
        protected override string EnumToWireProtocol(AudioProtocol enumValue)
        {
            string wireValue;
            if (!TryGetWireProtocolValue(enumValue, out wireValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for AudioProtocol. Using '{}'. Value:{}", _RtpWireValue, enumValue);
                wireValue = _RtpWireValue;
            }

            return wireValue;
        }
    }
}
