using System;
using System.Data.SqlTypes;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Data.TransactionBuilder
{
	/// <summary> Contains the results of a completed call to the asynchronous Execute method. </summary>
	public class ExecuteCompletedEventArgs : AsyncCompletedEventArgs
	{
        #region Members
		private readonly bool _Success;
		private readonly TransactionData _TransactionData;
        #endregion

        #region Constructors / Destructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExecuteCompletedEventArgs(bool success, TransactionData transactionData, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The data is required only for a successful completion; on error or cancellation it
            // may be null.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(transactionData, "transactionData");
            }
            _Success = success;
            _TransactionData = transactionData;
        }
        #endregion

        #region Public Properties
		/// <summary> The result of executing the Transaction.</summary>
		/// <remarks>NOTE:: If an error is specified, or cancelled is true, an exception is thrown.</remarks>
		public bool Success
		{
			// Reading this throws the stored error, or an exception for cancellation, rather than
			// returning a value that has no meaning.
			get
			{
                RaiseExceptionIfNecessary();
				return _Success;
			}
		}

		/// <summary> The transaction data resulting from the execution.</summary>
		/// <remarks>NOTE:: If an error is specified, or cancelled is true, an exception is thrown.</remarks>
		public TransactionData TransactionData
		{
			// Same rule as Success: the data is only readable when the call neither failed nor was
			// cancelled.
			get
			{
                RaiseExceptionIfNecessary();
				return _TransactionData;
			}
		}
		#endregion
    }
}
