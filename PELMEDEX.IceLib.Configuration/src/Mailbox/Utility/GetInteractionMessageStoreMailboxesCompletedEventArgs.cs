using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// The event arguments for a successful call of GetMailboxes.
	/// </summary>
	public class GetInteractionMessageStoreMailboxesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ICollection<MailboxDirectoryDefinition> _Mailboxes;
		/// <summary>
		/// Constructor for the GetInteractionMessageStoreMailboxesCompletedEventArgs class.
		/// </summary>
		/// <param name="mailboxes">The Interaction Message Store mailboxes.</param>
		/// <param name="error">Value specifying that the task resulted in an error.</param>
		/// <param name="cancelled">Value specifying that the task was cancelled.</param>
		/// <param name="userState">User state to be passed.</param>
		internal GetInteractionMessageStoreMailboxesCompletedEventArgs(ICollection<MailboxDirectoryDefinition> mailboxes, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// Null is allowed only with an error or a cancel; a successful task must supply a
			// collection.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNull(mailboxes, "mailboxes");
			}

			_Mailboxes = mailboxes;
		}

		/// <summary>
		/// A collection of <see cref="MailboxDirectoryDefinition"/> instances that represent Interaction Message Store mailboxes.
		/// </summary>
		public ICollection<MailboxDirectoryDefinition> Mailboxes
		{
			get
			{
				// An error or cancellation surfaces here as an exception, not as a null result.
				RaiseExceptionIfNecessary();
				return _Mailboxes;
			}
		}
	}
}
