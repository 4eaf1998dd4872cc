using System;

using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    /// <summary>
    /// Defines a converter for the <see cref="PELMEDEX.IceLib.Configuration.DataTypes.MediaLevel" /> enumeration.
    /// </summary>
    internal class MediaLevelPropertyConverter : EnumAsStringPropertyConverter<MediaLevel>
    {
        /// <summary>
        /// The default value to send down to wire.
        /// </summary>
        private const string DefaultWireValue = "";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaLevel.None" />.
        /// </summary>
        private const string NoneWireValue = "None";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaLevel.Media1" />.
        /// </summary>
        private const string Media1WireValue = "Media1";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaLevel.Media2" />.
        /// </summary>
        private const string Media2WireValue = "Media2";

        /// <summary>
        /// The value sent over the wire that corresponds to <see cref="MediaLevel.Media3" />.
        /// </summary>
        private const string Media3WireValue = "Media3";

        /// <summary>
        /// Convert a wire protocol value to the enum.
        /// </summary>
        /// <param name="wireProtocolValue">The wire protocol value to convert to an enum value.</param>
        /// <returns>The converted enum value.</returns>
        protected override MediaLevel WireProtocolToEnum(string wireProtocolValue)
        {
            // Each level maps to a wire name of the same spelling; matching ignores case.
            MediaLevel enumValue;
            if (String.Compare(wireProtocolValue, NoneWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaLevel.None;
            }
            else if (String.Compare(wireProtocolValue, Media1WireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaLevel.Media1;
            }
            else if (String.Compare(wireProtocolValue, Media2WireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaLevel.Media2;
            }
            else if (String.Compare(wireProtocolValue, Media3WireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = MediaLevel.Media3;
            }
            else
            {
                // Unknown or empty text reads as None, and an out-of-range enum is written as
                // empty text, so both paths end at None after a round trip.
                TraceTopics.Configuration.warning("Read unknown value for MediaLevel. Using MediaLevel.None. Value:{}",
                                                  wireProtocolValue);
                enumValue = MediaLevel.None;
            }

            return enumValue;
        }

        /// <summary>
        /// Convert an enum value to the wire protocol value.
        /// </summary>
        /// <param name="enumValue">The enum value to convert to a wire protocol value.</param>
        /// <returns>The converted wire protocol value.</returns>
        protected override string EnumToWireProtocol(MediaLevel enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case MediaLevel.None:
                    wireProtocolValue = NoneWireValue;
                    break;
                case MediaLevel.Media1:
                    wireProtocolValue = Media1WireValue;
                    break;
                case MediaLevel.Media2:
                    wireProtocolValue = Media2WireValue;
                    break;
                case MediaLevel.Media3:
                    wireProtocolValue = Media3WireValue;
                    break;
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for MediaLevel. Using '{}'. Value:{}",
                                                       DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
