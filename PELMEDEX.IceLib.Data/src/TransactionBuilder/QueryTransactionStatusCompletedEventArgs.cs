using System;
using System.Data.SqlTypes;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary> Contains the results of a completed call to the asynchronous QueryTransactionStatus method. </summary>
    public class QueryTransactionStatusCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public QueryTransactionStatusCompletedEventArgs(TransactionStatus transactionStatus, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The status is validated and stored only on success; otherwise the property keeps the
            // enum's default value.
            if (!cancelled && error == null)
            {
                // Rejects any value that is not a defined member of TransactionStatus.
                Guard.ArgumentIsValidNonFlagsEnumValue<TransactionStatus>(transactionStatus, "transactionStatus");
                this.TransactionStatus = transactionStatus;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The status of the requested Transaction enum returned from QueryTransactionStatus.
        /// </summary>
        public TransactionStatus TransactionStatus
        {
            get;
            private set;
        }
        #endregion
    }
}
