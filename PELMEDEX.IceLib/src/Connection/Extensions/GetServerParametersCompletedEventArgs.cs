using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Provides data for the <see cref="Session.GetServerParametersAsync(ServerParameter[])"/> completed event.
    /// </summary>
    public class GetServerParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Construction

        /// <summary>
        /// Constructs an instance of the class with the specified data.
        /// </summary>
        /// <param name="serverParams">The Server Parameters pulled from the session.</param>
        /// <param name="error">Any errors that occurred.</param>
        /// <param name="cancelled">Whether the request was cancelled.</param>
        /// <param name="userState">Used to set the user data.</param>
        public GetServerParametersCompletedEventArgs(ServerParameter[] serverParams, Exception error, bool cancelled, Object userState)
            : base(error, cancelled, userState)
        {
            // The parameters array may be null only when the call failed or was cancelled.
            if(!cancelled && error == null)
            {
                Guard.ArgumentNotNull(serverParams, "serverParams");
            }

            _ServerParams = serverParams;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The list of Server Parameters from the session.
        /// </summary>
        public ReadOnlyCollection<ServerParameter> ServerParameters
        {
            get
            {
                RaiseExceptionIfNecessary();
                // Each read wraps the array again, so callers cannot change the stored parameters
                // through the returned collection.
                return Array.AsReadOnly(_ServerParams);
            }
        }

        #endregion

        #region Private fields

        // private fields
        private readonly ServerParameter[] _ServerParams;

        #endregion
    }
}
