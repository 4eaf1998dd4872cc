using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Specifies which UserStatus properties should be populated.
	/// </summary>
	public enum UserStatusProperty
	{
		/// <summary>
		/// If set on a request, will select nothing.
		/// </summary>
		None,
		/// <summary>
		/// If set on a request, will select the userId.
		/// </summary>
		UserId,
		/// <summary>
		/// If set on a request, will select the StatusMessageDetails.
		/// </summary>
		StatusMessageDetails,
		/// <summary>
		/// If set on a request, will select the status Notes.
		/// </summary>
		Notes,
		/// <summary>
		/// If set on a request, will select the forward number.
		/// </summary>
		ForwardNumber,
		/// <summary>
		/// If set on a request, will select the until date.
		/// </summary>
		UntilDate,
		/// <summary>
		/// If set on a request, will select the until time.
		/// </summary>
		UntilTime,
		/// <summary>
		/// If set on a request, will select the OnPhone flag.
		/// </summary>
		OnPhone,
		/// <summary>
		/// If set on a request, will select the OnPhoneChange date time.
		/// </summary>
		OnPhoneChanged,
		/// <summary>
		/// If set on a request, will select the StatusChange date time.
		/// </summary>
		StatusChanged,
		/// <summary>
		/// If set on a request, will select the Stations.
		/// </summary>
		Stations,
		/// <summary>
		/// If set on a request, will select the ICServers.
		/// </summary>
		ICServers,
		/// <summary>
		/// If set on a request, will select the IsStale.
		/// </summary>
		IsStale,
		/// <summary>
		/// If set on a request, will select the presence server.
		/// </summary>
		PresenceServer,
		/// <summary>
		/// If set on a request, will select the value of the IsInitialized flag.
		/// </summary>
		IsInitialized
	}
}
