using System.ComponentModel;
using System;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="InteractionsManager.MakeNewConference()"/>
    /// event.
    /// </summary>
    public class MakeNewConferenceCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private readonly InteractionConference _InteractionConference;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MakeNewConferenceCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="interactionConference">The <see cref="Interaction"/> that the asynchronous operation created.</param>
        /// <param name="error">Any error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The user-supplied state object passed to the MakeNewConferenceAsync method.</param>
        public MakeNewConferenceCompletedEventArgs(InteractionConference interactionConference, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only a successful completion must carry a conference; error or cancel results may
            // hold null.
            if (!cancelled && error == null)
                PELMEDEX.Guard.ArgumentNotNull(interactionConference, "interactionConference");

            _InteractionConference = interactionConference;
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets the <see cref="InteractionConference"/> that the asynchronous operation created.
        /// </summary>
        public InteractionConference InteractionConference
        {
            get 
            {
                // Reading the conference after a failed or cancelled request rethrows the error
                // instead of returning null.
                RaiseExceptionIfNecessary();
                return _InteractionConference; 
            }
        }
    }
}
