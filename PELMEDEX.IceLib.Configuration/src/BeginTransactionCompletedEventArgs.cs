using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Class used to hold the results from the BeginTransactionCompletedEventHandler call.
	/// </summary>
	public class BeginTransactionCompletedEventArgs : AsyncCompletedEventArgs
	{
		#region Private Fields

		/// <summary>
		/// Represents the Transaction Id associated with this configuration transaction.
		/// Only set when the operation succeeded.
		/// </summary>
		private readonly int _TransactionId;

		#endregion

		#region Public Properties

		/// <summary>
		/// This is the transaction id returned from the server for the transaction that just started.
		/// </summary>
		/// <exception cref="System.Reflection.TargetInvocationException">The asynchronous operation raised an exception.
		/// The <see cref="P:System.ComponentModel.AsyncCompletedEventArgs.Error"/> property contains the exception that was originally raised
		/// by the asynchronous operation. </exception>
		/// <exception cref="System.InvalidOperationException">The asynchronous operation was canceled. The <see cref="P:System.ComponentModel.AsyncCompletedEventArgs.Cancelled"/> property is true.
		/// </exception>
		public int TransactionId
		{
			get
			{
				// Throws if the operation failed or was cancelled, so callers have to check Error
				// or Cancelled before reading the id.
				RaiseExceptionIfNecessary();

				return _TransactionId;
			}
			
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Constructor sets internal properties for the async event.
		/// </summary>
		/// <param name="transactionId">The transaction identifier.</param>
		/// <param name="error">Any exception object returned by the operation.</param>
		/// <param name="cancelled">Did the request get cancelled.</param>
		/// <param name="userState">Any user state returned from the operation.</param>
		public BeginTransactionCompletedEventArgs(int transactionId, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// The id is kept only for a successful, uncancelled operation; otherwise it stays 0
			// and is never returned, because the getter throws first.
			if (!cancelled && (error == null))
			{
				_TransactionId = transactionId;
			}
		}

		#endregion
	}
}
