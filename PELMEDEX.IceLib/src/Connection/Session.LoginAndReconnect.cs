/*
 * Logs a session in over a pooled bridge client and keeps it reconnecting after the connection is
 * lost. LoginToBridgeClient builds a parameter dictionary from the session, station and auth
 * settings, sends it as a create-session message, and loops while the server answers with
 * authentication challenges. A successful reply is read through InitializeMembersFromMessage, and
 * failures are turned into connection events and exceptions. A timer drives reconnection: each
 * tick recalculates its own interval in CalculateReconnectSleep, checks hibernation,
 * auto-reconnect and connection state, then calls InternalReconnect, which reuses the stored
 * settings. Power suspend stops the timer, and resume re-evaluates it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.SystemMonitoring;
using PELMEDEX.ThinBridge;
using Microsoft.Win32;
using Version = System.Version;
using Message = PELMEDEX.ThinBridge.Message;

namespace PELMEDEX.IceLib.Connection
{
	public partial class Session : IDisposable
	{
		/// <summary>
		/// Runs the login handshake on an already connected bridge client. It ends either with the
		/// session connected and handlers attached, or with the session id at 0 and the exception
		/// rethrown. The caller must pass a non-null client; endpoint supplies the protocol data
		/// sent to the server and is cloned into _Endpoint only on success.
		/// </summary>
		private void LoginToBridgeClient(PooledIPBridgeClientProxy bridgeClient, HostEndpoint endpoint)
		{
			using (TraceTopics.Session.scope())
			{
				Guard.ArgumentNotNull(bridgeClient, "bridgeClient");

				TraceTopics.Session.status("bridgeClient.MessageVersion={}. InstanceId={}", bridgeClient.MessageVersion, _InstanceId);

				if (_SessionId != 0)
					TraceTopics.Session.verbose("Session id was populated prior to the login process. SessionId='{}'", _SessionId);

				// A nonzero id means a login already succeeded, so only the Connected event is
				// raised; no message is sent and the passed client is not attached.
				if (_SessionId != 0)
				{
					TraceTopics.Session.status("Already logged in to Bridge Client. Processing connection event. Session ID={}. InstanceId={}", _SessionId, _InstanceId);
					ProcessConnectionEvent(ConnectionEvent.Connected, ConnectionStateReason.LogOn, Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_CONNECTED"));
					return;
				}

				TraceTopics.Session.note("Cleaning up BridgeClient. InstanceId={}", _InstanceId);
				// Clean up anything that may be around from a previous connection
				CleanupBridgeClient();

				// These handlers are hooked before the send so the login request's own traffic
				// passes through them; Disconnected is hooked only after a successful reply.
				_BridgeClient = bridgeClient;
				_BridgeClient.MessageReceived += BridgeClientMessageReceived;
				_BridgeClient.RequestSent += BridgeClientRequestSent;
				_BridgeClient.ResponseReceived += BridgeClientResponseReceived;

				try
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("clientversion", 40000000.ToString(CultureInfo.InvariantCulture));
					InternalSessionType sessionType = ToInternalSessionType(_AuthSettings, _StationSettings);
					parameters["sessiontype"] = ((int)sessionType).ToString(CultureInfo.InvariantCulture);

					// The session, station and auth-type entries are written once, before the
					// loop; only the auth settings are re-applied on each pass.
					parameters["protocoltype"] = endpoint.ProtocolType.ToString(CultureInfo.InvariantCulture);
					if (endpoint.ProtocolType == ProtocolType.WebSocket)
					{
						var uri = new Uri(endpoint.Host);
						parameters["websocketprotocoluri"] = string.Format("{0}{1}{2}:{3}{4}", uri.Scheme, _SchemeSeparator, uri.Host, endpoint.Port, uri.PathAndQuery);
					}

					_SessionSettings.SetParameters(parameters);
					_StationSettings.SetParameters(parameters);

					SetAuthTypeParameter(parameters, _AuthSettings);

					string ntlmChallenge = null;
					string kerberosChallenge = null;
					// Each pass sends one login request; the loop ends by break on success or by
					// an exception, and repeats after E_I3ERR_AUTH_CONTINUE with the new
					// challenges.
					while (true)
					{
						var track = _AuthSettings as SecurityTokenServiceAuthSettings;
						if (track != null)
						{
							// On the first pass both challenges are null, so the password-usage
							// form is used; once either challenge is set, the challenge pair is
							// passed instead. The security token settings type also receives the
							// host endpoint.
							if (ntlmChallenge != null || kerberosChallenge != null)
								track.SetParameters(this, _HostSettings.HostEndpoint, parameters, new string[] { ntlmChallenge, kerberosChallenge });
							else
								track.SetParameters(this, _HostSettings.HostEndpoint, parameters, PasswordUsage.SendToServer);
						}
						else
						{
							if (ntlmChallenge != null || kerberosChallenge != null)
								_AuthSettings.SetParameters(this, parameters, new string[] { ntlmChallenge, kerberosChallenge });
							else
								_AuthSettings.SetParameters(this, parameters, PasswordUsage.SendToServer);
						}

						foreach (KeyValuePair<string, string> param in parameters)
						{
							// Any null value aborts the login before sending; the outer catch then
							// resets the session id and rethrows.
							if (param.Value == null)
								throw new IceLibConnectionException(18, string.Format(Localization.LoadString(_CultureInfo, "INVALID_PARAMETER_VALUE_ERROR"), param.Key));
						}

						TraceParams(parameters, "LoginToBridgeClient Executing with ParameterList", _InstanceId);
						// This adds callingcontext to the same dictionary, so it is sent with the
						// login but does not appear in the preceding trace.
						TraceContextInfo(parameters);

						// Construct Message
						Message login = new Message(ObjectTypeIds.eTHIN_MANAGER_OBJECT, _SessionId, InternalThinManagerEventIds.eThinManagerReq_CreateSession, Instructions);
						// The payload order is a PARAMETERLIST marker, the dictionary, then client
						// feature parameters. The header carries the current _SessionId: zero on
						// the first pass, and the server-assigned id after an auth-continue reply.
						login.Payload.Writer.Write("<PARAMETERLIST>");
						login.Payload.Writer.Write(parameters);
						FeatureVersionSettings.SetClientFeatureParameters(login.Payload.Writer);

						// Send it asynchronously to avoid deadlocks in the session and the connection handler.
						IAsyncResult loginSend = _BridgeClient.BeginSend(login, null, null);
						// The failure event is cleared before waiting so a signal set earlier does
						// not end this wait. WaitAny then returns 0 when the send completes, 1
						// when a communication failure is signalled, or WaitTimeout after 60
						// seconds.
						_CommunicationFailure.Reset();
						WaitHandle[] waitHandles = new WaitHandle[] { loginSend.AsyncWaitHandle, _CommunicationFailure };
						int index = WaitHandle.WaitAny(waitHandles, 60000, true);

						Message reply;
						switch(index)
						{
							case 0:
								reply = _BridgeClient.EndSend(loginSend);
								break;
							case WaitHandle.WaitTimeout:
								// we timed out waiting for a response from the server
								string timeoutMessage = Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_LOGIN_TIMEOUT_ERROR");
								// A timeout raises ServerDown before throwing, and the outer catch
								// then resets the session id.
								ProcessConnectionEvent(ConnectionEvent.ServerDown, ConnectionStateReason.ServerNotResponding, timeoutMessage);
								throw new IceLibConnectionException(17, timeoutMessage);
							default:
								// On a communication failure the stored failure message is parsed
								// as if it were the server reply, so its error code drives the
								// branches below.
								reply = _CommunicationFailureMessage;
								break;
						}

						NotifierReader reader = reply.Payload.Reader;
						// The error code is read first; a nonnegative code means the rest of the
						// stream holds the session fields.
						StreamErrorInformation.ReadLastError(reader, out var loginLastError, out var loginLastErrorMessage, false, out string[] errorSubstitution);

						if (loginLastError >= 0)
						{
							// Fixed session fields come first. Everything after them is optional,
							// and each read is guarded by comparing stream position with length,
							// so a shorter reply leaves those members at their current values.
							InitializeMembersFromMessage(reader, _StationSettings);

							// Can contain either NTLM or Kerberos challenge or both.
							if (reader.BaseStream.Position < reader.BaseStream.Length)
							{
								ntlmChallenge = reader.ReadString();
								kerberosChallenge = reader.ReadString();
								// EffectiveStation contains the station number when using a quick connect group.
								if (reader.BaseStream.Position < reader.BaseStream.Length)
								{
									_EffectiveStation = reader.ReadString();
								}

								// When a successful reply still carries a challenge, the auth
								// settings are updated with it. If that throws, the code becomes
								// E_I3ERR_AUTHENTICATION with the exception's message, which sends
								// control into the failure branch instead of the success branch.
								if (!string.IsNullOrEmpty(ntlmChallenge) || !string.IsNullOrEmpty(kerberosChallenge))
								{
									try
									{
										// Retry logging in with the new AuthType parameters.
										var stsAuthSettings = _AuthSettings as SecurityTokenServiceAuthSettings;
										if (stsAuthSettings != null)
										{
											stsAuthSettings.SetParameters(this, _HostSettings.HostEndpoint, parameters, new string[] { ntlmChallenge, kerberosChallenge });
										}
										else
										{
											_AuthSettings.SetParameters(this, parameters, new string[] { ntlmChallenge, kerberosChallenge });
										}
									}
									catch (Exception e)
									{
										loginLastError = InternalHRESULTs.E_I3ERR_AUTHENTICATION;
										loginLastErrorMessage = e.Message;
									}
								}
							}
							if (reader.BaseStream.Position != reader.BaseStream.Length)
							{
								_UserAgreement = reader.ReadString();
							}
							if (reader.BaseStream.Position != reader.BaseStream.Length)
							{
								_DisplayName = reader.ReadString();
							}

							if (reader.BaseStream.Position != reader.BaseStream.Length)
							{
								_SupportedMedia = StationSettings.ToSupportedMedia(reader.ReadInt32());
							}

							if (reader.BaseStream.Position != reader.BaseStream.Length)
							{
								_SMSupportsNewPersistenceModel = reader.ReadBoolean();
							}

							// Server feature data sits at this point in the stream, between the
							// optional fields and the settings list, so the read order must match
							// what the server writes.
							FeatureVersionSettings.ReadServerFeatures(reader, _SessionManagerVersion);

							var suppressSensitiveDataTracing = false;
							var sensitiveAttributes = new Collection<string>();

							// The settings list is a count followed by that many name and value
							// strings; names are matched case-insensitively and unknown names are
							// skipped.
							if (reader.BaseStream.Position < reader.BaseStream.Length)
							{
								// Read the Session Manager Ice Server Settings
								var numParams = reader.ReadInt32();
								for (int paramIndex = 0; paramIndex < numParams; ++paramIndex)
								{
									var name = reader.ReadString();
									var value = reader.ReadString();

									if (string.Compare(name, _InteractiveUpdateServerUriParameterName, StringComparison.InvariantCultureIgnoreCase) == 0)
									{
										_InteractiveUpdateProviderUri = value;
									}
									else if (string.Compare(name, _InteractiveUpdateServerEnabledParameterName, StringComparison.InvariantCultureIgnoreCase) == 0)
									{
										// bool.TryParse leaves the field false when the value is
										// not a valid boolean.
										bool.TryParse(value, out _IsInteractiveUpdateEnabled);
									}
									else if (string.Compare(name, _ZenreFenIntegrationEnabledParameterName, StringComparison.InvariantCultureIgnoreCase) == 0)
									{
										bool.TryParse(value, out _IsZenreFenIntegrationEnabled);
									}
									else if (string.Compare(name, _SuppressSensitiveDataTracingParameterName, StringComparison.InvariantCultureIgnoreCase) == 0)
									{
										bool.TryParse(value, out suppressSensitiveDataTracing);
									}
									else if (string.Compare(name, _SensitiveAttributesParameterName, StringComparison.InvariantCultureIgnoreCase) == 0)
									{
										// Splits on '|', drops empty entries and trims each; for
										// example " a | b ||c" gives "a", "b" and "c".
										var parts = value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
										sensitiveAttributes = new Collection<string>(parts.Select((attr) => attr.Trim()).ToList());
									}
								}
							}

							// Runs on every successful reply, so when no settings list is sent,
							// suppression is off and the sensitive set is empty.
							_SensitiveDataContext.SetContext(suppressSensitiveDataTracing, sensitiveAttributes);
						}

						if (loginLastError >= 0)
						{
							// Hooked only after a successful login, so a client whose login failed
							// never reaches BridgeClientDisconnected through this session.
							_BridgeClient.Disconnected += BridgeClientDisconnected;

							// In SM_V5 If Get Bulk results messages with rights, this must be set
							if (SessionManagerVersion >= new Version(5, 0, 0, 0))
								Instructions |= MessageInstructions.InfoOnly;

							_Endpoint = endpoint.Clone();

							ProcessConnectionEvent(ConnectionEvent.Connected, ConnectionStateReason.LogOn, Localization.LoadString(_CultureInfo, "SESSION_STATEMESSAGE_CONNECTED"));
							break;
						}
						else if (loginLastError == InternalHRESULTs.E_I3ERR_AUTH_CONTINUE)
						{
							// The continue reply carries the NTLM challenge, then the session id
							// for the next request header, then the Kerberos challenge, in that
							// order.
							ntlmChallenge = reader.ReadString();
							SetSessionId(reader.ReadUInt32());
							kerberosChallenge = reader.ReadString();
							TraceTopics.Session.status("loginLastError is E_I3ERR_AUTH_CONTINUE, NTLM challenge is \"{}\", Kerberos challenge is \"{}\". InstanceId={}", ntlmChallenge, kerberosChallenge, _InstanceId);
						}
						else
						{
							TraceTopics.Session.status("Failed '{}' '{}'\nInstanceId={}", loginLastError, loginLastErrorMessage, _InstanceId);
							// Clearing the id keeps a later call from taking the early-return path
							// at the top of this method.
							SetSessionId(0);

							// Parse out details of session mgr settings.
							if (IsSessionManagerNotAcceptingConnectionsError(loginLastError) && (reader.BaseStream.Position < reader.BaseStream.Length))
							{
								int region = reader.ReadInt32();
								if (region == (int)SystemMonitoring.RegionId.RegionSettings)
								{
									HandleSessionManagerRegionsUpdate(reply);
								}
							}

							try
							{
								// ThrowIfError turns the code into an exception. The catch raises
								// a matching connection event for authentication, password-policy
								// and too-busy codes, then rethrows the same exception; other
								// codes raise no event here.
								StreamErrorInformation.ThrowIfError(_CultureInfo, loginLastError, loginLastErrorMessage, errorSubstitution, true);
							}
							catch
							{
								switch (loginLastError)
								{
									case InternalHRESULTs.E_I3ERR_AUTHENTICATION:
									case InternalHRESULTs.E_I3ERR_PASSWORD_POLICY_VIOLATION:
									{
										ProcessConnectionEvent(ConnectionEvent.LogOnFailed, ConnectionStateReason.LogOnFailed, loginLastErrorMessage);
										break;
									}
									case InternalHRESULTs.E_I3ERR_SERVER_TOO_BUSY:
									{
										ProcessConnectionEvent(ConnectionEvent.ServerDown, ConnectionStateReason.ServerNotResponding, loginLastErrorMessage);
										break;
									}
								}
								throw;
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure, including the timeout and a rethrown login error, leaves the
					// session id at 0 before the exception leaves this method.
					SetSessionId(0);
					TraceTopics.Session.note("InstanceId={}. Exception={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);
					throw;
				}
			}
		}

		/// <summary>
		/// Returns an IceLibException unchanged. Socket errors get a localized message naming the
		/// configured host and a numeric code chosen by SocketError, with ErrorCode set to
		/// E_I3ERR_TIMEOUT for every socket case. InvalidStringLengthException becomes
		/// InvalidServerVersionException, and anything else is wrapped with code 0, passing the
		/// original exception along.
		/// </summary>
		private static IceLibException ConvertToIceLibException(Exception ex, CultureInfo cultureInfo, HostSettings hostSettings)
		{
			IceLibException ret = ex as IceLibException;
			if (ret == null)
			{
				if (ex is System.Net.Sockets.SocketException)
				{
					string message;
					int error = 19;

					var socketEx = ex as System.Net.Sockets.SocketException;
					if (socketEx.ErrorCode == (int)System.Net.Sockets.SocketError.ConnectionRefused)
					{
						message = string.Format(Localization.LoadString(cultureInfo, "SOCKET_CONNECTION_REFUSED"), hostSettings.HostEndpoint.Host);
						error = 13;
					}
					else if (socketEx.ErrorCode == (int)System.Net.Sockets.SocketError.NoData || socketEx.ErrorCode == (int)System.Net.Sockets.SocketError.HostNotFound)
					{
						message = string.Format(Localization.LoadString(cultureInfo, "SOCKET_HOST_NAME_RESOLUTION_ERROR"), hostSettings.HostEndpoint.Host);
						error = 20;
					}
					else if (socketEx.ErrorCode == (int)System.Net.Sockets.SocketError.TimedOut)
					{
						message = string.Format(Localization.LoadString(cultureInfo, "SOCKET_TIMED_OUT_ERROR"), hostSettings.HostEndpoint.Host);
						error = 22;
					}
					else
					{
						// Unlisted socket errors keep the default code set above, and their text
						// includes the exception message and the socket error code.
						message = string.Format(Localization.LoadString(cultureInfo, "SOCKET_DEFAULT_ERROR"), ex.Message, socketEx.ErrorCode);
					}

					ret = new IceLibConnectionException(error, message, ex);
					ret.ErrorCode = InternalHRESULTs.E_I3ERR_TIMEOUT;
				}
				else if (ex is InvalidStringLengthException)
				{
					ret = new InvalidServerVersionException(cultureInfo, ex);
				}
				else
				{
					ret = new IceLibConnectionException(0, ex.Message, ex);
				}
			}

			return ret;
		}

		/// <summary>
		/// Adds the endpoint host and each resolved endpoint host, skipping names already present
		/// under case-sensitive Collection.Contains, so the order of first appearance is kept.
		/// </summary>
		private void AddToAttemptedHosts(Collection<string> attemptedHosts, HostEndpoint endpoint)
		{
			if (!attemptedHosts.Contains(endpoint.Host))
			{
				attemptedHosts.Add(endpoint.Host);
			}
			foreach (HostEndpoint resolvedEndpoint in endpoint.ResolvedEndpoints)
			{
				if (!attemptedHosts.Contains(resolvedEndpoint.Host))
				{
					attemptedHosts.Add(resolvedEndpoint.Host);
				}
			}
		}

		/// <summary>
		/// Writes _CallingContext into the given dictionary under callingcontext, overwriting any
		/// existing value.
		/// </summary>
		private void TraceContextInfo(IDictionary<string, string> context)
		{
			context["callingcontext"] = _CallingContext;
		}

		/// <summary>
		/// Writes one auth-type entry chosen by the runtime type of the settings. The checks run in
		/// order and the first match wins; an unlisted type leaves the dictionary untouched.
		/// </summary>
		private void SetAuthTypeParameter(Dictionary<string, string> parameters, AuthSettings authSettings)
		{
			if (authSettings is ICAuthSettings)
			{
				parameters[_AuthTypeStringConstant] = _IcAuthTypeStringConstant; // ICAuth
			}
			else if (authSettings is WindowsAuthSettings)
			{
				parameters[_AuthTypeStringConstant] = _WindowsAuthTypeStringConstant; // WindowsAuth
			}
			else if (authSettings is AlternateWindowsAuthSettings)
			{
				parameters[_AuthTypeStringConstant] = _AlternateWindowsAuthTypeStringConstant; // AlternateUserAuth
			}
			else if (authSettings is ProxyAlternateWindowsAuthSettings)
			{
				var proxySettings = authSettings as ProxyAlternateWindowsAuthSettings;
				// Proxy logins pick by target user type. A Windows target whose user name starts
				// with "nt:" in any case uses Windows auth, for example "NT:alpha". Another
				// Windows target uses alternate Windows auth, and any other target uses IC auth.
				if (proxySettings.TargetUserType == ProxyTargetUserType.WindowsUser)
				{
					if (proxySettings.UserName.StartsWith("nt:", StringComparison.OrdinalIgnoreCase))
						parameters[_AuthTypeStringConstant] = _WindowsAuthTypeStringConstant; // WindowsAuth
					else
						parameters[_AuthTypeStringConstant] = _AlternateWindowsAuthTypeStringConstant; // AlternateUserAuth
				}
				else
					parameters[_AuthTypeStringConstant] = _IcAuthTypeStringConstant; // ICAuth
			}
			else if (authSettings is ProxyAuthSettings)
			{
				ProxyAuthSettings proxySettings = authSettings as ProxyAuthSettings;
				// Same rule as above, but tested on ProxyUserName rather than UserName.
				if (proxySettings.TargetUserType == ProxyTargetUserType.WindowsUser)
				{
					if (proxySettings.ProxyUserName.StartsWith("nt:", StringComparison.OrdinalIgnoreCase))
						parameters[_AuthTypeStringConstant] = _WindowsAuthTypeStringConstant; // WindowsAuth
					else
						parameters[_AuthTypeStringConstant] = _AlternateWindowsAuthTypeStringConstant; // AlternateUserAuth
				}
				else
					parameters[_AuthTypeStringConstant] = _IcAuthTypeStringConstant; // ICAuth
			}
			else if (authSettings is SecurityTokenServiceAuthSettings)
			{
				parameters[_AuthTypeStringConstant] = _StsAuthTypeStringConstant; // SecurityTokenAuth
			}
		}

		private Version VersionFromString(string str)
		{
			var version = new Version(0, 0, 0, 0);

			try
			{
				if (string.IsNullOrEmpty(str))
				{
					TraceTopics.Session.warning("got empty or null string for version.");
				}
				else
				{
					version = new Version(str);
				}
			}
			catch (Exception ex)
			{
				version = new Version(0, 0, 0, 0);
				TraceTopics.Session.warning("Can't convert the string '{}' to a System.Version: {}", str, ex);
			}

			return version;
		}

		/// <summary>
		/// Reads the fixed part of a successful login reply in wire order: session id, server time,
		/// session manager name, server name, build string, station info, user id, then optional
		/// trailing fields. Any read error is traced and rethrown to the login.
		/// </summary>
		private void InitializeMembersFromMessage(NotifierReader reader, StationSettings stationSettings)
		{
			try
			{
				SetSessionId(reader.ReadUInt32());
				using (TraceContext.SessionId.create(_SessionId))
				{
					TraceTopics.Session.verbose("Set Session ID from message.  Previous Session ID={}. InstanceId={}", _PreviousSessionId, _InstanceId);

					// Local time is taken just before the server time is read, and both go to
					// UpdateClockSkew.
					DateTime sendTime = DateTime.Now;
					DateTime serverTime = StreamDateTime.ReadRaw(reader);
					UpdateClockSkew(serverTime, sendTime);

					_SessionManagerNameFQDN = reader.ReadString();
					var dotIndex = _SessionManagerNameFQDN.IndexOf('.');
					// Keeps the text before the first dot, so "alpha.beta.gamma" gives "alpha"; a
					// name with no dot is kept whole.
					_SessionManagerNameRDN = _SessionManagerNameFQDN.Substring(0, dotIndex != -1 ? dotIndex : _SessionManagerNameFQDN.Length);
					_ICServer = reader.ReadString();

					string build = reader.ReadString();

					_StationInfo = StationInfo.Read(reader);
					// The station id is set from the local settings, not from the reply.
					_StationInfo.Id = stationSettings.StationId;

					_UserId = reader.ReadString();

					if (reader.BaseStream.Position != reader.BaseStream.Length)
						_SessionManagerVersion = VersionFromString(reader.ReadString());

					if (reader.BaseStream.Position != reader.BaseStream.Length)
						_StationInfo.DNDStatusSyncAvailable = reader.ReadBoolean();

					if (reader.BaseStream.Position != reader.BaseStream.Length)
						_CustomerName = reader.ReadString();

					// This boolean is read only to advance the stream; its value is discarded.
					if (reader.BaseStream.Position != reader.BaseStream.Length)
						reader.ReadBoolean();

					if (reader.BaseStream.Position != reader.BaseStream.Length)
					{
						// The two release versions are read as a pair under a single length check,
						// so they are expected together.
						_InteractionCenterReleaseVersion = VersionFromString(reader.ReadString());
						_SessionManagerReleaseVersion = VersionFromString(reader.ReadString());
					}

					TraceTopics.Session.status(
						"New Session:\n id: {}\n smname: {}\n smver: {}\n icserver: {}\n userid: {}\n vendor: {}\n stationinfo: {}\n ic-rel-ver: {}\n sm-rel-ver: {}\n InstanceId={}",
						_SessionId,
						_SessionManagerNameFQDN,
						_SessionManagerVersion,
						_ICServer,
						_UserId,
						build,
						_StationInfo,
						_InteractionCenterReleaseVersion,
						_SessionManagerReleaseVersion,
						_InstanceId);
				}
			}
			catch (Exception ex)
			{
				TraceTopics.Session.note("InstanceId={}. Exception={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);
				throw;
			}
		}

		/// <summary>
		/// Builds the trace text only when note-level tracing is enabled. Values whose keys appear
		/// in _TraceParametersToIgnore, matched case-insensitively, are written as "****"; the
		/// dictionary itself is not changed.
		/// </summary>
		private static void TraceParams(Dictionary<string, string> parameters, string prefix, PELMEDEX.IceLib.Internal.InstanceId instanceId)
		{
			if (PELMEDEX.IceLib.Internal.TraceTopics.Session.should_trace(I3Trace.TraceLevel_Note))
			{
				StringBuilder builder = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in parameters)
				{
					string key = pair.Key;
					string value = pair.Value;
					if (Enumerable.Contains(_TraceParametersToIgnore, key, StringComparer.InvariantCultureIgnoreCase))
					{
						value = "****";
					}
					builder.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}{2}", key, value, Environment.NewLine);
				}

				TraceTopics.Session.note("{}:\n{}\nInstanceId={}", prefix, builder.ToString(), instanceId);
			}
		}

		/// <summary>
		/// Keeps _AutoReconnecting in step with whether the timer was started or stopped.
		/// </summary>
		private void SetReconnectTimerState(bool enabled)
		{
			if (enabled) _ReconnectTimer.Start();
			else _ReconnectTimer.Stop();

			_AutoReconnecting = enabled;
		}

		/// <summary>
		/// Suspend sets _Hibernating and stops a running timer. Resume resets the thread UI
		/// culture, then clears the flag before calling AutoReconnectEnabledChanged, so that call
		/// sees the session as awake.
		/// </summary>
		private void SystemEventsPowerModeChanged(PowerModeChangedEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				if (e.Mode == PowerModes.Suspend)
				{
					TraceTopics.Session.status("SystemEvents_PowerModeChanged Suspend. InstanceId={}", _InstanceId);
					_Hibernating = true;
					if (_ReconnectTimer.Enabled)
					{
						SetReconnectTimerState(false);
					}
				}
				else if (e.Mode == PowerModes.Resume)
				{
					TraceTopics.Session.status("SystemEvents_PowerModeChanged Resume. InstanceId={}", _InstanceId);
					_Hibernating = false;
					SetThreadUICulture();
					AutoReconnectEnabledChanged();
				}
			}
		}

		/// <summary>
		/// Timer callback for reconnects. The interval is recalculated before any check, so even a
		/// tick that stops the timer updates it. Hibernation, disabled auto-reconnect and an
		/// ineligible state stop the timer; a pending disconnect or an attempt already under way
		/// skip this tick and leave the timer running.
		/// </summary>
		private void ReconnectTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			using (TraceContext.SessionId.create(_SessionId))
			{
				using (TraceTopics.Session.scope())
				{
					TraceTopics.Session.status("e.SignalTime={}. InstanceId={}", e.SignalTime, _InstanceId);

					_ReconnectTimer.Interval = CalculateReconnectSleep();

					if (_Hibernating)
					{
						TraceTopics.Session.status("Hibernating, stopping. InstanceId={}", _InstanceId);
						SetReconnectTimerState(false);
						return;
					}

					if (_AutoReconnectEnabled == false)
					{
						TraceTopics.Session.status("AutoReconnect set to false, stopping. InstanceId={}", _InstanceId);
						SetReconnectTimerState(false);
						return;
					}

					if (_DisconnectInProgress)
					{
						TraceTopics.Session.status("Still processing a disconnect, continuing. InstanceId={}", _InstanceId);
						return;
					}

					if (_ConnectionState == ConnectionState.Attempting)
					{
						TraceTopics.Session.status("Connection attempt already in progress, continuing. InstanceId={}", _InstanceId);
						return;
					}

					if (ConnectionStateEligibleForAutoReconnect(_ConnectionState, _ConnectionStateReason) == false)
					{
						// we're not in a state when we should actively be attempting to reconnect, no reason to try
						TraceTopics.Session.status("ConnectionState and ConnectionStateReason is not eligible for auto reconnect, stopping. InstanceId={}", _InstanceId);
						SetReconnectTimerState(false);
						return;
					}

					TraceTopics.Session.status("Attempting Reconnect. InstanceId={}", _InstanceId);
					try
					{
						SetThreadUICulture();
						InternalReconnect();
					}
					catch (Exception ex)
					{
						// All exceptions must be caught here because InternalReconnect is not called on the UI thread.
						if (IsFatalConnectionError(ex))
						{
							// do not continue trying to reconnect if we had a login or version mismatch error
							SetReconnectTimerState(false);
							TraceTopics.Session.note("Fatal Connection Error received from Reconnect(), stopping AutoReconnect. InstanceId={}\nException={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);
						}
						else
						{
							// failed to reconnect, but try again next time the timer interval expires
							TraceTopics.Session.note("Exception received from Reconnect(), continuing. InstanceId={}\nException={} [{}]", _InstanceId, ex.Message, ex.GetType().FullName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Logic for increasing sleeps between reconnect attempts.
		/// </summary>
		private double CalculateReconnectSleep()
		{
			using (TraceTopics.Session.scope())
			{
				// Starts from the current timer interval. The base is the subsequent interval when
				// positive, otherwise the first-attempt interval.
				double retSleep = _ReconnectTimer.Interval;
				var sleepTime = _ReconnectAttemptInterval;
				if (_SubsequentReconnectAttemptInterval > 0)
					sleepTime = _SubsequentReconnectAttemptInterval;

				TraceTopics.Session.status("Now=[{}], First reconnect attempt time=[{}], Last update reconnect interval=[{}]. InstanceId={}", DateTime.Now, _FirstReconnectAttemptTime, _LastUpdateReconnectInterval, _InstanceId);

				// After two hours since _FirstReconnectAttemptTime, every call whose counter is a
				// multiple of 5 (including 0) waits ten times the base, and other calls wait twice
				// the base; a 30000 ms base gives 300000 or 60000 ms. Under two hours, the current
				// interval doubles only when more than 30 minutes have passed since
				// _LastUpdateReconnectInterval, for example 15000 to 30000 ms, and is otherwise
				// returned unchanged.
				if (DateTime.Now.Subtract(_FirstReconnectAttemptTime).TotalHours >= 2)
				{
					if ((_ConsecutiveReconnects % 5) == 0)
					{
						retSleep = 10 * sleepTime;
						TraceTopics.Session.verbose("Reconnecting for over 2 hours ({} hours), and 5 quick attempts have been made, waiting for {} ms. InstanceId={}", DateTime.Now.Subtract(_FirstReconnectAttemptTime).TotalHours, retSleep, _InstanceId);
					}
					else
					{
						retSleep = 2 * sleepTime;
						TraceTopics.Session.verbose("Reconnecting for over 2 hours ({} hours), and not on a multiple of 5, quick attempt being made, waiting for {} ms. InstanceId={}", DateTime.Now.Subtract(_FirstReconnectAttemptTime).TotalHours, retSleep, _InstanceId);
					}
					_ConsecutiveReconnects++;
					_LastUpdateReconnectInterval = DateTime.Now;
				}
				else
				{
					if (DateTime.Now.Subtract(_LastUpdateReconnectInterval).TotalMinutes > 30)
					{
						retSleep *= 2;
						_LastUpdateReconnectInterval = DateTime.Now;
						TraceTopics.Session.verbose("Reconnecting for under 2 hours, last reconnect interval update was over 30 minutes ago, doubling reconnect interval: {}. InstanceId={}", retSleep, _InstanceId);
					}
				}
				TraceTopics.Session.verbose("Reconnect interval calculated: {}. InstanceId={}", retSleep, _InstanceId);
				return retSleep;
			}
		}

		// Reconnect the session using the original connection settings.
		private void InternalReconnectImpl(bool useLocationOnlyIfAvailable)
		{
			using (TraceTopics.Session.scope())
			{
				// A disposed session throws. A session that is connecting, attempting or up
				// returns without starting another connect.
				if (_Disposed)
					throw new ObjectDisposedException(GetType().FullName);

				if (_ConnectionInProgress || _ConnectionState == ConnectionState.Attempting || _ConnectionState == ConnectionState.Up)
				{
					TraceTopics.Session.note("Connection already connected, or already attempting - returning. InstanceId={}", _InstanceId);
					return;
				}
				InternalConnect(_SessionSettings, _HostSettings, _AuthSettings, _StationSettings, useLocationOnlyIfAvailable);
			}
		}

		/// <summary>
		/// Tracks two start times: _ReconnectAttemptStart is set once while still MinValue, and
		/// _LastReconnectAttemptStart is set on every call. The flag passed on is true while time
		/// since the first attempt plus time since the previous call is below _MaxReconnectTime.
		/// For example, 8 minutes plus 2 minutes against a 10-minute limit gives 10, which is not
		/// below, so false is passed.
		/// </summary>
		private void InternalReconnect()
		{
			// Initialize Time
			if (_ReconnectAttemptStart == DateTime.MinValue)
				_ReconnectAttemptStart = DateTime.Now;

			// Check if max time is exceeded
			TimeSpan firstReconnectDuration = DateTime.Now.Subtract(_ReconnectAttemptStart);
			TimeSpan lastReconnectDuration = _LastReconnectAttemptStart != DateTime.MinValue ? DateTime.Now.Subtract(_LastReconnectAttemptStart) : TimeSpan.Zero;
			TimeSpan totalReconnectDuration = firstReconnectDuration + lastReconnectDuration;
			bool useLocationOnlyIfAvailable = (totalReconnectDuration >= _MaxReconnectTime);

			// Update atempt start time
			_LastReconnectAttemptStart = DateTime.Now;

			// Reconnect
			_LocationBasedReconnectCount++;
			TraceTopics.Session.note("Reconnect attempt {}.  Time since first attempt was {}, and time since last attempt was {}. InstanceId={}", _LocationBasedReconnectCount, firstReconnectDuration, lastReconnectDuration, _InstanceId);

			InternalReconnectImpl(!useLocationOnlyIfAvailable);
		}
	}
}
