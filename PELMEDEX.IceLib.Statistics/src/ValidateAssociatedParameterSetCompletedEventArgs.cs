using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Statistics
{
    /// <summary>
    /// Class representing event data returned by a ValidateAssociatedParameterSet operation.
    /// </summary>
    public class ValidateAssociatedParameterSetCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateAssociatedParameterSetCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="error">The error.</param>
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        /// <param name="userState">State of the user.</param>
        public ValidateAssociatedParameterSetCompletedEventArgs(ValidatedAssociatedParameterSetValue results, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Results may be null only when the operation was cancelled or failed; otherwise a
            // null value throws.
            if (!cancelled && error == null)
                Guard.ArgumentNotNull(results, "results");

            Results = results;
        }

        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <value>The results.</value>
        public ValidatedAssociatedParameterSetValue Results { get; private set; }
    }
}
