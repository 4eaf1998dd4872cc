namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Defines types of items that a response can contain
	/// </summary>
	public enum ResponseItemType
	{
		/// <summary>
		/// No response type.
		/// </summary>
		None,
		/// <summary>
		/// Response type is Message.
		/// </summary>
		Message,
		/// <summary>
		/// Response type is Url.
		/// </summary>
		Url,
		/// <summary>
		/// Response type is File.
		/// </summary>
		File
	}
}
