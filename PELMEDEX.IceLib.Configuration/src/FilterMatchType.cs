namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Values for filtering configuration objects based on human-readable filter values.
	/// </summary>
	public enum FilterMatchType
	{
		/// <summary>
		/// All returned objects have a filter string that matches exactly based on case (i.e., 'fooBar' does not match 'FooBar').
		/// </summary>
		Exact,
		
		/// <summary>
		/// All returned objects have a filter string that starts with the matching string, based on case (e.g., 'fooBar' does match 'FooBar').
		/// </summary>
		Prefix,
		
		/// <summary>
		/// All returned objects have a filter string that has the matching string, based on case, in it somewhere (e.g., 'fooBar' does match 'FooBar').
		/// </summary>
		Contains
	}
}
