using System;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Provides information about a contact count event.
    /// </summary>
    public class ContactCountEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the filtered count of contacts.
        /// </summary>
        public int FilteredCount { get { return _FilteredCount; } }

        /// <summary>
        /// Gets the unfiltered (total) count of contacts.
        /// </summary>
        public int UnfilteredCount { get { return _UnfilteredCount; } }

        /// <summary>
        /// Set only by the constructor, so the counts are fixed once the event is raised.
        /// </summary>
        private int _FilteredCount;
        private int _UnfilteredCount;

        /// <summary>
        /// Internal, so only this library creates these arguments; subscribers can only read the
        /// counts.
        /// </summary>
        internal ContactCountEventArgs(int filteredCount, int unfilteredCount)
        {
            _FilteredCount = filteredCount;
            _UnfilteredCount = unfilteredCount;
        }
    }
}
