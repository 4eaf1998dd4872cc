namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Specifies the type of substitution routing should perform.
	/// </summary>
	public enum RoutingTableSubstitutionType
	{
		/// <summary>
		/// Specifies no substitution should be done.
		/// </summary>
		None,

		/// <summary>
		/// Specifies dialed digits should be replaced completely.
		/// </summary>
		Replace,

		/// <summary>
		/// Specifies replacement dialed digits should simply be prefixed to the dialed digits.
		/// </summary>
		Prefix,

		/// <summary>
		/// Waits; the destination is not used.
		/// </summary>
		Wait
	}
}
