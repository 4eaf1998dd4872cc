using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;

using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.Security;
using Interop.Sspi;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Represents alternate extended Windows authentication settings for the IceLib <see cref="PELMEDEX.IceLib.Connection.Session"/>.
    /// Allows for proxy users to authenticate and act as a different target user on a separate domain.
    /// </summary>
    public class ProxyAlternateWindowsAuthSettings : AuthSettings
    {
        #region Constants

        /// <summary>
        /// Keys of the login parameter dictionary; the same names are read back by the dictionary
        /// constructor, so renaming one breaks restoring saved settings.
        /// </summary>
        private const string _DomainParameter = "domain";
        private const string _KrbPasswdParameter = "krb-passwd";
        private const string _NtUserIdParameter = "nt-userid";
        private const string _TargetUserIdParameter = "targetuserid";
        private const string _TargetUserTypeParameter = "targetusertype";
        private const string _PasswdParameter = "passwd";
        private const string _PasswordParameter = "password";
        private const string _ProtocolsParameter = "protocols";

        /// <summary>
        /// Windows target users go to the server with this prefix; the TargetUserName getter strips
        /// it and SetParameters adds it back.
        /// </summary>
        private const string _WindowsUserPrefix = "nt:";

        #endregion

        #region Private (instance) fields

        private string _UserName = string.Empty;
        private string _Domain = string.Empty;
        /// <summary>
        /// Starts as an empty SecureString, so the password is never null even when no password was
        /// supplied.
        /// </summary>
        private SecureString _Password = new SecureString();

        private string _TargetUserName = string.Empty;
        private ProxyTargetUserType _TargetUserType;

        private string _KerberosHostName = string.Empty;
        /// <summary>
        /// Defaults to both protocols; the Protocols setter rejects any value that has neither the
        /// Ntlm nor the Kerberos flag.
        /// </summary>
        private WindowsAuthProtocols _ProtocolFlags = WindowsAuthProtocols.All;

        /// <summary>
        /// Each client keeps its handshake state across SetParameters calls and is disposed and
        /// nulled as soon as its protocol fails or is turned off.
        /// </summary>
        private SspiClient _SspiClientNtlm;
        private SspiClient _SspiClientKerberos;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        public ProxyAlternateWindowsAuthSettings()
        {
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="domainName">The Windows domain of the proxy user.</param>
        /// <param name="userName">The Windows user name of the proxy user.</param>
        /// <param name="password">The password of the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string domainName, string userName, string password)
            : this(targetUserName, targetUserType, domainName, userName, password, WindowsAuthProtocols.All)
        {
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="domainName">The Windows domain of the proxy user.</param>
        /// <param name="userName">The Windows user name of the proxy user.</param>
        /// <param name="password">The password of the proxy user.</param>
        /// <param name="protocols">The protocols to used for authenticating the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string domainName, string userName, string password, WindowsAuthProtocols protocols)
        {
            TargetUserName = targetUserName;
            TargetUserType = targetUserType;
            UserName = userName;
            Domain = domainName;
            Password = password;
            Protocols = protocols;
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="domainName">The Windows domain of the proxy user.</param>
        /// <param name="userName">The Windows user name of the proxy user.</param>
        /// <param name="password">The password of the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string domainName, string userName, SecureString password)
            : this(targetUserName, targetUserType, domainName, userName, password, WindowsAuthProtocols.All)
        {
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="domainName">The Windows domain of the proxy user.</param>
        /// <param name="userName">The Windows user name of the proxy user.</param>
        /// <param name="password">The password of the proxy user.</param>
        /// <param name="protocols">The protocols to used for authenticating the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string domainName, string userName, SecureString password, WindowsAuthProtocols protocols)
        {
            TargetUserName = targetUserName;
            TargetUserType = targetUserType;
            UserName = userName;
            Domain = domainName;
            SecurePassword = password;
            Protocols = protocols;
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="userNameWithDomain">The user name and domain of the proxy user. The format is domain\username</param>
        /// <param name="password">The password of the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string userNameWithDomain, string password)
            : this(targetUserName, targetUserType, userNameWithDomain, password.ConvertToSecureString(), WindowsAuthProtocols.All)
        {
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="userNameWithDomain">The user name and domain of the proxy user. The format is domain\username</param>
        /// <param name="password">The password of the proxy user.</param>
        /// <param name="protocols">The protocols to used for authenticating the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string userNameWithDomain, string password, WindowsAuthProtocols protocols)
            : this(targetUserName, targetUserType, userNameWithDomain, password.ConvertToSecureString(), protocols)
        {
        }

        /// <summary>
        /// Constructor for AlternateWindowsAuth.
        /// </summary>
        /// <param name="targetUserName">The name of the user the proxy user will masqerade as.</param>
        /// <param name="targetUserType">The type of target user specified</param>
        /// <param name="userNameWithDomain">The user name and domain of the proxy user. The format is domain\username</param>
        /// <param name="password">The password of the proxy user.</param>
        /// <param name="protocols">The protocols to used for authenticating the proxy user.</param>
        public ProxyAlternateWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType, string userNameWithDomain, SecureString password, WindowsAuthProtocols protocols)
        {
            // Checked before Split, which would otherwise throw NullReferenceException on a null
            // argument.
            Guard.ArgumentNotNull(userNameWithDomain, "userNameWithDomain");

            TargetUserName = targetUserName;
            TargetUserType = targetUserType;

            // "CORP\\jdoe" gives Domain "CORP" and UserName "jdoe"; a name with two or more
            // backslashes gives three or more parts and is rejected below.
            string[] result = userNameWithDomain.Split('\\');
            if (result.Length == 2)
            {
                Domain = result[0];
                UserName = result[1];
            }
            else if (result.Length == 1)
            {
                UserName = result[0];

                // user name is not UPN format
                if (!IsUserNameUPN)
                {
                    // A bare name with no domain and no '@' takes the domain of the account
                    // running this process.
                    Domain = Environment.UserDomainName;
                }
            }
            else
            {
                throw new ArgumentException(String.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "userNameWithDomain"));
            }

            SecurePassword = password;
            Protocols = protocols;
        }

        #endregion

        /// <summary>
        /// Restores settings from a saved parameter dictionary. Every key except the password is
        /// required and a missing one throws ArgumentException; without a saved password,
        /// SecurePassword stays empty.
        /// </summary>
        internal ProxyAlternateWindowsAuthSettings(IDictionary<string, string> parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            string targetUserIdParam;
            if (!parameters.TryGetValue(_TargetUserIdParameter, out targetUserIdParam))
            {
                throw new ArgumentException();
            }
            // The saved target id may still carry the "nt:" prefix; it is stored as is and
            // stripped only by the getter.
            TargetUserName = targetUserIdParam;

            string targetUserTypeParam;
            if (!parameters.TryGetValue(_TargetUserTypeParameter, out targetUserTypeParam))
            {
                throw new ArgumentException();
            }
            // Convert.ToInt32 throws FormatException on text that is not a number, and the setter
            // rejects numbers that are not enum members.
            TargetUserType = (ProxyTargetUserType)Convert.ToInt32(targetUserTypeParam);

            string domainParam;
            if (!parameters.TryGetValue(_DomainParameter, out domainParam))
            {
                throw new ArgumentException();
            }
            Domain = domainParam;

            string ntUserIdParam;
            if (!parameters.TryGetValue(_NtUserIdParameter, out ntUserIdParam))
            {
                throw new ArgumentException();
            }

            if (!String.IsNullOrEmpty(Domain))
            {
                string prefix = Domain + @"\";
                if (ntUserIdParam.StartsWith(prefix))
                {
                    UserName = ntUserIdParam.Substring(prefix.Length);
                }
                else
                {
                    UserName = ntUserIdParam;
                }
            }
            else
            {
                UserName = ntUserIdParam;
            }

            string passwordParam;
            if (parameters.TryGetValue(_PasswordParameter, out passwordParam))
            {
                SecurePassword = passwordParam.ConvertToSecureString();
            }

            string protocolsParam;
            if (!parameters.TryGetValue(_ProtocolsParameter, out protocolsParam))
            {
                throw new ArgumentException();
            }
            Protocols = (WindowsAuthProtocols)Convert.ToInt32(protocolsParam);
        }

        /// <summary>
        /// Gets or sets the name of the target user to masqerade as.
        /// </summary>
        public string TargetUserName
        {
            // Returns the name without the "nt:" prefix, whether or not the stored value has one.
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
        /// Gets or sets the user name for the proxy user.
        /// </summary>
        public string UserName
        {
            get
            {
                return _UserName;
            }

            set
            {
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _UserName = value;
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the domain of the proxy user.
        /// </summary>
        public string Domain
        {
            get
            {
                return _Domain;
            }

            set
            {
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _Domain = value;
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the fully qualified username of the proxy user.
        /// </summary>
        public string FullyQualifiedUserName
        {
            get
            {
                if (string.IsNullOrEmpty(Domain))
                {
                    return UserName;
                }

                return Domain + @"\" + UserName;
            }
        }

        private bool IsUserNameUPN
        {
            // Any '@' anywhere in the name makes it count as a UPN.
            get { return (UserName.IndexOf('@') == -1) ? false : true; }
        }

        /// <summary>
        /// Gets or sets the password of the proxy user.
        /// NOTE: If you are getting a password of someone, you should always use SecurePassword instead.
        /// </summary>
        public string Password
        {
            // Each call makes a new plain-text copy of the password in managed memory.
            internal get
            {
                return _Password.ConvertToUnsecureString();
            }

            set
            {
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _Password = value.ConvertToSecureString();
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the secure password of the proxy user.
        /// </summary>
        public SecureString SecurePassword
        {
            internal get
            {
                return _Password;
            }

            set
            {
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _Password = value;
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets or sets the protocols to use for authenticating the proxy user.
        /// </summary>
        public WindowsAuthProtocols Protocols
        {
            get
            {
                return _ProtocolFlags;
            }

            set
            {
                try
                {
                    Guard.ArgumentIsValidEnumValue(value, "value");

                    // A value with neither protocol flag is refused here, so SetParameters always
                    // has at least one protocol to try.
                    if (((value & WindowsAuthProtocols.Ntlm) == 0) && ((value & WindowsAuthProtocols.Kerberos) == 0))
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _ProtocolFlags = value;
                }
                catch (Exception exception)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Implements the Clone method to return a new instance of AlternateWindowsAuth.
        /// </summary>
        /// <returns>A copy of the current ProxyAlternateWindowsAuthSettings instance.</returns>
        public override AuthSettings Clone()
        {
            // Passes the raw _TargetUserName so that any "nt:" prefix survives, and the same
            // SecureString instance, so the clone and this object share one password. The SSPI
            // clients are not copied, so the clone starts a fresh handshake.
            return new ProxyAlternateWindowsAuthSettings(_TargetUserName, _TargetUserType, _Domain, _UserName, _Password, _ProtocolFlags);
        }

        /// <summary>
        /// Sets the parameters to be sent to the service.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="parameters">The parameters being sent to the service.</param>
        /// <param name="passwordUsage">Indicates whether the passwordUsage is going to be used to save credentials to
        /// the local credentials file or if it is an ephemeral session that will not be saved.</param>
        /// <returns>Whether to continue using server based parameters.</returns>
        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            // First login round. Builds the request, then starts an SSPI handshake for each
            // enabled protocol. Failing to start one protocol is only logged; the method throws
            // only when neither protocol produced a package.
            parameters[_DomainParameter] = Domain;
            parameters[_NtUserIdParameter] = UserId;

            // we need to prepend nt: to the user name is user type is windows user
            string processedTargetUserName = TargetUserName;
            // TargetUserName has the prefix stripped already, so this check finds nothing and only
            // guards against a name that held "nt:" twice.
            if (_TargetUserType == ProxyTargetUserType.WindowsUser && !TargetUserName.StartsWith(_WindowsUserPrefix))
            {
                processedTargetUserName = _WindowsUserPrefix + TargetUserName;
            }
            parameters[_TargetUserIdParameter] = processedTargetUserName;
            parameters[_TargetUserTypeParameter] = ((int)_TargetUserType).ToString(CultureInfo.InvariantCulture);

            // The plain-text password is written only when the settings are being saved to file,
            // so the dictionary constructor can restore it later.
            if (passwordUsage == PasswordUsage.SaveToFile)
            {
                parameters[_PasswordParameter] = _Password.ConvertToUnsecureString();
            }
            parameters[_ProtocolsParameter] = ((int)Protocols).ToString(CultureInfo.InvariantCulture);

            // With None, only the identity and protocol fields are sent and no SSPI client
            // is created.
            if (passwordUsage != PasswordUsage.None)
            {
                bool ntlmSet = false;
                bool kerberosSet = false;

                try
                {
                    // Cleared first so a disabled or failed NTLM attempt sends an empty token, not
                    // one left over from an earlier round.
                    parameters[_PasswdParameter] = string.Empty;
                    if ((_ProtocolFlags & WindowsAuthProtocols.Ntlm) == 0)
                    {
                        if (_SspiClientNtlm != null)
                        {
                            _SspiClientNtlm.Dispose();
                            _SspiClientNtlm = null;
                        }
                    }
                    else
                    {
                        // Creates a fresh client and throws away any earlier handshake, because
                        // this is the start of a new login.
                        InitializeSspiClientNtlm();
                        SspiData sspiData;
                        uint status;

                        // Initial package has empty input package
                        if (!_SspiClientNtlm.TryPrepareOutboundPackage(null, out sspiData, out status))
                        {
                            PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nThe result code is: {}", status);

                            if (_SspiClientNtlm != null)
                            {
                                _SspiClientNtlm.Dispose();
                                _SspiClientNtlm = null;
                            }
                        }
                        else
                        {
                            // The token is sent as a hex string.
                            parameters[_PasswdParameter] = sspiData.GetHexString();
                            ntlmSet = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", ex.Message);

                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }
                }

                try
                {
                    parameters[_KrbPasswdParameter] = string.Empty;
                    if ((_ProtocolFlags & WindowsAuthProtocols.Kerberos) == 0)
                    {
                        if (_SspiClientKerberos != null)
                        {
                            _SspiClientKerberos.Dispose();
                            _SspiClientKerberos = null;
                        }
                    }
                    else
                    {
                        // A Kerberos ticket needs the server host name, which is not known on the
                        // first login round. The placeholder asks the server to return its host
                        // name in the challenge, and the challenge overload then starts Kerberos.
                        if (_KerberosHostName.Length == 0)
                        {
                            // Host name was not in salt.
                            parameters[_KrbPasswdParameter] = @"[LOCATE_HOST]";
                            kerberosSet = true;
                        }
                        else
                        {
                            InitializeSspiClientKerberos();
                            SspiData sspiData;
                            uint status;

                            // Initial package has empty input package
                            if (!_SspiClientKerberos.TryPrepareOutboundPackage(null, out sspiData, out status))
                            {
                                PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", status);

                                if (_SspiClientKerberos != null)
                                {
                                    _SspiClientKerberos.Dispose();
                                    _SspiClientKerberos = null;
                                }
                            }
                            else
                            {
                                parameters[_KrbPasswdParameter] = sspiData.GetHexString();
                                kerberosSet = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", ex.Message);

                    if (_SspiClientKerberos != null)
                    {
                        _SspiClientKerberos.Dispose();
                        _SspiClientKerberos = null;
                    }
                }

                if ((!ntlmSet) && (!kerberosSet))
                {
                    PELMEDEX.IceLib.Internal.TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                    // Neither protocol produced a token or placeholder, so there is nothing to
                    // send and the login cannot go on.
                    throw new IceLibConnectionException(PELMEDEX.IceLib.Connection.ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "WINDOWS_AUTH_FAILED")) { ErrorCode = IceLib.Internal.InternalHRESULTs.E_I3ERR_AUTHENTICATION };
                }
            }

            // Never want to pass on to another handler.
            return true;
        }

        /// <summary>
        /// Sets the parameters to be sent to the service.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="parameters">The parameters being sent to the service.</param>
        /// <param name="challenge">The challenge data from a failed authentication attempt.</param>
        /// <returns>Whether to continue using server based parameters.</returns>
        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
        {
            parameters[_NtUserIdParameter] = UserId;

            // we need to prepend nt: to the user name is user type is windows user
            string processedTargetUserName = TargetUserName;
            if (_TargetUserType == ProxyTargetUserType.WindowsUser && !TargetUserName.StartsWith(_WindowsUserPrefix))
            {
                processedTargetUserName = _WindowsUserPrefix + TargetUserName;
            }
            parameters[_TargetUserIdParameter] = processedTargetUserName;
            parameters[_TargetUserTypeParameter] = ((int)_TargetUserType).ToString(CultureInfo.InvariantCulture);

            try
            {
                SspiData sspiData;
                uint status;

                parameters[_PasswdParameter] = string.Empty;
                if ((_ProtocolFlags & WindowsAuthProtocols.Ntlm) == 0)
                {
                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }
                }
                else
                {
                    // With no NTLM challenge, the NTLM client is kept but no token is sent this
                    // round.
                    if ((challenge != null) && (challenge.Length > 0) && (!String.IsNullOrEmpty(challenge[0])))
                    {
                        SspiData challengeData = new SspiData(challenge[0]);
                        // Uses the client made in the first round. If that client was disposed,
                        // this throws NullReferenceException, and the catch below logs it.
                        if (!_SspiClientNtlm.TryPrepareOutboundPackage(challengeData, out sspiData, out status))
                        {
                            PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nThe result code is: {}", status);

                            if (_SspiClientNtlm != null)
                            {
                                _SspiClientNtlm.Dispose();
                                _SspiClientNtlm = null;
                            }
                        }
                        else
                        {
                            parameters[_PasswdParameter] = sspiData.GetHexString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", ex.Message);

                if (_SspiClientNtlm != null)
                {
                    _SspiClientNtlm.Dispose();
                    _SspiClientNtlm = null;
                }
            }

            try
            {
                parameters[_KrbPasswdParameter] = string.Empty;
                if ((_ProtocolFlags & WindowsAuthProtocols.Kerberos) == 0)
                {
                    if (_SspiClientKerberos != null)
                    {
                        _SspiClientKerberos.Dispose();
                        _SspiClientKerberos = null;
                    }
                }
                else
                {
                    if ((challenge != null) && (challenge.Length > 1) && (!String.IsNullOrEmpty(challenge[1])))
                    {
                        // An empty host name means the first round sent the LOCATE_HOST
                        // placeholder, so challenge[1] is the host name and the Kerberos handshake
                        // starts now, with empty input.
                        if (_KerberosHostName.Length == 0)
                        {
                            _KerberosHostName = challenge[1];

                            PELMEDEX.IceLib.Internal.TraceTopics.Session.note("KerberosHostName set to {}", _KerberosHostName);
                            InitializeSspiClientKerberos();

                            SspiData sspiData;
                            uint status;

                            //  Initial package with empty input
                            if (!_SspiClientKerberos.TryPrepareOutboundPackage(null, out sspiData, out status))
                            {
                                PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", status);

                                if (_SspiClientKerberos != null)
                                {
                                    _SspiClientKerberos.Dispose();
                                    _SspiClientKerberos = null;
                                }
                            }
                            else
                            {
                                parameters[_KrbPasswdParameter] = sspiData.GetHexString();
                            }
                        }
                        else
                        {
                            // Otherwise challenge[1] is the next Kerberos server token in a
                            // handshake that has already started.
                            SspiData challengeData = new SspiData(challenge[1]);
                            SspiData sspiData;
                            uint status;

                            if (!_SspiClientKerberos.TryPrepareOutboundPackage(challengeData, out sspiData, out status))
                            {
                                PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", status);

                                if (_SspiClientKerberos != null)
                                {
                                    _SspiClientKerberos.Dispose();
                                    _SspiClientKerberos = null;
                                }
                            }
                            else
                            {
                                parameters[_KrbPasswdParameter] = sspiData.GetHexString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", ex.Message);

                if (_SspiClientKerberos != null)
                {
                    _SspiClientKerberos.Dispose();
                    _SspiClientKerberos = null;
                }
            }

            // Checks whether the clients still exist, not whether a token was produced: a live
            // client given no challenge this round still counts.
            if ((_SspiClientNtlm == null) && (_SspiClientKerberos == null))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                throw new IceLibConnectionException(PELMEDEX.IceLib.Connection.ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "WINDOWS_AUTH_FAILED")) { ErrorCode = IceLib.Internal.InternalHRESULTs.E_I3ERR_AUTHENTICATION };
            }

            return true;
        }

        internal override string UserId
        {
            get { return FullyQualifiedUserName; }
        }

        /// <summary>
        /// Makes a new NTLM client with this object's explicit credentials instead of the logged-on
        /// user's. The domain is left null for a UPN name because the name already carries it.
        /// </summary>
        private void InitializeSspiClientNtlm()
        {
            if (_SspiClientNtlm != null)
            {
                _SspiClientNtlm.Dispose();
                _SspiClientNtlm = null;
            }
            _SspiClientNtlm = new SspiClient("NTLM");
            string domain = (IsUserNameUPN) ? null : _Domain;
            _SspiClientNtlm.AcquireAlternateCredentials(domain, _UserName, _Password.ConvertToUnsecureString());
        }

        private void InitializeSspiClientKerberos()
        {
            if (_SspiClientKerberos != null)
            {
                _SspiClientKerberos.Dispose();
                _SspiClientKerberos = null;
            }

            // Only logged; the client is still built with a target name that has nothing after the
            // slash.
            if (string.IsNullOrEmpty(_KerberosHostName))
            {
                PELMEDEX.IceLib.Internal.TraceTopics.Session.warning("KerberosHostName was null or empty string: '{}'", _KerberosHostName);
            }

            // Kerberos service principal name for the server, for example "XicNotifier/server01"
            // when the host name is "server01".
            string targetName = @"XicNotifier/" + _KerberosHostName;
            _SspiClientKerberos = new SspiClient("Kerberos", targetName);
            string domain = (IsUserNameUPN) ? null : _Domain;
            _SspiClientKerberos.AcquireAlternateCredentials(domain, _UserName, _Password.ConvertToUnsecureString());
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The SSPI clients are managed objects, so they are released only on an explicit
                // Dispose and not from a finalizer.
                if (disposing)
                {
                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }

                    if (_SspiClientKerberos != null)
                    {
                        _SspiClientKerberos.Dispose();
                        _SspiClientKerberos = null;
                    }
                }
            }
            finally
            {
                // In finally, so the base class cleans up even if disposing a client throws.
                base.Dispose(disposing);
            }
        }

    }
}
