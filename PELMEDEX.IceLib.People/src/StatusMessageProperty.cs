using System;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Enum specifying possible StatusMessage properties.
	/// </summary>
	public enum StatusMessageProperty
	{
		/// <summary>
		/// If set on a request, will select nothing.
		/// </summary>
		None,
		/// <summary>
		/// If set on a request, will select the Id of the object, which can be used for syncing.
		/// </summary>
		Id,
		/// <summary>
		/// If set on a request, will select the message text the user sees.
		/// </summary>
		MessageText,
		/// <summary>
		/// If set on a request, will select the file name of the icon.
		/// </summary>
		IconFileName,
		/// <summary>
		/// If set on a request, will select the group tag. This is used for client organization.
		/// </summary>
		GroupTag,
		/// <summary>
		/// If set on a request, will select if a date can accompany this status message.
		/// </summary>
		CanHaveDate,
		/// <summary>
		/// If set on a request, will select if a time can accompany this status message.
		/// </summary>
		CanHaveTime,
		/// <summary>
		/// If set on a request, will select if the status message is a Do not disturb status.
		/// </summary>
		IsDoNotDisturbStatus,
		/// <summary>
		/// If set on a request, will select if a user can select this status message.
		/// </summary>
		IsSelectableStatus,
		/// <summary>
		/// If set on a request, will select the peristent flag for the status message.
		/// </summary>
		IsPersistentStatus,
		/// <summary>
		/// If set on a request, will select if the status message is a forward status.
		/// </summary>
		IsForwardStatus,
		/// <summary>
		/// If set on a request, will select if the status message is an AfterCallWork status.
		/// </summary>
		IsAfterCallWorkStatus,
		/// <summary>
		/// If set on a request, will select if the status message is an ACD status.
		/// </summary>
		IsAcdStatus,
		/// <summary>
		/// If set on a request, will select if the status message allows follow-up.
		/// </summary>
		IsAllowFollowUpStatus,
		/// <summary>
		/// If set on a request, will select the id of the system that this status message is from.
		/// </summary>
		SystemId,
		/// <summary>
		/// If set on a request, will select the icon.
		/// </summary>
		Icon
	}
}
