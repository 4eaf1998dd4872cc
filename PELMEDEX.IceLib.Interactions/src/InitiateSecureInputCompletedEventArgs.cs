namespace PELMEDEX.IceLib.Interactions
{
	using System;
	using System.ComponentModel;

	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// Event arguments for the InitiateSecureInput async call.
	/// </summary>
	public class InitiateSecureInputCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly string _TransactionId;
		/// <summary>
		/// Gets the transaction id.
		/// </summary>
		/// <value>The transaction id.</value>
		public string TransactionId
		{
			get
			{
				RaiseExceptionIfNecessary();
				return _TransactionId;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InitiateSecureInputCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="transactionId">The transaction id.</param>
		/// <param name="error">The error.</param>
		/// <param name="cancelled">if set to <c>true</c> the call was cancelled.</param>
		/// <param name="userState">State of the user.</param>
		public InitiateSecureInputCompletedEventArgs(string transactionId, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// The transaction id is required only on success. After a failure or cancellation it
			// may be null, and the getter throws before it is returned.
			if (!(cancelled || error != null))
			{
				Guard.ArgumentNotNull(transactionId, "transactionId");
			}

			_TransactionId = transactionId;
		}
	}
}
