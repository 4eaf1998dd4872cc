/*
 * Converts SyncMode values to and from configuration strings using case-insensitive ordinal
 * comparisons. Unknown text reads as NotSync. An unknown value is written as an empty string,
 * which then reads as NotSync with a warning.
 */
using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class SyncModePropertyConverter : EnumAsStringPropertyConverter<SyncMode>
    {
        #region Wire values

        private const string DefaultWireValue = "";
        /// <summary>
        /// These strings contain a space: "sync all" matches SyncAll, but "SyncAll" does not.
        /// </summary>
        private const string NotSyncWireValue = "Not Sync";
        private const string SyncDynamicWireValue = "Sync Dynamic";
        private const string SyncAllWireValue = "Sync All";

        #endregion

        protected override SyncMode WireProtocolToEnum(string wireProtocolValue)
        {
            SyncMode enumValue;

            if (string.Compare(wireProtocolValue, NotSyncWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = SyncMode.NotSync;
            }
            else if (string.Compare(wireProtocolValue, SyncDynamicWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = SyncMode.SyncDynamic;
            }
            else if (string.Compare(wireProtocolValue, SyncAllWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = SyncMode.SyncAll;
            }
            else
            {
                // Empty or null input also ends here and is treated as NotSync.
                TraceTopics.Configuration.warning("Read unknown value for SyncMode. Using SyncMode.NotSync. Value:{}", wireProtocolValue);
                enumValue = SyncMode.NotSync;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(SyncMode enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case SyncMode.NotSync:
                    wireProtocolValue = NotSyncWireValue;
                    break;
                case SyncMode.SyncDynamic:
                    wireProtocolValue = SyncDynamicWireValue;
                    break;
                case SyncMode.SyncAll:
                    wireProtocolValue = SyncAllWireValue;
                    break;
                // Covers any integer cast to SyncMode outside the three listed members.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for SyncMode. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
