using System.ComponentModel;

namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Representation of the ProgressChanged event args for the ContactDirectory class.
    /// </summary>
    public class ContactDirectoryProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Only the library can create these; RunningTotalCount stays 0 unless the library sets it
        /// after construction.
        /// </summary>
        internal ContactDirectoryProgressChangedEventArgs(int progressPercentage, object state) : base(progressPercentage, state) { }
        
        /// <summary>
        /// Gets the current number of items retrieved.
        /// </summary>
        /// <value>
        /// The running total count.
        /// </value>
        public int RunningTotalCount { get; internal set; }
    }
}
