namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Monthly recurrence on specific days of the month or on relative days.
    /// </summary>
    public enum RecurrenceMonthlyType
    {
        SpecificDays = 0,
        RelativeDays = 1
    }
}
