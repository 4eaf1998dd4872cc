namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// How a recurrence range ends: not set, after a count of occurrences, or by a date.
    /// </summary>
    public enum RecurrenceRangeType
    {
        None = 0,
        EndAfterXOccurances = 1,
        EndBy = 2
    }
}
