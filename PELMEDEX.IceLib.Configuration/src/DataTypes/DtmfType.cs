namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// The <see cref="DtmfType"/>.
	/// </summary>
	internal enum DtmfType
	{
		// REGARDLESS of what the order of these are stated as, Inband must always be 0, Rfc2833 must always
		// be 1, and Rfc2833_Only must always be 2.
		Inband = 0,
		/// <summary>
		/// Explicit numbers keep the stored meaning stable even if the members are reordered.
		/// </summary>
		Rfc2833 = 1,
		Rfc2833_Only = 2
	}
}
