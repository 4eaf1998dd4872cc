namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Enum containing report types.
	/// </summary>
	public enum ReportType
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None = 0,

		/// <summary>
		/// Represents an Interaction Designer report.
		/// </summary>
		ActiveReport = 1,

		/// <summary>
		/// Represents a live graph.
		/// </summary>
		LiveGraph = 2,

		/// <summary>
		/// Represents a Crystal report.
		/// </summary>
		CrystalReport = 3
	}
}
