using System;
using System.Threading;
using PELMEDEX.Properties;

namespace PELMEDEX
{
    /// <summary>
    /// Utilities for manipulating date and time instances.
    /// </summary>
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Defines common date terminology.
        /// </summary>
        public enum Day
        {
            /// <summary>An invalid arugment was passed.</summary>
            Unknown = 0,

            /// <summary>A day period (hours).</summary>
            Day,

            /// <summary>A weekday (monday-friday).</summary>
            Weekday,

            /// <summary>Saturday or Sunday.</summary>
            WeekendDay,

            /// <summary>The 7th day of the week.</summary>
            Sunday,

            /// <summary>The first day of the week.</summary>
            Monday,

            /// <summary>The second day of the week.</summary>
            Tuesday,

            /// <summary>The third day of the week.</summary>
            Wednesday,

            /// <summary>The fourth day of the week.</summary>
            Thursday,

            /// <summary>The fith day of the week.</summary>
            Friday,

            /// <summary>The 6th day of the week.</summary>
            Saturday
        }

        /// <summary>
        /// Defines common half-year terminology.
        /// </summary>
        public enum Half
        {
            /// <summary>An invalid arugment was passed.</summary>
            Unknown = 0,

            /// <summary>The first half of a given year.</summary>
            First = 1,

            /// <summary>The second half of a given year.</summary>
            Second = 2
        }

        /// <summary>
        /// Defines common month terminology.
        /// </summary>
        public enum Month
        {
            /// <summary>An invalid arugment was passed.</summary>
            Unknown = 0,

            /// <summary>The first month of the industry and gregorian year.</summary>
            January = 1,

            February = 2,

            March = 3,

            April = 4,

            May = 5,

            June = 6,

            July = 7,

            August = 8,

            September = 9,

            October = 10,

            November = 11,

            December = 12
        }

        /// <summary>
        /// Defines common quarter terminology.
        /// </summary>
        public enum Quarter
        {
            /// <summary>An invalid arugment was passed.</summary>
            Unknown = 0,

            /// <summary>The first quarter of a given year.</summary>
            First = 1,

            /// <summary>The second quarter of a given year.</summary>
            Second = 2,

            /// <summary>The third quarter of a given year.</summary>
            Third = 3,

            /// <summary>The fourth quarter of a given year.</summary>
            Fourth = 4
        }

        /// <summary>
        /// Defines common week terminology.
        /// </summary>
        public enum Week
        {
            /// <summary>An invalid arugment was passed.</summary>
            Unknown = 0,

            /// <summary>The first week of the month.</summary>
            First = 1,

            /// <summary>The second week of the month.</summary>
            Second = 2,

            /// <summary>The third week of the month.</summary>
            Third = 3,

            /// <summary>The fourth week of the month.</summary>
            Fourth = 4,

            /// <summary>The last week of the month.</summary>
            Last = 5
        }

        /// <summary>
        /// Captured once, when the type is initialized, from the culture of whichever thread first
        /// touches the type. Later culture changes are not seen.
        /// </summary>
        private static System.Globalization.Calendar m_Calendar = Thread.CurrentThread.CurrentCulture.Calendar;

        /// <summary>Returns the half of the year that the date is in.</summary>
        public static DateTimeUtilities.Half GetHalf(DateTime dateTime)
        {
            // DateTime.Month is always 1 to 12, so Unknown is never returned here.
            return GetHalf(dateTime.Month);
        }

        /// <summary>Returns the half of the year the month is in based on the passed Month argument.</summary>
        public static DateTimeUtilities.Half GetHalf(DateTimeUtilities.Month month)
        {
            return GetHalf((int)month);
        }

