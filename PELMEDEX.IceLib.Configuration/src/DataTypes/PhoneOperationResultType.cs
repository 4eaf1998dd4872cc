namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Result of a phone operation; None is the zero default.
	/// </summary>
	internal enum PhoneOperationResultType
	{
		None,

		/// <summary>
		/// Only Success and ReloadScheduled mean the request went through; every later value names
		/// a reason it did not.
		/// </summary>
		Success,

		///<summary>The phone object is valid but the config object does not exist (no CipHandle).</summary>
		PhoneDoesNotExist,

		///<summary>IPC CIP restart command succeeded.</summary>
		ReloadScheduled,

		/// <summary>IPC CIP restart command failed, because the station is not registered.</summary>
		NotProvisioned,

		/// <summary>IPC CIP restart command failed, because the station doesn't have an IP address.</summary>
		NoIpAddress,

		/// <summary>IPC CIP restart command failed, because we couldn't read the status. Sometimes this is a graceful failure.</summary>
		NoStatus,

		/// <summary>IPC CIP restart command failed, because we don't have sufficient rights to restart.</summary>
		ReloadNotScheduled,
	}
}
