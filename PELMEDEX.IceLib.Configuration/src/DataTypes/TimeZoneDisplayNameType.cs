namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Determines the display name of a <see cref="TimeZoneInfo"/> object.
	/// </summary>
	public enum TimeZoneDisplayNameType
	{
		/// <summary>
		/// Gets the generic name of the time zone, such as "Pacific Time".
		/// </summary>
		Normal,

		/// <summary>
		/// Gets the display name of the time zone during daylight saving time, such as "Pacific Daylight Saving Time".
		/// </summary>
		DaylightSavingTime,

		/// <summary>
		/// Gets the display name of the time zone during standard time, such as "Pacific Standard Time".
		/// </summary>
		Standard
	}
}
