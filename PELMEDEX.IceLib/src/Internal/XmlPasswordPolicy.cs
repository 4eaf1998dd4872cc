using System;
using System.Xml.Serialization;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Class which contains password policy information. This type
    /// only used for serialization and deserialization purposes.
    /// </summary>
    [XmlRoot("Policy")]
    public class XmlPasswordPolicy
    {
        /*
         * All date/time values are in XML date/time format:
         * yyyy-MM-ddTHH:mm:sszzzzzz where zzzzzz is the time zone offset
         * 
         * e.g., 2005-08-29T12:26:10-07:00
         * 
         * yyyy-MM-dd                       -> Date
         * T                                -> Time marker
         * HH:mm:ss                         -> 24-hour time
         * zzzzzz                           -> Time zone offset
         */

        #region Fields

        /// <summary>
        /// The level of validation that a Check yielded.
        /// </summary>
        [XmlAttribute("ValidationResult")]
        public int Result = 1;

        /// <summary>
        /// A string describing the validation level that a Check yielded.
        /// </summary>
        [XmlElement("ValidationResultString")]
        public string ResultString = String.Empty;

        /// <summary>
        /// Current age of the password (in days).
        /// </summary>
        [XmlAttribute("CurrentAge")]
        public int CurrentAge;

        /// <summary>
        /// Maximum age a password can be (in days).
        /// </summary>
        [XmlAttribute("MaxAge")]
        public int MaxAge;

        /// <summary>
        /// The number of days before the password expires to notify the user.
        /// </summary>
        [XmlAttribute("MaxNagPeriod")]
        public int MaxNagPeriod;

        /// <summary>
        /// The minimum age a password can be (in days).
        /// </summary>
        [XmlAttribute("MinAge")]
        public int MinAge;

        /// <summary>
        /// The minimum length that a password must be.
        /// </summary>
        [XmlAttribute("MinLength")]
        public int MinLength;

        /// <summary>
        /// Current length of the password history (how many unique passwords in a row).
        /// </summary>
        [XmlAttribute("Uniqueness")]
        public int UniquenessConstraint;

        /// <summary>
        /// Flag specifying whether all-sequential-digits are allowed for the password.
        /// </summary>
        [XmlAttribute("AllSeqDigits")]
        public bool AllSequentialDigitsAllowed;

        /// <summary>
        /// Current time of the data.
        /// </summary>
        [XmlAttribute("LastSetTime")]
        public string LastPasswordSetTime;

        /// <summary>
        /// Maximum login attempts a user is allowed.
        /// </summary>
        [XmlAttribute("MaxAttempts")]
        public int MaxLoginAttempts;

        /// <summary>
        /// Duration of a account after being locked-out (in minutes).
        /// </summary>
        [XmlAttribute("LockoutDuration")]
        public int AccountLockoutDuration;

        /// <summary>
        /// Time period that is needed before the failed login attempts counter is reset to zero (in minutes).
        /// </summary>
        [XmlAttribute("LockoutResetTime")]
        public int AccountLockoutResetTime;

        /// <summary>
        /// Time at which the last lockout occured.
        /// </summary>
        [XmlAttribute("LastLockoutTime")]
        public string LastLockoutTime;

        /// <summary>
        /// Flag specifying whether user needs to change their passowrd at login.
        /// </summary>
        [XmlAttribute("MustChange")]
        public bool MustChangePassword;

        /// <summary>
        /// The time before user is allowed to submit a change.
        /// </summary>
        [XmlAttribute("MustChangeTime")]
        public string MustSetPasswordTime;

        /// <summary>
        /// Minimum number of uppercase characters that are required in a valid password.
        /// </summary>
        [XmlAttribute("MinUppercaseChars")]
        public int MinUppercaseCharacters;

        /// <summary>
        /// Minimum number of lowercase characters that are required in a valid password.
        /// </summary>
        [XmlAttribute("MinLowercaseChars")]
        public int MinLowercaseCharacters;

        /// <summary>
        /// Minimum number of numeric characters that are required in a valid password.
        /// </summary>
        [XmlAttribute("MinNumericChars")]
        public int MinNumericCharacters;

        /// <summary>
        /// Minimum number of special characters that are required in a valid password.
        /// </summary>
        [XmlAttribute("MinSpecChars")]
        public int MinSpecialCharacters;

        /// <summary>
        /// List of characters that are considered valid special characters.
        /// </summary>
        [XmlAttribute("SpecialCharList")]
        public string SpecialCharacters;

        #endregion
    }
}
