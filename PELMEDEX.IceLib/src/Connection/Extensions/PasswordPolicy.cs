using System;
using System.ComponentModel;
using System.Globalization;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Information on the password policy for the current user.
    /// </summary>
    /// <remarks>To obtain this information, use the <see cref="Session.GetPasswordPolicyAsync()"/>.</remarks>
    public class PasswordPolicy
    {
        private readonly int _CurrentAge;
        private readonly int _MaxAge;
        private readonly int _MaxNagPeriod;
        private readonly int _MinAge;
        private readonly int _MinLength;
        private readonly int _UniquenessConstraint;
        private readonly bool _AllSequentialDigitsAllowed;
        
        private readonly int _MinUppercaseCharacters;
        private readonly int _MinLowercaseCharacters;
        private readonly int _MinNumericCharacters;
        private readonly int _MinSpecialCharacters;
        private readonly string _SpecialCharacters;

        private readonly DateTime _LastPasswordSetTime;

        private readonly int _MaxLoginAttempts;
        private readonly int _AccountLockoutDuration;
        private readonly int _AccountLockoutResetTime;
        private readonly DateTime _LastLockoutTime;
        
        private readonly bool _MustChangePassword;
        private readonly DateTime _MustSetPasswordTime;

        /// <summary>
        /// The current age of the password, in seconds.
        /// </summary>
        public int CurrentAge { get { return _CurrentAge; } }

        /// <summary>
        /// The maximum age of the password, in seconds.
        /// </summary>
        public int MaximumAge { get { return _MaxAge; } }

        /// <summary>
        /// The nag period of the password, in seconds.
        /// </summary>
        public int MaximumNagPeriod { get { return _MaxNagPeriod; } }
        
        /// <summary>
        /// The minimum age of the password, in seconds.
        /// </summary>
        public int MinimumAge { get { return _MinAge; } }
        
        /// <summary>
        /// The minimum length of the password.
        /// </summary>
        public int MinimumLength { get { return _MinLength; } }

        /// <summary>
        /// The uniqueness constraint of the password.
        /// </summary>
        /// <remarks>
        /// This is the number of old passwords that a user password will be checked for uniqueness against.
        /// If the new password is the same as one of the previous passwords, which count is determined by the 
        /// UniquenessConstraint, then an error will be raised.
        /// </remarks>
        public int UniquenessConstraint { get { return _UniquenessConstraint; } }

        /// <summary>
        /// Whether to allow all sequential digits.  If not, sequential digits like '1234' are not allowed.
        /// </summary>
        public bool AllSequentialDigitsAllowed { get { return _AllSequentialDigitsAllowed; } }
        
        /// <summary>
        /// The minimum number of uppercase letters a password must have.
        /// </summary>
        public int MinimumUppercaseCharacters { get { return _MinUppercaseCharacters; } }

        /// <summary>
        /// The minimum number of lowercase letters a password must contain.
        /// </summary>
        public int MinimumLowercaseCharacters { get { return _MinLowercaseCharacters; } }

        /// <summary>
        /// The minimum number of numeric characters a password must contain.
        /// </summary>
        public int MinimumNumericCharacters { get { return _MinNumericCharacters; } }

        /// <summary>
        /// The minimum number of special characters a password must contain.
        /// </summary>
        public int MinimumSpecialCharacters { get { return _MinSpecialCharacters; } }

        /// <summary>
        /// A list of special charaters that change the policy of the password.
        /// </summary>
        public string SpecialCharacters { get { return _SpecialCharacters; } }

        /// <summary>
        /// A timestamp of the last time the password was set.
        /// </summary>
        public DateTime LastPasswordSetTime { get { return _LastPasswordSetTime; } }
        
        /// <summary>
        /// The maximum number of login attempts for the account.
        /// </summary>
        public int MaximumAllowedLoginAttempts { get { return _MaxLoginAttempts; } }

        /// <summary>
        /// The seconds of the account lockout duration.
        /// </summary>
        public int AccountLockoutDuration { get { return _AccountLockoutDuration; } }

        /// <summary>
        /// The seconds of the account lockout reset time.
        /// </summary>
        public int AccountLockoutResetTime { get { return _AccountLockoutResetTime; } }

        /// <summary>
        /// The last lockout attempt.
        /// </summary>
        public DateTime LastLockoutTime { get { return _LastLockoutTime; } }

        /// <summary>
        /// If the administrator has forced a password change on next logon, this will be true.
        /// </summary>
        public bool MustChangePassword { get { return _MustChangePassword; }}

        /// <summary>
        /// If the administrator has forced a password change on next logon, this will be a timestamp of when the admin forced it.
        /// </summary>
        public DateTime MustChangePasswordTime { get { return _MustSetPasswordTime; } }


        #region Internal Properties and Ctors

        /// <summary>
        /// A date the server sends that cannot be parsed becomes this value, not an exception.
        /// </summary>
        private static readonly DateTime _InvalidServerXmlDateTime = new DateTime(
            1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal PasswordPolicy(XmlPasswordPolicy xmlPolicy)
        {
            _CurrentAge = xmlPolicy.CurrentAge;
            _MaxAge = xmlPolicy.MaxAge;
            _MaxNagPeriod = xmlPolicy.MaxNagPeriod;
            _MinAge = xmlPolicy.MinAge;
            _MinLength = xmlPolicy.MinLength;
            _UniquenessConstraint = xmlPolicy.UniquenessConstraint;
            _AllSequentialDigitsAllowed = xmlPolicy.AllSequentialDigitsAllowed;
            _LastPasswordSetTime = ConvertServerXmlDateTime(xmlPolicy.LastPasswordSetTime);
            _MaxLoginAttempts = xmlPolicy.MaxLoginAttempts;
            _AccountLockoutDuration = xmlPolicy.AccountLockoutDuration;
            _AccountLockoutResetTime = xmlPolicy.AccountLockoutResetTime;
            _LastLockoutTime = ConvertServerXmlDateTime(xmlPolicy.LastLockoutTime);
            _MustChangePassword = xmlPolicy.MustChangePassword;
            // Here an unparsable time means DateTime.MaxValue, unlike the other timestamps, which
            // fall back to the 1970 value.
            _MustSetPasswordTime = ConvertServerXmlDateTime(xmlPolicy.MustSetPasswordTime, DateTime.MaxValue);
            _MinUppercaseCharacters = xmlPolicy.MinUppercaseCharacters;
            _MinLowercaseCharacters = xmlPolicy.MinLowercaseCharacters;
            _MinNumericCharacters = xmlPolicy.MinNumericCharacters;
            _MinSpecialCharacters = xmlPolicy.MinSpecialCharacters;
            // A null special-character list becomes empty, so callers never receive null from this
            // property.
            _SpecialCharacters = xmlPolicy.SpecialCharacters ?? String.Empty;
        }

        private static DateTime ConvertServerXmlDateTime(string date, DateTime defaultDate)
        {
            DateTime serverTime;
            // Parsing uses the invariant culture, so a value such as "2020-03-04 10:00:00" reads
            // the same on every client locale.
            if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out serverTime))
            {
                // The parsed value is marked UTC as is, without converting it, so 10:00 in the
                // text stays 10:00 UTC.
                return DateTime.SpecifyKind(serverTime, DateTimeKind.Utc);
            }

            return defaultDate;
        }

        private static DateTime ConvertServerXmlDateTime(string date)
        {
            return ConvertServerXmlDateTime(date, _InvalidServerXmlDateTime);
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the <b>GetPasswordPolicyAsync</b> completed event.
    /// </summary>
    public class PasswordPolicyAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Fields

        private PasswordPolicy _PasswordPolicy;
        #endregion

        #region Public Properties

        /// <summary>
        /// The password policy for the user.
        /// </summary>
        public PasswordPolicy PasswordPolicy
        {
            // Unlike the other completion args, this getter does not raise the stored error, so it
            // can return null after a failure.
            get { return _PasswordPolicy; }
            set { _PasswordPolicy = value; }
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Constructs an instance of the class with the specified data.
        /// </summary>
        /// <param name="passwordPolicy">The password policy</param>
        /// <param name="error">Any errors that occurred.</param>
        /// <param name="cancelled">Whether the request was cancelled.</param>
        /// <param name="userState">Used to set the user data.</param>
        public PasswordPolicyAsyncCompletedEventArgs(PasswordPolicy passwordPolicy, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            _PasswordPolicy = passwordPolicy;
        }

        #endregion


    }
}
