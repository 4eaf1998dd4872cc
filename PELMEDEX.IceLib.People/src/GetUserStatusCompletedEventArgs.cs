using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// The event arguments given to GetUserStatusCompleted event.
    /// </summary>
    public class GetUserStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The user's current status.
        /// </summary>
        private readonly UserStatus _UserStatus;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userStatus">The user's status information.</param>
        /// <param name="error">Any error that occurred during the operation.</param>
        /// <param name="cancelled">If the operation was cancelled, this is true.</param>
        /// <param name="userState">Indicates that this is a user state object.  This is not used in any way by the GetUserStatusCompletedEventArgs class.</param>
        public GetUserStatusCompletedEventArgs(UserStatus userStatus, Exception error, bool cancelled, object userState)
            :base(error, cancelled, userState)
        {
            // The status must be non-null only for a successful, uncancelled completion.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(userStatus, "userStatus");
            }

            _UserStatus = userStatus;
        }

        /// <summary>
        /// The status object describing the state of the user's status.
        /// </summary>
        public UserStatus UserStatus
        {
            get
            {
                // Callers reading the status of a failed or cancelled call get the exception
                // rather than a null value.
                RaiseExceptionIfNecessary();
                return _UserStatus;
            }
        }
    }
}
