namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    /// <remarks>
    /// This filter narrows down reporting results by the given DNIS.
    /// </remarks>
    public class DnisFilter : SingleValueFilter<string>
    {
        /// <summary>
        /// Key for the dialed-number filter; an empty DNIS leaves the filter out.
        /// </summary>
        private const string _FilterName = "DNIS";

        /// <summary>
        /// Creates a new instance of the DnisFilter class.
        /// </summary>
        /// <param name="dnis">DNIS value to filter by.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public DnisFilter(string dnis) : base(_FilterName, dnis) { }
    }
}
