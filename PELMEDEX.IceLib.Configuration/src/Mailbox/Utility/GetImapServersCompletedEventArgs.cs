using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// The event arguments for async 'Get' method completion.
	/// </summary>
	public class GetImapServersCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly ICollection<ImapServerDefinition> _ImapServers;

		/// <summary>
		/// Constructor for the GetImapServersCompletedEventArgs class.
		/// </summary>
		/// <param name="imapServers">Gets IMAP Servers if available, else null.</param>
		/// <param name="error">Value specifying that the task resulted in an error.</param>
		/// <param name="cancelled">Value specifying that the task was cancelled.</param>
		/// <param name="userState">User state to be passed.</param>
		internal GetImapServersCompletedEventArgs(ICollection<ImapServerDefinition> imapServers,
			Exception error,
			bool cancelled,
			object userState)
			: base(error, cancelled, userState)
		{
			// The server list must be non-null only when the task succeeded; a failed or cancelled
			// task may pass null.
			if (!cancelled && error == null)
			{
				Guard.ArgumentNotNull(imapServers, "imapServers");
			}

			_ImapServers = imapServers;
		}

		/// <summary>
		/// Gets the IMAP servers if available.
		/// </summary>
		public ICollection<ImapServerDefinition> ImapServers
		{
			get
			{
				// Throws when the task failed or was cancelled, so a caller never reads a missing
				// list as empty.
				RaiseExceptionIfNecessary();
				return _ImapServers;
			}
		}
	}
}
