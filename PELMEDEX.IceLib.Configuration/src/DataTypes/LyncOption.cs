using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Options that specify which feature set a Lync server supports.</summary>
	[Flags]
	public enum LyncOption
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None = 0,

		/// <summary>
		/// Indicates public protocol connectivity.
		/// </summary>
		PublicConnectivity = 0x001,

		/// <summary>
		/// Indicates remote call control. No longer supported and therefore is obsolete.
		/// </summary>
		[Obsolete("RemoteCallControl is not a valid LyncOption.")]
		RemoteCallControl = 0x002,

		/// <summary>
		/// Indicates that the Meeting object model exposes anonymous endpoints.
		/// </summary>
		[Obsolete("OrganizeMeetingWithAnonymousParticipants is not a valid LyncOption.")]
		OrganizeMeetingWithAnonymousParticipants = 0x004,

		/// <summary>
		/// Indicates unified communications.
		/// </summary>
		UnifiedCommunications = 0x008,

		/// <summary>
		/// Indicates the capability to generate "out of office" messages.
		/// </summary>
		[Obsolete("EnhancedPresence is not a valid LyncOption.")]
		EnhancedPresence = 0x010,

		/// <summary>
		/// Indicates the capability to switch to intra-Session to use peer-to-peer call control in conjunction with PSTN call control.
		/// </summary>
		RemoteCallControlDualMode = 0x020,

		/// <summary>
		/// Indicates if the auto attendant is available.
		/// </summary>
		[Obsolete("AutoAttendantEnabled is not a valid LyncOption.")]
		AutoAttendantEnabled = 0x040
	}
}
