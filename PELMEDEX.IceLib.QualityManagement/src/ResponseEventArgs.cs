using System.ComponentModel;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Extends the standard "async" completed event arguments to include an actual response.
    /// </summary>
    /// <typeparam name="T">The type of response expected.</typeparam>
    internal class ResponseEventArgs<T> : AsyncCompletedEventArgs
    {
        private T m_response;
        /// <summary>
        /// The response returned from the async operation
        /// </summary>
        public T Response
        {
            get
            {
                // Reading Response throws if the operation failed or was cancelled: the stored
                // error is rethrown wrapped, and a cancelled operation gives
                // InvalidOperationException. Check Error and Cancelled before reading it.
                RaiseExceptionIfNecessary();
                return m_response;
            }
            private set
            {
                m_response = value;
            }
        }
        /// <summary>
        /// Defines a new instance of ResponseEventArgs
        /// </summary>
        /// <param name="response">The response from async operation</param>
        /// <param name="error">An error that may have occurred in the async operation.</param>
        /// <param name="cancelled">Whether or not the async operation was cancelled</param>
        /// <param name="userState">The user state that was associated with the async operation</param>
        public ResponseEventArgs(T response, System.Exception error,
            bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A null response is accepted only when the operation was cancelled or carries an
            // error. A successful completion must supply a response.
            if (!cancelled && error == null)
            {
                PELMEDEX.Guard.ArgumentNotNull(response, "response");
            }
            Response = response;
        }
    }
}
