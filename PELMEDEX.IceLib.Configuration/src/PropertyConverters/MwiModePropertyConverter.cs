/*
 * Maps MwiMode to and from the integer codes used on the wire by overriding the two conversion
 * hooks of EnumAsIntPropertyConverter. Codes 0, 1 and 2 stand for Default, Smdi and Address in
 * both directions, so each listed value survives a round trip unchanged. Anything outside that set
 * is logged as a warning and replaced by Default or by 0, and these two stand for the same mode.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Converter for handling a MwiMode value
    /// </summary>
    class MwiModePropertyConverter : EnumAsIntPropertyConverter<MwiMode>
    {
         /// <summary>
        /// Converts the wire protocol to enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire value.</param>
        protected override MwiMode WireProtocolToEnum(int wireProtocolValue)
         {
             const MwiMode defaultValue = MwiMode.Default;
             switch (wireProtocolValue)
             {
                 case 0:
                     return MwiMode.Default;

                 case 1:
                     return MwiMode.Smdi;

                 case 2:
                     return MwiMode.Address;

                 // An unlisted code such as 7 logs a warning and is read as Default instead of
                 // throwing.
                 default:
                     TraceTopics.Configuration.warning("Read unknown value for MwiMode. Using MwiMode.Default. Value:{}", wireProtocolValue );
                     return defaultValue;
             }
         }

        /// <summary>
        /// Converts the value to wire.
        /// </summary>
        /// <param name="enumValue">The value.</param>
        protected override int EnumToWireProtocol(MwiMode enumValue)
        {
            const int defaultWireValue = 0;

            switch (enumValue)
            {
                case MwiMode.Default:
                    return 0;

                case MwiMode.Smdi:
                    return 1;

                case MwiMode.Address:
                    return 2;
                // Reached for a MwiMode value cast from an unlisted integer; it writes 0, which
                // reads back as Default.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for MwiMode. Using 0 (Default). Value:{}", enumValue);
                    return defaultWireValue;
            }
        }
    }
}
