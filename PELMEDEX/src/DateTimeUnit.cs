namespace PELMEDEX
{
    /// <summary>
    /// The unit in which an interval is given to DateTimeUtilities.GetTimeSpanFromDateTimeUnit and
    /// GetTimerIntervalFromDateTimeUnit.
    /// </summary>
    public enum DateTimeUnit
    {
        Milliseconds,
        Seconds,
        Minutes,
        Hours,
        Days,
        Weeks
    }
}
