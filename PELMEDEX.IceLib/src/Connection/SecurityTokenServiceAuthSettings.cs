using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Connection.Internal;
using PELMEDEX.IceLib.Connection.StsMethods;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;
using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Settings for connecting/reconnecting with a security token service (STS).
	/// </summary>
	public class SecurityTokenServiceAuthSettings : AuthSettings
	{
		// DO NOT change these values unless the authentication server has been upgraded to match these changes.
		private const string _StsRequestTypeKey = "STS_REQUEST_TYPE";
		/// <summary>
		/// Request keys and values sent to the authentication server; the server matches them by
		/// exact text.
		/// </summary>
		private const string _StsRequestProviderIdKey = "STS_REQUEST_PROVIDER_ID";
		private const string _StsRequestUserNameKey = "STS_REQUEST_USERNAME";
		private const string _StsRequestAuthMethodsKey = "STS_REQUEST_SUPPORTED_AUTH_METHODS";
		private const string _StsRequestDataKey = "STS_REQUEST_DATA";
		private const string _StsConfigurationsRequestValue = "STSConfigurationsRequest";
		private const string _StsValidateTokenRequestValue = "STSValidateTokenRequest";
		private const string _StsAuthenticationResultsValue = "STSAuthenticationResults";
		private const string _StsConfigurationValueTag = "STSConfiguration";
		private const string _StsAuthenticationProviderIdAttribute = "STSAuthenticationProviderId";
		private const string _StsAuthenticationMethodAttribute = "STSAuthenticationMethod";
		private const string _AuthenticationResultTag = "AuthenticationResult";
		private const string _TokenTag = "Token";

		// Session parameter keys and values
		private const string _ProviderIdKey = "providerid";
		private const string _AuthenticationFieldsKey = "authenticationfields";
		private const string _UserNameKey = "userid";
		private const string _UsePersistedTokenKey = "usepersistedtoken";
		private const string _PersistTokenKey = "persisttoken";

		/// <summary>
		/// Expiry sentinel meaning "never expires". It is matched case-insensitively and maps to
		/// DateTime.MaxValue.
		/// </summary>
		private const string _InfiniteIsoValue = "##INFINITE##Z";

		private const int _ResponseContentInvalidErrorCode = -2147221503;

		/// <summary>
		/// Accepted expiry layouts: basic and extended forms, with or without separators in each
		/// part. FFFFFFF allows zero to seven fraction digits, and K takes an optional zone such as
		/// Z or +02:00.
		/// </summary>
		internal static readonly string[] _IsoDateTimeFormatDefaults =
		{
			"yyyy-MM-ddTHH:mm:ss.FFFFFFFK",
			"yyyyMMddTHHmmss.FFFFFFFK",
			"yyyy-MM-ddTHHmmss.FFFFFFFK",
			"yyyyMMddTHH:mm:ss.FFFFFFFK"
		};

		private readonly AuthProviderContext _ProviderContext;
		private readonly SecurityTokenServiceAuthParameters _Parameters;
		private readonly InstanceId _InstanceId = new InstanceId();

		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityTokenServiceAuthSettings"/> class.
		/// </summary>
		/// <param name="providerContext">The <see cref="AuthProviderContext"/> that is connecting with the security token service identity provider.</param>
		/// <param name="parameters">The parameters necessary for authenticating with the STS identity provider.</param>
		public SecurityTokenServiceAuthSettings(AuthProviderContext providerContext, SecurityTokenServiceAuthParameters parameters) : this(providerContext, parameters, true)
		{
		}

		/// <summary>
		/// This constructor is intended to keep its public facing signature and overloads, so as to remain familiar to
		/// the users of this class, if only the constructor overload required for the Clone operation.
		/// </summary>
		private SecurityTokenServiceAuthSettings(AuthProviderContext providerContext, SecurityTokenServiceAuthParameters parameters, bool clone)
		{
			Guard.ArgumentNotNull(providerContext, "providerContext");
			Guard.ArgumentNotNull(parameters, "parameters");

			_ProviderContext = providerContext;
			// The public constructor copies the caller's parameters, so later edits by the caller
			// do not affect these settings. Clone passes false, so a clone shares this instance's
			// parameter object.
			_Parameters = clone ? parameters.Clone() : parameters;
		}

		/// <summary>
		/// The user name used when authenticating.
		/// </summary>
		public string UserName
		{
			get { return _Parameters.UserName; }
		}

		/// <summary>
		/// Gets the <see cref="AuthProviderContext"/> for this Security Token Service.
		/// </summary>
		public AuthProviderContext ProviderContext
		{
			get { return _ProviderContext; }
		}

		/// <summary>
		/// Determines if there is an authentication token cached corresponding to the provided endpoint, provider context,
		/// and user name parameters.
		/// </summary>
		/// <param name="endpoint">The endpoint to generate the lookup.</param>
		/// <param name="providerContext">The provider context to generate the lookup.</param>
		/// <param name="userName">The user name to generate the lookup.</param>
		/// <returns>True if an entry is found, false otherwise.</returns>
		public static bool HasCachedToken(HostEndpoint endpoint, AuthProviderContext providerContext, string userName)
		{
			Guard.ArgumentNotNull(endpoint, "endpoint");
			Guard.ArgumentNotNull(providerContext, "providerContext");

			var context = new SecurityTokenContext(endpoint, providerContext, userName);
			SecureString token;
			return SecurityTokenCache.TryGetToken(context, out token);
		}

		/// <inheritdoc />
		public override AuthSettings Clone()
		{
			// Passing false keeps the already-owned parameter object rather than copying it again.
			return new SecurityTokenServiceAuthSettings(_ProviderContext, _Parameters, false);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityTokenServiceAuthSettings"/> class.
		/// </summary>
		/// <param name="parameters">A dictionary containing the session settings provided by the session settings resource.</param>
		/// <exception cref="ArgumentException">Thrown when the session settings are invalid.</exception>
		internal SecurityTokenServiceAuthSettings(IDictionary<string, string> parameters)
		{
			Guard.ArgumentNotNull(parameters, "parameters");

			string providerId;
			// Every key must be present or an ArgumentException is thrown. Only the two flag
			// values tolerate bad content.
			if (!parameters.TryGetValue(_ProviderIdKey, out providerId))
			{
				throw new ArgumentException();
			}

			string fieldsString;
			if (!parameters.TryGetValue(_AuthenticationFieldsKey, out fieldsString))
			{
				throw new ArgumentException();
			}

			AuthenticationFields fields = AuthProviderContext.ToAuthenticationFields(fieldsString);
			_ProviderContext = new AuthProviderContext(providerId, fields);

			_Parameters = new SecurityTokenServiceAuthParameters();

			string userName;
			if (!parameters.TryGetValue(_UserNameKey, out userName))
			{
				throw new ArgumentException();
			}
			_Parameters.UserName = userName;

			string tokenFlagString;
			if (!parameters.TryGetValue(_UsePersistedTokenKey, out tokenFlagString))
			{
				throw new ArgumentException();
			}
			bool tokenFlag;
			// An unparseable flag, such as "yes" or an empty value, falls back to false instead of
			// failing.
			if (!Boolean.TryParse(tokenFlagString, out tokenFlag))
			{
				tokenFlag = false;
			}

			_Parameters.UsePersistedToken = tokenFlag;

			string persistedTokenFlagString;
			if (!parameters.TryGetValue(_PersistTokenKey, out persistedTokenFlagString))
			{
				throw new ArgumentException();
			}
			bool persistedTokenFlag;
			if (!Boolean.TryParse(persistedTokenFlagString, out persistedTokenFlag))
			{
				persistedTokenFlag = false;
			}

			_Parameters.PersistToken = persistedTokenFlag;
		}

		/// <inheritdoc />
		internal override bool SetParameters(Session session, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
		{
			parameters[_ProviderIdKey] = _ProviderContext.Id;
			string fieldsString = AuthProviderContext.FromAuthenticationFields(_ProviderContext.AuthenticationFields).ToString();
			parameters[_AuthenticationFieldsKey] = fieldsString;
			// UserId is never null; a missing user name is stored as an empty string.
			parameters[_UserNameKey] = UserId;
			// Invariant "True"/"False" round-trips through Boolean.TryParse in the restoring
			// constructor.
			parameters[_UsePersistedTokenKey] = _Parameters.UsePersistedToken.ToString(CultureInfo.InvariantCulture);
			parameters[_PersistTokenKey] = _Parameters.PersistToken.ToString(CultureInfo.InvariantCulture);
			return true;
		}

		internal bool SetParameters(Session session, HostEndpoint endpoint, IDictionary<string, string> parameters, PasswordUsage passwordUsage)
		{
			var context = new SecurityTokenContext(endpoint, _ProviderContext, _Parameters.UserName);
			SecureString tokenValue;
			// A cached token is validated only when the caller asked to use persisted tokens.
			// Otherwise the server is asked for its STS configurations.
			if (_Parameters.UsePersistedToken && SecurityTokenCache.TryGetToken(context, out tokenValue))
			{
				parameters[_StsRequestTypeKey] = _StsValidateTokenRequestValue;
				// The server needs the raw token text, so it leaves the SecureString here.
				parameters[_StsRequestDataKey] = tokenValue.ConvertToUnsecureString();
			}
			else
			{
				parameters[_StsRequestTypeKey] = _StsConfigurationsRequestValue;
			}

			// Supported methods are sent as one semicolon-separated list.
			string supportedAuthMethods = String.Join(";", SecurityTokenServiceMethodFactory.GetAllSupportedMethods().ToArray());
			parameters[_StsRequestProviderIdKey] = _ProviderContext.Id;
			// A null user name is sent as an empty string, never as a missing value.
			parameters[_StsRequestUserNameKey] = _Parameters.UserName ?? String.Empty;
			parameters[_StsRequestAuthMethodsKey] = supportedAuthMethods;

			// These checks only log a missing user name or password. The request is still sent and
			// true is returned.
			if (_ProviderContext.AuthenticationFields == AuthenticationFields.UserName ||
				_ProviderContext.AuthenticationFields == AuthenticationFields.UserNameAndPassword)
			{
				if (String.IsNullOrEmpty(_Parameters.UserName))
				{
					TraceTopics.Session.error("Provider '{}' configured for user name, but none specified. InstanceId={}", _ProviderContext.Id, _InstanceId);
				}
			}

			if (_ProviderContext.AuthenticationFields == AuthenticationFields.UserNameAndPassword &&
				_Parameters.Password == null)
			{
				TraceTopics.Session.error("Provider '{}' configured for password, but none specified. InstanceId={}", _ProviderContext.Id, _InstanceId);
			}

			return true;
		}

		/// <inheritdoc />
		internal override bool SetParameters(Session session, IDictionary<string, string> parameters,
			string[] challenge)
		{
			throw new NotSupportedException("SecurityTokenAuthSettings must use the SetParameters overload that takes an endpoint.");
		}

		internal bool SetParameters(Session session, HostEndpoint endpoint, IDictionary<string, string> parameters,
			string[] challenge)
		{
			// We need at a minimum two strings
			if (challenge.GetLength(0) < 2)
			{
				TraceTopics.Session.warning("STS authentication validation failed for user '{}'. InstanceId={}", UserId, _InstanceId);
				throw new IceLibException(Localization.LoadString(session, "STS_AUTH_FAILED"))
				{
					ErrorCode = _ResponseContentInvalidErrorCode
				};
			}

			// If both are returned null the user name was probably wrong, or the wrong provider ID
			if (String.IsNullOrEmpty(challenge[0]) && String.IsNullOrEmpty(challenge[1]))
			{
				TraceTopics.Session.warning("STS authentication validation failed for user '{}', provider configuration was not returned from the server. InstanceId={}", UserId, _InstanceId);
				throw new IceLibException(Localization.LoadString(session, "STS_AUTH_FAILED"))
				{
					ErrorCode = _ResponseContentInvalidErrorCode
				};
			}

			// A non-empty token means the server accepted the request. In that case challenge[1]
			// is read as the token's expiry, not as configuration.
			if (!String.IsNullOrEmpty(challenge[0]))
			{
				// We were validating a token
				var token = challenge[0].ConvertToSecureString();
				var dateIso = challenge[1];
				DateTime expirationDtUtc;
				// When this returns false, expirationDtUtc must not be used.
				var isExpirationValid = TryParseIso8601(dateIso, out expirationDtUtc);
				if (!isExpirationValid)
				{
					TraceTopics.Session.warning("STS did not provide a valid expiration value for the token. Value='{}'", dateIso);
				}

				// Check persist flag
				var context = new SecurityTokenContext(endpoint, _ProviderContext, _Parameters.UserName);
				// A token is cached only if persistence is on and the expiry parsed; in every
				// other case any cached entry for this context is removed.
				if (_Parameters.PersistToken && isExpirationValid != false) // Persist the token only if its expiration was parsed
				{
					// Parsed successfully, save the token
					SecurityTokenCache.SetToken(context, token, expirationDtUtc);
				}
				else
				{
					TraceTopics.Session.verbose("Skipping persistence of STS token due to parameter setting.  Also clearing any old token.");
					SecurityTokenCache.ClearToken(context);
				}

				// Assume success.  At this point there is nothing else to do.  The next time we try to connect we should get all of the challenges.
				return true;
			}

			// From here challenge[1] is treated as configuration XML.
			TraceTopics.Session.verbose("Parsing STS configurations. _InstanceId={}\n{}", _InstanceId, challenge[1]);
			try
			{
				// Find the authentication method we support
				var authMethod = GetAuthenticationMethod(challenge[1]);
				if (authMethod == null)
				{
					TraceTopics.Session.error("No valid STS configurations were read from data. InstanceId={} '{}'", _InstanceId, challenge[1]);
					throw new IceLibException(Localization.LoadString(session, "AUTH_PROVIDER_NOT_SUPPORTED"))
					{
						ErrorCode = _ResponseContentInvalidErrorCode
					};
				}

				// Perform the authentication
				SecureString signature;
				string error;
				// Runs the chosen method, which may prompt the user through the presenter.
				if (!authMethod.Authenticate(out signature, out error))
				{
					TraceTopics.Session.status("STS authentication failed.  User '{}'. InstanceId={} Error:\n{}", UserId, _InstanceId, error);
					throw new IceLibException(Localization.LoadString(session, "STS_AUTH_FAILED"))
					{
						ErrorCode = _ResponseContentInvalidErrorCode
					};
				}

				// A successful result with an empty signature is still treated as a failure.
				if (signature == null || signature.Length == 0)
				{
					TraceTopics.Session.warning("STS authentication validation failed for user '{}'. InstanceId={}", UserId, _InstanceId);
					throw new IceLibException(Localization.LoadString(session, "STS_AUTH_FAILED"))
						{
							ErrorCode = _ResponseContentInvalidErrorCode
						};
				}

				var stringBuilder = new StringBuilder();
				// The result is one element: STSAuthenticationResults, holding
				// AuthenticationResult, holding Token.
				using (XmlWriter writer = CreateXmlWriter(stringBuilder))
				{
					writer.WriteStartElement(_StsAuthenticationResultsValue);
					writer.WriteStartElement(_AuthenticationResultTag);
					writer.WriteElementString(_TokenTag, signature.ConvertToUnsecureString());
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				// Create the parameters for the STS authentication
				parameters[_StsRequestTypeKey] = _StsAuthenticationResultsValue;
				parameters[_StsRequestDataKey] = stringBuilder.ToString();
			}
			catch (Exception e)
			{
				TraceTopics.Session.exception(e, "Error authenticating with identity provider '{}'. InstanceId={}", _ProviderContext.Id, _InstanceId);
				throw new IceLibException(Localization.LoadString(session, "STS_AUTH_FAILED"), e)
				{
					ErrorCode = _ResponseContentInvalidErrorCode
				};
			}
			return true;
		}

		/// <summary>
		/// Attempts to parse the given date time string into a valid DateTime instance.
		/// </summary>
		/// <param name="dateTimeInIso8601">The date time value to parse.</param>
		/// <param name="result">If successful, the output value is the parsed DateTime from the given string.
		/// If unsuccessful, the output value is undefined in all cases.</param>
		/// <remarks>
		/// This method will first perform a case-insensitive comparison to a special string "##INFINITE##Z" which equates to infinite.
		/// If the given value is not the special "##INFINITE##Z" string, then attempts to parse the value according to the formats
		/// specified by _IsoDateTimeFormatDefaults.
		/// </remarks>
		/// <returns>If the parse was successful.</returns>
		private static bool TryParseIso8601(string dateTimeInIso8601, out DateTime result)
		{
			// The sentinel check must come first because TryParseExact would reject it.
			if (String.Equals(dateTimeInIso8601, _InfiniteIsoValue, StringComparison.OrdinalIgnoreCase))
			{
				result = DateTime.MaxValue;
				return true;
			}

			// Whitespace is tolerated anywhere in the value. A value without a zone is taken as
			// UTC, and a value with an offset is converted to UTC; for example, a time ending in
			// +02:00 is moved back two hours.
			return DateTime.TryParseExact(dateTimeInIso8601,
				_IsoDateTimeFormatDefaults,
				CultureInfo.InvariantCulture,
				DateTimeStyles.AllowLeadingWhite |
				DateTimeStyles.AllowTrailingWhite |
				DateTimeStyles.AllowInnerWhite |
				DateTimeStyles.AdjustToUniversal |
				DateTimeStyles.AssumeUniversal, out result);
		}

		/// <summary>
		/// Reads the <see cref="SecurityTokenServiceMethod"/> challenge data.  
		/// </summary>
		/// <remarks>
		/// The challenge data is formatted as an XML string in the following format:<code>
		///	&lt;STSConfiguration STSAuthenticationProviderId="IDENTITY_PROVIDER_ID_1" STSAuthenticationMethod="AUTHENTICATION_METHOD_1"&gt;<br />
		/// ...<br />
		/// &lt;/STSConfiguration&gt;<br />
		/// &lt;STSConfiguration STSAuthenticationProviderId="IDENTITY_PROVIDER_ID_1" STSAuthenticationMethod="AUTHENTICATION_METHOD_2"&gt;<br />
		/// ...<br />
		/// &lt;/STSConfiguration&gt;<br />
		///	&lt;STSConfiguration STSAuthenticationProviderId="IDENTITY_PROVIDER_ID_2" STSAuthenticationMethod="AUTHENTICATION_METHOD_1"&gt;<br />
		/// ...<br />
		/// &lt;/STSConfiguration&gt;<br />
		/// &lt;STSConfiguration STSAuthenticationProviderId="IDENTITY_PROVIDER_ID_2" STSAuthenticationMethod="AUTHENTICATION_METHOD_2"&gt;<br />
		/// ...<br />
		/// &lt;/STSConfiguration&gt;<br />
		/// &lt;STSConfiguration STSAuthenticationProviderId="IDENTITY_PROVIDER_ID_3" STSAuthenticationMethod="AUTHENTICATION_METHOD_1"&gt;<br />
		/// ...<br />
		/// &lt;/STSConfiguration&gt;
		/// </code>
		/// </remarks>
		/// <param name="challenge">An XML string defining all of the supported STS authentication methods.</param>
		/// <returns>An authentication method that the client should attempt, or null if none of the supplied methods are supported.</returns>
		private SecurityTokenServiceMethod GetAuthenticationMethod(String challenge)
		{
			// Only the first entry whose provider id matches (ignoring case) is used. If its
			// method can't be created or configured, null is returned without trying later
			// entries.
			using (XmlReader reader = XmlReader.Create(new StringReader(challenge)))
			{
				// Read to the first element tag
				reader.ReadToFollowing(_StsConfigurationValueTag);
				do
				{
					string providerId = reader.GetAttribute(_StsAuthenticationProviderIdAttribute);
					if (string.Equals(providerId, _ProviderContext.Id, StringComparison.OrdinalIgnoreCase))
					{
						string authMethod = reader.GetAttribute(_StsAuthenticationMethodAttribute);
						var presenterContext = new SecurityTokenServicePresenterContext(_ProviderContext);
						SecurityTokenServicePresenter presenter = null;
						if (_Parameters.PresenterFactory != null)
						{
							// A new presenter is built for the matched entry. It stays null when
							// no factory is set, and the method receives it as is.
							presenter = _Parameters.PresenterFactory.Invoke(presenterContext);
						}
						var methodContext = new SecurityTokenServiceMethodContext(_ProviderContext,
							_Parameters.UserName,
							_Parameters.Password, presenter);

						SecurityTokenServiceMethod method;
						if (!SecurityTokenServiceMethodFactory.TryGenerateMethod(authMethod, methodContext, out method))
						{
							TraceTopics.Session.error("Unable to create authentication provider for '{}' method '{}'. InstanceId={}", _ProviderContext.Id, authMethod, _InstanceId);
							return null;
						}

						// The method is attached before configuration is read, so a presenter can
						// abort even during ReadConfiguration.
						presenterContext.SetStsMethod(method);

						try
						{
							string error;
							// ReadSubtree confines the method to the current STSConfiguration
							// element.
							if (method.ReadConfiguration(reader.ReadSubtree(), _Parameters.UserName, out error))
							{
								return method;
							}

							TraceTopics.Session.error("Unable to read configuration for provider '{}' method '{}'. InstanceId={} Error:\n{}", _ProviderContext.Id, authMethod, _InstanceId, error);
							return null;
						}
						catch (Exception e)
						{
							TraceTopics.Session.exception(e, "Error reading configuration for provider '{}' method '{}'. InstanceId={}", _ProviderContext.Id, authMethod, _InstanceId);
							throw;
						}
					}

					// Read to the next element tag
				} while (reader.ReadToNextSibling(_StsConfigurationValueTag));
			}

			// No methods are supported
			return null;
		}

		/// <inheritdoc />
		internal override string UserId
		{
			// Never null, so callers can put it straight into parameters and traces.
			get { return UserName ?? String.Empty; }
		}

		private static XmlWriter CreateXmlWriter(StringBuilder stringBuilder)
		{
			// This omits the Xml declaration when generating the xml.
			// During the login process, the 'convienence' xml construction methods
			// will write two Xml blocks to the same string builder instance, but the server
			// can only accept one Xml declaration, so we must omit it.
			var writerSettings = new XmlWriterSettings();
			writerSettings.OmitXmlDeclaration = true;
			return XmlWriter.Create(stringBuilder, writerSettings);
		}

		/// <inheritdoc />
		public override string ToString()
		{
			return
				  String.Format(CultureInfo.InvariantCulture, "[{0}: Authentication Provider='{1}', Parameters='{2}']",
				                GetType().Name, _ProviderContext.Id, _Parameters);
		}
	}
}
