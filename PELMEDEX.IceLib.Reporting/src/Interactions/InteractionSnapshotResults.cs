using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Results of a request for interaction snapshots.
    /// </summary>
    public class InteractionSnapshotResults
    {
        /// <summary>
        /// Gets the subset of results limited by the page size.
        /// </summary>
        /// <value>The subset of results limited by page size.</value>
        public ReadOnlyCollection<InteractionSnapshot> InteractionSnapshots { get; private set; }

        /// <summary>
        /// Gets the total number of all results available.  This value is the same no matter what page size was set.
        /// </summary>
        /// <value>The total number of results.</value>
        public int TotalCount { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionSnapshotResults"/> class.
        /// </summary>
        /// <param name="interactionSnapshots">The filtered list of interaction snapshots if page size was set.</param>
        /// <param name="totalResultCount">The total count of interaction snapshots no matter if a page size was set.</param>
        internal InteractionSnapshotResults(IEnumerable<InteractionSnapshot> interactionSnapshots, int totalResultCount)
        {
            // Validate parameters.
            Guard.ArgumentNotNull(interactionSnapshots, "interactionSnapshots");
            Guard.ArgumentAtLeast(totalResultCount, "totalResultCount", 0);   // Absolute 0

            // ToList copies the sequence once at construction. Later changes to the source do not
            // show through the read-only collection, and a lazy source is enumerated only here.
            this.InteractionSnapshots = new ReadOnlyCollection<InteractionSnapshot>(interactionSnapshots.ToList());
            // TotalCount is not checked against the page. For example, with 250 matches and a page
            // size of 50, the collection holds 50 items while TotalCount is 250.
            this.TotalCount = totalResultCount;
        }
    }
}
