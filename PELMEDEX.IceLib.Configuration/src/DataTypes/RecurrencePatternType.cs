namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// <see cref="RecurrencePatternType"/> represents the options for how a schedule's recurrence should occur.
	/// This is meant to be used with <see cref="DateRange.RecurrencePattern"/>. Note, the recurrence pattern is only valid for date ranges
	/// of type: <see cref="CalendarDataType.DailyRange"/>.
	/// </summary>
	public enum RecurrencePatternType
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None,

		/// <summary>
		/// Represents a schedule that occurs one time.
		/// </summary>
		OneTime,

		/// <summary>
		/// Represents a schedule that recurs daily.
		/// </summary>
		Daily,

		/// <summary>
		/// Represents a schedule that recurs weekly.
		/// </summary>
		Weekly,

		/// <summary>
		/// Represents a schedule that recurs monthly.
		/// </summary>
		Monthly,

		/// <summary>
		/// Represents a schedule that recurs yearly.
		/// </summary>
		Yearly
	}
}
