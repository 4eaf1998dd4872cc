namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Ordinal of a relative day within its period: first to fourth, or last.
    /// </summary>
    public enum RecurrenceRelativeType
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Last = 4
    }
}
