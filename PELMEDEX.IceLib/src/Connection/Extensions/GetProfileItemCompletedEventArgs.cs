    using System;
    using System.ComponentModel;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Provides data for the completed <see cref="Session.GetProfileItemAsync(string,string)"/> completed events.
    /// </summary>
    public class GetProfileItemCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Construction

        /// <summary>
        /// Constructs an instance of the class with the specified data.
        /// </summary>
        /// <param name="profileItem">The profile item pulled from the server.</param>
        /// <param name="error">Any errors that occurred.</param>
        /// <param name="cancelled">Whether the request was cancelled.</param>
        /// <param name="userState">Used to set the user data.</param>
        public GetProfileItemCompletedEventArgs(ProfileItem profileItem, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // No null check is made, so a successful completion may still carry a null profile
            // item.
            _ProfileItem = profileItem;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The profile item from the session.
        /// </summary>
        public ProfileItem ProfileItem
        {
            get
            {
                // This rethrows the stored error, or raises for cancellation, before the item can
                // be read.
                RaiseExceptionIfNecessary();
                return _ProfileItem;
            }
        }

        #endregion

        #region Private fields

        // private fields
        private readonly ProfileItem _ProfileItem;

        #endregion
    }
}
