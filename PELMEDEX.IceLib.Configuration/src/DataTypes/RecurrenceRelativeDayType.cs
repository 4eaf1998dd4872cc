namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// <see cref="RecurrenceRelativeDayType"/> represents the options for how a schedule occurs on a particular day. This enumeration is
	/// meant to be used in conjunction with <see cref="DateRange.RecurrencePattern"/>. Note, the recurrence pattern is only valid for date
	/// ranges of type: <see cref="CalendarDataType.DailyRange"/>.
	/// </summary>
	public enum RecurrenceRelativeDayType
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None,
		
		/// <summary>
		/// Represents a schedule that occurs based on days (i.e. "Reoccur on day 1 of 6 months").
		/// </summary>
		Day,

		/// <summary>
		/// Represents a schedule that occurs on Monday.
		/// </summary>
		Monday,

		/// <summary>
		/// Represents a schedule that occurs on Tuesday.
		/// </summary>
		Tuesday,

		/// <summary>
		/// Represents a schedule that occurs on Wednesday.
		/// </summary>
		Wednesday,

		/// <summary>
		/// Represents a schedule that occurs on Thursday.
		/// </summary>
		Thursday,

		/// <summary>
		/// Represents a schedule that occurs on Friday.
		/// </summary>
		Friday,

		/// <summary>
		/// Represents a schedule that occurs on Saturday.
		/// </summary>
		Saturday,

		/// <summary>
		/// Represents a schedule that occurs on Sunday.
		/// </summary>
		Sunday
	}
}
