namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    /// <remarks>
    /// This filter narrows down reporting results by the given ANI.
    /// </remarks>
    public class AniFilter : SingleValueFilter<string>
    {
        /// <summary>
        /// Key for the caller-number filter; an empty ANI leaves the filter out.
        /// </summary>
        private const string _FilterName = "ANI";

        /// <summary>
        /// Creates a new instance of the AniFilter class.
        /// </summary>
        /// <param name="ani">Ani value to filter by.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public AniFilter(string ani) : base(_FilterName, ani) { }
    }
}
