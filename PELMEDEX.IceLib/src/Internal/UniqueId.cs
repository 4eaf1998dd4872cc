using System.Threading;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Hands out ids unique within the process (task ids, for example), counting up from 1.
    /// </summary>
    internal static class UniqueId
    {
        private static long _Last;

        /// <summary>
        /// Gets the next id; safe to call from any thread.
        /// </summary>
        public static long Next
        {
            get { return Interlocked.Increment(ref _Last); }
        }
    }
}
