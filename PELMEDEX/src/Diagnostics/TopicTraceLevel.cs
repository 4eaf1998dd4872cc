/*
 * Numeric trace levels where a lower number is more severe; the release default of 60 sits just
 * below Note at 61, and the debug default of 80 just below VerboseNote at 81.
 */
namespace PELMEDEX.Diagnostics
{
    public static class TopicTraceLevel
    {
        public const int CriticalError = 1;
        public const int Error = 11;
        public const int Warning = 21;
        public const int Status = 41;
        public const int DefaultForRelease = 60;
        public const int Note = 61;
        public const int DefaultForDebug = 80;
        public const int VerboseNote = 81;
        public const int All = 100;
    }
}
