using System;
using System.Data.SqlTypes;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
    /// <summary> Contains the results of a completed call to the asynchronous CancelTransaction method. </summary>
    public class CancelTransactionCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public CancelTransactionCompletedEventArgs(Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
        }
        #endregion
    }
}
