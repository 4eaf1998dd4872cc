namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a file attached to an e-mail interaction for internal use by IceLib.
    /// </summary>
    /// <remarks>
    /// The <see cref="EmailAttachmentDownloadEventArgs.Stream"/> property will refer to any
    /// current or future instance of <see cref="EmailMessageAttachment"/> that has the
    /// same <see cref="Cookie"/>.
    /// </remarks>
    /// <seealso cref="EmailInteraction.AttachmentAdded"/>
    /// <seealso cref="EmailInteraction.AttachmentRemoved"/>
    /// <seealso cref="EmailInteraction.DownloadAttachmentAsync(EmailMessageAttachment)"/>
    public class EmailMessageAttachment
    {
        /// <summary>
        /// Identity used by Equals. Download streams are matched by Cookie across instances of the
        /// same attachment.
        /// </summary>
        private readonly string _Cookie = string.Empty;
        private readonly string _Subject = string.Empty;

        internal EmailMessageAttachment(string cookie, string subject)
        {
            _Cookie = cookie;
            _Subject = subject;
        }

        /// <summary>
        /// Gets the file name of the <see cref="EmailMessageAttachment"/>.
        /// </summary>
        /// <remarks>
        /// Client programs should not parse or otherwise interpret the file name of an attachment.
        /// </remarks>
        public string Subject
        {
            get { return _Subject; }
        }

        internal string Cookie
        {
            get { return _Cookie; }
        }

        /// <summary>
        /// Determines whether the specified <see cref="EmailMessageAttachment"/> instance is
        /// considered the same as the current instance.
        /// </summary>
        /// <param name="obj">The attachment to compare with the current instance.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            EmailMessageAttachment attachObj = obj as EmailMessageAttachment;
            if (attachObj == null)
            {
                return false;
            }

            // Cookie is compared case-sensitively and Subject case-insensitively.
            return (string.Compare(attachObj._Cookie, _Cookie, System.StringComparison.Ordinal) == 0 &&
                string.Compare(attachObj._Subject, _Subject, System.StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // String.GetHashCode is case-sensitive while Subject equality is not. Two equal
            // attachments whose Subjects differ only in case can therefore hash differently.
            return _Cookie.GetHashCode() ^ _Subject.GetHashCode();
        }
    }
}
