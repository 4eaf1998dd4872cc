/*
 * Converts StationType values to and from the display-style strings used in configuration data,
 * matching each of five strings with a case-insensitive ordinal comparison. Reading an unknown
 * string yields Workstation with a warning. Writing an unknown value yields an empty string with a
 * warning. Because the two fallbacks differ, an unknown value written out as an empty string comes
 * back as Workstation on the next read.
 */
using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class StationTypePropertyConverter : EnumAsStringPropertyConverter<StationType>
    {
        #region Wire values

        private const string DefaultWireValue = "";
        /// <summary>
        /// These strings contain spaces and hyphens and must match exactly apart from letter case:
        /// "stand-alone phone" matches, "Standalone Phone" does not.
        /// </summary>
        private const string StandAlonePhoneWireValue = "Stand-alone Phone";
        private const string WorkstationWireValue = "Workstation";
        private const string StandAloneFaxMachineWireValue = "Stand-alone Fax Machine";
        private const string RemoteStationWireValue = "Remote Station";
        private const string UnifiedMessagingWireValue = "Unified Messaging";

        #endregion

        protected override StationType WireProtocolToEnum(string wireProtocolValue)
        {
            StationType enumValue;

            // The five strings are distinct, so the order of this chain affects only how many
            // comparisons run, not the result.
            if (string.Compare(wireProtocolValue, StandAlonePhoneWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = StationType.StandAlonePhone;
            }
            else if (string.Compare(wireProtocolValue, WorkstationWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = StationType.Workstation;
            }
            else if (string.Compare(wireProtocolValue, StandAloneFaxMachineWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = StationType.StandAloneFaxMachine;
            }
            else if (string.Compare(wireProtocolValue, RemoteStationWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = StationType.RemoteStation;
            }
            else if (string.Compare(wireProtocolValue, UnifiedMessagingWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = StationType.UnifiedMessaging;
            }
            else
            {
                // Empty or null input also lands here, so a station with no type reads as
                // Workstation.
                TraceTopics.Configuration.warning("Read unknown value for StationType. Using StationType.Workstation. Value:{}", wireProtocolValue);
                enumValue = StationType.Workstation;
            }

            return enumValue;
        }

        protected override string EnumToWireProtocol(StationType enumValue)
        {
            string wireProtocolValue;
            switch (enumValue)
            {
                case StationType.StandAlonePhone:
                    wireProtocolValue = StandAlonePhoneWireValue;
                    break;
                case StationType.Workstation:
                    wireProtocolValue = WorkstationWireValue;
                    break;
                case StationType.StandAloneFaxMachine:
                    wireProtocolValue = StandAloneFaxMachineWireValue;
                    break;
                case StationType.RemoteStation:
                    wireProtocolValue = RemoteStationWireValue;
                    break;
                case StationType.UnifiedMessaging:
                    wireProtocolValue = UnifiedMessagingWireValue;
                    break;
                // Reached for any value outside the five listed members, such as a number cast to
                // StationType.
                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for StationType. Using '{}'. Value:{}", DefaultWireValue, enumValue);
                    wireProtocolValue = DefaultWireValue;
                    break;
            }

            return wireProtocolValue;
        }
    }
}
