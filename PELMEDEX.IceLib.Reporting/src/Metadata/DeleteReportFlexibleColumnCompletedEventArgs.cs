using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Reporting.Metadata
{
	internal class DeleteReportFlexibleColumnCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly bool _Result;

		/// <summary>
		///  Creates new DeleteReportFlexibleColumnCompletedEventArgs event arguments for MethodCompletedHandler events.
		/// </summary>
		/// <param name="result">Method result.</param>
		/// <param name="error">An error that occurred executing the method.</param>
		/// <param name="canceled">True if the method was canceled.</param>
		/// <param name="userState">User state object from the async execution context.</param>
		public DeleteReportFlexibleColumnCompletedEventArgs(bool result, Exception error, Boolean canceled, Object userState) 
			: base(error, canceled, userState)
		{
			try
			{
				// The result is only checked when the call finished without error or cancellation,
				// since otherwise it has no meaning.
				if (!canceled && error == null)
					PELMEDEX.Guard.ArgumentNotNull(result, "result");

				this._Result = result;
			}
			catch (Exception ex)
			{
				PELMEDEX.IceLib.Internal.TraceTopics.Reporting.exception(ex);
				// Log to the reporting trace first, then rethrow with the original stack intact.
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
				// Throws instead of returning when the delete failed or was canceled, so callers
				// cannot read a meaningless value.
				RaiseExceptionIfNecessary();
				return _Result;
			}
		}
	}
}
