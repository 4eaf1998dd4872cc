using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People.Internal
{
	/// <summary>
	/// Session manager requests of the legacy (non-typed) user workgroup activation path.
	/// </summary>
	internal enum SMMessageType
	{
		/// <summary>
		/// Count, then a (workgroup, user id) pair each; the reply is a count and one flag each.
		/// </summary>
		GetUserWorkgroupActivations = InternalThinManagerEventIds.eThinManagerReq_AgentActivationQuery,
		/// <summary>
		/// User count, user ids, then true to start or false to stop; changes come as event 310.
		/// </summary>
		WatchUserWorkgroupActivations = InternalThinManagerEventIds.eThinManagerReq_AgentActivationWatchSelf,
		/// <summary>
		/// Workgroup, then the counted ids to activate and the counted ids to deactivate.
		/// </summary>
		UserWorkgroupActivationChangeRequest = InternalThinManagerEventIds.eThinManagerReq_AgentActivateAgents
	}
}
