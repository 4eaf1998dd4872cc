namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Representation of mailbox types the server can monitor.
	/// </summary>
	public enum MonitoredMailboxType
	{
		/// <summary>
		/// Indicates that no mailbox type should be monitored.
		/// </summary>
		None,

		/// <summary>
		/// Indicates that only inbound mailboxes should be monitored.
		/// </summary>
		Inbound,

		/// <summary>
		/// Indicates that only outbound mailboxes should be monitored.
		/// </summary>
		Outbound,

		/// <summary>
		/// Indicates that both outbound and inbound mailboxes should be monitored.
		/// </summary>
		OutboundAndInbound
	}
}
