/*
 * These are comparison types as powers of two, so they can be ORed into a mask: StartsWith |
 * Contains = 6, and None is 0.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalLookupComparisonType
    {
        public const int LookupComparisonTypeNone = 0;
        public const int LookupComparisonTypeExact = 1;
        public const int LookupComparisonTypeStartsWith = 2;
        public const int LookupComparisonTypeContains = 4;
        public const int LookupComparisonTypeRegEx = 8;
    }
}
