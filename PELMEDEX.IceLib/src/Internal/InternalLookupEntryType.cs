/*
 * These are lookup entry type codes, consecutive from 36 (None) to 43 (DistributionQueue). They do
 * not start at 0, so a zeroed int matches none of them.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalLookupEntryType
    {
        public const int LookupEntryTypeNone = 36;
        public const int LookupEntryTypeUser = 37;
        public const int LookupEntryTypeStandalonePhone = 38;
        public const int LookupEntryTypeStation = 39;
        public const int LookupEntryTypeStationGroup = 40;
        public const int LookupEntryTypeAttendantProfile = 41;
        public const int LookupEntryTypeWorkgroup = 42;
        public const int LookupEntryTypeDistributionQueue = 43;
    }
}
