using System;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// The event arguments given to GetLookupEntriesCompleted event.
    /// </summary>
    public class GetLookupEntriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The details of the lookup entry response.
        /// </summary>
        private readonly LookupEntriesDetails _LookupEntriesDetails;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lookupEntriesDetails">The details about the response to get the list of lookup entries.</param>
        /// <param name="error">Any error that occurred during the operation.</param>
        /// <param name="cancelled">True if the operation was cancelled.  This is not used in any way by the GetLookupEntriesCompletedEventArgs.</param>
        /// <param name="userState">Indicates that this is a user state object.  This is not used in any way by the GetLookupEntriesCompletedEventArgs class.</param>
        internal GetLookupEntriesCompletedEventArgs(LookupEntriesDetails lookupEntriesDetails, Exception error, bool cancelled, object userState)
            :base(error, cancelled, userState)
        {
            // The result is only required when the operation succeeded; a cancelled or failed call
            // may pass null without throwing here.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(lookupEntriesDetails, "lookupEntries");
            }

            _LookupEntriesDetails = lookupEntriesDetails;
        }

        /// <summary>
        /// The details of the lookup entry response.
        /// </summary>
        public LookupEntriesDetails LookupEntriesDetails
        {
            get
            {
                // Throws the stored error, or InvalidOperationException when cancelled, so callers
                // cannot read a result from a failed operation.
                RaiseExceptionIfNecessary();
                return _LookupEntriesDetails;
            }
        }
    }
}
