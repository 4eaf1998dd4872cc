using System;
using PELMEDEX.IceLib.Connection;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    /// <summary>
    /// The event arguments for a TestMoniker operation.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class TestMonikerCompletedEventArgs
        : AsyncCompletedEventArgs
    {
        private readonly bool _Success;
        internal TestMonikerCompletedEventArgs(bool success, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _Success = success;
        }

        /// <summary>
        /// Gets a value indicating whether the operation succeeded.
        /// </summary>
        public bool Success
        {
            get
            {
                // Throws the stored error if there was one, or throws if the call was cancelled,
                // before returning the result.
                RaiseExceptionIfNecessary();
                return _Success;
            }
        }
    }

    /// <summary>
    /// Defines the parameters available for use when using the UtilityManager.TestMoniker method.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class TestMonikerParameters
    {
        private readonly string _Moniker;

        /// <summary>
        /// Gets the moniker of the mailbox.
        /// </summary>
        public string Moniker
        {
            get { return _Moniker; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestMonikerParameters"/> class.
        /// </summary>
        /// <param name="moniker">The moniker of the mailbox.</param>
        public TestMonikerParameters(string moniker)
        {
            // Null or empty monikers are rejected here.
            Guard.ArgumentNotNullOrEmptyString(moniker, "moniker");
            _Moniker = moniker;
        }

        /// <summary>
        /// Returns a string that describes the parameters.
        /// </summary>
        /// <returns>A string that describes the parameters.</returns>
        public override string ToString()
        {
            return string.Format("Moniker={0}", _Moniker);
        }
    }
}
