namespace PELMEDEX.IceLib.Reporting.Interactions.Filters
{
    /// <summary>
    /// Defines a filter to apply to a reporting query.
    /// </summary>
    /// <remarks>
    /// This filter narrows down reporting results by the given direction.
    /// </remarks>
    public class DirectionFilter : SingleValueFilter<InteractionSnapshotDirection>
    {
        /// <summary>
        /// Key for the direction filter.
        /// </summary>
        private const string _FilterName = "DIRECTION";

        /// <summary>
        /// Creates a new instance of the DirectionFilter class.
        /// </summary>
        /// <param name="direction">Direction value to filter by.</param>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is null.</exception>
        public DirectionFilter(InteractionSnapshotDirection direction) : base(_FilterName, direction) { }

        /// <summary>
        /// Maps a direction to the code the query expects; any other value is sent as "0".
        /// </summary>
        internal override string ConvertValueToString(InteractionSnapshotDirection direction)
        {
            var sFilterDir = "0";

            switch (direction)
            {
                case InteractionSnapshotDirection.Inbound:
                    sFilterDir = "1";
                    break;

                case InteractionSnapshotDirection.Outbound:
                    sFilterDir = "2";
                    break;

                case InteractionSnapshotDirection.Intercom:
                    sFilterDir = "3";
                    break;
            }

            return sFilterDir;
        }
    }
}
