namespace PELMEDEX.IceLib.Configuration.DataTypes
{
	public enum MailboxDirectoryType
	{
		/// <summary>
		/// Unknown is zero, the default for an unset entry.
		/// </summary>
		Unknown,
		Mailbox,
		DistributionList,
		ForumEntry,
		External,

		/// <summary>
		/// A person.
		/// </summary>
		Person
	}
}
