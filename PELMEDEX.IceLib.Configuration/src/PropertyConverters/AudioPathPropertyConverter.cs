/*
 * Maps AudioPath to and from its wire strings through the table the base class keeps, which is
 * filled in the constructor. Both directions fall back to Dynamic with a warning, so an unmapped
 * value, read or written, ends up as Dynamic.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class AudioPathPropertyConverter : EnumAsStringPropertyConverter<AudioPath>
    {
        private const string _DynamicWireValue = "Dynamic";
        private const string _AlwaysInWireValue = "Always In";

        /// <summary>
        /// Mappings must be registered here, before any lookup. The wire form of AlwaysIn contains
        /// a space.
        /// </summary>
        public AudioPathPropertyConverter()
        {
            AddEnumMapping(AudioPath.Dynamic, _DynamicWireValue);
            AddEnumMapping(AudioPath.AlwaysIn, _AlwaysInWireValue);
        }

        protected override AudioPath WireProtocolToEnum(string wireProtocolValue)
        {
            AudioPath enumValue;
            if (!TryGetEnumValue(wireProtocolValue, out enumValue))
            {
                TraceTopics.Configuration.warning("Read unknown value for AudioPath. Using AudioPath.Dynamic. Value:{}", wireProtocolValue);
                enumValue = AudioPath.Dynamic;
            }

            return enumValue;
        }

        /// <summary>
        /// An enum value with no mapping, such as a cast number, is written as Dynamic instead of
        /// failing the write.
        /// </summary>
        protected override string EnumToWireProtocol(AudioPath enumValue)
        {
            string wireValue;
            if (!TryGetWireProtocolValue(enumValue, out wireValue))
            {
                TraceTopics.Configuration.warning("Tried to convert unknown value for AudioPath. Using '{}'. Value:{}", _DynamicWireValue, enumValue);
                wireValue = _DynamicWireValue;
            }

            return wireValue;
        }
    }
}
