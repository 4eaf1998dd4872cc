/*
 * These are license request flags; eLicenseRequestReplace, 3, equals Request 1 | Replace 2, and
 * Query is 0.
 */
namespace PELMEDEX.IceLib.Internal
{
    internal static class InternalLicenseRequestFlags
    {
        public const int eLicenseQuery = 0;
        public const int eLicenseRequest = 1;
        public const int eLicenseReplace = 2;
        public const int eLicenseRequestReplace = 3;
        public const int eLicenseRelease = 4;
    }
}
