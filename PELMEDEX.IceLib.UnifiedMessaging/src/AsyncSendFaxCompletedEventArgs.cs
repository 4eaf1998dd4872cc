using System;
using System.ComponentModel;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging 
{
	/// <summary>
	/// Arguments for the <see cref="FaxMessage.SendFaxCompleted" /> event.
	/// </summary>
	public class AsyncSendFaxCompletedEventArgs : AsyncCompletedEventArgs 
	{
		/// <summary>
		/// Settable after construction; reading it does not check Error or Cancelled.
		/// </summary>
		private FaxResult? _FaxResult;

		/// <summary>
		/// Gets the results of the send or null if an error occurred.
		/// </summary>
		public FaxResult? FaxResult
		{
			get { return _FaxResult; }
			set { _FaxResult = value; }
		}

		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public AsyncSendFaxCompletedEventArgs(
			FaxResult? faxResult, Exception? error, bool cancelled, object? userState)
			: base(error, cancelled, userState)
		{
			_FaxResult = faxResult;
		}
	}
}
