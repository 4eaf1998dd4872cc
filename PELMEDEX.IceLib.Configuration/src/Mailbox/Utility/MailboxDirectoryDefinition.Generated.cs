/*
 * Describes one mailbox directory entry: its display name, email address, directory entry, mailbox
 * and directory type. All values are read-only and set only by the internal constructors. The
 * shorter constructor forwards to the longer one, so both run the same argument checks.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;

namespace PELMEDEX.IceLib.Configuration.Mailbox.Utility
{
    public class MailboxDirectoryDefinition
    {
        #region Private fields

        private readonly string _DisplayName;
        private readonly string _EmailAddress;
        private readonly string _DirectoryEntry;
        private readonly string _Mailbox;
        private readonly MailboxDirectoryType _MailboxType;

        #endregion

        public string DisplayName
        {
            get { return _DisplayName; }
        }

        public string EmailAddress
        {
            get { return _EmailAddress; }
        }

        public string DirectoryEntry
        {
            get { return _DirectoryEntry; }
        }

        public string Mailbox
        {
            get { return _Mailbox; }
        }

        public MailboxDirectoryType MailboxType
        {
            get { return _MailboxType; }
        }

        #region Constructors

        /// <summary>
        /// Callers that give no type get MailboxDirectoryType.Mailbox, after the same checks as the
        /// full constructor.
        /// </summary>
        internal MailboxDirectoryDefinition(string displayName, string emailAddress, string directoryEntry, string mailbox)
            : this(displayName, emailAddress, directoryEntry, mailbox, MailboxDirectoryType.Mailbox)
        {
        }

        internal MailboxDirectoryDefinition(string displayName, string emailAddress, string directoryEntry, string mailbox, MailboxDirectoryType mailboxType)
        {
            // Only null is checked for the four strings, so empty strings are accepted. This
            // differs from ImapServerDefinition, which checks its name for empty as well.
            Guard.ArgumentNotNull(displayName, "displayName");
            Guard.ArgumentNotNull(emailAddress, "emailAddress");
            Guard.ArgumentNotNull(directoryEntry, "directoryEntry");
            Guard.ArgumentNotNull(mailbox, "mailbox");
            // The enum is checked because a cast can produce an integer that matches no named
            // MailboxDirectoryType value.
            Guard.ArgumentIsValidEnumValue<MailboxDirectoryType>(mailboxType, "mailboxType");

            _DisplayName = displayName;
            _EmailAddress = emailAddress;
            _DirectoryEntry = directoryEntry;
            _Mailbox = mailbox;
            _MailboxType = mailboxType;
        }

        #endregion
    }
}
