namespace PELMEDEX.IceLib.Reporting.Internal
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A collection of common conversion methods
    /// </summary>
    static class Conversions
    {
        #region Public static methods

        /// <summary>
        /// Converts milliseconds to a readable string.
        /// </summary>
        /// <param name="value">The number of milliseconds to convert</param>
        /// <returns>The milliseconds as a readable string.</returns>
        public static string ConvertMillisecondsToFormattedString(int value)
        {
            // The value is in milliseconds; 90061001 ms becomes 1 day 1:01:01.001, and whole days
            // are counted into the hours, giving "25:01:01.001".
            TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, value);
            return ConvertTimeSpanToString(timeSpan);
        }

        /// <summary>
        /// Converts a string to a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="value">The string to convert</param>
        /// <param name="defaultValue">The value returned when the string is empty or not a date</param>
        /// <returns>The string as a <see cref="DateTime"/>, or <paramref name="defaultValue"/>.</returns>
        public static DateTime ConvertToDateTime(string value, DateTime defaultValue)
        {
            DateTime result;
            return DateTime.TryParse(value, out result) ? result : defaultValue;
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// Converts a <see cref="TimeSpan"/> to a readable string.
        /// </summary>
        /// <param name="value">The <see cref="TimeSpan"/> to convert</param>
        /// <returns>The <see cref="TimeSpan"/> as a readble string.</returns>
        private static string ConvertTimeSpanToString(TimeSpan value)
        {
            // The default form covers spans under one second, for example 250 ms gives "0.250s".
            string result = string.Format(CultureInfo.InvariantCulture,
                                          "0.{0}s",
                                          value.Milliseconds.ToString("000"));

            // The largest non-zero unit picks the format: 3723004 ms gives "1:02:03.004", 65004 ms
            // gives "1:05.004" and 5004 ms gives "5.004s".
            if ((int)value.TotalHours > 0)
            {
                result = string.Format(CultureInfo.InvariantCulture,
                                       "{0}:{1}:{2}.{3}",
                                       (int)value.TotalHours,
                                       value.Minutes.ToString("00"),
                                       value.Seconds.ToString("00"),
                                       value.Milliseconds.ToString("000"));
            }
            else if (value.Minutes > 0)
            {
                result = string.Format(CultureInfo.InvariantCulture,
                                       "{0}:{1}.{2}",
                                       value.Minutes,
                                       value.Seconds.ToString("00"),
                                       value.Milliseconds.ToString("000"));
            }
            else if (value.Seconds > 0)
            {
                result = string.Format(CultureInfo.InvariantCulture,
                                        "{0}.{1}s",
                                        value.Seconds,
                                        value.Milliseconds.ToString("000"));
            }

            return result;
        }

        #endregion 
    }
}
