using PELMEDEX.IceLib.Connection.Extensions;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Specifies what should be returned when watching or querying user activation.
	/// </summary>
	public enum UserWorkgroupActivationProperty
	{
		/// <summary>
		/// None is selected.
		/// </summary>
		None,
		/// <summary>
		/// Get the User Id.
		/// </summary>
		UserId, 
		/// <summary>
		/// Get the Workgroup entry.
		/// </summary>
		Workgroup, 
		/// <summary>
		/// Get the IsActive.
		/// </summary>
		IsActive
	}
}
