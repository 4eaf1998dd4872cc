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
    /// Provides data for the <see cref="ReportingManager.GetInteractionSnapshotCompleted"/> event.
    /// </summary>
    public class GetInteractionSnapshotCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Attributes
        private readonly InteractionSnapshot _InteractionSnapshot;
        #endregion

        /// <summary>
        /// Initializes the <see cref="GetInteractionSnapshotCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="interactionSnapshot">The retrieved interaction snapshot.</param>
        /// <param name="error">Any error that occurred while trying to retrieve the 
        /// interaction snapshot. May be null.</param>
        /// <param name="cancelled">If true, the operation was cancelled.</param>
        /// <param name="userState">The user state object that was initially passed by the caller.</param>
        internal GetInteractionSnapshotCompletedEventArgs(InteractionSnapshot interactionSnapshot, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The snapshot may be null when an error or cancellation is recorded. The getter
            // guards that case before handing it out.
            _InteractionSnapshot = interactionSnapshot;
        }

        #region Properties
        /// <summary>
        /// Returns the InteractionSnapshot from the <see cref="GetInteractionSnapshotAsync"/>.
        /// </summary>
        public InteractionSnapshot InteractionSnapshot
        {
            get
            {
                // This throws on a stored error or cancellation, so callers only receive a
                // snapshot from a request that succeeded.
                RaiseExceptionIfNecessary();
                return _InteractionSnapshot;
            }
        }
        #endregion
    }
}
