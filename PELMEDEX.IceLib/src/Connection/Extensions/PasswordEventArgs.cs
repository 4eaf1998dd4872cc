using System;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Contains information about the user's expiring password.  Is included in the <see cref="PasswordEventArgs"/> of all Session events.
    /// </summary>
    [XmlRoot("PasswordNotify")]
    public class PasswordEventArgs : EventArgs
    {
        /// <summary>
        /// These fields map to the PasswordNotify XML, where Event and User are attributes and the
        /// rest are child elements.
        /// </summary>
        private string _Event;
        private string _UserId;
        /// <summary>
        /// The ages stay 0 when their elements are missing from the XML.
        /// </summary>
        private int _PasswordAge;
        private int _PasswordMaxAge;
        private int _PasswordNagAge;
        private string _Text;

        /// <summary>
        /// Creates an instance of the class.  Initializes all string values to String.Empty.
        /// </summary>
        public PasswordEventArgs()
        {
            // Set the default values for these fields
            _Text = String.Empty;
            // The strings start empty rather than null, so an XML message without these parts
            // still yields non-null values.
            _Event = String.Empty;
            _UserId = String.Empty;
        }

        /// <summary>
        /// The type of the message that caused the password event to fire.
        /// </summary>
        [XmlAttribute("Event")]
        public string Event
        {
            get { return _Event; }
            set { _Event = value; }
        }

        /// <summary>
        /// The user account of the account signed into the session, which has an 
        /// expiring password.
        /// </summary>
        [XmlAttribute("User")]
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        /// <summary>
        /// A description of the event which fired to cause the password event.
        /// </summary>
        [XmlElement("Text")]
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        /// <summary>
        /// The age of the password in seconds.
        /// </summary>
        [XmlElement("PasswordAge")]
        public int PasswordAge
        {
            get { return _PasswordAge; }
            set { _PasswordAge = value; }
        }

        /// <summary>
        /// The maximum age of the password in seconds.
        /// </summary>
        [XmlElement("PasswordMaxAge")]
        public int PasswordMaxAge
        {
            get { return _PasswordMaxAge; }
            set { _PasswordMaxAge = value; }
        }

        /// <summary>
        /// The amount of time that must pass in seconds after a password expires before the password
        /// can change.
        /// </summary>
        [XmlElement("PasswordNagAge")]
        public int PasswordNagAge
        {
            get { return _PasswordNagAge; }
            set { _PasswordNagAge = value; }
        }

        /// <summary>
        /// Gets the notifier for the password.
        /// </summary>
        /// <returns>The notifier for this password.</returns>
        [Obsolete("No longer used.", true)]
        [XmlIgnore()]
        public IPasswordNotify PasswordNotify { get; set; }
    }    
}
