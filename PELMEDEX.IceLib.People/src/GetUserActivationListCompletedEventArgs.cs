using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// The event arguments given to GetUserActivationListCompleted event.
    /// </summary>
    public class GetUserActivationListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The user activation workgroup.
        /// </summary>
        private readonly ReadOnlyCollection<WorkgroupActivation> _WorkgroupActivations;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="workgroupActivations">The user activation for a workgroup.</param>
        /// <param name="error">Any error that occurred during the operation.</param>
        /// <param name="cancelled">If the operation was cancelled, this is true.</param>
        /// <param name="userState">Indicates that this is a user state object.  This is not used in any way by the GetUserActivationListCompletedEventArgs class.</param>
        internal GetUserActivationListCompletedEventArgs(IEnumerable<WorkgroupActivation> workgroupActivations, Exception error, bool cancelled, object userState)
            :base(error, cancelled, userState)
        {
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(workgroupActivations, "workgroupActivations");
                // Copies into a new list so later changes to the caller's sequence do not show
                // through; on error or cancel this field stays null.
                _WorkgroupActivations = new List<WorkgroupActivation>(workgroupActivations).AsReadOnly();
            }
        }

        /// <summary>
        /// The user activations.
        /// </summary>
        public ReadOnlyCollection<WorkgroupActivation> WorkgroupActivations
        {
            get
            {
                // Rethrows the stored error or reports cancellation instead of returning the null
                // collection left by a failed call.
                RaiseExceptionIfNecessary();
                return _WorkgroupActivations;
            }
        }
    }
}
