namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Recurrence frequency: none, daily, weekly, monthly, or yearly.
    /// </summary>
    public enum RecurrenceType
    {
        None = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Yearly = 4
    }
}
