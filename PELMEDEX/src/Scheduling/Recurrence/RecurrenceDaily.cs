using System;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;

namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Daily Recurrence pattern. Describes a repeated daily
    /// pattern where the event occurs on certain days based on the recurrence pattern.
    /// </summary>
    [Serializable]
    public class RecurrenceDaily : RecurrencePatternBase
    {
        private RecurrenceDailyType _DailyRecurrence;
        private int _Days;

        /// <summary>
        /// Returns the recurrence type.
        /// </summary>
        public override RecurrenceType RecurrenceType
        {
            get { return RecurrenceType.Daily; }
        }

        /// <summary>
        /// Gets the recurring daily subtype.
        /// </summary>
        public RecurrenceDailyType Type
        {
            get { return _DailyRecurrence; } 
            set { _DailyRecurrence = value;}
        }

        /// <summary>
        /// Returns the every X day pattern from the current instance. 
        /// Only valid when RecurrenceDaily.Type is set to RecurrenceDaily.EveryXDays.
        /// </summary>
        public int EveryXDays
        {
            get { return _Days; }
            set { _Days = value; }
        }

        /// <summary>
        /// Patttern string of the recurrence object.
        /// </summary>
        [XmlIgnore]
        public override string PatternString
        {
            get
            {
                if (_DailyRecurrence == RecurrenceDailyType.EveryXDays)
                {
                    return "D" + _Days.ToString();
                }
                return "DW";
            }

            set
            {
                if (value.StartsWith("DW"))
                {
                    _DailyRecurrence = RecurrenceDailyType.EveryWeekday;
                }
                else if (value.StartsWith("D") && (value.Length > 1))
                {
                    _DailyRecurrence = RecurrenceDailyType.EveryXDays;
                    string daysText = value.Substring(1);
                    try
                    {
                        _Days = (int)Convert.ToDouble(daysText);
                    }
                    catch
                    {
                        _Days = 1;
                    }
                }
                else
                {
                    _DailyRecurrence = RecurrenceDailyType.EveryXDays;
                    _Days = 1;
                }
            }
        }

        /// <summary>
        /// Gets the next occurrence for a Daily recurring pattern.
        /// </summary>
        /// <param name="lastOccurrenceDateTime">The reference date to get the next occurrence from.</param>
        /// <param name="endDateTime">The end date of the recurrence range.</param>
        /// <returns>The next occurrence date based on the schedule and reference date. DateTime.MaxDate if no occurence is found.</returns>
        public override DateTime GetNextOccurrence(DateTime lastOccurrenceDateTime, DateTime endDateTime)
        {
            if (_DailyRecurrence == RecurrenceDailyType.EveryXDays)
            {
                if (_Days < 1)
                    return DateTime.MaxValue;

                lastOccurrenceDateTime = lastOccurrenceDateTime.AddDays(_Days);
                if (lastOccurrenceDateTime > endDateTime)
                {
                    return DateTime.MaxValue;
                }
                else
                {
                    return lastOccurrenceDateTime;
                }
            }
            else //EveryWeekday
            {
                while (true)
                {
                    if (lastOccurrenceDateTime > endDateTime)
                    {
                        return DateTime.MaxValue;
                    }
                    else
                    {
                        lastOccurrenceDateTime = lastOccurrenceDateTime.AddDays(1);
                        if (RecurrenceHelpers.IsWeekday(lastOccurrenceDateTime.DayOfWeek) && lastOccurrenceDateTime <= endDateTime)
                        {
                            return lastOccurrenceDateTime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the first date of the recurrence pattern starting from reference date.
        /// </summary>
        /// <param name="referenceTime">Reference date to get the first occurrence from.</param>
        /// <returns>The first occurrence based on the recurrence pattern. DateTime.MaxDate if no occurence is found or bad pattern.</returns>
        public override DateTime GetFirstDate(DateTime referenceTime)
        {
            if (_DailyRecurrence == RecurrenceDailyType.EveryXDays)
            {
                return referenceTime;
            }
            else // EveryWeekday
            {
                while (true)
                {
                    if (RecurrenceHelpers.IsWeekday(referenceTime.DayOfWeek))
                    {
                        return referenceTime;
                    }
                    else
                    {
                        referenceTime = referenceTime.AddDays(1);
                    }
                }
            }
        }

        /// <summary>
        /// Constructs an instance of the Daily recurrence pattern with default interval (every 1 day).
        /// </summary>
        public RecurrenceDaily()
        {
            _DailyRecurrence = RecurrenceDailyType.EveryXDays;
            _Days = 1;
        }

        /// <summary>
        /// Constructs an instance of the Daily recurrence pattern with the given recurrence every X days.
        /// </summary>
        /// <param name="days">The days between recurrence. Has to be a number larger than or equal to 1. If less than 1 will result in no recurrence.</param>
        public RecurrenceDaily(Int32 days)
        {
            _DailyRecurrence = RecurrenceDailyType.EveryXDays;
            _Days = days;
        }

        /// <summary>
        /// Constructs an instance of the Daily recurrence pattern.
        /// </summary>
        /// <param name="dailyType">The daily occurrence type. Every X day or Every Weekday.</param>
        public RecurrenceDaily(RecurrenceDailyType dailyType)
        {
            _DailyRecurrence = dailyType;
            _Days = -1;
        }

        /// <summary>
        /// Constructs an instance of Daily recurrence pattern from a pattern string.
        /// </summary>
        /// <param name="pattern">Pattern string which represengts the recurrence pattern.</param>
        /// <returns>An instance of the recurrence pattern.</returns>
        public static RecurrenceDaily FromString(string pattern)
        {
            RecurrenceDaily returnValue = new RecurrenceDaily();
            returnValue.PatternString = pattern;
            return returnValue;
        }

        /// <summary>
        /// Gets a debug friendly string representation of this instance.
        /// </summary>
        /// <returns>A summary of the recurrence instance.</returns>
        public override string ToString()
        {
            if (_DailyRecurrence == RecurrenceDailyType.EveryXDays)
            {
                return String.Format(CultureInfo.InvariantCulture, "Every {0} days", _Days);
            }
            else
            {
                return "Every weekday";
            }
        }
    }
}
