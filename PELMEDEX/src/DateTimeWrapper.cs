using System;

namespace PELMEDEX
{
    /// <summary>
    /// Process-wide simple access to the current date and time
    /// without having to call DateTime.Now.
    /// </summary>
    public class DateTimeWrapper
    {
        /// <summary>
        /// Source is set before the first read of Now.
        /// </summary>
        static DateTimeWrapper()
        {
            Reset();
        }

        /// <summary>
        /// Returns the current DateTime.
        /// </summary>
        public static DateTime Now { get { return Source(); } }

        /// <summary>
        /// Gets or sets the source of the current DateTime.
        /// </summary>
        public static Func<DateTime> Source { get; set; }

        /// <summary>
        /// Resets the DateTime to the default value if inherited or changed.
        /// </summary>
        public static void Reset()
        {
            // Assigning Source changes what Now returns for the whole process, and Reset restores
            // DateTime.Now. If Source is null, Now throws NullReferenceException.
            Source = CurrentDateTime;
        }

        /// <summary>
        /// Used by the Default source.
        /// Returns the current state of DateTime.Now.
        /// </summary>
        private static DateTime CurrentDateTime()
        {
            return DateTime.Now;
        }
    }
}
