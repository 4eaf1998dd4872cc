namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// Represents the options for how a search will occur.
	/// </summary>
	public enum SearchDirectoryType
	{
		/// <summary>
		/// Represents search by name.
		/// </summary>
		Name,

		/// <summary>
		/// Represents search by address.
		/// </summary>
		Address
	}
}
