namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Levels for encryption of audio related endpoints.
	/// </summary>
	internal enum SecurityLevel
	{
		/// <summary>
		/// Endpoints may include ICS, Media Servers, Stations and IP Endpoints.
		/// </summary>
		Minimal,

		/// <summary>
		/// Endpoints include Stations and IP Endpoints.
		/// </summary>
		EndToEdge
	}
}
