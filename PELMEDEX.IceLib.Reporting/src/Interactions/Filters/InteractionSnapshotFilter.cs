namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    public abstract class InteractionSnapshotFilter
    {
        /// <summary>
        /// Gets the name of the filter.  This is the value that will be used
        /// in the reporting query to narrow results.
        /// </summary>
        public string FilterName { get; private set; }

        /// <summary>
        /// Creates a new instance of the InteractionSnapshotFilter class.
        /// </summary>
        /// <param name="filterName">Name of the filter.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        protected InteractionSnapshotFilter(string filterName)
        {
            // Both null and empty names are rejected, since the name becomes the key in the query
            // string.
            PELMEDEX.Guard.ArgumentNotNullOrEmptyString(filterName, "filterName");

            FilterName = filterName;
        }
    }
}
