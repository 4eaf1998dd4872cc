namespace PELMEDEX.IceLib.Connection.Extensions
{
	using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents the session watch type names to watch.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName")]
    internal class SessionWatchTypeAttributes
    {
		/// <summary>
		/// Represents the user session watch type.
		/// </summary>
		public static readonly string UserWatch = "User";

		/// <summary>
		/// Represents the station session watch type.
		/// </summary>
		public static readonly string StationWatch = "Station";

		/// <summary>
		/// Represents the machine session watch type.
		/// </summary>
		public static readonly string MachineWatch = "Machine";
    }
}
