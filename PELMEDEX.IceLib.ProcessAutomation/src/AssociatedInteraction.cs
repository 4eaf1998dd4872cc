using System;
using System.Globalization;
using System.Xml;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Represents the properties of an interaction that is to be associated with another interaction.
    /// </summary>
    internal class AssociatedInteraction
    {
        #region Constructors & Destructors

        /// <summary>
        /// <see cref="AssociatedInteraction"/> constructor.
        /// </summary>
        internal AssociatedInteraction(NotifierReader reader)
        {
            // Fields are read in a fixed order from the notifier stream, so this sequence must
            // match the order the server writes them; moving or dropping one read shifts every
            // later field.
            _UserId = reader.ReadString();
            // The association time arrives as a notifier-format string; empty or all-zero values
            // become DateTime.MinValue rather than failing.
            _TimeOfAssociation = ConvertFromNotifierDateTime(reader.ReadString());
            // A key that is not an unsigned integer yields id 0 instead of throwing.
            _InteractionId = ToInteractionId(reader.ReadString());
            string sType = reader.ReadString();
            // An empty type string leaves _InteractionType at its default value instead of being
            // passed to the converter.
            if (sType.Length > 0)
            {
                _InteractionType = Interaction.ToInteractionType(sType);
            }
            _CallType = reader.ReadString();
            // The direction string is converted even when empty, unlike the type above.
            _InteractionDirection = Interaction.ToInteractionDirection(reader.ReadString());
            _LocalUserId = reader.ReadString();
            _LocalNumber = reader.ReadString();
            _LocalName = reader.ReadString();
            _RemoteNumber = reader.ReadString();
            _RemoteNumberFormat = reader.ReadString();
            _RemoteName = reader.ReadString();
            _BeginTime = ConvertFromNotifierDateTime(reader.ReadString());
            _EndTime = ConvertFromNotifierDateTime(reader.ReadString());
            _InteractionLog = reader.ReadString();
            _Notes = reader.ReadString();
            _CallIdKey = reader.ReadString();
        }

        /// <summary>
        /// <see cref="AssociatedInteraction"/> constructor.
        /// </summary>
        internal AssociatedInteraction(XmlReader xmlReader)
        {
            // Each attribute is looked up by name, so unlike the stream constructor the order here
            // does not matter; a missing attribute becomes an empty string.
            _UserId = xmlReader.MoveToAttribute("user") ? xmlReader.Value : string.Empty;
            // MoveToAttribute leaves the reader positioned on the attribute it found, and each
            // later lookup moves it again by name.
            _TimeOfAssociation = ConvertFromNotifierDateTime(xmlReader.MoveToAttribute("when") ? xmlReader.Value : string.Empty);
            _InteractionId = ToInteractionId(xmlReader.MoveToAttribute("id") ? xmlReader.Value : string.Empty);
            string sType = xmlReader.MoveToAttribute("interactionType") ? xmlReader.Value : string.Empty;
            // Same rule as the stream constructor: only a non-empty type is converted.
            if (sType.Length > 0)
            {
                _InteractionType = Interaction.ToInteractionType(sType);
            }
            _CallType = xmlReader.MoveToAttribute("callType") ? xmlReader.Value : string.Empty;
            _InteractionDirection = Interaction.ToInteractionDirection(xmlReader.MoveToAttribute("direction") ? xmlReader.Value : string.Empty);
            _LocalUserId = xmlReader.MoveToAttribute("localUserId") ? xmlReader.Value : string.Empty;
            _LocalNumber = xmlReader.MoveToAttribute("localNumber") ? xmlReader.Value : string.Empty;
            _LocalName = xmlReader.MoveToAttribute("localName") ? xmlReader.Value : string.Empty;
            _RemoteNumber = xmlReader.MoveToAttribute("remoteNumber") ? xmlReader.Value : string.Empty;
            _RemoteNumberFormat = xmlReader.MoveToAttribute("remoteNumberFmt") ? xmlReader.Value : string.Empty;
            _RemoteName = xmlReader.MoveToAttribute("remoteName") ? xmlReader.Value : string.Empty;
            _BeginTime = ConvertFromNotifierDateTime(xmlReader.MoveToAttribute("beginTime") ? xmlReader.Value : string.Empty);
            _EndTime = ConvertFromNotifierDateTime(xmlReader.MoveToAttribute("endTime") ? xmlReader.Value : string.Empty);
            _InteractionLog = xmlReader.MoveToAttribute("interactionLog") ? xmlReader.Value : string.Empty;
            _Notes = xmlReader.MoveToAttribute("notes") ? xmlReader.Value : string.Empty;
            _CallIdKey = xmlReader.MoveToAttribute("key") ? xmlReader.Value : string.Empty;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converts a date/time string in notifier format to a DateTime value.
        /// </summary>
        /// <returns>A <see cref="DateTime"/> value representing the converted date/time string.</returns>
        private DateTime ConvertFromNotifierDateTime(string dateTimeString)
        {
            // Null, empty, whitespace-only and the all-zero notifier value all map to
            // DateTime.MinValue, which is also the field default, so "no time" and "not set" look
            // the same.
            if (String.IsNullOrEmpty(dateTimeString) ||
                String.Equals(dateTimeString, EmptyNotifierDateTime, StringComparison.InvariantCulture) ||
                (dateTimeString.Trim().Length < 1)) 
            {
                return DateTime.MinValue;
            }

            try
            {
                // Accepts either the basic or the extended UTC layout listed in
                // _UtcDateTimeFormatDefaults; any other shape raises FormatException.
                return DateTime.ParseExact(dateTimeString, _UtcDateTimeFormatDefaults, CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
            catch (FormatException ex)
            {
                // The bad value is traced before the exception is rethrown, so the caller's
                // constructor fails.
                PELMEDEX.IceLib.Internal.TraceTopics.ProcessAutomation.exception(ex, "FormatException while trying to parse date/time value '{}'. ", dateTimeString);
                throw;
            }
        }

        /// <summary>
        /// Converts the call ID to the interactions call ID.
        /// </summary>
        private uint ToInteractionId(string callIdKey)
        {
            uint interactionId = 0;
            // TryParse sets the out value to 0 on failure, so a negative, non-numeric or too-large
            // key gives id 0.
            uint.TryParse(callIdKey, out interactionId);
            return interactionId;
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var other = obj as AssociatedInteraction;
            // Anything that is not an AssociatedInteraction, including null, is unequal.
            if (other == null) return false;         // Not applicable

            // Evaluate equality
            if (String.Compare(_UserId, other._UserId, true) != 0) return false;
            // Identity is user, association time and interaction id only; two records differing
            // just in numbers, names, notes or key still compare equal.
            if (_TimeOfAssociation != other._TimeOfAssociation) return false;
            if (_InteractionId != other._InteractionId) return false;

            // If we haven't crapped out at this point, they are equal.
            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses the same three fields as Equals, and the user id is hashed ignoring
            // case to match the case-insensitive comparison there.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(_UserId)
                   ^ _TimeOfAssociation.GetHashCode()
                   ^ _InteractionId.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format("Associated Interaction: key={0}, id={1}, userId={2}", _CallIdKey, _InteractionId, _UserId);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the user who made the association.
        /// </summary>
        public string UserId
        {
            get { return _UserId; }
        }

        /// <summary>
        /// Gets the interaction ID.
        /// </summary>
        public InteractionId InteractionId
        {
            // A new InteractionId is built from the stored number on every read.
            get { return new InteractionId(_InteractionId); } 
        }

        /// <summary>
        /// Gets the time the association by UserId was made.
        /// </summary>
        public DateTime TimeOfAssociation
        {
            get { return _TimeOfAssociation; }
        }

        /// <summary>
        /// Gets the type of interaction.
        /// </summary>
        public InteractionType InteractionType
        {
            get { return _InteractionType; }
        }
        
        /// <summary>
        /// Gets the direction of the interaction.
        /// </summary>
        public InteractionDirection InteractionDirection
        {
            get { return _InteractionDirection; }
        }
        
        /// <summary>
        /// Gets the call type.
        /// </summary>
        public string CallType
        {
            get { return _CallType; }
        }

        /// <summary>
        /// Gets the user ID of party at the local number
        /// </summary>
        public string LocalUserId
        {
            get { return _LocalUserId; }
        }

        /// <summary>
        /// Gets the local number.
        /// </summary>
        public string LocalNumber
        {
            get { return _LocalNumber; }
        }

        /// <summary>
        /// Gets the local name.
        /// </summary>
        public string LocalName
        {
            get { return _LocalName; }
        }

        /// <summary>
        /// Gets the remote number.
        /// </summary>
        public string RemoteNumber
        {
            get { return _RemoteNumber; }
        }

        /// <summary>
        /// Gets the remote format.
        /// </summary>
        public string RemoteNumberFormat
        {
            get { return _RemoteNumberFormat; }
        }

        /// <summary>
        /// Gets the remote name.
        /// </summary>
        public string RemoteName
        {
            get { return _RemoteName; }
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        public DateTime BeginTime
        {
            get { return _BeginTime; }
        }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
        }
        
        /// <summary>
        /// Gets the interaction log.
        /// </summary>
        public string InteractionLog
        {
            get { return _InteractionLog; }
        }

        /// <summary>
        /// Gets the notes.
        /// </summary>
        public string Notes
        {
            get { return _Notes; }
        }

        #endregion

        // The user who made the association.
        internal string _UserId = String.Empty;
        
        // The time when the association was made.
        internal DateTime _TimeOfAssociation = DateTime.MinValue;

        // The call ID of the interaction.
        internal uint _InteractionId;

        // The type of interaction.
        internal InteractionType _InteractionType;

        // The direction of the interaction.
        internal InteractionDirection _InteractionDirection;

        // The call ID key.
        internal String _CallIdKey = String.Empty;

        // The call type.
        internal string _CallType = String.Empty;

        // The user ID of party at the local number
        internal string _LocalUserId = String.Empty;

        // The local number.
        internal string _LocalNumber = String.Empty;

        // The local name.
        internal string _LocalName = String.Empty;

        // The remote number.
        internal string _RemoteNumber = String.Empty;

        // The remote number in human-readable format.
        internal string _RemoteNumberFormat = String.Empty;

        // The remote name.
        internal string _RemoteName = String.Empty;

        // The start time.
        internal DateTime _BeginTime = DateTime.MinValue;

        // The end time.
        internal DateTime _EndTime = DateTime.MinValue;

        // The interaction log.
        internal string _InteractionLog = String.Empty;

        // The notes.
        internal string _Notes = String.Empty;

        // Empty notifier date time
        private const String EmptyNotifierDateTime = "00000000T000000Z";

        /// <summary>
        /// The date/time being returned in notifier-styled UTC/Zulu Time formats.
        /// </summary>
        private static readonly String[] _UtcDateTimeFormatDefaults = new String[] {
            // Basic
            //  YYYYMMDD'T'HHmmssZ
            "yyyyMMdd'T'HHmmssZ",

            // Extended
            //  YYYY-MM-DD'T'hh:mm:ssZ
            "yyyy-MM-dd'T'HH:mm:ssZ",
        };
    }
}
