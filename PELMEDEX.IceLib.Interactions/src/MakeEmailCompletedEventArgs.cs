using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Encapsulates additional information provided through a <see cref="InteractionsManager.MakeEmailCompleted"/>
    /// event.
    /// </summary>
    public class MakeEmailCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private EmailInteraction _EmailInteraction;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MakeEmailCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="emailInteraction">The <see cref="EmailInteraction"/> that the asynchronous operation created.</param>
        /// <param name="error">Any error that occurred during the asynchronous operation.</param>
        /// <param name="cancelled">A value indicating whether the asynchronous operation was canceled.</param>
        /// <param name="userState">The user-supplied state object passed to the MakeEmailAsync method.</param>
        public MakeEmailCompletedEventArgs(EmailInteraction emailInteraction, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Only a successful completion must carry an e-mail; error or cancel results may hold
            // null.
            if (!cancelled && error == null)
                PELMEDEX.Guard.ArgumentNotNull(emailInteraction, "emailInteraction");

            _EmailInteraction = emailInteraction;
        }

        /// <summary>
        /// Gets the <see cref="EmailInteraction"/> that the asynchronous operation created.
        /// </summary>
        public EmailInteraction EmailInteraction
        {
            get
            {
                // Reading the e-mail after a failed or cancelled request rethrows the error
                // instead of returning null.
                RaiseExceptionIfNecessary();
                return _EmailInteraction;
            }
        }
    }
}
