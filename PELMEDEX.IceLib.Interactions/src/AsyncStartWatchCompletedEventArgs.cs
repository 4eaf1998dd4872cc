using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Provides event data for the <see cref="InteractionQueue.StartWatchAsync()"/> and
    /// <see cref="InteractionQueue.StartWatchAsync(object)"/> operations.
    /// </summary>
    public class AsyncStartWatchCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly ReadOnlyCollection<InteractionAlertingDetails> _AlertingDetails;

        internal AsyncStartWatchCompletedEventArgs(ReadOnlyCollection<InteractionAlertingDetails> alertingDetails,
            Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Stored as given, without checks, since it may be null on error or cancellation.
            _AlertingDetails = alertingDetails;
        }

        /// <summary>
        /// Gets the alerting details of the interactions that are in the queue.
        /// </summary>
        public ReadOnlyCollection<InteractionAlertingDetails> AlertingDetails
        {
            get
            {
                // Reading the details after a failed or cancelled watch throws instead of
                // returning them.
                RaiseExceptionIfNecessary();
                return _AlertingDetails;
            }
        }
    }
}
