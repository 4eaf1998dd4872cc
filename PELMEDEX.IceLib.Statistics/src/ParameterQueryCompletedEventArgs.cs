using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Contains the results of a <see cref="PELMEDEX.IceLib.Statistics.ParameterQuery"/> operation.
    /// </summary>
    public class ParameterQueryCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ParameterQueryResult _Results;

        /// <summary>
        /// Initializes a new instance of the <see cref="PELMEDEX.IceLib.Statistics.ParameterQueryCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="results">The status of the query.</param>
        /// <param name="error">The error associated with the query if an error occurred.</param>
        /// <param name="cancelled">Whether the operation was cancelled.</param>
        /// <param name="userState">The user state object.</param>
        public ParameterQueryCompletedEventArgs(ParameterQueryResult results, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // A non-null result is required only for a successful completion; cancelled or failed
            // results may be null.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(results, "results");
            }
            _Results = results;
        }

        /// <summary>
		/// Gets the <see cref="Results"/> of the query.
        /// </summary>
        /// <remarks>>Use this to determine the exact status of the query</remarks>
		public ParameterQueryResult Results
        {
            get
            {
                // Throws the stored error, or an exception if the operation was cancelled, instead
                // of returning results.
                RaiseExceptionIfNecessary();
                return _Results;
            }
        }
    }
}
