namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Yearly recurrence on a specific date or on a relative date.
    /// </summary>
    public enum RecurrenceYearlyType
    {
        SpecificDate = 0,
        RelativeDate = 1
    }
}
