using System;
using System.Linq;

namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Base recurrence pattern class. 
    /// </summary>
    [Serializable]
    public abstract class RecurrencePatternBase
    {
        /// <summary>
        /// Gets the recurrence pattern type.
        /// </summary>
        public abstract RecurrenceType RecurrenceType
        {
            // Fixed by each subclass and read-only, unlike PatternString. The methods below signal
            // no result with DateTime.MaxValue rather than null, so callers must compare against
            // it.
            get;
        }
        /// <summary>
        /// Gets/Sets the pattern string.
        /// </summary>
        public abstract String PatternString { get; set; }

        /// <summary>
        /// Gets the next occurrence from a provided reference date and within the given end date range.
        /// If no occurrence is found returns DateTime.MaxDate.
        /// </summary>
        /// <param name="dtLastDate">The reference date to search from.</param>
        /// <param name="dtEndDate">The last date the search will process. If no date within range is found returns MaxDate.</param>
        public abstract DateTime GetNextOccurrence(DateTime dtLastDate, DateTime dtEndDate);

        /// <summary>
        /// Gets the first Occurrence of the recurrence pattern based on a reference date.
        /// If not occurence is found or invalid Pattern returns DateTime.MaxDate.
        /// </summary>
        /// <param name="dtReferenceTime">The reference date.</param>
        public abstract DateTime GetFirstDate(DateTime dtReferenceTime);
    }
}
