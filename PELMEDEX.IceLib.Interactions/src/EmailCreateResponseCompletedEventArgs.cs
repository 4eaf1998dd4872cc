using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Contains information about the async operation that creates an email response.
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    public class EmailCreateResponseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly EmailInteraction _Email;

        /// <summary>
        /// The response email object.
        /// </summary>
        public EmailInteraction Email 
        { 
            get 
            {
                // Throws the stored error when the operation failed or was cancelled, so Email is
                // only returned after success.
                this.RaiseExceptionIfNecessary();
                return _Email;
            }
        }

        /// <summary>
        /// Creates a new <see cref="EmailCreateResponseCompletedEventArgs"/>.
        /// </summary>
        /// <param name="email">The response email object.</param>
        /// <param name="error">The <see cref="Exception"/> thrown during execution if any.</param>
        /// <param name="cancelled">Whether or not the operation was cancelled.</param>
        /// <param name="userState">Whatever data the user passed.</param>
        public EmailCreateResponseCompletedEventArgs(EmailInteraction email, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Email is required only on success; a failed or cancelled result may carry null.
            if (!cancelled && error == null)
			{
                // No point in doing this if the call failed.
                Guard.ArgumentNotNull(email, "email");
			}
            _Email = email;
        }
    }
}
