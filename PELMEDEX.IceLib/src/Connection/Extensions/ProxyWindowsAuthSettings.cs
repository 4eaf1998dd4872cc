/*
 * Describes a Windows-authenticated user acting on behalf of a target user, and writes that
 * description into a string-keyed parameter dictionary together with hex-encoded NTLM and Kerberos
 * handshake packages. The password-usage overload of SetParameters starts both handshakes with no
 * inbound data, or asks the server to supply a Kerberos host name. The challenge overload then
 * feeds the server's replies from challenge[0] and challenge[1] into the same clients. The two
 * SSPI client fields and the Kerberos host name carry state between those calls, so the
 * password-usage call must come first for NTLM. Dispose releases whichever clients remain, and the
 * dictionary constructor reads back the identity keys that SetParameters writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using Microsoft.Win32;
using Interop.Sspi;

namespace PELMEDEX.IceLib.Connection.Extensions
{
    /// <summary>
    /// Authentication settings for proxy self Windows integrated authentication.
    /// </summary>
    public class ProxyWindowsAuthSettings : AuthSettings
    {
        #region Private constants
        /// <summary>
        /// Keys of the parameter dictionary. The dictionary constructor reads the target user, type
        /// and protocol keys back, and both SetParameters overloads write them.
        /// </summary>
        private const string _KrbPasswdParameter = "krb-passwd";
        private const string _NtUserIdParameter = "nt-userid";
        private const string _TargetUserIdParameter = "targetuserid";
        private const string _TargetUserTypeParameter = "targetusertype";
        private const string _PasswdParameter = "passwd";
        private const string _ProtocolsParameter = "protocols";
        /// <summary>
        /// Marks a target name as a Windows account. It decides the default target type on parse,
        /// is stripped by the TargetUserName getter and is added back for Windows users when
        /// parameters are written.
        /// </summary>
        private const string _WindowsUserPrefix = "nt:";        
        #endregion

        #region Private fields
        /// <summary>
        /// Left at the enum's default value when the parameterless constructor is used.
        /// </summary>
        private ProxyTargetUserType _TargetUserType;
        /// <summary>
        /// Captured once per instance from the process environment, for example "DOMAIN\alice". The
        /// shown code never changes it, and it is sent as the user id.
        /// </summary>
        private string _ProxyUserName = Environment.UserDomainName + @"\" + Environment.UserName;
        /// <summary>
        /// Empty until the challenge overload stores the host name from challenge[1]. While it is
        /// empty, the first leg asks the server to locate the host instead of building a Kerberos
        /// package.
        /// </summary>
        private string _KerberosHostName = string.Empty;
        private string _TargetUserName = string.Empty;
        private WindowsAuthProtocols _ProtocolFlags = WindowsAuthProtocols.All;
        /// <summary>
        /// Null when NTLM is disabled, has failed or has not started yet. The challenge overload
        /// reuses the instance created by the password-usage overload.
        /// </summary>
        private SspiClient _SspiClientNtlm;
        /// <summary>
        /// Created only once a host name is known, because its service principal name is built from
        /// _KerberosHostName.
        /// </summary>
        private SspiClient _SspiClientKerberos;
        #endregion

        #region Public constructors/destructor
        /// <summary>
        /// Constructs a new instance of the <c>ProxyWindowsAuthSettings</c> class.
        /// </summary>
        public ProxyWindowsAuthSettings()      
        {
        }

        /// <summary>
        /// Constructs a new instance of the <c>ProxyWindowsAuthSettings</c> class.
        /// </summary>
        /// <param name="targetUserName">The user to proxy.</param>
        public ProxyWindowsAuthSettings(string targetUserName)
        {
            // A null name is rejected, but an empty string is accepted.
            Guard.ArgumentNotNull(targetUserName, "targetUserName");

            _TargetUserName = targetUserName;
            // Without an explicit type, the target is treated as an ICUser even if the name
            // carries the "nt:" prefix.
            _TargetUserType = ProxyTargetUserType.ICUser;
        }

        /// <summary>
        /// Constructs a new instance of the <c>ProxyWindowsAuthSettings</c> class.
        /// </summary>
        /// <param name="targetUserName">The user to proxy.</param>
        /// <param name="targetUserType">Specifies what type of user we are proxying.</param>
        public ProxyWindowsAuthSettings(string targetUserName, ProxyTargetUserType targetUserType)
        {
            Guard.ArgumentNotNull(targetUserName, "targetUserName");
            // Rejects casts of integers that do not correspond to a defined ProxyTargetUserType
            // member.
            Guard.ArgumentIsValidEnumValue<ProxyTargetUserType>(targetUserType, "targetUserType");

            _TargetUserName = targetUserName;
            _TargetUserType = targetUserType;
        }

        /// <summary>
        /// Constructs a new instance of the <c>ProxyWindowsAuthSettings</c> class.
        /// </summary>
        /// <param name="protocolFlags">Windows Authentication protocols to enable.</param>
        /// <param name="targetUserName">The user to proxy.</param>
        /// <param name="targetUserType">Specifies what type of user we are proxying.</param>
        public ProxyWindowsAuthSettings(WindowsAuthProtocols protocolFlags, string targetUserName, ProxyTargetUserType targetUserType)
			: this(targetUserName, targetUserType)
        {
			// Flags must include at least one of the two protocol bits. For example, Ntlm alone
			// passes, while a value with neither bit set throws. The chained constructor has
			// already validated the name and type at this point.
			if (((protocolFlags & WindowsAuthProtocols.Ntlm) == 0) && ((protocolFlags & WindowsAuthProtocols.Kerberos) == 0))
			{
				throw new ArgumentOutOfRangeException("protocolFlags");
			}

			_ProtocolFlags = protocolFlags;
        }

        /// <summary>
        /// Constructs a new instance of the <c>ProxyWindowsAuthSettings</c> class.
        /// </summary>
        /// <param name="protocolFlags">Windows Authentication protocols to enable.</param>
        /// <param name="targetUserName">The user to proxy.</param>
        public ProxyWindowsAuthSettings(WindowsAuthProtocols protocolFlags, string targetUserName)
			: this(targetUserName)
        {
			// Same rule as the other protocol-flag constructor: at least one of the Ntlm and
			// Kerberos bits must be set.
			if (((protocolFlags & WindowsAuthProtocols.Ntlm) == 0) && ((protocolFlags & WindowsAuthProtocols.Kerberos) == 0))
			{
				throw new ArgumentOutOfRangeException("protocolFlags");
			}

			_ProtocolFlags = protocolFlags;
        }

        /// <summary>
        /// Rebuilds settings from a dictionary shaped like the one SetParameters produces. The
        /// values go through the property setters, so they get the null, enum and protocol checks.
        /// </summary>
        internal ProxyWindowsAuthSettings(IDictionary<string, string> parameters)
        {
            Guard.ArgumentNotNull(parameters, "parameters");

            string targetUserId;
            if (!parameters.TryGetValue(_TargetUserIdParameter, out targetUserId))
            {
                // The target user id is the only required key, and its absence throws an
                // ArgumentException with no message.
                throw new ArgumentException();
            }
            TargetUserName = targetUserId;

            string targetUserTypeValue;
            if (!parameters.TryGetValue(_TargetUserTypeParameter, out targetUserTypeValue))
            {
                // With no explicit type, the prefix decides the type: "nt:alice" becomes
                // WindowsUser and "alice" becomes ICUser. This test uses the raw stored name, not
                // the stripped getter value.
                TargetUserType = (_TargetUserName.StartsWith(_WindowsUserPrefix)) ? ProxyTargetUserType.WindowsUser : ProxyTargetUserType.ICUser;
            }
            else
            {
                // The type is parsed as a decimal integer. Non-numeric text throws from
                // Convert.ToInt32, and an undefined number is rejected by the setter's enum check.
                TargetUserType = (ProxyTargetUserType)Convert.ToInt32(targetUserTypeValue);
            }
            
            string protocolsString;
            if (!parameters.TryGetValue(_ProtocolsParameter, out protocolsString))
            {
                ProtocolFlags = WindowsAuthProtocols.All;
            }
            else
            {
                // For example, "0" parses but is then refused by the ProtocolFlags setter, because
                // neither protocol bit is set.
                ProtocolFlags = (WindowsAuthProtocols)Convert.ToInt32(protocolsString);
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the Windows user proxying. Example: DOMAIN\UserName.
        /// </summary>
        public string ProxyUserName
        {
            get { return _ProxyUserName; }
        }

        /// <summary>
        /// Gets or sets the user to proxy.
        /// </summary>
        public string TargetUserName
        {
            get
            {
                string userName = _TargetUserName;
                // The stored value may keep the "nt:" prefix. Readers always get the name without
                // it, so "nt:alice" reads as "alice".
                if (userName.StartsWith(_WindowsUserPrefix))
                {   
                    //Remove the nt: prefix                 
                    int targetUserNameTrimStart = _WindowsUserPrefix.Length;
                    // Removes exactly one prefix of three characters, so "nt:nt:x" reads as
                    // "nt:x".
                    userName = userName.Substring(targetUserNameTrimStart, userName.Length - targetUserNameTrimStart);
                }
                return userName;
            }
            set
            {
                Guard.ArgumentNotNull(value, "value");

                // Stored as given, prefix included. Clone relies on this raw value.
                _TargetUserName = value;
            }
        }

        /// <summary>
        /// Specifies what type of user we are proxying.
        /// </summary>
        public ProxyTargetUserType TargetUserType
        {
            get { return _TargetUserType; }
            set 
            {
                Guard.ArgumentIsValidEnumValue<ProxyTargetUserType>(value, "value");

                _TargetUserType = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Windows Authentication Protocols to be used.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException" />
        public WindowsAuthProtocols ProtocolFlags
        {
            get { return _ProtocolFlags; }

            set
            {
                try
                {
					// The check sits inside the try so that the rejection is traced before it is
					// rethrown to the caller.
					if (((value & WindowsAuthProtocols.Ntlm) == 0) && ((value & WindowsAuthProtocols.Kerberos) == 0))
					{
						throw new ArgumentOutOfRangeException("value");
					}

                    _ProtocolFlags = value;
                }
                catch (Exception exception)
                {
                    TraceTopics.Session.exception(exception);
                    throw;
                }
            }
        }
        #endregion

        #region Public overrides
        /// <summary>
        /// Clone this object.
        /// </summary>
        public override AuthSettings Clone()
        {
            // Copies the raw target name and the current flags through the validating constructor.
            // The SSPI clients and the Kerberos host name are not copied, so the clone starts its
            // handshake afresh.
            return new ProxyWindowsAuthSettings(ProtocolFlags, _TargetUserName, _TargetUserType);
        }
        public override string ToString()
        {
            // Shows the target name without its prefix and never includes any handshake data.
            return string.Format(CultureInfo.InvariantCulture, @"[{0}: ProxyUserName={1}, TargetUserName={2}, TargetUserType={3}]",
                GetType().Name, ProxyUserName, TargetUserName, _TargetUserType);
        }
        /// <summary>
        /// First handshake leg. It writes the identity keys and, unless passwordUsage is None,
        /// tries to build an initial package for each enabled protocol. It throws only when neither
        /// protocol produced something to send.
        /// </summary>
        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
        {
            parameters[_NtUserIdParameter] = UserId;

            string targetUserNameValue = TargetUserName;
            // The getter has already dropped any prefix, so Windows targets get "nt:" added back.
            // Both "alice" and "nt:alice" are sent as "nt:alice", while an ICUser stored as
            // "nt:alice" is sent as "alice".
            if ((_TargetUserType == ProxyTargetUserType.WindowsUser) && !TargetUserName.StartsWith(_WindowsUserPrefix))
            {
                targetUserNameValue = _WindowsUserPrefix + TargetUserName;
            }
            parameters[_TargetUserIdParameter] = targetUserNameValue;
            // Integer text in the invariant culture, so the dictionary constructor's
            // Convert.ToInt32 can parse it back.
            parameters[_TargetUserTypeParameter] = ((int)_TargetUserType).ToString(CultureInfo.InvariantCulture);
            parameters[_ProtocolsParameter] = ((int)ProtocolFlags).ToString(CultureInfo.InvariantCulture);

            // With None, only the identity parameters are sent and no SSPI client is created
            // or checked.
            if (passwordUsage != PasswordUsage.None)
            {
                // Try to ping the server for the NTLM client.

                bool ntlmSucceeded = false;
                bool krbSucceeded = false;

                // NTLM
                try
                {
                    // Cleared first so that a disabled or failed NTLM attempt sends an empty value
                    // rather than one left from an earlier call.
                    parameters[_PasswdParameter] = string.Empty;

                    // A disabled protocol also releases any client left over from an earlier call,
                    // so the challenge leg later skips it.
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
                        // Replaces any existing client with a fresh one, so each first leg starts
                        // a new NTLM context.
                        InitializeSspiClientNtlm();

                        // we don't have an inbound ping package since we can't detect this from the ICP
                        SspiData pingPackage;
                        uint pingResultCode;

                        // The null inbound package makes this the opening message. On failure the
                        // client is released and ntlmSucceeded stays false.
                        if (!_SspiClientNtlm.TryPrepareOutboundPackage(null, out pingPackage, out pingResultCode))
                        {
                            TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nThe result code is: {}", pingResultCode);

                            if (_SspiClientNtlm != null)
                            {
                                _SspiClientNtlm.Dispose();
                                _SspiClientNtlm = null;
                            }
                        }
                        else
                        {
                            // The outbound token travels as a hex string in the password slot.
                            parameters[_PasswdParameter] = pingPackage.GetHexString();
                            ntlmSucceeded = true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including one from acquiring credentials, is downgraded to a
                    // status trace. Kerberos can still succeed on its own.
                    TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", exception.Message);

                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }
                }


                // Kerberos
                try
                {
                    // Cleared for the same reason as the NTLM password slot.
                    parameters[_KrbPasswdParameter] = string.Empty;

                    if ((_ProtocolFlags & WindowsAuthProtocols.Kerberos) == 0)
                    {
                        if (_SspiClientKerberos != null)
                        {
                            _SspiClientKerberos.Dispose();
                            _SspiClientKerberos = null;
                        }
                    }
                    else if (_KerberosHostName.Length == 0)
                    {
                        // We don't know the hostname of the service, so need to have the servers figure this out
                        // and return it back for us.. so let them know that
                        parameters[_KrbPasswdParameter] =  @"[LOCATE_HOST]";
					    // The host-locate request counts as success, so a failed NTLM attempt
					    // alone does not abort the connection.
					    krbSucceeded = true;
                    }
                    else
                    {
                        // Reached only when a host name was learned in an earlier challenge leg.
                        InitializeSspiClientKerberos();

                        // we don't have an inbound ping package since we can't detect this from the ICP
                        SspiData pingPackage;
                        uint pingResultCode;

                        if (!_SspiClientKerberos.TryPrepareOutboundPackage(null, out pingPackage, out pingResultCode))
                        {
                            TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", pingResultCode);

                            if (_SspiClientKerberos != null)
                            {
                                _SspiClientKerberos.Dispose();
                                _SspiClientKerberos = null;
                            }
                        }
                        else
                        {
                            parameters[_KrbPasswdParameter] = pingPackage.GetHexString();
                            krbSucceeded = true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", exception.Message);

                    if (_SspiClientKerberos != null)
                    {
                        _SspiClientKerberos.Dispose();
                        _SspiClientKerberos = null;
                    }
                }


                // A disabled protocol also leaves its flag false. With only Kerberos enabled, for
                // example, a Kerberos failure alone throws.
                if (!ntlmSucceeded && !krbSucceeded)
                {
                    TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                    throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "WINDOWS_AUTH_FAILED")) {ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION};
                }
            }
            
            return true;
        }
        /// <summary>
        /// Later handshake leg. challenge[0] carries the server's hex NTLM reply. challenge[1] is
        /// the Kerberos host name while none is known, and a hex Kerberos reply afterwards.
        /// </summary>
        internal override bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
        {
            parameters[_NtUserIdParameter] = UserId;

            string targetUserNameValue = TargetUserName;
            if ((_TargetUserType == ProxyTargetUserType.WindowsUser) && !TargetUserName.StartsWith(_WindowsUserPrefix))
            {
                targetUserNameValue = _WindowsUserPrefix + TargetUserName;
            }
            parameters[_TargetUserIdParameter] = targetUserNameValue;
            parameters[_TargetUserTypeParameter] = ((int)_TargetUserType).ToString(CultureInfo.InvariantCulture);
            parameters[_ProtocolsParameter] = ((int)ProtocolFlags).ToString(CultureInfo.InvariantCulture);

            // Try to ping the server for the NTLM client.

            // NTLM
            try 
            {
                // Reset so that a missing or failed reply sends an empty NTLM value.
                parameters[_PasswdParameter] = string.Empty;

                if ((_ProtocolFlags & WindowsAuthProtocols.Ntlm) == 0)
                {
                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }
                }
                else if ((challenge != null) && (challenge.Length > 0) && (challenge[0] != null) && (challenge[0].Length > 0))
                {
                    // The hex-encoded challenge package is provided to us from the challenge string array argument.
                    SspiData incomingPackage = new SspiData(challenge[0]);
                    SspiData pingPackage; 
                    uint pingResultCode;

                    // Continues the context created by the password-usage overload and does not
                    // create a new client here.
                    if (!_SspiClientNtlm.TryPrepareOutboundPackage(incomingPackage, out pingPackage, out pingResultCode))
                    {
                        TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nThe result code is: {}", pingResultCode);
                       
                        if (_SspiClientNtlm != null)
                        {
                            _SspiClientNtlm.Dispose();
                            _SspiClientNtlm = null;
                        }
                    }
                    else
                    {
                        parameters[_PasswdParameter] = pingPackage.GetHexString();
                    }
                }
            }
            catch (Exception exception)
            {
                TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", exception.Message);

                if (_SspiClientNtlm != null)
                {
                    _SspiClientNtlm.Dispose();
                    _SspiClientNtlm = null;
                }
            }


            // Kerberos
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
                else if ((challenge != null) && (challenge.Length > 1) && (challenge[1] != null) && (challenge[1].Length > 0))
                {
                    // An empty host name means this is the first Kerberos answer, so challenge[1]
                    // is a host name and not a package.
                    if (_KerberosHostName.Length == 0)
                    {
                        // The hostname for the Kerberos ticket is being provided to us from the challenge string array argument.
                        _KerberosHostName = challenge[1];
                        // Once stored, the host name is never cleared in this class, so every
                        // later call takes the else branch and treats challenge[1] as a hex
                        // package.
                        TraceTopics.Session.note("KerberosHostName set to {}", _KerberosHostName);

                        // Now that we have the host name, we can initialize.
                        InitializeSspiClientKerberos();

                        // we don't have an inbound ping package since we can't detect this from the ICP
                        SspiData pingPackage;
                        uint pingResultCode;

                        // Starts a fresh context with no inbound data, as the first leg would have
                        // if the host had been known.
                        if (!_SspiClientKerberos.TryPrepareOutboundPackage(null, out pingPackage, out pingResultCode))
                        {
                            TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", pingResultCode);

                            if (_SspiClientKerberos != null)
                            {
                                _SspiClientKerberos.Dispose();
                                _SspiClientKerberos = null;
                            }
                        }
                        else
                        {
                            parameters[_KrbPasswdParameter] = pingPackage.GetHexString();
                        }
                    }
                    else
                    {
                        // we are in process, go ahead and use servers response
                        // The hex-encoded challenge package is provided to us from the challenge string array argument.
                        SspiData incomingPackage = new SspiData(challenge[1]);
                        SspiData pingPackage; 
                        uint pingResultCode;

                        // Continues the context built from the host name, using the server's
                        // reply.
                        if (!_SspiClientKerberos.TryPrepareOutboundPackage(incomingPackage, out pingPackage, out pingResultCode))
                        {
                            TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nThe result code is: {}", pingResultCode);

                            if (_SspiClientKerberos != null)
                            {
                                _SspiClientKerberos.Dispose();
                                _SspiClientKerberos = null;
                            }
                        }
                        else
                        {
                            parameters[_KrbPasswdParameter] = pingPackage.GetHexString();
                        }
                    }
                }                    
            }
            catch (Exception exception)
            {
                TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", exception.Message);

                if (_SspiClientKerberos != null)
                {
                    _SspiClientKerberos.Dispose();
                    _SspiClientKerberos = null;
                }
            }


            // Success here is judged by which clients still exist, not by which slots got
            // packages. A surviving NTLM client with no challenge[0] therefore still lets the call
            // pass.
            if ((_SspiClientNtlm == null) && (_SspiClientKerberos == null))
            {
                TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError, Localization.LoadString(session, "WINDOWS_AUTH_FAILED")) {ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION};
            }            

            return true;
        }

        /// <summary>
        /// Both clients are released only on an explicit dispose. The base dispose runs in finally,
        /// so it still happens if a client's Dispose throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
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
        /// <summary>
        /// Disposes any previous client before creating the next. If AcquireCredentials throws, the
        /// new client stays in the field, and the caller's catch disposes it.
        /// </summary>
        private void InitializeSspiClientNtlm()
        {
            if (_SspiClientNtlm != null)
            {
                _SspiClientNtlm.Dispose();
                _SspiClientNtlm = null;
            }

		    _SspiClientNtlm = new SspiClient("NTLM");
            _SspiClientNtlm.AcquireCredentials();
		}
        private void InitializeSspiClientKerberos()
        {
            if (_SspiClientKerberos != null)
            {
                _SspiClientKerberos.Dispose();
                _SspiClientKerberos = null;
            }

            // An empty host name is only traced. The client is still built with an SPN ending in
            // "/".
            if (string.IsNullOrEmpty(_KerberosHostName))
            {
                TraceTopics.Session.warning("KerberosHostName was null or empty string: '{}'", _KerberosHostName);
            }

            // The SPN is a fixed service class, a slash and the host, so host "host1" yields
            // "XicNotifier/host1".
            string serverSpn = "XicNotifier/" + _KerberosHostName;
            TraceTopics.Session.note("Creating SspiClient with server SPN {}", serverSpn);
            _SspiClientKerberos = new SspiClient("Kerberos", serverSpn);
            _SspiClientKerberos.AcquireCredentials();
		}
        #endregion

        #region Protected properties
        /// <summary>
        /// The proxying Windows account, not the target, is what both overloads send under the
        /// nt-userid key.
        /// </summary>
        internal override string UserId
        {
            get { return ProxyUserName; }
        }
        #endregion
    }
}
