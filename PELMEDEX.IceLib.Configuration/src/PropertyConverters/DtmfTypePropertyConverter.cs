/*
 * Translates DTMF mode strings to DtmfType and back with explicit comparisons rather than the base
 * class's mapping tables. Reading matches the three known texts ignoring case and defaults to
 * Rfc2833. Writing maps each known member to its text and anything else to an empty string, so the
 * two directions use different fallbacks.
 */
using System;
using DataTypes = PELMEDEX.IceLib.Configuration.DataTypes;
using TraceTopic = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class DtmfTypePropertyConverter :
        EnumAsStringPropertyConverter<DataTypes.DtmfType>
    {
        #region Constants

        /// <summary>
        /// Written for unknown enum values. Reading that empty text back yields Rfc2833, not the
        /// value that was written.
        /// </summary>
        private const string DefaultWireValue = "";
        private const string InbandWireValue = "Inband";
        private const string Rfc2833WireValue = "RFC2833";
        private const string Rfc2833OnlyWireValue = "RFC2833 Only";

        #endregion

        #region EnumAsStringPropertyConverter<DtmfType> Members

        protected override DataTypes.DtmfType WireProtocolToEnum(string wireProtocolValue)
        {
            DataTypes.DtmfType enumValue;

            // The comparison is ordinal and ignores case, so "inband" and "INBAND" both match. A
            // null input matches none of the branches and takes the default.
            if (String.Compare(wireProtocolValue, InbandWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = DataTypes.DtmfType.Inband;
            }
            else if (String.Compare(wireProtocolValue, Rfc2833WireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = DataTypes.DtmfType.Rfc2833;
            }
            else if (String.Compare(wireProtocolValue, Rfc2833OnlyWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = DataTypes.DtmfType.Rfc2833_Only;
            }
            else
            {
                TraceTopic.Configuration.warning("Read unknown value for DtmfType. Using DtmfType.Rfc2833. Value:{}", wireProtocolValue);
                enumValue = DataTypes.DtmfType.Rfc2833;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(DataTypes.DtmfType enumValue)
        {
            string wireValue;

            switch (enumValue)
            {
                case DataTypes.DtmfType.Inband:
                    wireValue = InbandWireValue;
                    break;
                case DataTypes.DtmfType.Rfc2833:
                    wireValue = Rfc2833WireValue;
                    break;
                case DataTypes.DtmfType.Rfc2833_Only:
                    wireValue = Rfc2833OnlyWireValue;
                    break;
                // Reached only for values outside the three members, such as an integer cast to
                // DtmfType.
                default:
                    TraceTopic.Configuration.warning("Tried to convert unknown value for DtmfType. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    wireValue = DefaultWireValue;
                    break;
            }

            return wireValue;
        }

        #endregion
    }
}
