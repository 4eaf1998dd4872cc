namespace PELMEDEX.IceLib.Interactions
{
    /// <summary>
    /// Describes an email body.
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    public class EmailBody
    {
        private readonly string _ContentType;
        private readonly string _Content;

        /// <summary>
        /// Creates a new <see cref="EmailBody"/>.
        /// </summary>
        /// <param name="contentType">The content type of the email body.</param>
        /// <param name="content">The content of the email body.</param>
        public EmailBody(string contentType, string content)
        {
            _ContentType = contentType;
            _Content = content;
        }

        /// <summary>
        /// Gets the email content type.
        /// </summary>
        public string ContentType
        {
            get { return _ContentType; }
        }

        /// <summary>
        /// Gets the email content.
        /// </summary>
        public string Content
        {
            get { return _Content; }
        }

        /// <summary>
        /// Returns whether or not this email body equals the specified object.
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
            EmailBody otherBodyPart = obj as EmailBody;
            if (otherBodyPart == null)
            {
                return false;
            }

            // Content type and content must both match; string == compares by ordinal value.
            return (otherBodyPart._ContentType == this._ContentType && otherBodyPart._Content == this._Content);
        }

        /// <summary>
        /// Returns the current object's hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Both fields are hashed directly, so an EmailBody built with a null content type or
            // content throws here.
            return (_ContentType.GetHashCode() ^ _Content.GetHashCode());
        }
    }
}
