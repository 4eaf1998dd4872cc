using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using Object = System.Object;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Base class for storing pending entry information.
    /// </summary>
    public class PendingEntries : ICloneable
    {
        /// <summary>
        /// A new entry starts with PendingStatus.None.
        /// </summary>
        internal PendingEntries()
            : this(PendingStatus.None)
        {
        }

        internal PendingEntries(PendingStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Gets the <see cref="PendingStatus"/> of the current directory entry.
        /// </summary>
        public PendingStatus Status { get; internal set; }

        /// <summary>
        /// Makes a deep copy of the current instance.
        /// </summary>
        /// <returns>your own copy.</returns>
        public virtual object Clone()
        {
            return new PendingEntries(Status);
        }
    }

    /// <summary>
    /// Class that store pending entry information for specific directory entries.
    /// </summary>
    public class PendingDirectoryEntries : PendingEntries
    {
        internal PendingDirectoryEntries(PendingDirectoryEntries pendingEntries)
            : this(pendingEntries.Status, pendingEntries.Entries)
        {
        }

        internal PendingDirectoryEntries(PendingStatus status, IEnumerable<PendingDirectoryGroup> pendingEntries)
            : base(status)
        {
            EntriesList = new List<PendingDirectoryGroup>();
            // The enumerable must not be null; Any throws before the list is filled.
            if (pendingEntries.Any())
            {
                foreach (PendingDirectoryGroup pendingDirectoryEntry in pendingEntries)
                {
                    // Each group is cloned so the copy's IsPending flags can change without
                    // touching the source.
                    EntriesList.Add((PendingDirectoryGroup)pendingDirectoryEntry.Clone());
                }
            }
        }

        internal PendingDirectoryEntries()
        {
            EntriesList = new List<PendingDirectoryGroup>();
        }

        /// <summary>
        /// See base class <see cref="PendingEntries.Clone"/>
        /// </summary>
        /// <returns>your own copy</returns>
        public override Object Clone()
        {
            return new PendingDirectoryEntries(this);
        }

        /// <summary>
        /// Gets the collection of pending entries.
        /// </summary>
        public ReadOnlyCollection<PendingDirectoryGroup> Entries
        {
            // Wraps the live list, so later changes to EntriesList show through a collection
            // already returned.
            get { return new ReadOnlyCollection<PendingDirectoryGroup>(EntriesList); }
        }

        internal List<PendingDirectoryGroup> EntriesList { get; set; }
    }
}
