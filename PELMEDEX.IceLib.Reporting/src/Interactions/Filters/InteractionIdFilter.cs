namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    /// <remarks>
    /// This filter narrows down reporting results by the Interaction ID.
    /// Results from the server will only be for a single interaction.
    /// </remarks>
    public class InteractionIdFilter : SingleValueFilter<string>
    {
        /// <summary>
        /// Key for the single-interaction filter; an empty ID leaves the filter out.
        /// </summary>
        private const string _FilterName = "INTERACTIONID";

        /// <summary>
        /// Creates a new instance of the InteractionIdFilter class.
        /// </summary>
        /// <param name="interactionId">Interaction ID value to filter by.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public InteractionIdFilter(string interactionId) : base(_FilterName, interactionId) { }
    }
}
