using System;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>Argument for the <see cref="Email.ContentUpdate"/> event.</summary>
	public class EmailContentUpdateEventArgs : EventArgs
	{
		/// <summary>
		/// Null means the update succeeded.
		/// </summary>
		private readonly Exception _Exception;

		/// <summary>Initializes a new instance of the <see cref="EmailContentUpdateEventArgs"/> class.</summary>
		/// <param name="exception">Exception if the update attempt failed.</param>
		public EmailContentUpdateEventArgs(Exception exception)
		{
			_Exception = exception;
		}

		/// <summary>Gets the Exception if the update attempt failed.</summary>
		public Exception Exception
		{
			get { return _Exception; }
		}
	}
}
