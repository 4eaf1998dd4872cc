using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Provides data for the completed <see cref="Session.GetNamespaceContentsAsync(string)"/> completed event.
    /// </summary>
    public class GetNamespaceContentsCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Construction

        /// <summary>
        /// Constructs an instance of the class with the specified data.
        /// </summary>
        /// <param name="profileItems"><see cref="ProfileItem"/> objects pulled from the session.</param>
        /// <param name="error">Any errors that occurred.</param>
        /// <param name="cancelled">Whether the request was cancelled.</param>
        /// <param name="userState">Used to set the user data.</param>
        public GetNamespaceContentsCompletedEventArgs(IDictionary<string, ProfileItem> profileItems, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Null items are allowed only when the call failed or was cancelled, and a successful
            // result must carry a dictionary.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(profileItems, "profileItems");
            }

            _ProfileItems = profileItems;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The list of profile items from the session.
        /// </summary>
        public IDictionary<string, ProfileItem> ProfileItems
        {
            get
            {
                // This throws the stored error, or an exception for cancellation, before handing
                // back the items.
                RaiseExceptionIfNecessary();
                return _ProfileItems;
            }
        }

        #endregion

        #region Private fields

        // private fields
        private readonly IDictionary<string, ProfileItem> _ProfileItems;

        #endregion

       
    }
}
