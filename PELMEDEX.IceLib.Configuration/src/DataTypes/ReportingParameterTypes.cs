using System;

namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	/// <summary>
	/// Represents type flags for report parameters.
	/// </summary>
	[Flags]
	public enum ReportingParameterTypes
	{
		/// <summary>
		/// The parameter is a SQL style filter and will be used in a WHERE clause.
		/// </summary>
		SqlFilter = 0x01,

		/// <summary>
		/// The parameter is a threshold and is to be interpreted as numeric.
		/// </summary>
		Threshold = 0x02,

		/// <summary>
		/// The parameter is informational only.
		/// </summary>
		Informational = 0x04
	}
}
