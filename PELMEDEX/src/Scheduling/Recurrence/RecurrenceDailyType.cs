namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Daily recurrence: every X days, or every weekday.
    /// </summary>
    public enum RecurrenceDailyType
    {
        EveryXDays = 0,
        EveryWeekday = 1
    }
}
