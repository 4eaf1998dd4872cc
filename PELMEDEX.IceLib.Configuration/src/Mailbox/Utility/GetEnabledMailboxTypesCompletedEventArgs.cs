using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// Defines the event for the async completed callback
	/// </summary>
	public class GetEnabledMailboxTypesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ICollection<EnabledMailboxType> _MailboxTypes;

		/// <summary>
		/// Constructor for the GetEnabledMailboxTypesCompletedEventArgs class.
		/// </summary>
		/// <param name="mailboxTypes">The enabled mailbox types.</param>
		/// <param name="error">Value specifying that the task resulted in an error.</param>
		/// <param name="cancelled">Value specifying that the task was cancelled.</param>
		/// <param name="userState">User state to be passed.</param>
		internal GetEnabledMailboxTypesCompletedEventArgs(ICollection<EnabledMailboxType> mailboxTypes, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// A collection is required only on success; after an error or cancel it may be null.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNull(mailboxTypes, "mailboxTypes");
			}

			_MailboxTypes = mailboxTypes;
		}

		/// <summary>
		/// The enabled mailbox types.
		/// </summary>
		public ICollection<EnabledMailboxType> MailboxTypes
		{
			get
			{
				// Reading this throws the stored error, or signals cancellation, instead of
				// returning null.
				RaiseExceptionIfNecessary();
				return _MailboxTypes;
			}
		}
	}
}
