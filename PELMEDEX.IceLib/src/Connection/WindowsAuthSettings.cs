/*
 * Builds the Windows single sign-on fields of a login request. It sends the current Windows
 * account as the user id and uses SSPI clients for NTLM and Kerberos to produce hex-encoded
 * tokens. The three-argument SetParameters overload that takes a PasswordUsage starts a handshake
 * and creates fresh clients. The overload that takes a challenge array then feeds the server's
 * replies into the same clients. That is why the clients live in fields and are disposed only when
 * a protocol is disabled, a step fails, or the object is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Internal;
using Interop.Sspi;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Specifies the network protocols used when making a connection using this instance.
	/// </summary>
	public class WindowsAuthSettings : AuthSettings
	{
		private readonly string  _UserName = Environment.UserDomainName + "\\" + Environment.UserName;
		/// <summary>
		/// Stays empty until the server names its host in a Kerberos challenge. While it is empty,
		/// the initial round sends a locate marker instead of a Kerberos token.
		/// </summary>
		private string _KerberosHostName = String.Empty;
		private WindowsAuthProtocols _ProtocolFlags = WindowsAuthProtocols.All;

		// Maintain SspiClient objects between packages to preserve state
		private SspiClient _SspiClientNtlm = null;
		/// <summary>
		/// Each client carries the security context from one round to the next. Replacing it
		/// between the initial call and a challenge call would lose the handshake state.
		/// </summary>
		private SspiClient _SspiClientKerberos = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="WindowsAuthSettings"/> class, which authenticates as
		/// determined by the client and server.
		/// </summary>
		public WindowsAuthSettings()
		{
			
		}

		/// <summary>
		/// Reached when stored credentials are loaded from XML. No parameter is read, so a reloaded
		/// instance always has ProtocolFlags set to All and no Kerberos host name.
		/// </summary>
		internal WindowsAuthSettings(IDictionary<string, string> parameters) : this()
		{
			Guard.ArgumentNotNull(parameters, "parameters");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WindowsAuthSettings"/> class with
		/// the specified network protocols.
		/// </summary>
		/// <param name="protocolFlags">
		/// Bitwise combination of the enumeration values that specify the protocols to use.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <list type="bullet">
		///     <item>
		/// <paramref name="protocolFlags"/> parameter is not a valid combination of the 
		///         <see cref="WindowsAuthProtocols"/> enumeration values.
		///     </item>
		///     <item>
		/// <paramref name="protocolFlags"/> parameter does not specify either
		///         <see cref="WindowsAuthProtocols.Kerberos"/> or <see cref="WindowsAuthProtocols.Ntlm"/>
		///     </item>
		/// </list>
		/// </exception>
		public WindowsAuthSettings(WindowsAuthProtocols protocolFlags)
		{
			Guard.ArgumentIsValidEnumValue<WindowsAuthProtocols>(protocolFlags, "protocolFlags");
			// A value that passes the enum check can still lack both protocol bits, and such a
			// value is rejected. Kerberos alone, NTLM alone, or All are accepted.
			if ((protocolFlags & WindowsAuthProtocols.Ntlm) == 0 && (protocolFlags & WindowsAuthProtocols.Kerberos) == 0)
			{
				throw new ArgumentOutOfRangeException("protocolFlags");
			}

			_ProtocolFlags = protocolFlags;
		}

		/// <summary>
		/// Gets the windows username parameter to authenticate.
		/// </summary>
		public string UserName
		{
			get
			{
				return _UserName;
			}
		}

		/// <summary>
		/// Gets or sets the protocols in use to authenticate.
		/// </summary>
		public WindowsAuthProtocols ProtocolFlags
		{
			get
			{
				return _ProtocolFlags;
			}
			set
			{
				try
				{
					Guard.ArgumentIsValidEnumValue<WindowsAuthProtocols>(value, "value");
					if ((value & WindowsAuthProtocols.Ntlm) == 0 && (value & WindowsAuthProtocols.Kerberos) == 0)
					{
						throw new ArgumentOutOfRangeException("value");
					}

					_ProtocolFlags = value;
				}
				catch (Exception ex)
				{
					TraceTopics.Session.exception(ex);
					throw;
				}
			}
		}


		/// <summary>
		/// Copies the authentication information in a new object.
		/// </summary>
		/// <returns>
		/// A copy of the <see cref="WindowsAuthSettings"/>.
		/// </returns>
		public override AuthSettings Clone()
		{
			// Only the protocol flags are copied. The clone starts with no SSPI clients and an
			// empty Kerberos host name, so it must begin a new handshake.
			return new WindowsAuthSettings(this.ProtocolFlags);
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"[{0}: UserName={1}]",
				GetType().Name,
				UserName);
		}

		internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
		{
			// This is the only field sent when passwordUsage is None. No SSPI work is done in that
			// case and the method returns true.
			parameters["nt-userid"] = UserId;

			SspiData packageData = null;

            if (passwordUsage != PasswordUsage.None)
            {
                uint resultCode;
                Boolean ntlmSuccess = false;
                Boolean kerberosSuccess = false;

                // Ntlm passwd
                try
                {
                    // Cleared before any work so that a failed or disabled NTLM step sends an
                    // empty string and not a token left over from an earlier round.
                    parameters["passwd"] = String.Empty; // clear ntlm package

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
                        // Always builds a new client here, so each initial call starts a new NTLM
                        // context and drops any previous one.
                        InitializeSspiClientNtlm();

                        if (!_SspiClientNtlm.TryPrepareOutboundPackage(null, out packageData, out resultCode))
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
                            // This is the first NTLM token, made with no server input.
                            parameters["passwd"] = packageData.GetHexString();
                            ntlmSuccess = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", ex.Message);
                    if (_SspiClientNtlm != null)
                    {
                        _SspiClientNtlm.Dispose();
                        _SspiClientNtlm = null;
                    }
                }


                try
                {
                    parameters["krb-passwd"] = String.Empty; // clear kerberos package

                    if ((_ProtocolFlags & WindowsAuthProtocols.Kerberos) == 0)
                    {
                        if (_SspiClientKerberos != null)
                        {
                            _SspiClientKerberos.Dispose();
                            _SspiClientKerberos = null;
                        }
                    }
                    else if (_KerberosHostName.Length == 0) // early exit
                    {
                        // Counts as success even though no Kerberos client exists yet. With NTLM
                        // disabled or failing, the call still succeeds on this marker alone.
                        parameters["krb-passwd"] = "[LOCATE_HOST]";
                        kerberosSuccess = true;
                    }
                    else
                    {
                        // Reached only when a host name was learned in an earlier challenge round.
                        // The Kerberos context is then restarted against that host.
                        InitializeSspiClientKerberos();

                        if (!_SspiClientKerberos.TryPrepareOutboundPackage(null, out packageData, out resultCode))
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
                            parameters["krb-passwd"] = packageData.GetHexString();
                            kerberosSuccess = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", ex.Message);
                    if (_SspiClientKerberos != null)
                    {
                        _SspiClientKerberos.Dispose();
                        _SspiClientKerberos = null;
                    }
                }

                // Throws only when both protocols failed or were disabled. One working protocol is
                // enough to send the request.
                if (!ntlmSuccess && !kerberosSuccess)
                {
                    TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
                    throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError,
                                Localization.LoadString(session, "WINDOWS_AUTH_FAILED"))
                    {
                        ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
                    };
                }
            }

			return true;
		}

		/// <summary>
		/// Continues the handshake. challenge[0] carries the server's NTLM data and challenge[1]
		/// the Kerberos data. A missing or empty slot leaves that field empty but keeps its client.
		/// </summary>
		internal override bool SetParameters(Session session, IDictionary<string, string> parameters, string[] challenge)
		{
			parameters["nt-userid"] = UserId;

			SspiData challengeData = null;
			SspiData packageData = null;

            uint resultCode;

			// Ntlm passwd
			try
			{
				parameters["passwd"] = String.Empty; // clear ntlm package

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
					// Only answer when the server sent an NTLM challenge in challenge[0]
					if (challenge != null && challenge.Length > 0 && challenge[0] != null && challenge[0].Length > 0)
					{
						// Feeds the server's token into the NTLM client kept from the initial
						// call. No new client is made here, so the context started earlier is
						// continued.
						challengeData = new SspiData(challenge[0]);
						
						if (!_SspiClientNtlm.TryPrepareOutboundPackage(challengeData, out packageData, out resultCode))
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
							parameters["passwd"] = packageData.GetHexString();
						}
					}
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Session.status("Preparation of NTLM package failed (no NTLM?).\nException:{}", ex.Message);
				if (_SspiClientNtlm != null)
				{
					_SspiClientNtlm.Dispose();
					_SspiClientNtlm = null;
				}
			}

			// Kerberos passwd
			try
			{
				parameters["krb-passwd"] = String.Empty; // clear kerberos package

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
					if (challenge != null && challenge.Length > 1 && challenge[1] != null && challenge[1].Length > 0)
					{
						// Only answer when the server sent Kerberos data in challenge[1]
						if (_KerberosHostName.Length == 0)
						{
							// The first Kerberos challenge names the server host rather than
							// carrying a token. It is stored, and a new client then targets that
							// host.
							_KerberosHostName = challenge[1];
							TraceTopics.Session.note("KerberosHostName set to {}", _KerberosHostName);

							InitializeSspiClientKerberos();

							// Just request a package in response to the KerberosHostName
							if (!_SspiClientKerberos.TryPrepareOutboundPackage(null, out packageData, out resultCode))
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
								parameters["krb-passwd"] = packageData.GetHexString();
							}
						}
						else
						{
							// Once the host is known, later Kerberos challenges are server tokens
							// and continue the existing context.
							challengeData = new SspiData(challenge[1]);

							if (!_SspiClientKerberos.TryPrepareOutboundPackage(challengeData, out packageData, out resultCode))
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
								parameters["krb-passwd"] = packageData.GetHexString();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Session.status("Preparation of Kerberos package failed (no Kerberos?).\nException:{}", ex.Message);
				if (_SspiClientKerberos != null)
				{
					_SspiClientKerberos.Dispose();
					_SspiClientKerberos = null;
				}
			}

			// Failure check
			if (_SspiClientNtlm == null && _SspiClientKerberos == null)
			{
				// Failure is judged by whether both clients are gone, not by whether a token was
				// produced. A round in which both challenge slots are empty but the clients remain
				// does not throw.
				TraceTopics.Session.warning("Neither NTLM nor Kerberos package able to be prepared.");
				throw new IceLibConnectionException(ConnectionErrorTypeCode.AuthenticationSetupError,
							Localization.LoadString(session, "WINDOWS_AUTH_FAILED"))
				{
					ErrorCode = InternalHRESULTs.E_I3ERR_AUTHENTICATION
				};
			}

			return true;
		}

		internal override string UserId
		{
			get
            {
                // This is the value sent as nt-userid by both SetParameters overloads.
                return this.UserName;
            }
		}

		/// <summary>
		/// Both SSPI clients are released only on explicit disposal. The finally block makes sure
		/// the base class is disposed even if releasing a client throws.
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
		/// Disposes any existing client before acquiring credentials for a new NTLM package, so at
		/// most one NTLM client is held at a time.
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

			if (string.IsNullOrEmpty(_KerberosHostName))
			{
                // Only a warning is logged. A client is still created, with a service name that
                // has nothing after the slash.
                TraceTopics.Session.warning("KerberosHostName was null or empty string: '{}'", _KerberosHostName);
			}

            // Service principal name of the form XicNotifier/host. For example, a host of srv01
            // gives XicNotifier/srv01.
            string xicNotifierKerberosHostName = "XicNotifier/" + _KerberosHostName;

            TraceTopics.Session.note("Creating SspiClient with server SPN {}",
                xicNotifierKerberosHostName);

            _SspiClientKerberos = new SspiClient("Kerberos", xicNotifierKerberosHostName);
            _SspiClientKerberos.AcquireCredentials();
		}
	}
}
