namespace PELMEDEX.Scheduling.Recurrence
{
    /// <summary>
    /// Day selector for recurrence: any day, a named day from Monday 1 to Sunday 7, a weekday, or a
    /// weekend day.
    /// </summary>
    public enum RecurrenceDayType
    {
        Day = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Sunday = 7,
        Weekday = 8,
        WeekendDay = 9
    }
}
