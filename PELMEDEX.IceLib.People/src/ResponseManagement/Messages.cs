using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Types of server dispatch events that can occur
	/// </summary>
	public enum ChangedResponseType
	{
		/// <summary>
		/// No event.
		/// </summary>
		None,
		/// <summary>
		/// A response item was modified
		/// </summary>
		ResponseItem,
		/// <summary>
		/// The server document was modified
		/// </summary>
		ServerDocument,
		/// <summary>
		/// The user document was modified
		/// </summary>
		UserDocument
	}

	/// <summary>
	/// Internal Only: Changed response event.
	/// </summary>
	internal enum ChangeType
	{
		/// <summary>
		/// Created, Modified and Deleted take 1, 2 and 3 implicitly after the explicit 0.
		/// Reordering them would change those values.
		/// </summary>
		None = 0,
		Created,
		Modified,
		Deleted
	}
}
