/*
 * Translates WorkgroupQueueType values to and from the strings carried on the wire, by supplying
 * the two conversion overrides that EnumAsStringPropertyConverter declares. Reading compares the
 * incoming text case-insensitively against six fixed strings, and writing returns the matching
 * string for each named enum member. Both directions fall back to ACD and trace a configuration
 * warning when the input matches nothing, so an unknown value never throws here.
 */
using System;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.PropertyConverters
{
    internal class WorkgroupQueueTypePropertyConverter : EnumAsStringPropertyConverter<WorkgroupQueueType>
    {
        /// <summary>
        /// Holds the same text as AcdWireValue and is used only by the default branch of
        /// EnumToWireProtocol, so both directions fall back to the same queue type.
        /// </summary>
        private const string DefaultWireValue = "ACD";
        private const string AcdWireValue = "ACD";
        private const string CustomWireValue = "Custom";
        /// <summary>
        /// The space here and the hyphen in the round-robin string are part of the match, so a
        /// value such as "GroupRing" does not match this entry.
        /// </summary>
        private const string GroupRingWireValue = "Group Ring";
        private const string NoneWireValue = "None";
        private const string RoundRobinWireValue = "Round-robin";
        private const string SequentialWireValue = "Sequential";

        /// <summary>
        /// Tests each string in turn and returns on the first match, ignoring case, so "group ring"
        /// yields GroupRing and "ROUND-ROBIN" yields RoundRobin. A null or unmatched value compares
        /// as unequal to every string and reaches the fallback below.
        /// </summary>
        protected override WorkgroupQueueType WireProtocolToEnum(string wireProtocolValue)
        {
            if (String.Compare(wireProtocolValue, AcdWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return WorkgroupQueueType.Acd;
            }
            if (String.Compare(wireProtocolValue, CustomWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return WorkgroupQueueType.Custom;
            }
            if (String.Compare(wireProtocolValue, GroupRingWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return WorkgroupQueueType.GroupRing;
            }
            if (String.Compare(wireProtocolValue, NoneWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return WorkgroupQueueType.None;
            }
            if (String.Compare(wireProtocolValue, RoundRobinWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return WorkgroupQueueType.RoundRobin;
            }
            if (String.Compare(wireProtocolValue, SequentialWireValue, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return WorkgroupQueueType.Sequential;
            }

            // Default
            TraceTopics.Configuration.warning("Read unknown value for WorkgroupQueueType. Using WorkgroupQueueType.Acd. Value:{}",
                                              wireProtocolValue);
            // Unmatched input maps to Acd rather than throwing, so a bad stored value still loads,
            // and the warning above is the only trace of it.
            return WorkgroupQueueType.Acd;
        }

        protected override string EnumToWireProtocol(WorkgroupQueueType enumValue)
        {
            // The default branch catches values cast from integers that match no named member, and
            // returns the ACD string for them.
            switch (enumValue)
            {
                case WorkgroupQueueType.Acd:
                    return AcdWireValue;

                case WorkgroupQueueType.Custom:
                    return CustomWireValue;

                case WorkgroupQueueType.GroupRing:
                    return GroupRingWireValue;

                case WorkgroupQueueType.None:
                    return NoneWireValue;

                case WorkgroupQueueType.RoundRobin:
                    return RoundRobinWireValue;

                case WorkgroupQueueType.Sequential:
                    return SequentialWireValue;

                default:
                    TraceTopics.Configuration.warning("Tried to convert unknown value for WorkgroupQueueType. Using '{}'. Value:{}",
                                                      DefaultWireValue, enumValue);
                    return DefaultWireValue;
            }
        }
    }
}
