using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Data.TransactionBuilder.Internal.Messages
{
    /// <summary>
    /// Specifies values for the Tracker Session's current status.
    /// </summary>
    internal enum TransactionStatusType
    {
        /// <summary>
        /// The transaction is not initialized yet.
        /// </summary>
        Uninitialized = 0,

        /// <summary>
        /// The transaction is ready to be executed.
        /// </summary>
        Waiting = 1,

        /// <summary>
        /// The transaction is currently being executed.
        /// </summary>
        Executing = 2,

        /// <summary>
        /// The transaction is done and successful.
        /// </summary>
        Successful = 3,

        /// <summary>
        /// The transaction failed in a handled state. Additional error information
        /// is available.
        /// </summary>
        Failed = 4,

        /// <summary>
        /// The transaction is in an unknown or incomplete state. This an error has
        /// occurred somewhere.
        /// </summary>
        Incomplete = 5,

        /// <summary>
        /// The transaction has been aborted by the user.
        /// </summary>
        Aborted = 6,

        /// <summary>
        /// The transaction is in an unknown state. This is an error has occurred somewhere.
        /// The object will need to be released.
        /// </summary>
        Unknown = 7
    }
}
