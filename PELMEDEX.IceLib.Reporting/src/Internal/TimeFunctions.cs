/*
 * Converts fixed-layout timestamp strings that carry an hour offset into UTC DateTime values. Also
 * formats a DateTime for display as a date plus a time with milliseconds.
 */
using System;

namespace PELMEDEX.IceLib.Reporting.Internal
{
    internal class TimeFunctions
    {
        public static DateTime GetTime(string timeAsString)
        {
            // Fields are read by position: date digits at 0-7 and time at 9-14. A string longer
            // than 18 characters has milliseconds at 16-18 and a signed hour offset at 19-21;
            // otherwise the offset sits at 15-17. A string too short for any field makes Substring
            // throw.
            var year = GetPartAsInt(timeAsString, 0, 4);
            var month = GetPartAsInt(timeAsString, 4, 2);
            var day = GetPartAsInt(timeAsString, 6, 2);
            var hours = GetPartAsInt(timeAsString, 9, 2);
            var minutes = GetPartAsInt(timeAsString, 11, 2);
            var seconds = GetPartAsInt(timeAsString, 13, 2);
            var milliseconds = timeAsString.Length > 18 ? GetPartAsInt(timeAsString, 16, 3) : 0;
            var tZone = timeAsString.Length > 18 ? GetPartAsInt(timeAsString, 19, 3) : GetPartAsInt(timeAsString, 15, 3);

            var localTime = new DateTime(year, month, day, hours, minutes, seconds, milliseconds, DateTimeKind.Unspecified);
            // Applying the offset converts to UTC. For example, 10:30:00 with offset +02 becomes
            // 08:30:00 UTC.
            var offsetLocalTime = new DateTimeOffset(localTime, new TimeSpan(0, tZone, 0, 0));
            return offsetLocalTime.UtcDateTime;
        }

        private static int GetPartAsInt(string txt, int skip, int take)
        {
            var substring = txt.Substring(skip, take);
            return int.Parse(substring);
        }

        internal static string GenerateDateTimeString(DateTime dateTime)
        {
            return dateTime.ToString("d") + " " + dateTime.ToString("HH:mm:ss.fff");
        }
    }
}
