using System;
using System.ComponentModel;
using System.Linq;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Provides data for the <see cref="ReportingManager.GetInteractionSnapshotsCompleted"/> event.
    /// </summary>
    public class GetInteractionSnapshotsCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Attributes
        private readonly InteractionSnapshotResults _InteractionSnapshotResults;
        #endregion

        /// <summary>
        /// Initializes the <see cref="GetInteractionSnapshotsCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="interactionSnapshotResults">The retrieved interaction snapshot results.</param>
        /// <param name="error">Any error that occurred while trying to retrieve the 
        /// interaction snapshots. May be null.</param>
        /// <param name="cancelled">If true, the operation was cancelled.</param>
        /// <param name="userState">The user state object that was initially passed by the caller.</param>
        internal GetInteractionSnapshotsCompletedEventArgs(InteractionSnapshotResults interactionSnapshotResults, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The results may be null on failure. The property below throws first in that case, so
            // a null is never seen as an empty result.
            _InteractionSnapshotResults = interactionSnapshotResults;
        }

        #region Properties
        /// <summary>
        /// Returns the current InteractionSnapshotResults from the <see cref="GetInteractionSnapshotsAsync"/>.
        /// </summary>
        public InteractionSnapshotResults InteractionSnapshotResults
        {
            get
            {
                // This raises the recorded error or cancellation before the results are returned.
                RaiseExceptionIfNecessary();
                return _InteractionSnapshotResults;
            }
        }
        #endregion
    }
}
