/*
 * Represents the absence of repetition: the pattern text is empty, the only occurrence is the
 * reference time itself, and a next occurrence never exists, signalled by DateTime.MaxValue as in
 * the other patterns.
 */
using System;
using System.Xml.Serialization;

namespace PELMEDEX.Scheduling.Recurrence
{
    // No Recurrence Pattern
    [Serializable]
    public class RecurrenceNone : RecurrencePatternBase
    {
        public override RecurrenceType RecurrenceType
        {
            get { return RecurrenceType.None; }
        }

        public override string PatternString
        {
            get { return string.Empty; }
            // Assigned text is discarded, so stored pattern text always reads back empty.
            set { }
        }

        public override DateTime GetNextOccurrence(DateTime lastOccurrenceDate, DateTime endDate)
        {
            return DateTime.MaxValue;
        }

        public override DateTime GetFirstDate(DateTime referenceTime)
        {
            return referenceTime;
        }

        public override string ToString()
        {
            return "No Recurrence";
        }
    }
}
