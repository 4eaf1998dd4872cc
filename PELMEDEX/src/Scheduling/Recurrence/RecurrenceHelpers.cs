/*
 * Translates between the scheduler's RecurrenceDayType and RecurrenceRelativeType enums, the
 * framework DayOfWeek, short pattern codes and display text. The code converters come in pairs
 * whose tables mirror each other: RecurrenceDayTypeFromString with RecurrenceDayStringFromType,
 * and RecurrenceRelativeTypeFromString with RecurrenceRelativeStringFromType. Because of that, a
 * value written into pattern text reads back as the same value. The day predicates let the monthly
 * pattern test calendar days against a rule. The friendly-text methods draw on project resources
 * and the current culture's DateTimeFormatInfo, so their output changes with the thread culture.
 */
using System;
using PELMEDEX.Properties;

namespace PELMEDEX.Scheduling.Recurrence
{
    public static class RecurrenceHelpers
    {
        /// <summary>
        /// Maps only the seven named days; the group values Day, Weekday and WeekendDay have no
        /// single DayOfWeek and fall through to the Monday default below.
        /// </summary>
        public static DayOfWeek RecurrenceDayToDOW(RecurrenceDayType eDay)
        {
            switch (eDay)
            {
                case RecurrenceDayType.Monday:
                    return DayOfWeek.Monday;
                case RecurrenceDayType.Tuesday:
                    return DayOfWeek.Tuesday;
                case RecurrenceDayType.Wednesday:
                    return DayOfWeek.Wednesday;
                case RecurrenceDayType.Thursday:
                    return DayOfWeek.Thursday;
                case RecurrenceDayType.Friday:
                    return DayOfWeek.Friday;
                case RecurrenceDayType.Saturday:
                    return DayOfWeek.Saturday;
                case RecurrenceDayType.Sunday:
                    return DayOfWeek.Sunday;
            }
            
            // Another weird default for you.
            return DayOfWeek.Monday;
        }

        /// <summary>
        /// Fixes a Saturday and Sunday weekend whatever the culture; the monthly pattern uses this
        /// to count Weekday days and uses IsWeekendDay, its exact complement, to count WeekendDay
        /// days.
        /// </summary>
        public static bool IsWeekday(DayOfWeek dowDay)
        {
            return (dowDay != DayOfWeek.Saturday) && (dowDay != DayOfWeek.Sunday);
        }

        public static bool IsWeekendDay(DayOfWeek dowDay)
        {
            return !IsWeekday(dowDay);
        }

        /// <summary>
        /// Tests one named day against a calendar day. Day, Weekday and WeekendDay match nothing
        /// here and return false; RecurrenceMonthly counts those groups in their own switch cases
        /// and sends only named days to this method.
        /// </summary>
        public static bool IsDay(RecurrenceDayType eDay, DayOfWeek dowDay)
        {
            switch (eDay)
            {
                case RecurrenceDayType.Monday:
                    return dowDay == DayOfWeek.Monday;
                case RecurrenceDayType.Tuesday:
                    return dowDay == DayOfWeek.Tuesday;
                case RecurrenceDayType.Wednesday:
                    return dowDay == DayOfWeek.Wednesday;
                case RecurrenceDayType.Thursday:
                    return dowDay == DayOfWeek.Thursday;
                case RecurrenceDayType.Friday:
                    return dowDay == DayOfWeek.Friday;
                case RecurrenceDayType.Saturday:
                    return dowDay == DayOfWeek.Saturday;
                case RecurrenceDayType.Sunday:
                    return dowDay == DayOfWeek.Sunday;
            }

            return false;
        }

        #region Conversion Helper Methods

        /// <summary>
        /// Parses the two-letter day code used in monthly pattern text, such as the last field of
        /// "MP1 1- SA". Matching is exact and case-sensitive, so "sa" is not Saturday; that, an
        /// unknown code or a null string (a switch on null matches no case) all end in the Monday
        /// fallback.
        /// </summary>
        public static RecurrenceDayType RecurrenceDayTypeFromString(string sDay)
        {
            switch (sDay)
            {
                case "DA":
                    return RecurrenceDayType.Day;
                case "MO":
                    return RecurrenceDayType.Monday;
                case "TU":
                    return RecurrenceDayType.Tuesday;
                case "WE":
                    return RecurrenceDayType.Wednesday;
                case "TH":
                    return RecurrenceDayType.Thursday;
                case "FR":
                    return RecurrenceDayType.Friday;
                case "SA":
                    return RecurrenceDayType.Saturday;
                case "SU":
                    return RecurrenceDayType.Sunday;
                case "WA":
                    return RecurrenceDayType.Weekday;
                case "WD":
                    return RecurrenceDayType.WeekendDay;
            }

            // I am assuming this is a good default.  I could throw
            // an exception, but this seems like an error case.
            return RecurrenceDayType.Monday;
        }

        /// <summary>
        /// Inverse of RecurrenceDayTypeFromString: each of the ten listed values gets the code that
        /// method parses back to it, which is what keeps RecurrenceMonthly.PatternString
        /// round-tripping, so a new day value needs an entry in both tables.
        /// </summary>
        public static string RecurrenceDayStringFromType(RecurrenceDayType eDay)
        {
            switch (eDay)
            {
                case RecurrenceDayType.Day:
                    return "DA";
                case RecurrenceDayType.Monday:
                    return "MO";
                case RecurrenceDayType.Tuesday:
                    return "TU";
                case RecurrenceDayType.Wednesday:
                    return "WE";
                case RecurrenceDayType.Thursday:
                    return "TH";
                case RecurrenceDayType.Friday:
                    return "FR";
                case RecurrenceDayType.Saturday:
                    return "SA";
                case RecurrenceDayType.Sunday:
                    return "SU";
                case RecurrenceDayType.Weekday:
                    return "WA";
                case RecurrenceDayType.WeekendDay:
                    return "WD";
            }

            // Again, I am assuming this is a good default.
            return "MO";
        }

