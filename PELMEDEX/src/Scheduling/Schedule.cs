using System;
using System.Linq;
using PELMEDEX.Xml.Serialization;
using System.Globalization;
using PELMEDEX.Scheduling.Recurrence;

namespace PELMEDEX.Scheduling
{
    /// <summary>
    /// Represents a schedule with recurring patterns. For example: Every Day at 11 PM.
    /// </summary>
    /// <example>
    /// <code>
    /// //Every 5 day at 11 PM for 6 hours.
    /// Schedule mySchedule = new Schedule(new RecurrenceDaily(5), new TimeSpan(23,0,0), new TimeSpan(6,0,0));
    /// 
    /// //Every Weekday
    /// Schedule mySchedule = new Schedule(new RecurrenceDaily(RecurrenceDailyType.EveryWeekday));
    /// 
    /// //First Monday of Every Month at 2 PM for 7 hours.
    /// Schedule mySchedule = new Schedule(new RecurrenceMonthly(RecurrenceMonthlyFirstByDayPattern.FirstDay, DayOfWeek.Monday, 1), new TimeSpan(14, 0, 0), new TimeSpan(7, 0, 0));
    /// 
    /// //Every April 9 at 11 PM for 30 minutes.
    /// Schedule mySchedule = new Schedule(new RecurrenceYearly(RecurrenceYearlyType.ByDate, 4, 9), new TimeSpan(23, 0, 0), new TimeSpan(0, 30, 0)); 
    /// </code>
    /// </example>
    [Serializable]
    public class Schedule
    {
        /// <summary>
        /// StartTime and Duration are times of day and lengths, not dates. Only StartTime affects
        /// occurrence times.
        /// </summary>
        private Recurrence.Recurrence _RecurrenceSchedule;
        private TimeSpan _StartTime;
        private TimeSpan _Duration;

        /// <summary>
        /// Gets or sets the reccurence schedule.
        /// The recurrence schedule controls the range and pattern of the schedule.
        /// </summary>
        public Recurrence.Recurrence RecurrenceSchedule
        {
            get { return _RecurrenceSchedule; }
            set { _RecurrenceSchedule = value; }
        }

        /// <summary>
        /// Gets or sets the time of day when the schedule starts occuring, for example a time value of 8 AM means the schedule executes at 8 AM.
        /// Time Precision is only down to 1 second.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value;}
        }

        /// <summary>
        /// Gets or sets the duraction of the schedule, for example,
        /// a start time of 8 AM with a duration of 2 hours means the schedule executes 8 AM to 10 AM.
        /// Time Precision is only down to 1 second.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        /// <summary>
        /// Serialization only. Not meant for use outside this object.
        /// Gets or sets the start time in ticks.
        /// </summary>
        public long StartTimeTicks
        {
            // XmlSerializer does not write TimeSpan values, so these ticks properties carry the
            // values that the XmlIgnore properties skip. For example, 23:00 is 828,000,000,000
            // ticks.
            get { return _StartTime.Ticks; }
            set { _StartTime = TimeSpan.FromTicks(value); }
        }

        /// <summary>
        /// Serialization only. Not meant for use outside this object.
        /// Gets or sets the duration of the schedule in ticks.
        /// </summary>
        public long DurationTicks
        {
            get { return _Duration.Ticks; }
            set { _Duration = TimeSpan.FromTicks(value); }
        }
        
        /// <summary>
        /// Returns a debug friendly string of this object.
        /// </summary>
        /// <returns>A debug friendly string</returns>
        public override string ToString()
        {
            // Invariant culture keeps the output identical on every machine.
            return String.Format(CultureInfo.InvariantCulture, "StartTime:'{0}' Duration:'{1}' Recurrence:'{2}'", StartTime, Duration, RecurrenceSchedule);
        }

        /// <summary>
        /// Gets the next occurance from now.
        /// Always generates a dateTime larger than or equal to today.
        /// </summary>
        /// <returns>The next occurance based on the schedule. If no occurance exists till the End Range returns null.</returns>
        public DateTime? GetNextOccurrence()
        {
            // Uses local time, so the result depends on the machine's time zone.
            return GetNextOccurrence(DateTime.Now);
        }

        /// <summary>
        /// Gets the next occurrence after a certain date.
        /// Note: generates dates that occur either today or in the future. Ex: If date includes a time and today also occurs through the recurrence
        /// and reference date is before the current time of today then today will occur.
        /// </summary>
        /// <param name="afterDate">The reference date to search from.</param>
        /// <returns>The next occurance based on the schedule. If no occurance exists till the End Range returns null.</returns>
        public DateTime? GetNextOccurrence(DateTime afterDate)
        {
            DateTime? retVal = default(DateTime?);
            // With no recurrence set, the result is always null.
            if (RecurrenceSchedule != null)
            {
                retVal = RecurrenceSchedule.GetNextOccurrence(afterDate);
                if (retVal.HasValue)
                {
                    //We have the possibility of a day occuring where the time part of the date
                    //is passed also. Since this far deep in schedules we know that the time part
                    //is just a place case, we simply need to check if the current day is the same day as the matched day.
                    //If it is and the time has already passed we exclude today from the match, and try to match again.
                    if ((afterDate.Date == retVal.Value.Date) && (afterDate.TimeOfDay > this.StartTime)) {
                        // The retry can return null when the recurrence range ends.
                        retVal = RecurrenceSchedule.GetNextOccurrence(retVal.Value.AddDays(1));
                    }
                }
            }

            if (retVal.HasValue)
            {
                // Keeps only the matched date and applies StartTime. A match at 00:00 with a
                // StartTime of 14:00 becomes 14:00 that day.
                retVal = retVal.Value.Date.Add(this.StartTime);
            }

            return retVal;
        }
    }
}
