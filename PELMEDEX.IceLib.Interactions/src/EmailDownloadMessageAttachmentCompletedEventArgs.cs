using System;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>Specifies the arguments for the <see cref="Email.DownloadMessageAttachmentCompleted"/> event.</summary>
	public class EmailDownloadMessageAttachmentCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly EmailContent _Content;

		/// <summary>
		/// Gets the attachment content if the <see cref="AsyncCompletedEventArgs.Cancelled"/>
		/// property is false and the <see cref="AsyncCompletedEventArgs.Error"/> property is null.
		/// </summary>
		public EmailContent Content
		{
			get
			{
				// Throws the stored error, or reports the cancellation, rather than returning
				// partial content.
				RaiseExceptionIfNecessary();
				return _Content;
			}
		}

		/// <summary>Constructor.</summary>
		/// <param name="content">The contents of the attachment given.</param>
		/// <param name="error">If the request failed then any error information will be in here.</param>
		/// <param name="cancelled">True if the request was cancelled.</param>
		/// <param name="userState">User state value provided to initiate method.</param>
		public EmailDownloadMessageAttachmentCompletedEventArgs(EmailContent content, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// Content is required only for a successful completion. Cancelled or failed results
			// may carry null.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNull(content, "content");
			}
			_Content = content;
		}
	}
}
