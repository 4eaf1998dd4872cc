using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELMEDEX.Diagnostics;



namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Event arguments returned when the SearchForResolutionCandidates method completes.
    /// </summary>
    public class SearchForResolutionCandidatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly Collection<ReverseWhitepagesInfo> _ReverseWhitepagesInfos;

        /// <summary>
        /// Creates a new instance of SearchForResolutionCandidatesCompletedEventArgs.
        /// </summary>
        /// <param name="reverseWhitepagesInfos">The ReverseWhitepagesInfos returned from the operation.</param>
        /// <param name="error">The error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">Indicates whether the operation was cancelled.</param>
        /// <param name="userState">The unique identifier for the asynchronous task.</param>
        /// <remarks>
        /// <para>For details on error, cancelled, and userState, see the remarks for the AsyncCompletedEventArgs</para>
        /// <para>
        /// constructor on MSDN. 
        /// </para>
        /// </remarks>
        public SearchForResolutionCandidatesCompletedEventArgs(
            Collection<ReverseWhitepagesInfo> reverseWhitepagesInfos, 
            Exception error, 
            bool cancelled, 
            object userState)
            : base(error, cancelled, userState)
        {
            // The collection is required only on success; a cancelled or failed operation may pass
            // null, so callers must check Error and Cancelled before relying on it.
            if (!cancelled && error == null)
            {
                // Throws here rather than later so a successful completion can never expose a null
                // result through the property.
                Guard.ArgumentNotNull(reverseWhitepagesInfos, "reverseWhitepagesInfos");
            }
            _ReverseWhitepagesInfos = reverseWhitepagesInfos;
        }

        /// <summary>
        /// Gets the ReverseWhitepagesInfos returned from the operation.
        /// </summary>
        /// <exception cref="InvalidOperationException">The operation was cancelled.</exception>
        /// <exception cref="Exception">An error occurred during the operation.</exception>
        /// <value>The collection of ReverseWhitepagesInfos returned from the operation.</value>
        /// <remarks>
        /// <para>By default, while an Exception object is returned from an error in the operation,</para>
        /// <para>accessing this property will rethrow the Exception. This behavior can be modified by accessing</para>
        /// <para>the Error property and setting the Handled property to true.</para>
        /// </remarks>
        public Collection<ReverseWhitepagesInfo> ReverseWhitepagesInfos
        {
            get
            {
                // Rethrows the stored error, or throws InvalidOperationException if cancelled, so
                // the field is never read from a failed or cancelled operation unless
                // Error.Handled has been set.
                RaiseExceptionIfNecessary();
                return _ReverseWhitepagesInfos;
            }
        }
    }
}