        /// <summary>
        /// Returns the half of the year the month is in based on the passed
        /// Integer argument, where January is one and December is twelve.
        /// </summary>
        public static DateTimeUtilities.Half GetHalf(int month)
        {
            // Anything above 6 is Second. Everything else, including 0 and negative numbers, is
            // First, so Unknown is never returned. For example, 7 gives Second and 0 gives First.
            if (month > 6)
                return DateTimeUtilities.Half.Second;
            else
                return DateTimeUtilities.Half.First;
        }

        /// <summary>Returns DateTime representing the start of a half of a particular year.</summary>
        public static DateTime GetStartOfHalf(int year, DateTimeUtilities.Half half)
        {
            // Any value other than First, including Unknown, gives July 1.
            if (half == DateTimeUtilities.Half.First)
                return new DateTime(year, 1, 1, 0, 0, 0, 0);
            else
                return new DateTime(year, 7, 1, 0, 0, 0, 0);
        }

        /// <summary>Returns DateTime representing the end of a half of a particular year.</summary>
        public static DateTime GetEndOfHalf(int year, DateTimeUtilities.Half half)
        {
            // The end is the last whole millisecond, 23:59:59.999. Ticks later within that
            // millisecond fall outside it. June always has 30 days and December 31.
            if (half == DateTimeUtilities.Half.First)
                return new DateTime(year, 6, DateTime.DaysInMonth(year, 6), 23, 59, 59, 999);
            else
                return new DateTime(year, 12, DateTime.DaysInMonth(year, 12), 23, 59, 59, 999);
        }

        /// <summary>Returns DateTime representing the start of a quarter of a particular year.</summary>
        public static DateTime GetStartOfQuarter(int year, DateTimeUtilities.Quarter quarter)
        {
            // Any value not matched below, including Unknown, falls through to the fourth
            // quarter's start, October 1.
            if (quarter == DateTimeUtilities.Quarter.First)
            {
                return new DateTime(year, 1, 1, 0, 0, 0, 0);
            }
            else if (quarter == DateTimeUtilities.Quarter.Second)
            {
                return new DateTime(year, 4, 1, 0, 0, 0, 0);
            }
            else if (quarter == DateTimeUtilities.Quarter.Third)
            {
                return new DateTime(year, 7, 1, 0, 0, 0, 0);
            }
            else
            {
                return new DateTime(year, 10, 1, 0, 0, 0, 0);
            }
        }

        /// <summary>Returns DateTime representing the end of a quarter of a particular year.</summary>
        public static DateTime GetEndOfQuarter(int year, DateTimeUtilities.Quarter quarter)
        {
            // The last days are March 31, June 30, September 30 and December 31. Unknown falls
            // through to the fourth quarter.
            if (quarter == DateTimeUtilities.Quarter.First)
            {
                return new DateTime(year, 3, DateTime.DaysInMonth(year, 3), 23, 59, 59, 999);
            }
            else if (quarter == DateTimeUtilities.Quarter.Second)
            {
                return new DateTime(year, 6, DateTime.DaysInMonth(year, 6), 23, 59, 59, 999);
            }
            else if (quarter == DateTimeUtilities.Quarter.Third)
            {
                return new DateTime(year, 9, DateTime.DaysInMonth(year, 9), 23, 59, 59, 999);
            }
            else
            {
                return new DateTime(year, 12, DateTime.DaysInMonth(year, 12), 23, 59, 59, 999);
            }
        }

        /// <summary>
        /// Returns the Quarter that the date is in.
        /// </summary>
        public static DateTimeUtilities.Quarter GetQuarter(DateTime dateTime)
        {
            // Month is always 1 to 12, so Unknown is never returned.
            if (dateTime.Month <= 3)
                return DateTimeUtilities.Quarter.First;
            else if (dateTime.Month <= 6)
                return DateTimeUtilities.Quarter.Second;
            else if (dateTime.Month <= 9)
                return DateTimeUtilities.Quarter.Third;
            else
                return DateTimeUtilities.Quarter.Fourth;
        }

