namespace PELMEDEX.IceLib.Connection
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// EventArgs support for the GetAuthenticationToken asynchronous methods in Session.
    /// </summary>
    public class GetAuthenticationTokenCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly string _AuthenticationToken;
        private readonly Guid _AuthenticationTokenSeed;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetAuthenticationTokenCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="authenticationToken">Authentication token.</param>
        /// <param name="authenticationTokenSeed">Authentication token seed.</param>
        /// <param name="error">Exception that is raised by accessing the properties of this object, if there is one.</param>
        /// <param name="cancelled">True if cancelled.</param>
        /// <param name="userState">User state provided in the asynchronous call.</param>
        public GetAuthenticationTokenCompletedEventArgs(string authenticationToken, Guid authenticationTokenSeed, Exception error, bool cancelled, object userState)
            :
            base(error, cancelled, userState)
        {
            _AuthenticationToken = authenticationToken;
            _AuthenticationTokenSeed = authenticationTokenSeed;
        }

        /// <summary>
        /// Gets the authentication token.
        /// </summary>
        public string AuthenticationToken
        {
            get
            {
                // If the operation failed or was cancelled, reading this throws instead of
                // returning the token, following the AsyncCompletedEventArgs pattern.
                RaiseExceptionIfNecessary();
                return _AuthenticationToken;
            }
        }

        /// <summary>
        /// Gets the authentication token seed.
        /// </summary>
        public Guid AuthenticationTokenSeed
        {
            get
            {
                // The same guard as AuthenticationToken applies, so a Guid.Empty seed is never
                // returned silently after a failure.
                RaiseExceptionIfNecessary();
                return _AuthenticationTokenSeed;
            }
        }
    }
}
