namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// This enumeration represents a monthly relative date. For example, the second Friday in April, or the third Monday in May. This is meant to
	/// be used in conjunction with <see cref="DateRange.RecurrencePattern"/>. Note, the recurrence pattern is only valid for date ranges
	/// of type: <see cref="CalendarDataType.DailyRange"/>.
	/// </summary>
	public enum RecurrenceRelativeMonthlyType
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None,

		/// <summary>
		/// Represents the first day of a month.
		/// </summary>
		First,

		/// <summary>
		/// Represents the second day of a month.
		/// </summary>
		Second,

		/// <summary>
		/// Represents the third day of a month.
		/// </summary>
		Third,

		/// <summary>
		/// Represents the fourth day of a month.
		/// </summary>
		Fourth,
		
		/// <summary>
		/// Represents the last day of a month.
		/// </summary>
		Last
	}
}
