using PELMEDEX.IceLib.Connection;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Contains the properties that can be returned by the user entry service.
	/// </summary>
	public enum UserEntryProperty
	{
		/// <summary>
		/// No property to request.
		/// </summary>
		None,
		/// <summary>
		/// UserId of the user.
		/// </summary>
		UserId,
		/// <summary>
		/// DisplayName of the user.
		/// </summary>
		DisplayName,
		/// <summary>
		/// Company mane of the user.
		/// </summary>
		Company,
		/// <summary>
		/// Department name of the user.
		/// </summary>
		Department,
		/// <summary>
		/// Extension of the user.
		/// </summary>
		Extension,
		/// <summary>
		/// Home site of the user.
		/// </summary>
		HomeSite,
		/// <summary>
		/// Default workstation of the user.
		/// </summary>
		DefaultWorkstation
	}
}
