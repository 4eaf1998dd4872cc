using System.Collections.Generic;

namespace PELMEDEX
{
    /// <summary>
    /// Generic interface to supply utility methods for..
    /// </summary>
    /// <typeparam name="TEntry"></typeparam>
    /// <typeparam name="TData"></typeparam>
    public interface ISnapshotBatchable<TEntry, TData> : IBatchable<TEntry>, ICombinable<TEntry>, ISplittable<TEntry>
    {
        /// <summary>
        /// Updates the snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        void UpdateSnapshot(ICollection<TData> snapshot);

        /// <summary>
        /// Reconciles the with snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="entry">The reconciled entry.</param>
        bool ReconcileWithSnapshot(ICollection<TData> snapshot, out TEntry entry);
    }
}