        /// <summary>
        /// Named days come from GetLocalizedDOW in the current culture and the groups from project
        /// resources, with WeekendDay built by placing Resources.Day into the WeekendDayFormat
        /// template. An unlisted value returns null, which string.Format in
        /// RecurrenceMonthly.ToString renders as empty text.
        /// </summary>
        public static string RecurrenceDayFriendlyStringFromType(RecurrenceDayType eDay)
        {
            switch (eDay)
            {
                case RecurrenceDayType.Day:
                    return Resources.Day;
                case RecurrenceDayType.Monday:
                    return GetLocalizedDOW(DayOfWeek.Monday);
                case RecurrenceDayType.Tuesday:
                    return GetLocalizedDOW(DayOfWeek.Tuesday);
                case RecurrenceDayType.Wednesday:
                    return GetLocalizedDOW(DayOfWeek.Wednesday);
                case RecurrenceDayType.Thursday:
                    return GetLocalizedDOW(DayOfWeek.Thursday);
                case RecurrenceDayType.Friday:
                    return GetLocalizedDOW(DayOfWeek.Friday);
                case RecurrenceDayType.Saturday:
                    return GetLocalizedDOW(DayOfWeek.Saturday);
                case RecurrenceDayType.Sunday:
                    return GetLocalizedDOW(DayOfWeek.Sunday);
                case RecurrenceDayType.Weekday:
                    return Resources.Weekday;
                case RecurrenceDayType.WeekendDay:
                    return string.Format(Resources.WeekendDayFormat, Resources.Day);
            }

            return null;
        }

        /// <summary>
        /// Reads the ordinal field of monthly pattern text: "2+" gives Second and "1-" gives Last.
        /// Any other text, including "5+", "2-" and null, falls back to First.
        /// </summary>
        public static RecurrenceRelativeType RecurrenceRelativeTypeFromString(string sRelative)
        {
            switch (sRelative)
            {
                case "1+":
                    return RecurrenceRelativeType.First;
                case "2+":
                    return RecurrenceRelativeType.Second;
                case "3+":
                    return RecurrenceRelativeType.Third;
                case "4+":
                    return RecurrenceRelativeType.Fourth;
                case "1-":
                    return RecurrenceRelativeType.Last;
            }

            // Again, I am assuming this is a good default.
            return RecurrenceRelativeType.First;
        }
        
        /// <summary>
        /// Unlike the day version, an unlisted value yields an empty string rather than null.
        /// </summary>
        public static string RecurrenceRelativeFriendlyStringFromType(RecurrenceRelativeType eRelative)
        {
            switch (eRelative)
            {
                case RecurrenceRelativeType.First:
                    return Resources.First;
                case RecurrenceRelativeType.Second:
                    return Resources.Second;
                case RecurrenceRelativeType.Third:
                    return Resources.Third;
                case RecurrenceRelativeType.Fourth:
                    return Resources.Fourth;
                case RecurrenceRelativeType.Last:
                    return Resources.Last;
            }

            return string.Empty;
        }

        /// <summary>
        /// Writes the same codes RecurrenceRelativeTypeFromString reads, so each of the five values
        /// round-trips.
        /// </summary>
        public static string RecurrenceRelativeStringFromType(RecurrenceRelativeType sRelative)
        {
            switch (sRelative)
            {
                case RecurrenceRelativeType.First:
                    return "1+";
                case RecurrenceRelativeType.Second:
                    return "2+";
                case RecurrenceRelativeType.Third:
                    return "3+";
                case RecurrenceRelativeType.Fourth:
                    return "4+";
                case RecurrenceRelativeType.Last:
                    return "1-";
            }

            // Again, I am assuming this is a good default.
            return "1+";
        }

        /// <summary>
        /// Month names come from the current culture. GetMonthName accepts 1 through 13 and throws
        /// ArgumentOutOfRangeException otherwise, so 0 and 14 fail here, while 13 gives an empty
        /// name in twelve-month calendars.
        /// </summary>
        public static string MonthIntToFriendlyString(int iMonth)
        {
            Guard.ArgumentNotNull(iMonth, "iMonth");
            
            return System.Globalization.DateTimeFormatInfo.CurrentInfo.GetMonthName(iMonth);
        }

        /// <summary>
        /// Gets the localized DayOfWeek (full name).
        /// </summary>
        /// <param name="dow">The DayOfWeek to get.</param>
        /// <returns>The localized name of the DayOfWeek.</returns>
        public static string GetLocalizedDOW(DayOfWeek dow)
        {
            Guard.ArgumentNotNull(dow, "dow");

            // Follows the current thread culture, so the same DayOfWeek gives different text under
            // different cultures; the Monday to Sunday cases of
            // RecurrenceDayFriendlyStringFromType all come through here.
            return System.Globalization.DateTimeFormatInfo.CurrentInfo.GetDayName(dow);
        }

        #endregion
    }
}
