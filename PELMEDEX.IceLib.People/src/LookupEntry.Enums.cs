using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.People.Internal.Messages;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Contains the properties that can be returned by the lookup service.
	/// </summary>
	public enum LookupEntryProperty
	{
		/// <summary>
		/// No property to request.
		/// </summary>
		None,
		/// <summary>
		/// FirstName of the user.
		/// </summary>
		FirstName,
		/// <summary>
		/// LastName of the user.
		/// </summary>
		LastName,
		/// <summary>
		/// DisplayName of the user.
		/// </summary>
		DisplayName,
		/// <summary>
		/// Department of the user.
		/// </summary>
		Department,
		/// <summary>
		/// UserId of the user.
		/// </summary>
		EntryId,
		/// <summary>
		/// Extension of the user.
		/// </summary>
		Extension,
		/// <summary>
		/// Mobile phone number of the user.
		/// </summary>
		MobilePhone,
		/// <summary>
		/// Home phone number of the user.
		/// </summary>
		HomePhone,
		/// <summary>
		/// Home phone number 2 of the user.
		/// </summary>
		HomePhone2,
		/// <summary>
		/// Home email address of the user.
		/// </summary>
		HomeEmail,
		/// <summary>
		/// Busines phone number of the user.
		/// </summary>
		BusinessPhone,
		/// <summary>
		/// Busines phone number 2 of the user.
		/// </summary>
		BusinessPhone2,
		/// <summary>
		/// Business email address of the user.
		/// </summary>
		BusinessEmail,
		/// <summary>
		/// The user is a valid, i.e. non-temporary, user. 
		/// </summary>
		IsActive,
	}

	/// <summary>
	/// Contains the types that can be returned by the lookup service.
	/// </summary>
	public enum LookupEntryType
	{
		/// <summary>
		/// Invalid type.
		/// </summary>
		None = 0,
		/// <summary>
		/// A user.
		/// </summary>
		User = 1,
		/// <summary>
		/// A standalone phone.
		/// </summary>
		StandalonePhone = 2,
		/// <summary>
		/// A standalone station.
		/// </summary>
		Station = 3,
		/// <summary>
		/// A station group.
		/// </summary>
		StationGroup = 4,
		/// <summary>
		/// An attendant profile.
		/// </summary>
		AttendantProfile = 5,
		/// <summary>
		/// A workgroup or ACD queue.
		/// </summary>
		Workgroup = 6
	}
}