        /// <summary>Returns DateTime representing the start of a particular month.</summary>
        public static DateTime GetStartOfMonth(int year, DateTimeUtilities.Month month)
        {
            // Month.Unknown (0) makes the DateTime constructor throw ArgumentOutOfRangeException.
            return new DateTime(year, (int)month, 1, 0, 0, 0, 0);
        }

        /// <summary>Returns DateTime representing the end of a particular month.</summary>
        public static DateTime GetEndOfMonth(int year, DateTimeUtilities.Month month)
        {
            // DaysInMonth accounts for leap years, so February ends on the 29th in a leap year.
            // Unknown throws ArgumentOutOfRangeException.
            return new DateTime(year, (int)month, DateTime.DaysInMonth(year, (int)month), 23, 59, 59, 999);
        }

        /// <summary>
        /// Returns the week number of the year, counting full weeks 
        /// that start on Monday.
        /// </summary>
        public static int GetWeek(DateTime date)
        {
            // With FirstFullWeek, days before the year's first Monday count toward the previous
            // year's last week, so early January can return 52 or 53. Uses the calendar captured
            // in m_Calendar.
            return m_Calendar.GetWeekOfYear(date, System.Globalization.CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
        }

        /// <summary>The difference between two dates in total days.</summary>
        public static int GetDayCount(DateTime start, DateTime end)
        {
            // TimeSpan.Days truncates toward zero: 1 day 23 hours gives 1. An end before start
            // gives a negative count.
            return end.Subtract(start).Days;
        }

        /// <summary>Returns a TimeSpan instance that represents the given DateTimeUnit.</summary>
        public static TimeSpan GetTimeSpanFromDateTimeUnit(DateTimeUnit dateTimeUnit, double dateTimeInterval)
        {
            switch (dateTimeUnit)
            {
                case DateTimeUnit.Milliseconds:
                    // The cast to int drops any fraction, so 1.9 becomes 1 in every case below.
                    return new TimeSpan(0, 0, 0, 0, (int)dateTimeInterval);
                case DateTimeUnit.Seconds:
                    return new TimeSpan(0, 0, 0, (int)dateTimeInterval, 0);
                case DateTimeUnit.Minutes:
                    return new TimeSpan(0, 0, (int)dateTimeInterval, 0, 0);
                case DateTimeUnit.Hours:
                    return new TimeSpan(0, (int)dateTimeInterval, 0, 0, 0);
                case DateTimeUnit.Days:
                    return new TimeSpan((int)dateTimeInterval, 0, 0, 0, 0);
                case DateTimeUnit.Weeks:
                    // The cast happens before the multiplication: 1.5 weeks becomes 1 * 7 = 7
                    // days.
                    return new TimeSpan((int)dateTimeInterval * 7, 0, 0, 0, 0);
                default:
                    // Any other unit throws.
                    throw new ArgumentException(Properties.Resources.InvalidTimeSpanFromDateTimeUnit);
            }
        }

        /// <summary>Returns a double that represents the given DateTimeUnit.</summary>
        public static double GetTimerIntervalFromDateTimeUnit(DateTimeUnit dateTimeUnit, double dateTimeInterval)
        {
            // Returns milliseconds as a double and keeps fractions: 1.5 minutes gives 90000. Weeks
            // has no case here and ends in the exception.
            switch (dateTimeUnit)
            {
                case DateTimeUnit.Milliseconds:
                    return dateTimeInterval;
                case DateTimeUnit.Seconds:
                    return dateTimeInterval * 1000d;
                case DateTimeUnit.Minutes:
                    return dateTimeInterval * 60000d;
                case DateTimeUnit.Hours:
                    return dateTimeInterval * 3600000d;
                case DateTimeUnit.Days:
                    // 86400000 = 24 * 60 * 60 * 1000.
                    return dateTimeInterval * 86400000d;
                default:
                    throw new ArgumentException(Properties.Resources.InvalidTimerIntervalFromDateTimeUnit);
            }
        }
    } 
}
