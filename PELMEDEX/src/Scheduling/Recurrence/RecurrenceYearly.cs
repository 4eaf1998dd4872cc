using System;
using System.Globalization;

namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Class to designate a recurrence pattern that occurs <see cref="RecurrenceType.Yearly">once per year</see>
    /// </summary>
    /// <remarks>Recurrence string patterns are in the form of "YM1 m d" when year-based patterns occur once on a certain date or "YD1 s d m" for recurrences that occur with relativity to a certain date. "YM1 m d" where m and d respectively are the number of the month and number of the day in that month. In a relative recurrence, "YD1 s d m" where "s" stands for some string identifier of a relative day, d is a day string identifier and m is the number of the month that the recurrence will take place in.</remarks>
    [Serializable]
    public class RecurrenceYearly : RecurrencePatternBase
    {
        private RecurrenceYearlyType _YearlyType;
        private int _iMonth = 0, _SpecificDay = 0;
        private RecurrenceRelativeType _RelativeType;
        private RecurrenceDayType _RelativeDay;

        /// <summary>
        /// Gets the <see cref="RecurrenceYearlyType"/> of the reccurence (either a 'specific' or 'relative' specification)
        /// </summary>
        public RecurrenceYearlyType Type { get { return _YearlyType; } }
        /// <summary>
        /// Gets or sets the number (ie. 1 through 12) of the month in which the reccurrence will take place
        /// </summary>
        public int Month { get { return _iMonth; } set { _iMonth = value; } }
        /// <summary>
        /// Gets the number of the day (ie. 1 through 31) in which the recurrence will take place in [SPECIFIC: All Recurrences have a single day]
        /// </summary>
        public int SpecificDay { get { return _SpecificDay; } }
        /// <summary>
        /// Gets the string identifier for the position of the week in the month the recurrence will take place in [RELATIVE: Not all Recurrences have a reltive week]
        /// </summary>
        public RecurrenceRelativeType RelativeWeek { get { return _RelativeType; } }
        /// <summary>
        /// Gets the string identifier for the day of the week [or relative situation the day is in] that the recurrence will take place in [RELATIVE: Not all Recurrences have a relative day]
        /// </summary>
        public RecurrenceDayType RelativeDay { get { return _RelativeDay; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecurrenceYearly"/> class.
        /// </summary>
        public RecurrenceYearly()
        {
            _YearlyType = RecurrenceYearlyType.SpecificDate;
            _SpecificDay = 1;
            _iMonth = 1;
        }
        /// <summary>
        /// Creates a <see cref="RecurrenceType.Yearly">yearly-basesd</see> recurrence pattern based on a 'specific' recurrence
        /// </summary>
        /// <param name="month">The month number (ie. 1 - 12) that the recurrence will take place in</param>
        /// <param name="day">The number of the day (ie. 1 - x where X = # of days in month [1-31]) in which the reccurence will take place</param>
        public RecurrenceYearly(int month, int day)
        {
            _YearlyType = RecurrenceYearlyType.SpecificDate;
            _SpecificDay = day;
            _iMonth = month;
        }
        /// <summary>
        /// Creates a <see cref="RecurrenceType.Yearly">yearly-based</see> recurrence pattern based on a 'relative' recurrence
        /// </summary>
        /// <param name="relative">Identifier of the relative week the recurrence will take place in</param>
        /// <param name="relativeDay">Identifier of the day or relative situation the day is in that the recurrence will take place in</param>
        /// <param name="month">The number of the month (ie. 1 - 12) that the recurrence will take place in</param>
        public RecurrenceYearly(RecurrenceRelativeType relative, RecurrenceDayType relativeDay, int month)
        {
            _YearlyType = RecurrenceYearlyType.RelativeDate;
            _iMonth = month;
            _RelativeType = relative;
            _RelativeDay = relativeDay;
        }

        /// <summary>
        /// Gets a new instance of a <see cref="RecurrenceYearly"/> class based on a string recurrence pattern
        /// </summary>
        /// <param name="newPattern"></param>
        /// <returns></returns>
        public static RecurrenceYearly FromString(string newPattern)
        {
            RecurrenceYearly newRevWeek = new RecurrenceYearly();
            newRevWeek.PatternString = newPattern;
            return newRevWeek;
        }

        /// <summary>
        /// Gets a string representation of the <see cref="RecurrencePatternBase.PatternString"/> defined by this object, useful for displaying to end users
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (_YearlyType == RecurrenceYearlyType.SpecificDate)
                return string.Format(CultureInfo.InvariantCulture, "Every {0} on day {1}", RecurrenceHelpers.MonthIntToFriendlyString(_iMonth), _SpecificDay);
            else
                return string.Format(CultureInfo.InvariantCulture, "Every {0} on the {1} {2}", RecurrenceHelpers.MonthIntToFriendlyString(_iMonth), RecurrenceHelpers.RecurrenceRelativeFriendlyStringFromType(_RelativeType), RecurrenceHelpers.RecurrenceDayFriendlyStringFromType(_RelativeDay));
        }

        /// <summary>
        /// Tells the recurrence to recur on a specific day number of the specified month (ie. recur on the 12th day of March)
        /// </summary>
        /// <param name="dayOfMonth">The number of the day to recur on (ie. if dayOfMonth = 15, then the recurrence will occur on the 15th day of the specified month)</param>
        public void SetSpecificDay(int dayOfMonth)
        {
            _SpecificDay = dayOfMonth;
            _YearlyType = RecurrenceYearlyType.SpecificDate;
        }
        /// <summary>
        /// Connfigures the recurrence to occur on a specific relative day of the week of the specified month [eg. Recur on the second Wednesday of January]
        /// </summary>
        /// <param name="weekType">The relative position within the week of the month to recur on [eg. weekType = First for recurring on the First Monday]</param>
        /// <param name="dayType">The day of the week to recur on [eg. dayType = RecurrenceDayType.Day for recurring on the first day; regardless of if it is a weekday or weekendday]</param>
        public void SetRelativeDay(RecurrenceRelativeType weekType, RecurrenceDayType dayType)
        {
            _RelativeType = weekType;
            _RelativeDay = dayType;
            _YearlyType = RecurrenceYearlyType.RelativeDate;
        }


        /// <summary>
        /// Get the <see cref="RecurrenceType"/> specification for this pattern
        /// </summary>
        public override RecurrenceType RecurrenceType { get { return RecurrenceType.Yearly; } }
        /// <summary>
        /// Gets or sets the string-based representation of the recurrence pattern
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string PatternString
        {
            get
            {
                if (_YearlyType == RecurrenceYearlyType.SpecificDate)
                    return "YM1 " + _iMonth.ToString() + " " + _SpecificDay.ToString();
                else
                    return "YD1 " + RecurrenceHelpers.RecurrenceRelativeStringFromType(_RelativeType) + " " + RecurrenceHelpers.RecurrenceDayStringFromType(_RelativeDay) + " " + _iMonth.ToString();
            }
            set
            {
                string strPattern = value;

                if (strPattern.StartsWith("YM1") && strPattern.Length > 3)
                {
                    // we might have a valid specific pattern
                    this._YearlyType = RecurrenceYearlyType.SpecificDate;

                    strPattern = strPattern.Substring(3).Trim();
                    string[] strParams = strPattern.Split(new char[] { ' ' });
                    try { _iMonth = (int)Convert.ToDouble(strParams[0]); }
                    catch { _iMonth = 1; }
                    try { _SpecificDay = (int)Convert.ToDouble(strParams[1]); }
                    catch { _SpecificDay = 1; }
                }
                else if (strPattern.StartsWith("YD1") && strPattern.Length > 3)
                {
                    // we might have a valid relative pattern
                    this._YearlyType = RecurrenceYearlyType.RelativeDate;

                    strPattern = strPattern.Substring(3).Trim();
                    string[] strParams = strPattern.Split(new char[] { ' ' });
                    try { this._RelativeType = RecurrenceHelpers.RecurrenceRelativeTypeFromString(strParams[0]); }
                    catch { this._RelativeType = RecurrenceRelativeType.First; }

                    try { this._RelativeDay = RecurrenceHelpers.RecurrenceDayTypeFromString(strParams[1]); }
                    catch { this._RelativeDay = RecurrenceDayType.Monday; }

                    try { _iMonth = (int)Convert.ToDouble(strParams[2]); }
                    catch { _iMonth = 1; }
                }
                else
                {
                    // something isn't valid, init to defaults
                    this._YearlyType = RecurrenceYearlyType.SpecificDate;
                    _iMonth = 1;
                    _SpecificDay = 1;
                }
            }
        }

        /// <summary>
        /// Calculates the first occurrence (ie. the first time that the recurrence should appear as an occurrence) time for the item
        /// </summary>
        /// <param name="referenceTime">Calculations for the first occurrence will begin at this point</param>
        /// <returns>The first occurrence time for the item, <see cref="DateTime.MaxValue"/> if a first occurrence does not exist</returns>
        public override DateTime GetFirstDate(DateTime referenceTime)
        {
            DateTime dtOccurrence = referenceTime;

            if (_iMonth < 1 || _iMonth > 12) return DateTime.MaxValue;

            if (_YearlyType == RecurrenceYearlyType.SpecificDate)
            {
                // specific date
                if (_SpecificDay < 1 || _SpecificDay > 31) return DateTime.MaxValue;

                try
                {
                    dtOccurrence = new DateTime(dtOccurrence.Year, _iMonth, _SpecificDay, dtOccurrence.Hour, dtOccurrence.Minute, dtOccurrence.Second);
                    if (dtOccurrence >= referenceTime) return dtOccurrence;
                    return dtOccurrence.AddYears(1);
                }
                catch
                {
                    // invalid
                    return DateTime.MaxValue;
                }
            }
            else if (_YearlyType == RecurrenceYearlyType.RelativeDate)
            {
                // relative date
                dtOccurrence = new DateTime(dtOccurrence.Year, _iMonth, 1, dtOccurrence.Hour, dtOccurrence.Minute, dtOccurrence.Second);

                if (dtOccurrence < referenceTime && GetFirstDate(dtOccurrence) < referenceTime) dtOccurrence = dtOccurrence.AddYears(1);

                int month = dtOccurrence.Month;
                int cal = 0, rel = 0;
                DateTime lastRel = DateTime.MinValue;
                bool bFound = false;

                while (true)
                {
                    if (dtOccurrence > referenceTime.AddYears(1))
                    {
                        // no first date ever
                        if (_RelativeType == RecurrenceRelativeType.Last && month != dtOccurrence.Month) return lastRel;
                        return DateTime.MaxValue;
                    }

                    switch (_RelativeDay)
                    {
                        case RecurrenceDayType.Day:
                            rel++;
                            break;
                        case RecurrenceDayType.Weekday:
                            if (RecurrenceHelpers.IsWeekday(dtOccurrence.DayOfWeek)) rel++;
                            break;
                        case RecurrenceDayType.WeekendDay:
                            if (RecurrenceHelpers.IsWeekendDay(dtOccurrence.DayOfWeek)) rel++;
                            break;
                        default:
                            if (RecurrenceHelpers.IsDay(_RelativeDay, dtOccurrence.DayOfWeek)) rel++;
                            break;
                    }

                    if (cal != rel)
                    {
                        cal = rel;
                        if (_RelativeType == RecurrenceRelativeType.Last)
                        {
                            if (month != dtOccurrence.Month) return lastRel;
                            lastRel = dtOccurrence;
                        }
                        else
                        {
                            switch (_RelativeType)
                            {
                                case RecurrenceRelativeType.First:
                                    if (rel == 1) bFound = true;
                                    break;
                                case RecurrenceRelativeType.Second:
                                    if (rel == 2) bFound = true;
                                    break;
                                case RecurrenceRelativeType.Third:
                                    if (rel == 3) bFound = true;
                                    break;
                                case RecurrenceRelativeType.Fourth:
                                    if (rel == 4) bFound = true;
                                    break;
                            }
                        }

                        if (bFound) return dtOccurrence;

                        // nth-day (eg 3rd Mon of Jan)
                        if (_RelativeDay == RecurrenceDayType.Day || _RelativeDay == RecurrenceDayType.Weekday || _RelativeDay == RecurrenceDayType.WeekendDay)
                            dtOccurrence = dtOccurrence.AddDays(1.0d);
                        else
                            dtOccurrence = dtOccurrence.AddDays(7.0d);
                        continue;
                    }
                    dtOccurrence = dtOccurrence.AddDays(1.0d);
                }
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Calculates the next occurrence of this recurrence pattern given a defined starting point
        /// </summary>
        /// <param name="lastOccurrenceDate">The starting point used to calculate the next occurrence</param>
        /// <param name="endDate">The last date to forward the next occurrence by</param>
        /// <returns>IF no occurrence is found, return value will be <see cref="DateTime.MaxValue"/></returns>
        public override DateTime GetNextOccurrence(DateTime lastOccurrenceDate, DateTime endDate)
        {
            if (_iMonth < 1 || _iMonth > 12) return DateTime.MaxValue;
            if (_YearlyType == RecurrenceYearlyType.SpecificDate)
            {
                // specific date
                if (_SpecificDay < 1 || _SpecificDay > 31) return DateTime.MaxValue;
                try
                {
                    lastOccurrenceDate = new DateTime(lastOccurrenceDate.Year, _iMonth, _SpecificDay, lastOccurrenceDate.Hour, lastOccurrenceDate.Minute, lastOccurrenceDate.Second);
                    lastOccurrenceDate = lastOccurrenceDate.AddYears(1);
                    if (lastOccurrenceDate <= endDate) return lastOccurrenceDate;
                    return DateTime.MaxValue;
                }
                catch
                {
                    return DateTime.MaxValue;
                }

            }
            else if (_YearlyType == RecurrenceYearlyType.RelativeDate)
            {
                // relative date
                lastOccurrenceDate = new DateTime(lastOccurrenceDate.Year, _iMonth, 1, lastOccurrenceDate.Hour, lastOccurrenceDate.Minute, lastOccurrenceDate.Second).AddYears(1);
                int month = lastOccurrenceDate.Month;
                int cal = 0, rel = 0;
                DateTime lastRel = DateTime.MinValue;
                bool bFound = false;

                while (true)
                {
                    if (lastOccurrenceDate > endDate)
                    {
                        // no next date within the range
                        if (_RelativeType == RecurrenceRelativeType.Last && month != lastOccurrenceDate.Month) return lastRel;
                        return DateTime.MaxValue;
                    }

                    switch (_RelativeDay)
                    {
                        case RecurrenceDayType.Day:
                            rel++;
                            break;
                        case RecurrenceDayType.Weekday:
                            if (RecurrenceHelpers.IsWeekday(lastOccurrenceDate.DayOfWeek)) rel++;
                            break;
                        case RecurrenceDayType.WeekendDay:
                            if (RecurrenceHelpers.IsWeekendDay(lastOccurrenceDate.DayOfWeek)) rel++;
                            break;
                        default:
                            if (RecurrenceHelpers.IsDay(_RelativeDay, lastOccurrenceDate.DayOfWeek)) rel++;
                            break;
                    }

                    if (cal != rel)
                    {
                        cal = rel;
                        if (_RelativeType == RecurrenceRelativeType.Last)
                        {
                            if (month != lastOccurrenceDate.Month) return lastRel;
                            lastRel = lastOccurrenceDate;
                        }
                        else
                        {
                            switch (_RelativeType)
                            {
                                case RecurrenceRelativeType.First:
                                    if (rel == 1) bFound = true;
                                    break;
                                case RecurrenceRelativeType.Second:
                                    if (rel == 2) bFound = true;
                                    break;
                                case RecurrenceRelativeType.Third:
                                    if (rel == 3) bFound = true;
                                    break;
                                case RecurrenceRelativeType.Fourth:
                                    if (rel == 4) bFound = true;
                                    break;
                            }
                        }

                        if (bFound) return lastOccurrenceDate;

                        // nth-day (eg 3rd Mon of Jan)
                        if (_RelativeDay == RecurrenceDayType.Day || _RelativeDay == RecurrenceDayType.Weekday || _RelativeDay == RecurrenceDayType.WeekendDay)
                            lastOccurrenceDate = lastOccurrenceDate.AddDays(1.0d);
                        else
                            lastOccurrenceDate = lastOccurrenceDate.AddDays(7.0d);
                        continue;
                    }
                    lastOccurrenceDate = lastOccurrenceDate.AddDays(1.0d);
                }
            }
            return DateTime.MaxValue;
        }
    }
}
