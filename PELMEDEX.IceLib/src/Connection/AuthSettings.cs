using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Base class for all of the authentication providers setting that can be used
    /// for connecting to a CUIC server.
    /// </summary>
    public abstract class AuthSettings : IDisposable
    {
        /// <summary>
        /// Clones the current instance.
        /// </summary>
        /// <returns>A clone of the current instance.</returns>
        public abstract AuthSettings Clone();

        /// <summary>
        /// Sets parameters in the dictionary.
        /// </summary>
        /// <param name="session">A Session instance.</param>
        /// <param name="parameters">Parameters dictionary.</param>
        /// <param name="passwordUsage">Password usage (in memory, saved to file).</param>
        /// <returns>True if the parameters were set.  Returns false if the parameters were not set (and the URL wasn't changed).</returns>
        internal abstract bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage);

        /// <summary>
        /// Sets parameters in the dictionary for the challenged sequence.
        /// </summary>
        /// <param name="session">A Session instance.</param>
        /// <param name="parameters">Parameters dictionary.</param>
        /// <param name="challenge">Challenge string containing providor info in parameter string format.</param>
        /// <returns>True if the parameters were set.  Returns false if the parameters were not set (and the URL wasn't changed).</returns>
        internal virtual bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
        {
            // The base class has no challenge step; returning false tells the caller the
            // parameters and URL were left unchanged.
            return false;
        }

        /// <summary>
        /// Retrieves the initial parameters for establishing a connection.
        /// </summary>
        /// <param name="session">A Session instance.</param>
        /// <param name="parameters">Parameters dictionary.</param>
        /// <param name="passwordUsage">Password usage (in memory, saved to file).</param>
        /// <returns>True if the parameters were set.  Returns false if the parameters were not set (and the URL wasn't changed).</returns>
        internal virtual bool RetrieveInitialParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            // By default the initial request uses the same parameters as SetParameters; subclasses
            // override this only when the first request differs.
            return SetParameters(session, parameters, passwordUsage);
        }

        internal bool LoadedFromStoredCredentials { get; set; }

        internal bool HasPersistedPassword { get; set; }

        /// <summary>
        /// Gets user id.
        /// </summary>
        internal abstract string UserId { get; }

        /// <summary>
        /// Disposes instance.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because derived classes release their resources in
            // Dispose(bool).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes instance.
        /// </summary>
        /// <param name="disposing">True if disposing of managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
