namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Specifies the comparison required for looking up an entry.
	/// </summary>
	public enum LookupComparisonType
	{
		/// <summary>
		/// None exist. Not a valid setting.
		/// </summary>
		None,
		/// <summary>
		/// Exact match.
		/// </summary>
		Exact,
		/// <summary>
		/// Starts with what is specified.
		/// </summary>
		StartsWith,
		/// <summary>
		/// Contains what is specified.
		/// </summary>
		Contains,
		/// <summary>
		/// Use wildcards to specify what you are trying to match.
		/// </summary>
		Wildcards,
	}
}
