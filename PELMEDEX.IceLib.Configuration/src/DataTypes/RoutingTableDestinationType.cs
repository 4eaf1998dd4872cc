namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Specifies the type of destination a routing table entry should route to.
	/// </summary>
	public enum RoutingTableDestinationType
	{
		/// <summary>
		/// Specifies no destination type.
		/// </summary>
		None,

		/// <summary>
		/// Specifies a user destination type.
		/// </summary>
		User,

		/// <summary>
		/// Specifies a workgroup destination type.
		/// </summary>
		Workgroup,

		/// <summary>
		/// Specifies a station destination type.
		/// </summary>
		Station
	}
}
