/*
 * Holds a Windows user name, domain, password and protocol mask, and turns them into connection
 * parameters that carry NTLM and Kerberos SSPI tokens as hex strings. The passwordUsage overload
 * of SetParameters builds the first request. It writes the domain, user id and protocols, adds the
 * plain password only when saving to file, then makes an NTLM token and either a Kerberos token or
 * a "[LOCATE_HOST]" marker when no Kerberos host name is known. The challenge overload must run
 * after it, because its NTLM branch uses the client the first call created. It feeds challenge[0]
 * to NTLM and challenge[1] to Kerberos, and the first Kerberos challenge supplies the host name. A
 * protocol whose step fails has its client disposed and nulled, and the call throws only when
 * neither protocol is left.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;
using Interop.Sspi;

namespace PELMEDEX.IceLib.Connection
{
    /// <summary>
    /// Configuration for alternate Kerberos authentication. 
    /// </summary>
    public class AlternateWindowsAuthSettings : AuthSettings
    {
        #region "Parameters"

        /// <summary>
        /// Keys of the shared parameters dictionary. The dictionary constructor reads domain,
        /// nt-userid, password and protocols back, while passwd and krb-passwd carry the hex SSPI
        /// tokens built in SetParameters.
        /// </summary>
        private const string _DomainParameter = "domain";
        private const string _KrbPasswdParameter = "krb-passwd";
        private const string _NtUserIdParameter = "nt-userid";
        private const string _PasswdParameter = "passwd";
        private const string _PasswordParameter = "password";
        private const string _ProtocolsParameter = "protocols";

        #endregion

        /// <summary>
        /// These start as empty values rather than null, so FullyQualifiedUserName, IsUserNameUPN
        /// and the SSPI calls work even after the parameterless constructor.
        /// </summary>
        private string _UserName = string.Empty;
        private string _Domain = string.Empty;
        private SecureString _Password = new SecureString();

        /// <summary>
        /// One live SSPI context per protocol, kept between the initial and challenge SetParameters
        /// calls so a challenge reply continues the same handshake; null means that protocol is
        /// switched off or has failed.
        /// </summary>
        private SspiClient _SspiClientNtlm;
        private SspiClient _SspiClientKerberos;
        /// <summary>
        /// Empty until a challenge supplies it. While it is empty, the initial call sends
        /// [LOCATE_HOST] instead of a Kerberos token; once it is set, the Kerberos target becomes
        /// XicNotifier/ followed by this name.
        /// </summary>
        private string _KerberosHostName = string.Empty;

        /// <summary>
        /// Defaults to All; the Protocols setter never stores a mask that lacks both Ntlm and
        /// Kerberos.
        /// </summary>
        private WindowsAuthProtocols _ProtocolFlags = WindowsAuthProtocols.All;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public AlternateWindowsAuthSettings()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="domainName">Domain name for authentication.</param>
        /// <param name="userName">User name for authentication.</param>
        /// <param name="password">Password for authentication.</param>
        /// <param name="protocols">Protocols to use for authentication.</param>
        public AlternateWindowsAuthSettings(string domainName, string userName, string password, WindowsAuthProtocols protocols)
        {
            // Each assignment goes through its property setter, so a null string or a mask without
            // Ntlm and Kerberos is traced and rethrown from this constructor.
            UserName = userName;
            Domain = domainName;
            Password = password;
            Protocols = protocols;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="domainName">Domain name for authentication.</param>
        /// <param name="userName">User name for authentication.</param>
        /// <param name="password">Secure password for authentication.</param>
        /// <param name="protocols">Protocols to use for authentication.</param>
        public AlternateWindowsAuthSettings(string domainName, string userName, SecureString password, WindowsAuthProtocols protocols)
        {
            UserName = userName;
            Domain = domainName;
            // The SecureString is stored by reference, which is how Clone ends up sharing the
            // password instance with the original.
            SecurePassword = password;
            Protocols = protocols;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userNameWithDomain">Fully qualified username to use for authentication.</param>
        /// <param name="password">Password for authentication.</param>
        public AlternateWindowsAuthSettings(string userNameWithDomain, string password) : 
            this(userNameWithDomain, password.ConvertToSecureString())
        {}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="userNameWithDomain">Fully qualified username to use for authentication.</param>
        /// <param name="password">Secure password for authentication.</param>
        public AlternateWindowsAuthSettings(string userNameWithDomain, SecureString password)
        {
            Guard.ArgumentNotNull(userNameWithDomain, "userNameWithDomain");

            string[] usernameAndDomain = userNameWithDomain.Split('\\');
            if (usernameAndDomain.Length == 2)
            {
                Domain = usernameAndDomain[0];
                UserName = usernameAndDomain[1];
            }
            else if (usernameAndDomain.Length == 1)
            {
                UserName = usernameAndDomain[0];
                // A single part without '@' takes the current process's domain. A name with '@'
                // keeps Domain empty, so FullyQualifiedUserName returns the name alone.
                if (!IsUserNameUPN)
                {
                    Domain = Environment.UserDomainName;
                }
            }
            else
            {
                throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("INVALID_PARAMETER_VALUE_ERROR"), "userNameWithDomain"));
            }
            SecurePassword = password;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameters">Parameters dictionary.</param>
        internal AlternateWindowsAuthSettings(IDictionary<string, string> parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            string temp;
            // The domain, nt-userid and protocols keys are required, and each missing one throws
            // ArgumentException. The password key is optional; without it the empty default
            // password remains.
            if (!parameters.TryGetValue(_DomainParameter, out temp))
            {
                throw new ArgumentException();
            }
            Domain = temp;

            if (!parameters.TryGetValue(_NtUserIdParameter, out temp))
            {
                throw new ArgumentException();
            }
            if (String.IsNullOrEmpty(Domain))
            {
                UserName = temp;
            }
            else
            {
                string domainSlash = Domain + "\\";
                if (temp.StartsWith(domainSlash))
                {
                    UserName = temp.Substring(domainSlash.Length);
                }
                else
                {
                    UserName = temp;
                }
            }

            string passwordText;
            if (parameters.TryGetValue(_PasswordParameter, out passwordText))
            {
                // This key is present only when SetParameters ran with PasswordUsage.SaveToFile.
                SecurePassword = passwordText.ConvertToSecureString();
            }
 
            string protocolText;
            if (!parameters.TryGetValue(_ProtocolsParameter, out protocolText))
            {
                throw new ArgumentException();
            }
            // Convert.ToInt32 throws on non-numeric text, and the Protocols setter then rejects a
            // parsed mask such as 0 that has neither Ntlm nor Kerberos.
            Protocols = (WindowsAuthProtocols)Convert.ToInt32(protocolText);
        }

        /// <summary>
        /// Gets and sets user name used for authentication.
        /// </summary>
        public string UserName
        {
            get
            {
                return _UserName;
            }

            set
            {
                // Failures are written to the session trace before being rethrown unchanged; every
                // setter below follows the same pattern.
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _UserName = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets and sets domain of user.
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
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets fully qualified username (username + domain)
        /// </summary>
        public string FullyQualifiedUserName
        {
            get
            {
                if (!String.IsNullOrEmpty(Domain))
                {
                    return Domain + "\\" + UserName;
                }
                else
                {
                    return UserName;
                }
            }
        }

        //Checks if the username is a UPN
        private bool IsUserNameUPN
        {
            get
            {
                // Any '@' anywhere in the name counts. Both SSPI initializers then pass a null
                // domain and send the whole name as the user name.
                return UserName.IndexOf('@') != -1;
            }
        }

        /// <summary>
        /// Gets and sets password used for authentication.
        /// </summary>
        public string Password
        {
            internal get
            {
                // Only internal code can read the password back, and each read builds a plain
                // string from the SecureString.
                return _Password.ConvertToUnsecureString();
            }
            set
            {
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _Password = value.ConvertToSecureString();
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Secure password used for authentication.
        /// </summary>
        public SecureString SecurePassword
        {
            internal get
            {
                // Returns the stored instance itself, so callers see later changes to it.
                return _Password;
            }
            set
            {
                try
                {
                    Guard.ArgumentNotNull(value, "value");
                    _Password = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets and sets the Windows Authentication protocols that may be use to authenticate with server.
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
                    // Checked after the enum validation: Ntlm alone or Kerberos alone passes, but
                    // a value containing neither bit throws ArgumentOutOfRangeException.
                    if ((value & WindowsAuthProtocols.Ntlm) == 0 && (value & WindowsAuthProtocols.Kerberos) == 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    _ProtocolFlags = value;
                }
                catch (Exception e)
                {
                    TraceTopics.Session.exception(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Clones the current instance.
        /// </summary>
        /// <returns>A clone of the current instance.</returns>
        public override AuthSettings Clone()
        {
            // The clone receives the same SecureString instance and protocol mask. It gets none of
            // the SSPI clients, the learned Kerberos host name or the base class flags, so its
            // handshake starts afresh.
            return new AlternateWindowsAuthSettings(_Domain, _UserName, _Password, _ProtocolFlags);
        }

        /// <summary>
        /// Sets parameters in the dictionary.
        /// </summary>
        /// <param name="session">A Session instance.</param>
        /// <param name="parameters">Parameters dictionary.</param>
        /// <param name="passwordUsage">Password usage (in memory, saved to file).</param>
        /// <returns>True if the parameters were set.  Returns false if the parameters were not set (and the URL wasn't changed).</returns>
        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            // Identity and protocols are always written. The plain password is added only for
            // SaveToFile, so a saved parameter set can rebuild this object through the dictionary
            // constructor.
            parameters[_DomainParameter] = Domain;
            parameters[_NtUserIdParameter] = UserId;
            if (passwordUsage == PasswordUsage.SaveToFile)
            {
                parameters[_PasswordParameter] = _Password.ConvertToUnsecureString();
            }
            parameters[_ProtocolsParameter] = ((int)Protocols).ToString(CultureInfo.InvariantCulture);

            // the passwdFound stuff is to see if we asked for a password and found a data for one of the providers.
            // We then throw an error if that is the case because the user specified the credentials but the provider failed
            bool passwdFound = false, krbPasswdFound = false;

            // With PasswordUsage.None no tokens are built and the failure check is skipped, so the
            // method returns true with only the identity and protocol keys set.
            if (passwordUsage != PasswordUsage.None)
            {
                try
                {
                    // Writing an empty value first guarantees the passwd key exists even when NTLM
                    // is disabled or its step fails.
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
                        // Creates a fresh NTLM context with the alternate credentials, disposing
                        // any earlier one, and makes the first outbound token with no input.
                        InitializeSspiClientNtlm();
                        uint resultCode;
                        SspiData sspiData;
                        if (!_SspiClientNtlm.TryPrepareOutboundPackage(null, out sspiData, out resultCode))
                        {
                            // A failed token drops the NTLM client, leaving passwd empty and
                            // passwdFound false.
                            TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nThe result code is: {}", resultCode);
                            if (_SspiClientNtlm != null)
                            {
                                _SspiClientNtlm.Dispose();
                                _SspiClientNtlm = null;
                            }
                        }
                        else
                        {
                            parameters[_PasswdParameter] = sspiData.GetHexString();
                            passwdFound = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception, for example from acquiring the credentials, is treated like a
                    // failed token. It is logged and the client is discarded, so the Kerberos step
                    // still runs.
                    TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", e.Message);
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
                        // With no host name a Kerberos token cannot be targeted, so the marker is
                        // sent and counts as found. When _KerberosHostName is empty, the challenge
                        // overload treats challenge[1] as the host name.
                        if (_KerberosHostName.Length == 0)
                        {
                            parameters[_KrbPasswdParameter] = "[LOCATE_HOST]";
                            krbPasswdFound = true;
                        }
                        else
                        {
                            // A host name learned from an earlier challenge lets this call start a
                            // real Kerberos exchange right away.
                            InitializeSspiClientKerberos();
                            uint rc;
                            SspiData sd;
                            if(!_SspiClientKerberos.TryPrepareOutboundPackage(null, out sd, out rc))
                            {
                                TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", rc);
                                if (_SspiClientKerberos != null)
                                {
                                    _SspiClientKerberos.Dispose();
                                    _SspiClientKerberos = null;
                                }
                            }
                            else
                            {
                                parameters[_KrbPasswdParameter] = sd.GetHexString();
                                krbPasswdFound = true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", e.Message);
                    if (_SspiClientKerberos != null)
                    {
                        _SspiClientKerberos.Dispose();
                        _SspiClientKerberos = null;
                    }
                }

                // Throws only when neither protocol produced a value; one working protocol is
                // enough.
                if (passwdFound == false && krbPasswdFound == false)
                {
                    TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                    throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "WINDOWS_AUTH_FAILED")) { ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION };
                }
            }
            return true;
        }

        /// <summary>
        /// Sets parameters in the dictionary for the challenged sequence.
        /// </summary>
        /// <param name="session">A Session instance.</param>
        /// <param name="parameters">Parameters dictionary.</param>
        /// <param name="challenge">Challenge string containing providor info in parameter string format.</param>
        /// <returns>True if the parameters were set.  Returns false if the parameters were not set (and the URL wasn't changed).</returns>
        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
        {
            // Unlike the initial call, this call does not rewrite the domain or protocols, only
            // the user id and the two token keys.
            parameters[_NtUserIdParameter] = UserId;

            try
            {
                parameters[_PasswdParameter] = string.Empty;
                if ((_ProtocolFlags & WindowsAuthProtocols.Ntlm) == 0)
                {
                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }
                }
                else if (challenge != null && challenge.Length > 0 && !string.IsNullOrEmpty(challenge[0]))
                {
                    // challenge[0] holds the server's NTLM reply as hex and continues the existing
                    // context. A missing or empty entry leaves passwd empty but keeps the client
                    // alive.
                    SspiData sspiDataNtlmIn = new SspiData(challenge[0]);
                    SspiData sspiDataNtlmOut;
                    uint resultCode;
                    if (!_SspiClientNtlm.TryPrepareOutboundPackage(sspiDataNtlmIn, out sspiDataNtlmOut, out resultCode))
                    {
                        TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nThe result code is: {}", resultCode);
                        if (_SspiClientNtlm != null)
                        {
                            _SspiClientNtlm.Dispose();
                            _SspiClientNtlm = null;
                        }
                    }
                    else
                    {
                        parameters[_PasswdParameter] = sspiDataNtlmOut.GetHexString();
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", e.Message);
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
                else if (challenge != null && challenge.Length > 1 && !string.IsNullOrEmpty(challenge[1]))
                {
                    // On the first Kerberos challenge after the [LOCATE_HOST] marker, challenge[1]
                    // is a host name rather than a token. A new client is therefore targeted at
                    // that host and begins from an empty input.
                    if (_KerberosHostName.Length == 0)
                    {
                        _KerberosHostName = challenge[1];
                        TraceTopics.Session.note("KerberosHostName set to {}", _KerberosHostName);
                        InitializeSspiClientKerberos();
                        SspiData sspiData;
                        uint resultCode;
                        if(!_SspiClientKerberos.TryPrepareOutboundPackage(null, out sspiData, out resultCode))
                        {
                            TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", resultCode);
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
                        // Once the host name is known, challenge[1] carries the server's Kerberos
                        // reply as hex and continues the existing context.
                        SspiData sspiDataKrbIn = new SspiData(challenge[1]);
                        SspiData sspiDataKrbOut;
                        uint resultCode;
                        if(!_SspiClientKerberos.TryPrepareOutboundPackage(sspiDataKrbIn, out sspiDataKrbOut, out resultCode))
                        {
                            TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", resultCode);
                            if (_SspiClientKerberos != null)
                            {
                                _SspiClientKerberos.Dispose();
                                _SspiClientKerberos = null;
                            }
                        }
                        else
                        {
                            parameters[_KrbPasswdParameter] = sspiDataKrbOut.GetHexString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", e.Message);
                if (_SspiClientKerberos != null)
                {
                    _SspiClientKerberos.Dispose();
                    _SspiClientKerberos = null;
                }
            }

            // Success is judged by which clients are still alive, not by the tokens written. A
            // client kept from an earlier round still counts when its challenge entry was empty.
            if (_SspiClientNtlm == null && _SspiClientKerberos == null)
            {
                TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "WINDOWS_AUTH_FAILED")) {ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION};
            }

            return true;
        }

        /// <summary>
        /// Gets user id.
        /// </summary>
        internal override string UserId
        {
            get
            {
                return FullyQualifiedUserName;
            }
        }

        private void InitializeSspiClientNtlm()
        {
            // Any existing context is disposed first, so each initialization starts a handshake
            // from scratch.
            if (_SspiClientNtlm != null)
            {
                _SspiClientNtlm.Dispose();
                _SspiClientNtlm = null;
            }

            _SspiClientNtlm = new SspiClient("NTLM");

            // For a UPN the domain is null and the whole name containing '@' goes as the user
            // name; otherwise _Domain is passed with the bare user name.
            string domainToUse = IsUserNameUPN? null : _Domain;
            _SspiClientNtlm.AcquireAlternateCredentials(domainToUse, _UserName, _Password.ConvertToUnsecureString());
        }

        private void InitializeSspiClientKerberos()
        {
            if (_SspiClientKerberos != null)
            {
                _SspiClientKerberos.Dispose();
                _SspiClientKerberos = null;
            }

            // An empty host name is only logged as a warning; the client is still created, with
            // the target XicNotifier/ and no host.
            if (string.IsNullOrEmpty(_KerberosHostName))
            {
                TraceTopics.Session.warning("KerberosHostName was null or empty string: '{}'", _KerberosHostName);
            }

            // For example, host name srv01 gives the target XicNotifier/srv01.
            string targetString = "XicNotifier/" + _KerberosHostName;

            _SspiClientKerberos = new SspiClient("Kerberos", targetString);

            string domainToUse = IsUserNameUPN ? null : _Domain;
            _SspiClientKerberos.AcquireAlternateCredentials(domainToUse, _UserName, _Password.ConvertToUnsecureString());
        }

        /// <summary>
        /// Disposes instance.
        /// </summary>
        /// <param name="disposing">True if disposing of managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // SSPI clients are released only on managed disposal, and base.Dispose runs in the
                // finally block even if a client's Dispose throws.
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
                base.Dispose(disposing);
            }
        }

    }
}
