namespace PELMEDEX.IceLib.Configuration.Mailbox
{
	/// <summary>
	/// Options that identify a type of mailbox.
	/// </summary>
	public enum MailboxType
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None,

		/// <summary>
		/// Represents an Interaction Message Store Mailbox.
		/// </summary>
		InteractionMessageStore,

		/// <summary>
		/// Represents a IMAP / SMTP Mailbox.
		/// </summary>
		ImapSmtp,

		/// <summary>
		/// Represents a Mailbox using a generic provider.
		/// </summary>
		GenericProvider
	}
}
