using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class DeleteReportCustomDataCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly bool _Result;

		/// <summary>
		///  Creates new DeleteReportCustomDataCompletedEventArgs event arguments for MethodCompletedHandler events.
		/// </summary>
		/// <param name="result">Method result.</param>
		/// <param name="error">An error that occurred executing the method.</param>
		/// <param name="canceled">True if the method was canceled.</param>
		/// <param name="userState">User state object from the async execution context.</param>
		public DeleteReportCustomDataCompletedEventArgs(bool result, Exception error, Boolean canceled, Object userState) 
			: base(error, canceled, userState)
		{
			try
			{
				// The result is only checked on the success path, since a failed or canceled call
				// leaves it meaningless.
				if (!canceled && error == null)
					PELMEDEX.Guard.ArgumentNotNull(result, "result");

				this._Result = result;
			}
			catch (Exception ex)
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
				// Log to the reporting trace first, then rethrow so the caller still sees the
				// original exception and stack.
				throw;
			}
		}

		/// <summary>
		/// The method result.
		/// </summary>
		public bool Result
		{
			get
			{
				// Throws instead of returning when the delete failed or was canceled, so a false
				// value never stands in for an error.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
