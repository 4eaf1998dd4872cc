namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
	/// <summary>
	/// Options that identify a type of mailbox.
	/// </summary>
	public enum EnabledMailboxType
	{
		/// <summary>
		/// Represents no selection.
		/// </summary>
		None,

		/// <summary>
		/// Represents a Microsoft Exchange Mailbox.
		/// </summary>
		Exchange,

		/// <summary>
		/// Represents a Notes Mailbox. Note: This is meant for internal use only.
		/// </summary>
		Notes,

		/// <summary>
		/// Represents an Interaction Message Store (IMS) Mailbox. Note: This is meant for internal use only.
		/// </summary>
		InteractionMessageStore,

		/// <summary>
		/// Represents a Novell Groupwise Mailbox. Note: This is meant for internal use only.
		/// </summary>
		GroupWise,

		/// <summary>
		/// Represents a LDAP Mailbox. Note: This is meant for internal use only.
		/// </summary>
		Ldap,

		/// <summary>
		/// Represents a SMTP Mailbox.
		/// </summary>
		Smtp,

		/// <summary>
		/// Represents a IMAP Mailbox.
		/// </summary>
		Imap
	}
}
