using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Class to specify a <see cref="RecurrenceType.Weekly">week-based</see> recurrence pattern.
    /// </summary>
    /// <remarks>The string pattern for week-based recurrences is in the form of "W# day1 day2 dayN"; where "W" indicates a week-based pattern, # indicates the number of weeks per iteration of the recurrence and 'day#' is a day string identifier (MO, TU, WE, etc). Example: "W1 TH FR" or "W2 MO WE FR SU"</remarks>
    [Serializable]
    public class RecurrenceWeekly : RecurrencePatternBase
    {
        private int _Weeks;
        private bool _bSun, _bMon, _bTue, _bWed, _bThu, _bFri, _bSat;

        /// <summary>
        /// Indicates if Sunday is one of the selected days
        /// </summary>
        public bool Sunday { get { return _bSun; } set { _bSun = value; } }
        /// <summary>
        /// Indicates if Monday is one of the selected days
        /// </summary>
        public bool Monday { get { return _bMon; } set { _bMon = value; } }
        /// <summary>
        /// Indicates if Tuesday is one of the selected days
        /// </summary>
        public bool Tuesday { get { return _bTue; } set { _bTue = value; } }
        /// <summary>
        /// Indicates if Wednesday is one of the selected days
        /// </summary>
        public bool Wednesday { get { return _bWed; } set { _bWed = value; } }
        /// <summary>
        /// Indicates if Thursday is one of the selected days
        /// </summary>
        public bool Thursday { get { return _bThu; } set { _bThu = value; } }
        /// <summary>
        /// Indicates if Friday is one of the selected days
        /// </summary>
        public bool Friday { get { return _bFri; } set { _bFri = value; } }
        /// <summary>
        /// Indicates if Saturday is one of the selected days
        /// </summary>
        public bool Saturday { get { return _bSat; } set { _bSat = value; } }
        /// <summary>
        /// The number of weeks between each iteration of the recurrence
        /// </summary>
        public int Weeks { get { return _Weeks; } set { _Weeks = value; } }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RecurrenceWeekly()
        {
            _Weeks = 1;
            _bSun = _bMon = _bTue = _bWed = _bThu = _bFri = _bSat = false;
        }

        /// <summary>
        /// Creates a new selective weekly recurrence
        /// </summary>
        /// <param name="weeks">The number of weeks between each iteration of the reccurence</param>
        public RecurrenceWeekly(int weeks)
        {
            _Weeks = weeks;
            _bSun = _bMon = _bTue = _bWed = _bThu = _bFri = _bSat = false;
        }

        /// <summary>
        /// Get the <see cref="RecurrenceType"/> specification for this pattern
        /// </summary>
        public override RecurrenceType RecurrenceType { get { return RecurrenceType.Weekly; } }
        /// <summary>
        /// Gets or sets the string-based representation of the selective weekly recurrence
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override string PatternString
        {
            get
            {
                string strPattern = "W" + _Weeks.ToString();
                if (Sunday) strPattern += " SU";
                if (Monday) strPattern += " MO";
                if (Tuesday) strPattern += " TU";
                if (Wednesday) strPattern += " WE";
                if (Thursday) strPattern += " TH";
                if (Friday) strPattern += " FR";
                if (Saturday) strPattern += " SA";
                return strPattern;
            }
            set
            {
                string strPattern = value;
                if (!strPattern.StartsWith("W") || strPattern.Length < 2)	// invalid pattern
                    throw new FormatException("Pattern string is not propertly formatted!");
                strPattern = strPattern.Substring(1).Trim();
                string[] strParams = strPattern.Split(new char[] { ' ' });
                if (strParams.Length == 1)	// we have specified one paramter: [week]
                {
                    _Weeks = (int)Convert.ToDouble(strParams[0]);
                    return;
                }

                _Weeks = (int)Convert.ToDouble(strParams[0]);
                _bSun = _bMon = _bTue = _bWed = _bThu = _bFri = _bSat = false;

                foreach (string strDow in strParams)
                {
                    switch (strDow)
                    {
                        case "MO":
                            this.Monday = true;
                            break;
                        case "TU":
                            this.Tuesday = true;
                            break;
                        case "WE":
                            this.Wednesday = true;
                            break;
                        case "TH":
                            this.Thursday = true;
                            break;
                        case "FR":
                            this.Friday = true;
                            break;
                        case "SA":
                            this.Saturday = true;
                            break;
                        case "SU":
                            this.Sunday = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the next occurrence of this reccurence pattern given a defined starting point
        /// </summary>
        /// <param name="lastOccurrenceDate">The starting point used to calculate the next occurrence</param>
        /// <param name="endDate">The last date to forward the next occurrence by</param>
        /// <returns>If no occurrence is found, return value will be <see cref="DateTime.MaxValue"/></returns>
        public override DateTime GetNextOccurrence(DateTime lastOccurrenceDate, DateTime endDate)
        {
            DateTime dtStart = lastOccurrenceDate.AddDays(1.0d);
            if (lastOccurrenceDate.DayOfWeek == DayOfWeek.Saturday)
                dtStart = dtStart.AddDays(7 * (this._Weeks - 1));
            for (DateTime dtOccurrence = dtStart; dtOccurrence <= endDate; dtOccurrence = dtOccurrence.AddDays(1.0d))
            {
                if (this.IsDaySelected(dtOccurrence.DayOfWeek)) return dtOccurrence;
                if (dtOccurrence.DayOfWeek == DayOfWeek.Saturday)
                    dtOccurrence = dtOccurrence.AddDays(7 * (this._Weeks - 1));
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Calculates the first occurrence (ie. the first time that the recurrence should appear as an occurrence) time for the item
        /// </summary>
        /// <param name="referenceTime">Calculations for the first occurrence will begin at this point</param>
        /// <returns>The first occurrence time for the item, <see cref="DateTime.MaxValue"/> if a first occurrence does not exist</returns>
        public override DateTime GetFirstDate(DateTime referenceTime)
        {
            DateTime dtTest = referenceTime;

            while (true)
            {
                if (dtTest > referenceTime.AddYears(1)) return DateTime.MaxValue;
                if (this.IsDaySelected(dtTest.DayOfWeek)) return dtTest;
                dtTest = dtTest.AddDays(1.0d);
            }
        }

        /// <summary>
        /// Generate a new <see cref="RecurrenceWeekly"/> object based on the given string format
        /// </summary>
        /// <param name="newPattern">The string recurrence pattern</param>
        /// <returns>A new RecurrenceWeekly object consistent with the given recurrence pattern string</returns>
        public static RecurrenceWeekly FromString(string newPattern)
        {
            RecurrenceWeekly newRevWeek = new RecurrenceWeekly();
            newRevWeek.PatternString = newPattern;
            return newRevWeek;
        }

        /// <summary>
        /// Determines if the given day is selected in this recurrence object
        /// </summary>
        /// <param name="day">The day to test</param>
        /// <returns></returns>
        public bool IsDaySelected(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return _bSun;
                case DayOfWeek.Monday:
                    return _bMon;
                case DayOfWeek.Tuesday:
                    return _bTue;
                case DayOfWeek.Wednesday:
                    return _bWed;
                case DayOfWeek.Thursday:
                    return _bThu;
                case DayOfWeek.Friday:
                    return _bFri;
                case DayOfWeek.Saturday:
                    return _bSat;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tells the recurrence to select the given day so that it appears as a valid recurrence iteration
        /// </summary>
        /// <param name="day">The day to select</param>
        public void SelectDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    _bSun = true;
                    break;
                case DayOfWeek.Monday:
                    _bMon = true;
                    break;
                case DayOfWeek.Tuesday:
                    _bTue = true;
                    break;
                case DayOfWeek.Wednesday:
                    _bWed = true;
                    break;
                case DayOfWeek.Thursday:
                    _bThu = true;
                    break;
                case DayOfWeek.Friday:
                    _bFri = true;
                    break;
                case DayOfWeek.Saturday:
                    _bSat = true;
                    break;
            }
        }

        /// <summary>
        /// Get a string-based representation of this object suitable for human labels
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            List<string> days = new List<string>();
            if (Sunday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Sunday));
            if (Monday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Monday));
            if (Tuesday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Tuesday));
            if (Wednesday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Wednesday));
            if (Thursday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Thursday));
            if (Friday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Friday));
            if (Saturday) days.Add(RecurrenceHelpers.GetLocalizedDOW(DayOfWeek.Saturday));
            return string.Format(CultureInfo.InvariantCulture, "Every {0} week(s) on {1}", _Weeks, string.Join(",", days.ToArray()));
        }

    }
}
