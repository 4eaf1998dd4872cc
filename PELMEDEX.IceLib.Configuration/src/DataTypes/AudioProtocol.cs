namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// The <see cref="AudioProtocol"/>.
	/// </summary>
	internal enum AudioProtocol
	{
		// REGARDLESS of what the order of these are stated as, Rtp must always be 0, and Srtp must always
		// be 1.
		Rtp = 0,
		/// <summary>
		/// Values are pinned because the numbers themselves are what gets stored or sent.
		/// </summary>
		Srtp = 1
	}
}
