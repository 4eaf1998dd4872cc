namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Specifies what an SMS broker account is associated with.
	/// </summary>
	internal enum SmsBrokerAccountAssociationType
	{
		/// <summary>
		/// The default account.
		/// </summary>
		Default,
		/// <summary>
		/// An account associated with an agent.
		/// </summary>
		Agent,
		/// <summary>
		/// An account associated with a workgroup.
		/// </summary>
		Workgroup
	}
}
