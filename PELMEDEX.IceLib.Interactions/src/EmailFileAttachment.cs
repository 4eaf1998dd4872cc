namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Represents a file attachment to an email.
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    public class EmailFileAttachment
    {
        internal EmailFileAttachment(int id, string name) : this(id, name, string.Empty, string.Empty)
        {
        }

        private readonly int _Id = -1;
        private readonly string _Name = string.Empty;
        private readonly string _ContentId = string.Empty;
        private readonly string _Cookie = string.Empty;

        internal EmailFileAttachment(int id, string name, string contentId, string cookie)
        {
            _Id = id;
            _Name = name;
            // Null becomes empty, so HasInlineAttachment and GetHashCode never see a null content
            // id.
            _ContentId = contentId ?? string.Empty;
            // Same effect as the ?? above for null, written another way; an empty cookie stays
            // empty.
            _Cookie = string.IsNullOrEmpty(cookie) ? string.Empty : cookie;
        }

        /// <summary>
        /// Gets the id of the attachment that may be used to remove the attachment.
        /// </summary>
        public int Id
        {
            get { return _Id; }
        }

        /// <summary>
        /// Gets the attachment file name.
        /// </summary>
        /// <remarks>
        /// Attachments have two types of file names. The name purported by the email and the name
        /// on disk. This property returns the name as purported by the email.
        /// </remarks>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gets the attachment package Content-ID.
        /// </summary>
        public string ContentId
        {
            get { return _ContentId; }
        }

        /// <summary>
        /// Gets the cookie with which this file can be retrieved.
        /// </summary>
        public string Cookie
        {
            get { return _Cookie; }
        }

        /// <summary>
        /// Gets whether or not this attachment is an inline attachment.
        /// </summary>
        public bool HasInlineAttachment
        {
            // An attachment is inline exactly when it has a non-empty Content-ID.
            get { return (!string.IsNullOrEmpty(_ContentId)); }
        }

        /// <summary>
        /// Returns whether or not this attachment equals the specified object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Make sure someone didn't pass some other kind of object
            EmailFileAttachment otherAttachment = obj as EmailFileAttachment;
            if (otherAttachment == null)
            {
                return false;
            }

            return (otherAttachment._Id == this._Id 
                && otherAttachment._Name == this._Name 
                && otherAttachment._ContentId == this._ContentId 
                && otherAttachment._Cookie == this._Cookie);
        }

        /// <summary>
        /// Returns the current object's hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // XOR of all four fields; a null name throws here, since only content id and cookie
            // are normalised in the constructor.
            return (_Id.GetHashCode() ^ _Name.GetHashCode() ^ _ContentId.GetHashCode() ^ _Cookie.GetHashCode());
        }
    }
}
