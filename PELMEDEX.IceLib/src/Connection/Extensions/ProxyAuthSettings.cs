using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;

using PELMEDEX.Security;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Represents proxy authentication settings for the IceLib <see cref="PELMEDEX.IceLib.Connection.Session"/>.
    /// Allows a proxy user to authenticate and masquerade as a different interaction center user.
    /// </summary>
    public class ProxyAuthSettings : AuthSettings
    {
        #region Constants

        /// <summary>
        /// "passwd" carries the plain password when saved to file, and an SRP message when sent to
        /// the server.
        /// </summary>
        private const string _PasswordKey = "passwd";
        private const string _UsernameKey = "userid";
        private const string _TargetUsernameKey = "targetuserid";
        private const string _TargetUserTypeKey = "targetusertype";

        private const string _WindowsUserPrefix = "nt:";

        #endregion

        #region Private (instance) fields

        private string _ProxyUserName = string.Empty;
        private SecureString _ProxyPassword = new SecureString();
        private string _TargetUserName = string.Empty;
        private ProxyTargetUserType _TargetUserType;

        /// <summary>
        /// Holds SRP state between the initial request and the challenge response, so one instance
        /// must serve both SetParameters calls.
        /// </summary>
        private PELMEDEX.IceLib.Internal.SrpAuthHelper _SrpAuthHelper = new PELMEDEX.IceLib.Internal.SrpAuthHelper();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for ProxyAuthSettings
        /// </summary>
        public ProxyAuthSettings()
        {
        }

        /// <summary>
        /// Constructor for ProxyAuthSettings.
        /// </summary>
        /// <param name="proxyUserName">The proxy user name.</param>
        /// <param name="proxyPassword">The proxy password.</param>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        public ProxyAuthSettings(string proxyUserName, string proxyPassword, string targetUserName)
            : this(proxyUserName, proxyPassword, targetUserName, ProxyTargetUserType.ICUser)
        {
        }

        /// <summary>
        /// Constructor for ProxyAuthSettings.
        /// </summary>
        public ProxyAuthSettings(string proxyUserName, SecureString proxyPassword, string targetUserName)
            : this(proxyUserName, proxyPassword, targetUserName, ProxyTargetUserType.ICUser)
        {
        }

        /// <summary>
        /// Constructor for ProxyAuthSettings.
        /// </summary>
        /// <param name="proxyUserName">The proxy user name.</param>
        /// <param name="proxyPassword">The proxy password.</param>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The target user type (interaction center user or windows user).</param>
        public ProxyAuthSettings(string proxyUserName, string proxyPassword, string targetUserName, ProxyTargetUserType targetUserType)
        {
            Guard.ArgumentNotNull(proxyUserName, "proxyUserName");
            Guard.ArgumentNotNull(proxyPassword, "proxyPassword");
            Guard.ArgumentNotNull(targetUserName, "targetUserName");
            Guard.ArgumentIsValidEnumValue(targetUserType, "targetUserType");

            // The string overload copies the password into a new SecureString; the SecureString
            // overload keeps the caller's instance.
            _ProxyPassword = proxyPassword.ConvertToSecureString();

            _ProxyUserName = proxyUserName;
            _TargetUserName = targetUserName;
            _TargetUserType = targetUserType;
        }

        /// <summary>
        /// Constructor for ProxyAuthSettings.
        /// </summary>
        /// <param name="proxyUserName">The proxy user name.</param>
        /// <param name="proxyPassword">The proxy password.</param>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The target user type (interaction center user or windows user).</param>
        public ProxyAuthSettings(string proxyUserName, SecureString proxyPassword, string targetUserName, ProxyTargetUserType targetUserType)
        {
            Guard.ArgumentNotNull(proxyUserName, "proxyUserName");
            Guard.ArgumentNotNull(proxyPassword, "proxyPassword");
            Guard.ArgumentNotNull(targetUserName, "targetUserName");
            Guard.ArgumentIsValidEnumValue(targetUserType, "targetUserType");

            _ProxyPassword = proxyPassword;

            _ProxyUserName = proxyUserName;
            _TargetUserName = targetUserName;
            _TargetUserType = targetUserType;
        }

        #endregion

        internal ProxyAuthSettings(IDictionary<string, string> parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            // The out argument writes the field directly; on a missing key the field becomes null
            // before the exception is thrown.
            if (!parameters.TryGetValue(_UsernameKey, out _ProxyUserName))
            {
                throw new ArgumentException();
            }

            string passwordString;
            if (!parameters.TryGetValue(_PasswordKey, out passwordString))
            {
                // occurs if credentials in LSA but no password saved
                _ProxyPassword = new SecureString();
            }
            else
            {
                _ProxyPassword = passwordString.ConvertToSecureString();
            }

            // A missing key sets _TargetUserName to null before the exception is thrown.
            if (!parameters.TryGetValue(_TargetUsernameKey, out _TargetUserName))
            {
                throw new ArgumentException();
            }

            string targetUserTypeString;
            if (!parameters.TryGetValue(_TargetUserTypeKey, out targetUserTypeString))
            {
                // Older saved data without a type field is read by its prefix: a target with "nt:"
                // is taken as a Windows user.
                TargetUserType = _TargetUserName.StartsWith(_WindowsUserPrefix) ? ProxyTargetUserType.WindowsUser : ProxyTargetUserType.ICUser;
            }
            else
            {
                TargetUserType = (ProxyTargetUserType)Convert.ToInt32(targetUserTypeString);
            }
        }

        /// <summary>
        /// Gets or sets the proxy user name.
        /// </summary>
        /// <value>The proxy user name.</value>
        public string ProxyUserName
        {
            get
            {
                return _ProxyUserName;
            }

            set
            {
                Guard.ArgumentNotNull(value, "value");
                _ProxyUserName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the target user to masqerade as.
        /// </summary>
        public string TargetUserName
        {
            get
            {
                string workingValue = _TargetUserName;

                if (workingValue.StartsWith(_WindowsUserPrefix))
                {
                    int start = _WindowsUserPrefix.Length;
                    workingValue = workingValue.Substring(start, workingValue.Length - start);
                }

                return workingValue;
            }

            set
            {
                Guard.ArgumentNotNull(value, "value");
                _TargetUserName = value;
            }
        }

        /// <summary>
        /// Gets or sets the target user type.
        /// </summary>
        public ProxyTargetUserType TargetUserType
        {
            get
            {
                return _TargetUserType;
            }

            set
            {
                Guard.ArgumentIsValidEnumValue(value, "value");
                _TargetUserType = value;
            }
        }

        /// <summary>
        /// Gets or sets the proxy password.
        /// NOTE: If you are getting a password of someone, you should always use SecureProxyPassword instead.
        /// </summary>
        public string ProxyPassword
        {
            internal get
            {
                return _ProxyPassword.ConvertToUnsecureString();
            }

            set
            {
                Guard.ArgumentNotNull(value, "value");
                _ProxyPassword = value.ConvertToSecureString();
            }
        }

        /// <summary>
        /// Gets or sets the Secure proxy password.
        /// </summary>
        /// <remarks>The password is cached for the session.</remarks>
        public SecureString SecureProxyPassword
        {
            internal get
            {
                return _ProxyPassword;
            }

            set
            {
                Guard.ArgumentNotNull(value, "value");
                _ProxyPassword = value;
            }
        }

        /// <summary>
        /// Implements the Clone method to return a new instance of ProxyAuthSettings.
        /// </summary>
        /// <returns>A copy of the current ProxyAuthSettings instance.</returns>
        public override AuthSettings Clone()
        {
            // Passes the raw target name so the "nt:" prefix survives. The new object gets a fresh
            // SrpAuthHelper, so it carries no SRP handshake state.
            ProxyAuthSettings proxyAuthSettings = new ProxyAuthSettings(_ProxyUserName, _ProxyPassword, _TargetUserName, _TargetUserType);
            proxyAuthSettings.LoadedFromStoredCredentials = LoadedFromStoredCredentials;
            proxyAuthSettings.HasPersistedPassword = HasPersistedPassword;
            return proxyAuthSettings;
        }

        /// <summary>
        /// Overrides the ToString method to display information about the ProxyAuthSettings instance.
        /// Does not include the password.
        /// </summary>
        /// <returns>Information about the ProxyAuthSettings instance.</returns>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "[{0}: UserName={1}, Password=****, TargetUserName={2}, TargetUserType={3}]",
                GetType().Name, _ProxyUserName, _TargetUserName, _TargetUserType);
        }

        /// <summary>
        /// Builds the saved form of the settings. The plain password goes in only for SaveToFile,
        /// and no SRP exchange happens here.
        /// </summary>
        internal override bool RetrieveInitialParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            parameters[_UsernameKey] = UserId;
            if (passwordUsage == PasswordUsage.SaveToFile)
            {
                parameters[_PasswordKey] = _ProxyPassword.ConvertToUnsecureString();
            }

            // we need to prepend nt: to the user name is user type is windows user
            string processedTargetUserName = TargetUserName;
            if (_TargetUserType == ProxyTargetUserType.WindowsUser && !TargetUserName.StartsWith(_WindowsUserPrefix))
            {
                processedTargetUserName = _WindowsUserPrefix + TargetUserName;
            }
            parameters[_TargetUsernameKey] = processedTargetUserName;
            parameters[_TargetUserTypeKey] = ((int)_TargetUserType).ToString(CultureInfo.InvariantCulture);

            return true;
        }

        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            parameters[_UsernameKey] = UserId;

            // we need to prepend nt: to the user name is user type is windows user
            string processedTargetUserName = TargetUserName;
            if (_TargetUserType == ProxyTargetUserType.WindowsUser && !TargetUserName.StartsWith(_WindowsUserPrefix))
            {
                processedTargetUserName = _WindowsUserPrefix + TargetUserName;
            }
            parameters[_TargetUsernameKey] = processedTargetUserName;
            parameters[_TargetUserTypeKey] = ((int)_TargetUserType).ToString(CultureInfo.InvariantCulture);

            try
            {
                // With None, no password field is sent at all.
                if (passwordUsage != PasswordUsage.None)
                {
                    parameters[_PasswordKey] = _SrpAuthHelper.SRPCreateInitialRequest(session, _ProxyUserName, _ProxyPassword);
                }
            }
            catch (IceLibConnectionException e)
            {
                // Stored credentials without a saved password fail in setup because the password
                // is empty, so a message saying so replaces the general setup error.
                if (e.ConnectionErrorType == Connection.ConnectionErrorTypeCode.AuthenticationSetupError && LoadedFromStoredCredentials && !HasPersistedPassword)
                {
                    // make it mean something...
                    throw new IceLibConnectionException(PELMEDEX.IceLib.Connection.ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED_NOPASSWD"), e) { ErrorCode = IceLib.Internal.InternalHRESULTs.E_I3ERR_AUTHENTICATION };
                }

                throw;
            }

            // Never want to pass on to another handler.
            return true;
        }

        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
        {
            parameters[_UsernameKey] = UserId;
            parameters[_PasswordKey] = string.Empty;

            try
            {
                // An SRP response needs the server challenge in challenge[0]. Without it the login
                // cannot go on, so this throws instead of sending an empty password.
                if ((challenge != null) && (challenge.Length > 0) && (challenge[0] != null) && (challenge[0].Length > 0))
                {
                    parameters[_PasswordKey] = _SrpAuthHelper.SRPCreateResponse(session, _ProxyUserName, _ProxyPassword, challenge[0]);
                }
                else
                {
                    throw new IceLibConnectionException(PELMEDEX.IceLib.Connection.ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED")) { ErrorCode = IceLib.Internal.InternalHRESULTs.E_I3ERR_AUTHENTICATION };
                }
            }
            catch (IceLibConnectionException e)
            {
                if (e.ConnectionErrorType == Connection.ConnectionErrorTypeCode.AuthenticationSetupError && LoadedFromStoredCredentials && !HasPersistedPassword)
                {
                    // make it mean something...
                    throw new IceLibConnectionException(PELMEDEX.IceLib.Connection.ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "IC_PASSWD_AUTH_FAILED_NOPASSWD"), e) { ErrorCode = IceLib.Internal.InternalHRESULTs.E_I3ERR_AUTHENTICATION };
                }

                throw;
            }

            // Never want to pass on to another handler.
            return true;
        }

        internal override string UserId
        {
            // Unlike the Windows settings, the id is the proxy name exactly as given, with no
            // domain added.
            get { return ProxyUserName; }
        }
    }
}
