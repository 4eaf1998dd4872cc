using System.Diagnostics.CodeAnalysis;
using PELMEDEX.Diagnostics;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Methods to determine if a given request does or does not use tracing when called via ThinTracing
    /// </summary>
    internal static class InternalThinManagerNoTrace
    {
        /// <summary>
        /// Returns true only for request ids 11 and 597; every other id, including zero and
        /// negatives, is traced normally.
        /// </summary>
        public static bool ContainsEntry(long requestId)
        {
            switch (requestId)
            {
                case 11:
                case 597:
                    return true;
                default:
                    return false;
            }
        }
    }

    internal static class InternalThinManagerObfuscateTracing
    {
        /// <summary>
        /// Returns true only for request ids 654 and 655; any other id gets ordinary tracing.
        /// </summary>
        public static bool ContainsEntry(long requestId)
        {
            switch (requestId)
            {
                case 654:
                case 655:
                    return true;
                default:
                    return false;
            }
        }
    }

    internal static class InternalThinSessionObfuscateTracing
    {
        /// <summary>
        /// Only request id 603 matches; all other ids return false.
        /// </summary>
        public static bool ContainsEntry(long requestId)
        {
            switch (requestId)
            {
                case 603:
                    return true;
                default:
                    return false;
            }
        }
    }
}
