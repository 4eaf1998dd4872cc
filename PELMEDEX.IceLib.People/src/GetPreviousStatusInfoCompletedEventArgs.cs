using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.People
{
    /// <summary>
    /// The event arguments given to GetPreviousStatusInfoCompleted event.
    /// </summary>
    public class GetPreviousStatusInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The previous status info returned to the GetPreviousStatusInfoCompleted event.
        /// </summary>
        private readonly Dictionary<string, UserStatusPreviousInfo> _PreviousStatusInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="previousStatusInfo">The previous status info.</param>
        /// <param name="error">Any error that occurred during the operation.</param>
        /// <param name="cancelled">True if the operation was cancelled.  This is not used in any way in GetPreviousStatusInfoCompletedEventArgs class.</param>
        /// <param name="userState">Indicates that this is a user state object.  This is not used in any way by the GetPreviousStatusInfoCompletedEventArgs class.</param>
        public GetPreviousStatusInfoCompletedEventArgs(Dictionary<string, UserStatusPreviousInfo> previousStatusInfo, System.Exception error, bool cancelled, object userState)
            :base(error, cancelled, userState)
        {
            // A null dictionary is accepted only when the operation was cancelled or failed.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(previousStatusInfo, "previousStatusInfo");
            }

            _PreviousStatusInfo = previousStatusInfo;
        }

        /// <summary>
        /// The previous status info returned to the GetPreviousStatusInfoCompleted event.
        /// </summary>
        public Dictionary<string, UserStatusPreviousInfo> PreviousStatusInfo
        {
            get
            {
                // Rethrows the operation's error or reports cancellation before handing out the
                // dictionary.
                RaiseExceptionIfNecessary();
                return _PreviousStatusInfo;
            }
        }
    }
}
