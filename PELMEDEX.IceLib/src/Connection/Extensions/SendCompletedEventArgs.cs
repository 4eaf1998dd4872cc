using System;
using System.ComponentModel;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    #region SendCompletedEventArgs

    /// <summary>
    /// Contains information about the completion of a <see cref="CustomMessage"/> Send.
    /// </summary>
    public class SendCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly CustomMessage _Response;

        /// <summary>
        /// Initializes a new instance of the <see cref="SendCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The response message.</param>
        /// <param name="error">The error.</param>
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        /// <param name="userState">State of the user.</param>
        public SendCompletedEventArgs(CustomMessage message, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A message is required only on success; when the send failed or was cancelled, null
            // is allowed.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(message, "message");
            }
            _Response = message;
        }


        /// <summary>
        /// Gets the response message.
        /// </summary>
        /// <value>The response message.</value>
        public CustomMessage Response
        {
            get
            {
                // Throws the stored error, or an exception for a cancelled operation, so a
                // response is returned only on success.
                RaiseExceptionIfNecessary();
                return _Response;
            }
        }
    }
    #endregion
}
