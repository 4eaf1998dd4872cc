/*
 * Describes a monthly repeat in one of two forms: a fixed day number, or an ordinal named day such
 * as the last Saturday, every N months. It turns that rule into concrete dates. The form is chosen
 * by _MonthlyType, which each constructor, Set method and the PatternString setter fixes, and only
 * the fields of that form are read. PatternString writes and parses compact text ("MD" or "MP"
 * plus interval and fields) through the RecurrenceHelpers code tables, and FromString builds an
 * instance from such text. GetFirstDate finds the first date on or after a reference time within a
 * year, and GetNextOccurrence steps on from a previous date up to an end date; both return
 * DateTime.MaxValue when they find nothing.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace PELMEDEX.Scheduling.Recurrence
{
    // Monthly Recurrences
    // This recurrence is one of:
    //    Day X of ever X months.
    //    The Yth (Day) of every X months.
    // Examples:
    //    Every 1 month(s) on day 1
    //    Every 3 month(s) on the last Saturday
    [Serializable]
    public class RecurrenceMonthly : RecurrencePatternBase
    {
        /// <summary>
        /// Selects the form. SpecificDay is read only for SpecificDays, and RelativeWeek and
        /// RelativeDay only for RelativeDays, so switching forms through the Set methods leaves the
        /// other form's fields in place but unused.
        /// </summary>
        private RecurrenceMonthlyType _MonthlyType;
        private int _SpecificDay;
        private RecurrenceRelativeType _RelativeType;
        private RecurrenceDayType _RelativeDay;
        /// <summary>
        /// Months added per step. Every date method returns DateTime.MaxValue when this is below 1,
        /// since AddMonths(0) would never move the search forward; EveryXMonths changes it without
        /// touching the form.
        /// </summary>
        private int _IntervalMonths;

		public RecurrenceMonthlyType Type { get { return _MonthlyType; } }
		public int EveryXMonths { get { return _IntervalMonths; } set { _IntervalMonths = value; } }
		public int SpecificDay { get { return _SpecificDay; } }
		public RecurrenceRelativeType RelativeWeek { get { return _RelativeType; } }
		public RecurrenceDayType RelativeDay { get { return _RelativeDay; } }

		/// <summary>
		/// Defaults to day 1 of every month, which FromString keeps when the given text matches
		/// neither form.
		/// </summary>
		public RecurrenceMonthly()
		{
			_MonthlyType = RecurrenceMonthlyType.SpecificDays;
			_SpecificDay = 1;
			_IntervalMonths = 1;
		}

		public RecurrenceMonthly(int iThDay, int months)
		{
			_MonthlyType = RecurrenceMonthlyType.SpecificDays;
			_SpecificDay = iThDay;
			_IntervalMonths = months;
		}

		/// <summary>
		/// _SpecificDay stays 0 here; it is read only once the form becomes SpecificDays, and both
		/// SetSpecificDay and the MD parser assign it at that point.
		/// </summary>
		public RecurrenceMonthly(RecurrenceRelativeType relative, RecurrenceDayType day, int months)
		{
			_MonthlyType = RecurrenceMonthlyType.RelativeDays;
			_IntervalMonths = months;
			_RelativeType = relative;
			_RelativeDay = day;
		}

		/// <summary>
		/// The object initializer runs the parameterless constructor before the setter. So text
		/// that starts with neither "MD" nor "MP", or is just those two letters, leaves the day-1
		/// monthly default. Null text throws NullReferenceException in the setter.
		/// </summary>
		public static RecurrenceMonthly FromString(string newPattern)
		{
			return new RecurrenceMonthly { PatternString = newPattern };
		}

		public void SetSpecificDay(int day, int everyXMonths)
		{
			_SpecificDay = day;
			_IntervalMonths = everyXMonths;
			_MonthlyType = RecurrenceMonthlyType.SpecificDays;
		}

		public void SetRelativeDay(RecurrenceRelativeType thexth, RecurrenceDayType day, int ofEveryXMonths)
		{
			_IntervalMonths = ofEveryXMonths;
			_RelativeType = thexth;
			_RelativeDay = day;
			_MonthlyType = RecurrenceMonthlyType.RelativeDays;
		}

        /// <summary>
        /// Example: SpecificDays with interval 3 and day 15 reads "Every 3 month(s) on day 15". The
        /// invariant culture governs only the numbers; the relative form's ordinal and day words
        /// come from localized resources.
        /// </summary>
        public override string ToString()
		{
			if (_MonthlyType == RecurrenceMonthlyType.SpecificDays)
			{
				return string.Format(CultureInfo.InvariantCulture, "Every {0} month(s) on day {1}",
					_IntervalMonths, _SpecificDay);
			}
			// else
			return string.Format(CultureInfo.InvariantCulture, "Every {0} month(s) on the {1} {2}",
				_IntervalMonths, RecurrenceHelpers.RecurrenceRelativeFriendlyStringFromType(_RelativeType),
				RecurrenceHelpers.RecurrenceDayFriendlyStringFromType(_RelativeDay));
		}

        public override RecurrenceType RecurrenceType
        {
            get { return RecurrenceType.Monthly; }
        }

        [XmlIgnore()]
        public override string PatternString
        {
            // Example: every 2 months on the last Saturday gives "MP2 1- SA", and every 3 months
            // on day 15 gives "MD3 15"; the setter below reads both back to the same values.
            get
            {
                if (_MonthlyType == RecurrenceMonthlyType.SpecificDays)
                {
					// MD1 1
                    return "MD" + _IntervalMonths.ToString()
                        + " " + _SpecificDay.ToString();
                }
                
				// MP1 1+ SA
                return "MP" + _IntervalMonths.ToString() 
					+ " " + RecurrenceHelpers.RecurrenceRelativeStringFromType(_RelativeType) + " "
                    + RecurrenceHelpers.RecurrenceDayStringFromType(_RelativeDay);
            }

            set
            {
                // MD1 1
                // MP1 1+ SA
                string s = value;
                // The Length test keeps a bare "MD" or "MP" from being taken. Such text, lowercase
                // prefixes or anything else matches neither branch and leaves every field as it
                // was.
                if (s.StartsWith("MD") && s.Length > 2)
                {
                    _MonthlyType = RecurrenceMonthlyType.SpecificDays;
                    s = s.Substring(2).Trim();
                    // Fields must be separated by single spaces: "MD2  15" splits into three
                    // parts, one of them empty, and drops to the else branch that resets to every
                    // month on day 1.
                    string[] p = s.Split(' ');
                    if (p.Length == 1)
                    {
                        try
                        {
                            // The cast truncates any parsed fraction, so 2.7 becomes 2; text that
                            // fails to parse gives 1.
                            _IntervalMonths = (int)Convert.ToDouble(p[0]);
                        }
                        catch
                        {
                            _IntervalMonths= 1;
                        }
                        // With only an interval given, the day defaults to 1: "MD2" means day 1
                        // every 2 months.
                        _SpecificDay = 1;
                    }
                    else if (p.Length == 2)
                    {
                        try
                        {
                            _IntervalMonths = (int)Convert.ToDouble(p[0]);
                        }
                        catch
                        {
                            _IntervalMonths = 1;
                        }
                        try
                        {
                            _SpecificDay = (int)Convert.ToDouble(p[1]);
                        }
                        catch
                        {
                            _SpecificDay = 1;
                        }
                    }
                    else
                    {
                        _IntervalMonths = 1;
                        _SpecificDay = 1;
                    }
                }
                else if (s.StartsWith("MP") && s.Length > 2)
                {
                    _MonthlyType = RecurrenceMonthlyType.RelativeDays;
                    s = s.Substring(2).Trim();
                    string[] p = s.Split(' ');
                    // Missing trailing fields take defaults. "MP2" is the first Day every 2
                    // months, "MP2 1-" is the last Day, and "MP1 1- SA" is the last Saturday of
                    // every month. Unknown codes fall back through RecurrenceHelpers to First and
                    // Monday.
                    switch (p.Length)
                    {
                        case 1:
                            try
                            {
                                _IntervalMonths = (int)Convert.ToDouble(p[0]);
                            }
                            catch
                            {
                                _IntervalMonths = 1;
                            }
                            _RelativeType = RecurrenceRelativeType.First;
                            _RelativeDay = RecurrenceDayType.Day;
                            break;
                        case 2:
                            try
                            {
                                _IntervalMonths = (int)Convert.ToDouble(p[0]);
                            }
                            catch
                            {
                                _IntervalMonths = 1;
                            }
                            _RelativeType = RecurrenceHelpers.RecurrenceRelativeTypeFromString(p[1]);
                            _RelativeDay = RecurrenceDayType.Day;
                            break;
                        case 3:
                            try
                            {
                                _IntervalMonths = (int)Convert.ToDouble(p[0]);
                            }
                            catch
                            {
                                _IntervalMonths = 1;
                            }
                            _RelativeType = RecurrenceHelpers.RecurrenceRelativeTypeFromString(p[1]);
                            _RelativeDay = RecurrenceHelpers.RecurrenceDayTypeFromString(p[2]);
                            break;
                        // Four or more parts, such as from doubled spaces, reset to the first Day
                        // of every month.
                        default:
                            _IntervalMonths = 1;
                            _RelativeType = RecurrenceRelativeType.First;
                            _RelativeDay = RecurrenceDayType.Day;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the next date after lastOccurrenceDate that is no later than endDate, or
        /// DateTime.MaxValue. Both forms keep the hour, minute and second of lastOccurrenceDate and
        /// drop any finer fraction whenever they rebuild a date.
        /// </summary>
        public override DateTime GetNextOccurrence(DateTime lastOccurrenceDate, DateTime endDate)
        {
            if (_MonthlyType == RecurrenceMonthlyType.SpecificDays)
            {
                if (_IntervalMonths < 1)
                    return DateTime.MaxValue;

                // Each pass adds the interval and pins the day. AddMonths clamps to the month's
                // end, so from January 31 with day 31 it lands on February 28 or 29. The rebuild
                // to day 31 then throws, and the catch retries from that clamped date, giving
                // March 31.
                while (lastOccurrenceDate <= endDate)
                {
                    DateTime previousDate = lastOccurrenceDate;
                    try
                    {
                        lastOccurrenceDate = lastOccurrenceDate.AddMonths(_IntervalMonths);
                        if (lastOccurrenceDate.Day != _SpecificDay)
                        {
                            lastOccurrenceDate = new DateTime(lastOccurrenceDate.Year,
                                lastOccurrenceDate.Month, _SpecificDay,
                                lastOccurrenceDate.Hour, lastOccurrenceDate.Minute, lastOccurrenceDate.Second);
                        }
                        // A pinned date past endDate means no occurrence in range, so the loop
                        // only repeats after an exception.
                        return lastOccurrenceDate <= endDate ? lastOccurrenceDate : DateTime.MaxValue;
                    }
                    catch
                    {
                        // If AddMonths itself threw, as past DateTime.MaxValue, the date did not
                        // move and retrying would loop forever. A _SpecificDay outside 1 to 31
                        // instead keeps throwing at the rebuild and advances until endDate ends
                        // the loop.
                        if (lastOccurrenceDate == previousDate)
                            return DateTime.MaxValue;
                        continue;
                    }
                }
            }
            else if (_MonthlyType == RecurrenceMonthlyType.RelativeDays)
            {
                if (_IntervalMonths < 1)
                    return DateTime.MaxValue;

                // The search starts on day 1 of the month one interval after lastOccurrenceDate,
                // keeping its time of day; iCurrentMonth remembers that target month.
                lastOccurrenceDate = lastOccurrenceDate.AddMonths(_IntervalMonths);
                // Get first day of month
                lastOccurrenceDate = new DateTime(lastOccurrenceDate.Year, lastOccurrenceDate.Month, 1,
                    lastOccurrenceDate.Hour, lastOccurrenceDate.Minute, lastOccurrenceDate.Second);
                // iThisMonthCount counts days of the wanted kind seen so far. iAccumulatedDays
                // holds the count from the last check, so a step that adds nothing is skipped.
                // lastLast is the latest match for Last.
                int iCurrentMonth = lastOccurrenceDate.Month;
                int iThisMonthCount = 0;
                int iAccumulatedDays = 0;
                DateTime lastLast = DateTime.MinValue;
                bool match = false;
                // Every month holds at least four of each named day, four weekdays and four
                // weekend days, so First to Fourth always match inside the target month before the
                // scan could reach the next.
                while (lastOccurrenceDate <= endDate)
                {
                    // We want to check if today is applicable
                    switch (_RelativeDay)
                    {
                        case RecurrenceDayType.Day:
                            iThisMonthCount++;
                            break;
                        case RecurrenceDayType.Weekday:
                            if (RecurrenceHelpers.IsWeekday(lastOccurrenceDate.DayOfWeek))
                                iThisMonthCount++;
                            break;
                        case RecurrenceDayType.WeekendDay:
                            if (RecurrenceHelpers.IsWeekendDay(lastOccurrenceDate.DayOfWeek))
                                iThisMonthCount++;
                            break;
                        default:
                            if (RecurrenceHelpers.IsDay(_RelativeDay, lastOccurrenceDate.DayOfWeek))
                                iThisMonthCount++;
                            break;
                    }
                    if (iAccumulatedDays != iThisMonthCount)
                    {
                        // We added a new day of the appropriate type to the
                        // month, check for current requirements
                        iAccumulatedDays = iThisMonthCount;
                        // Last records each match and decides only when a match appears in a later
                        // month, whose predecessor is then the month's final one. In a month
                        // starting on a Friday, Last Saturday visits days 2, 9, 16, 23 and 30, and
                        // the next month's first Saturday returns day 30.
                        if (_RelativeType == RecurrenceRelativeType.Last)
                        {
                            if (iCurrentMonth != lastOccurrenceDate.Month)
                            {
                                // Return the last one
                                return lastLast;
                            }
                            // else
                            lastLast = lastOccurrenceDate;
                        }
                        else if ((_RelativeType == RecurrenceRelativeType.First)
                            && (iThisMonthCount == 1))
                            match = true;
                        else if ((_RelativeType == RecurrenceRelativeType.Second) 
                            && (iThisMonthCount == 2))
                            match = true;
                        else if ((_RelativeType == RecurrenceRelativeType.Third)
                            && (iThisMonthCount == 3))
                            match = true;
                        else if ((_RelativeType == RecurrenceRelativeType.Fourth)
                            && (iThisMonthCount == 4))
                            match = true;

                        if (match)
                        {
                            // If this is the first match we have an occurrence
                            match = false;
                            return lastOccurrenceDate;
                        }
                        else
                        {
                            // Look again, but with next set as a week
                            if ((_RelativeDay == RecurrenceDayType.Day) || (_RelativeDay == RecurrenceDayType.Weekday) || (_RelativeDay == RecurrenceDayType.WeekendDay))
                            {
                                // Group kinds can match on consecutive days, so they advance one
                                // day; a named day recurs every seven days, so once found the next
                                // one is exactly a week on.
                                lastOccurrenceDate = lastOccurrenceDate.AddDays(1d);
                            }
                            else
                            {
                                lastOccurrenceDate = lastOccurrenceDate.AddDays(7d);
                            }
                        }
                    }
                    else
                    {
                        // We did not pass a new day of this correct type,
                        // so do not bother checking
                        lastOccurrenceDate = lastOccurrenceDate.AddDays(1d);
                    }
                }
                // The loop can end by passing endDate after leaving the target month; the whole
                // month was then scanned, so lastLast is its final match and still within endDate.
                if ((_RelativeType == RecurrenceRelativeType.Last)
                    && (iCurrentMonth != lastOccurrenceDate.Month))
                    return lastLast;
            }
            // Also reached when endDate cuts the scan short, or when the form is neither
            // SpecificDays nor RelativeDays.
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Finds the first occurrence on or after referenceTime, searching at most one year ahead
        /// and returning DateTime.MaxValue otherwise. Unlike GetNextOccurrence, it considers the
        /// reference month itself.
        /// </summary>
        public override DateTime GetFirstDate(DateTime referenceTime)
        {
            DateTime lastOccurrenceDate = referenceTime;
            if (_MonthlyType == RecurrenceMonthlyType.SpecificDays)
            {
                if (_IntervalMonths < 1)
                    return DateTime.MaxValue;

                // Example: with the reference on the 20th, day 15 and interval 3, three months are
                // added and that month's 15th is returned. When the reference already falls on the
                // wanted day, no rebuild happens and referenceTime itself is returned.
                while (lastOccurrenceDate <= referenceTime.AddYears(1))
                {
                    try
                    {
                        // Uses the reference month first; a _SpecificDay before the reference
                        // day moves on one interval later.
                        if (lastOccurrenceDate.Day != _SpecificDay)
                        {
                            lastOccurrenceDate = new DateTime(lastOccurrenceDate.Year,
                                lastOccurrenceDate.Month, _SpecificDay,
                                lastOccurrenceDate.Hour, lastOccurrenceDate.Minute, lastOccurrenceDate.Second);
                        }
                        if (lastOccurrenceDate < referenceTime)
                        {
                            lastOccurrenceDate = lastOccurrenceDate.AddMonths(_IntervalMonths);
                            continue;
                        }
                        return lastOccurrenceDate;
                    }
                    catch
                    {
                        // The rebuild throws for a day the month lacks, such as 31 in a 30-day
                        // month; the interval is then added to the unpinned date and the next pass
                        // pins again.
                        lastOccurrenceDate = lastOccurrenceDate.AddMonths(_IntervalMonths);
                        continue;
                    }
                }
            }
            else if (_MonthlyType == RecurrenceMonthlyType.RelativeDays)
            {
                if (_IntervalMonths < 1)
                    return DateTime.MaxValue;

                // Counting starts at day 1 of the reference month so earlier matches of that month
                // are found and skipped; the scan and counters otherwise work as in
                // GetNextOccurrence.
                lastOccurrenceDate = new DateTime(lastOccurrenceDate.Year, lastOccurrenceDate.Month, 1,
                    lastOccurrenceDate.Hour, lastOccurrenceDate.Minute, lastOccurrenceDate.Second);
                int iCurrentMonth = lastOccurrenceDate.Month;
                int iThisMonthCount = 0;
                int iAccumulatedDays = 0;
                DateTime lastLast = DateTime.MinValue;
                bool match = false;
                while (lastOccurrenceDate <= referenceTime.AddYears(1))
                {
                    // We want to check if today is applicable
                    switch (_RelativeDay)
                    {
                        case RecurrenceDayType.Day:
                            iThisMonthCount++;
                            break;
                        case RecurrenceDayType.Weekday:
                            if (RecurrenceHelpers.IsWeekday(lastOccurrenceDate.DayOfWeek))
                                iThisMonthCount++;
                            break;
                        case RecurrenceDayType.WeekendDay:
                            if (RecurrenceHelpers.IsWeekendDay(lastOccurrenceDate.DayOfWeek))
                                iThisMonthCount++;
                            break;
                        default:
                            if (RecurrenceHelpers.IsDay(_RelativeDay, lastOccurrenceDate.DayOfWeek))
                                iThisMonthCount++;
                            break;
                    }
                    if (iAccumulatedDays != iThisMonthCount)
                    {
                        // We added a new day of the appropriate type to the
                        // month, check for current requirements
                        iAccumulatedDays = iThisMonthCount;
                        if (_RelativeType == RecurrenceRelativeType.Last)
                        {
                            if (iCurrentMonth != lastOccurrenceDate.Month)
                            {
                                // Return the last one
                                if (lastLast < referenceTime)
                                {
                                    // Counting restarts at day 1 of the month after lastLast.
                                    lastOccurrenceDate = new DateTime(lastLast.Year, lastLast.Month, 1,
                                        lastLast.Hour, lastLast.Minute, lastLast.Second).AddMonths(1);
                                    iThisMonthCount = 0;
                                    iAccumulatedDays = 0;
                                    // iCurrentMonth must follow the restart, or the next match
                                    // would at once look like a month change and trigger the
                                    // restart again.
                                    iCurrentMonth = lastOccurrenceDate.Month;
                                    continue;
                                }
                                // else
                                return lastLast;
                            }
                            // else
                            lastLast = lastOccurrenceDate;
                        }
                        else if ((_RelativeType == RecurrenceRelativeType.First)
                            && (iThisMonthCount == 1))
                            match = true;
                        else if ((_RelativeType == RecurrenceRelativeType.Second)
                            && (iThisMonthCount == 2))
                            match = true;
                        else if ((_RelativeType == RecurrenceRelativeType.Third)
                            && (iThisMonthCount == 3))
                            match = true;
                        else if ((_RelativeType == RecurrenceRelativeType.Fourth)
                            && (iThisMonthCount == 4))
                            match = true;

                        if (match)
                        {
                            // If this is the first match we have an occurrence
                            match = false;
                            // A match before referenceTime moves to day 1 of the next calendar
                            // month, not one interval on, and recounts from zero there.
                            if (lastOccurrenceDate < referenceTime)
                            {
                                lastOccurrenceDate =
                                    new DateTime(lastOccurrenceDate.Year, lastOccurrenceDate.Month,
                                    1, lastOccurrenceDate.Hour, lastOccurrenceDate.Minute,
                                    lastOccurrenceDate.Second).AddMonths(1);
                                iThisMonthCount = 0;
                                iAccumulatedDays = 0;
                                continue;
                            }
                            // else
                            return lastOccurrenceDate;
                        }
                        else
                        {
                            // Look again, but with next set as a week
                            if ((_RelativeDay == RecurrenceDayType.Day) || (_RelativeDay == RecurrenceDayType.Weekday) || (_RelativeDay == RecurrenceDayType.WeekendDay))
                            {
                                lastOccurrenceDate = lastOccurrenceDate.AddDays(1d);
                            }
                            else
                            {
                                lastOccurrenceDate = lastOccurrenceDate.AddDays(7d);
                            }
                        }
                    }
                    else
                    {
                        // We did not pass a new day of this correct type,
                        // so do not bother checking
                        lastOccurrenceDate = lastOccurrenceDate.AddDays(1d);
                    }
                }
            }
            // Reached when nothing falls within a year of referenceTime or the form is neither of
            // the two handled ones.
            return DateTime.MaxValue;
        }
    }
}
