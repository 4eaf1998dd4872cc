/*
 * Converts SecurityLevel values to and from their configuration strings using explicit
 * case-insensitive comparisons instead of registered mappings. Reading falls back to Minimal.
 * Writing falls back to an empty string, which reads back as Minimal with a warning.
 */
using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class SecurityLevelPropertyConverter : EnumAsStringPropertyConverter<SecurityLevel>
    {
        #region Wire values

        private const string DefaultWireValue = "";
        private const string MinimalWireValue = "Minimal";
        /// <summary>
        /// This is a lower-case hyphenated form; because matching ignores case, "End-To-Edge" is
        /// also accepted.
        /// </summary>
        private const string EndToEdgeInWireValue = "end-to-edge";

        #endregion

        /// <summary>
        /// Anything other than the two known strings, including empty or null, yields Minimal.
        /// </summary>
        protected override SecurityLevel WireProtocolToEnum(string wireProtocolValue)
        {
            SecurityLevel enumValue;

            if (string.Compare(wireProtocolValue, MinimalWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = SecurityLevel.Minimal;
            }
            else if (string.Compare(wireProtocolValue, EndToEdgeInWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = SecurityLevel.EndToEdge;
            }
            else
            {
                TraceTopics.Configuration.warning("Read unknown value for SecurityLevel. Using SecurityLevel.Minimal. Value:{}", wireProtocolValue);
                enumValue = SecurityLevel.Minimal;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(SecurityLevel enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case SecurityLevel.Minimal:
                    wireProtocolValue = MinimalWireValue;
                    break;
                case SecurityLevel.EndToEdge:
                    wireProtocolValue = EndToEdgeInWireValue;
                    break;
                // An unlisted value produces an empty string. Since that matches neither known
                // string, a later read turns it into Minimal.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for SecurityLevel. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
