/*
 * Common base for SAML-style token service methods. ReadConfiguration fills the Service Provider
 * endpoint, its extra parameters and the HTTP retry count from XML, and the rest of the class
 * reads that state. Subclasses pick an HTTP authentication scheme with GetInitialAuthType and
 * GetNextAuthTypeAttempt, turn it into credentials with GetCredentials, and send requests through
 * MakeHttpRequest, which retries on 5xx responses. Prompted user name and password credentials are
 * cached in one field. GetSimpleNetworkCredential reuses them, and TryRepromptForCredentials
 * replaces or clears them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
	internal abstract class SamlSecurityTokenServiceMethodBase : SecurityTokenServiceMethod
	{
		protected const string StsTokenHeader = "PELMEDEX-STS-TOKEN";
		private const string _SpTag = "ServiceProvider";
		private const string _ParametersTag = "Parameters";
		private const string _EndpointAttributeTag = "endpoint";
		private const string _MaxHttpRetriesTag = "maxHTTPRetries";
		private const string _BasicAuthenticationTag = "Basic";
		private const string _DigestAuthenticationTag = "Digest";
		private const string _NtlmAuthenticationTag = "NTLM";
		private const string _NegotiateAuthenticationTag = "Negotiate";
		private const string _KerberosAuthenticationTag = "Kerberos";

		private string _SpEndpoint = String.Empty;
		private readonly Dictionary<string, string> _SpParameters = new Dictionary<string, string>();
		/// <summary>
		/// Number of extra attempts after the first. 0, a negative value or an unparseable setting
		/// all give a single attempt.
		/// </summary>
		private int _MaxHttpRetries;
		/// <summary>
		/// Set only by a successful prompt and reused until a reprompt replaces it or a cancelled
		/// reprompt clears it to null.
		/// </summary>
		private NetworkCredential _PromptedNetworkCredential;

		protected SamlSecurityTokenServiceMethodBase(SecurityTokenServiceMethodContext context)
			: base(context)
		{
		}

		protected string ServiceProviderEndpoint { get { return _SpEndpoint; } }

		protected bool TryGetServiceProviderParameter(string key, out string value)
		{
			return _SpParameters.TryGetValue(key, out value);
		}

		/// <summary>
		/// Resets all parsed state first, so a second call does not keep values from the first.
		/// Element names match case-sensitively and attribute names case-insensitively. Every
		/// attribute of every Parameters element is added. A name that repeats across several
		/// Parameters elements makes Dictionary.Add throw ArgumentException. Success requires a
		/// non-empty endpoint.
		/// </summary>
		public override bool ReadConfiguration(XmlReader stsConfiguration, string userName, out string error)
		{
			// Clear out what was there before...
			_SpEndpoint = String.Empty;
			_SpParameters.Clear();
			_MaxHttpRetries = 0;

			// MoveToContent stops on the root element and the following Read moves past it, so
			// only the root's descendants are matched and the root's own attributes are never
			// read.
			stsConfiguration.MoveToContent();
			while (stsConfiguration.Read())
			{
				if (stsConfiguration.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				// <ServiceProvider>
				if (string.Equals(stsConfiguration.Name, _SpTag, StringComparison.Ordinal))
				{
					if (stsConfiguration.MoveToFirstAttribute())
					{
						do
						{
							string name = stsConfiguration.Name;
							if (string.Compare(name, _EndpointAttributeTag, StringComparison.OrdinalIgnoreCase) == 0)
							{
								_SpEndpoint = stsConfiguration.Value;
							}
							else 
							{
								int value;
								// A maxHTTPRetries value that does not parse as an int is ignored,
								// which leaves the count at 0.
								if ((string.Compare(name, _MaxHttpRetriesTag, StringComparison.OrdinalIgnoreCase) == 0) && int.TryParse(stsConfiguration.Value, out value))
								{
									_MaxHttpRetries = value;
								}
							}
						}
						while (stsConfiguration.MoveToNextAttribute());
					}
				}
				// <Parameters>
				else if (string.Equals(stsConfiguration.Name, _ParametersTag, StringComparison.Ordinal))
				{
					if (stsConfiguration.MoveToFirstAttribute())
					{
						do
						{
							string name = stsConfiguration.Name;
							string value = stsConfiguration.Value;
							_SpParameters.Add(name, value);
						} 
						while (stsConfiguration.MoveToNextAttribute());
					}
				}
			}

			if (String.IsNullOrEmpty(_SpEndpoint))
			{
				error = "Could NOT locate the Service Provider node in: ";
				error += stsConfiguration.ReadOuterXml();
				TraceTopics.Session.error(error);
				return false;
			}

			error = String.Empty;
			return true;
		}

		/// <summary>
		/// For user name and password types, the credential is registered in a CredentialCache
		/// under the endpoint URI and each scheme name. AnyUserNamePasswordAuth registers Basic,
		/// Digest and Negotiate together, so the first challenge can use any of them. userCanceled
		/// is true only when no simple credential could be obtained. An unhandled type, including
		/// None, returns null with userCanceled false. idpEndpoint must be an absolute URI.
		/// </summary>
		protected ICredentials GetCredentials(string idpEndpoint, AuthenticationType authenticationType, out bool userCanceled)
		{
			userCanceled = false;
			switch (authenticationType)
			{
				case AuthenticationType.Basic:
				case AuthenticationType.Digest:
				case AuthenticationType.NegotiateUserNamePassword:
				case AuthenticationType.AnyUserNamePasswordAuth:
					var credential = GetSimpleNetworkCredential();
					if (credential == null)
					{
						userCanceled = true;
						return null;
					}
					var cc = new CredentialCache();
					if (authenticationType == AuthenticationType.Basic || authenticationType == AuthenticationType.AnyUserNamePasswordAuth)
					{
						cc.Add(new Uri(idpEndpoint), _BasicAuthenticationTag, credential);
					}
					if (authenticationType == AuthenticationType.Digest || authenticationType == AuthenticationType.AnyUserNamePasswordAuth)
					{
						cc.Add(new Uri(idpEndpoint), _DigestAuthenticationTag, credential);
					}
					if (authenticationType == AuthenticationType.NegotiateUserNamePassword || authenticationType == AuthenticationType.AnyUserNamePasswordAuth)
					{
						cc.Add(new Uri(idpEndpoint), _NegotiateAuthenticationTag, credential);
					}
					return cc;
				case AuthenticationType.Kerberos:
				case AuthenticationType.Ntml:
				case AuthenticationType.NegotiateCurrentUser:
				case AuthenticationType.AnyCurrentUserAuth:
					// Current-user types send the process's default Windows credentials and never
					// prompt.
					return CredentialCache.DefaultCredentials;
			}
			TraceTopics.Session.warning("Unable to get credentials for unhandled authentication type '{}'.", authenticationType);
			return null;
		}

		/// <summary>
		/// When the provider is configured for user name and password, the context's values are
		/// used on every call without caching. Otherwise the cached prompt result is reused, or the
		/// user is prompted once. A declined prompt returns null.
		/// </summary>
		private NetworkCredential GetSimpleNetworkCredential()
		{
			if (Context.ProviderContext.AuthenticationFields == AuthenticationFields.UserNameAndPassword)
			{
				return CreateNetworkCredential(Context.UserName, Context.Password);
			}
			if (_PromptedNetworkCredential != null)
			{
				return _PromptedNetworkCredential;
			}
			string userName;
			SecureString password;
			if (Context.TryPromptForCredentials(out userName, out password))
			{
				_PromptedNetworkCredential = CreateNetworkCredential(userName, password);

				return _PromptedNetworkCredential;
			}
			return null;
		}

		/// <summary>
		/// Prompts the user again for additional credentials, if they have been prompted in the past.
		/// </summary>
		protected bool TryRepromptForCredentials()
		{
			// Returns false whenever no prompt has succeeded yet, including when credentials come
			// from the context's configured fields.
			if (_PromptedNetworkCredential == null) 
			{
				return false;
			}
			TraceTopics.Session.verbose("Reprompting for credentials.");
			string userName;
			SecureString password;
			if (Context.TryPromptForCredentials(out userName, out password))
			{
				_PromptedNetworkCredential = CreateNetworkCredential(userName, password);
				return true;
			}
			TraceTopics.Session.verbose("User canceled prompt for credentials.");
			// Clearing the cache makes the next GetSimpleNetworkCredential prompt from scratch.
			_PromptedNetworkCredential = null;
			return false;
		}

		private static NetworkCredential CreateNetworkCredential(string userName, SecureString password)
		{
			string[] splitDomainUser;
			splitDomainUser = userName.Split('\\');

			// Handle the case that the user name had a "\" in it (domain\user).
			if (splitDomainUser.Length == 2)
			{
				string domain = splitDomainUser[0];
				string localUsername = splitDomainUser[1];
				return new NetworkCredential(localUsername, password.ConvertToUnsecureString(), domain);
			}
			return new NetworkCredential(userName, password.ConvertToUnsecureString());
		}

		/// <summary>
		/// Starts with the "Any" type so that the first request offers every scheme that fits the
		/// credential source. Other field values give None.
		/// </summary>
		protected static AuthenticationType GetInitialAuthType(AuthenticationFields fields)
		{
			switch(fields)
			{
				case AuthenticationFields.UserNameAndPassword:
					return AuthenticationType.AnyUserNamePasswordAuth;
				case AuthenticationFields.CurrentUser:
					return AuthenticationType.AnyCurrentUserAuth;
			}
			return AuthenticationType.None;
		}

		/// <summary>
		/// Walks the server's offered schemes in order. It skips unknown ones, the last one tried
		/// and any already attempted, and returns the first remaining scheme allowed for the field
		/// type. Example: offers ["Negotiate","NTLM"], CurrentUser, last NegotiateCurrentUser,
		/// attempted {NegotiateCurrentUser}: Negotiate equals last and is skipped, NTLM maps to
		/// Ntml and is returned. If nothing is left, it returns the last type only if the server
		/// still offers it, else None.
		/// </summary>
		protected static AuthenticationType GetNextAuthTypeAttempt(IEnumerable<string> wwwAuthenticationList, AuthenticationType lastAttemptedAuthType, HashSet<AuthenticationType> attemptedAuthTypes, AuthenticationFields fields)
		{
			var useLastAttemptedType = AuthenticationType.None;
			foreach (var authType in wwwAuthenticationList)
			{
				var nextAuthenticationType = AuthTypeFromString(authType, fields);
				if ((nextAuthenticationType == AuthenticationType.None) 
					|| (nextAuthenticationType == lastAttemptedAuthType) 
					|| (attemptedAuthTypes.Contains(nextAuthenticationType)))
				{
					if (nextAuthenticationType == lastAttemptedAuthType)
					{
						useLastAttemptedType = lastAttemptedAuthType; 	
					}
					continue;
				}
				
				// With user name and password fields, Kerberos and NTLM offers are passed over,
				// because only schemes that accept explicit credentials are tried.
				if (fields == AuthenticationFields.UserNameAndPassword)
				{
					switch (nextAuthenticationType)
					{
						case AuthenticationType.Basic:
						case AuthenticationType.Digest:
						case AuthenticationType.NegotiateUserNamePassword:
							return nextAuthenticationType;
					}
				}

				if (fields == AuthenticationFields.CurrentUser)
				{
					switch (nextAuthenticationType)
					{
						case AuthenticationType.Basic:
						case AuthenticationType.Digest:
						case AuthenticationType.NegotiateUserNamePassword:
						case AuthenticationType.Kerberos:
						case AuthenticationType.Ntml:
						case AuthenticationType.NegotiateCurrentUser:
							return nextAuthenticationType;
					}
				}
			}
			return useLastAttemptedType;
		}

		/// <summary>
		/// Uses case-insensitive prefix matching, so header values with parameters such as "Basic
		/// realm=x" or "Negotiate &lt;token&gt;" still match. Negotiate gives None unless the
		/// fields are CurrentUser or UserNameAndPassword.
		/// </summary>
		protected static AuthenticationType AuthTypeFromString(string wwwAuthentication, AuthenticationFields fields)
		{
			if (wwwAuthentication.StartsWith(_BasicAuthenticationTag, StringComparison.InvariantCultureIgnoreCase))
			{
				return AuthenticationType.Basic;
			}

			if (wwwAuthentication.StartsWith(_DigestAuthenticationTag, StringComparison.InvariantCultureIgnoreCase))
			{
				return AuthenticationType.Digest;
			}

			if (wwwAuthentication.StartsWith(_KerberosAuthenticationTag, StringComparison.InvariantCultureIgnoreCase))
			{
				return AuthenticationType.Kerberos;
			}

			if (wwwAuthentication.StartsWith(_NtlmAuthenticationTag, StringComparison.InvariantCultureIgnoreCase))
			{
				return AuthenticationType.Ntml;
			}

			if (wwwAuthentication.StartsWith(_NegotiateAuthenticationTag, StringComparison.InvariantCultureIgnoreCase))
			{
				if (fields == AuthenticationFields.CurrentUser)
				{
					return AuthenticationType.NegotiateCurrentUser;
				}

				if (fields == AuthenticationFields.UserNameAndPassword)
				{
					return AuthenticationType.NegotiateUserNamePassword;
				}
			}

			return AuthenticationType.None;
		}

		protected HttpWebResponse MakeHttpRequest(string uri, Action<HttpWebRequest> requestBuilder)
		{
			return MakeHttpRequest(uri, requestBuilder, null);
		}

		/// <summary>
		/// Creates a fresh HttpWebRequest for each attempt, because a request object cannot be sent
		/// twice. Example: _MaxHttpRetries 2 gives 3 attempts. The caller owns the returned
		/// response and must close it.
		/// </summary>
		protected HttpWebResponse MakeHttpRequest(string uri, Action<HttpWebRequest> requestBuilder, byte[] requestBody)
		{
			HttpWebResponse result  = null;
			int attempts = Math.Max(1, _MaxHttpRetries + 1);
			for (var i = 1; i <= attempts; i++)
			{
				var hwr = WebRequest.Create(uri) as HttpWebRequest;
				if (hwr == null)
				{
					throw new InvalidOperationException(String.Format("An HttpWebRequest could not be created for the specified URI, '{0}'.", uri));
				}

				try
				{
					hwr.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; PELMEDEX-IceLib)";
					hwr.Headers["PELMEDEX-Client-Type"] = "Internet";
					// The default headers are set before the builder runs, so the builder can
					// override them.
					requestBuilder(hwr);
					if (requestBody != null)
					{
						// ContentLength must be set before GetRequestStream opens the body stream.
						hwr.ContentLength = requestBody.Length;
						using (var stream = hwr.GetRequestStream())
						{
							stream.Write(requestBody, 0, requestBody.Length);
						}
					}

					result = hwr.GetResponse() as HttpWebResponse;
				}
				catch (WebException ex)
				{
					// An HTTP error status arrives as a WebException that carries a response. That
					// response is returned like a normal one, so 401 challenges reach the caller.
					// Only failures with no response at all propagate.
					var webResponse = ex.Response as HttpWebResponse;
					if (webResponse == null)
					{
						// rethrow exception since it is worthless to us.
						throw;
					}
					result = webResponse;
				}

				if (!ShouldRetry(result))
				{
					return result;
				}
				var statusCode = result == null ? "<null>" : Convert.ToString((int)result.StatusCode);
				var shouldRetryNote = i < attempts
					? "HTTP attempt {} of {} failed with a retry status code, '{}'. Retrying..."
					: "HTTP attempt {} of {} failed with a retry status code, '{}'. Not Retrying.";
				TraceTopics.Session.note(shouldRetryNote, i, attempts, statusCode);
				// Earlier 5xx responses are closed to release their connections. The final one is
				// returned open, even if it is still a 5xx.
				if (i < attempts)
				{
					result.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Only 5xx statuses (500–599) count as transient. A null response ends the loop.
		/// </summary>
		private static bool ShouldRetry(HttpWebResponse response)
		{
			if (response == null)
			{
				return false;
			}
			var statusValue = (int) response.StatusCode;
			return (500 <= statusValue) && (statusValue < 600);
		}

		/// <summary>
		/// Decodes as UTF-8 whatever charset the response declares. Returns null when there is no
		/// response stream.
		/// </summary>
		protected static string GetResponseString(HttpWebResponse httpWebResponse)
		{
			string responseString = null;

			using (Stream responseStream = httpWebResponse.GetResponseStream())
			{
				if (responseStream != null)
				{
					using (var sr = new StreamReader(responseStream, Encoding.UTF8))
					{
						responseString = sr.ReadToEnd();
					}
				}
			}
			return responseString;
		}

		/// <summary>
		/// Omitting the XML declaration lets the output be embedded in a larger document. The
		/// writer buffers, so it must be flushed or disposed before the StringBuilder is read.
		/// </summary>
		protected static XmlWriter CreateXmlWriter(StringBuilder stringBuilder)
		{
			var settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			return XmlWriter.Create(stringBuilder, settings);
		}

		/// <summary>
		/// None means no usable scheme. GetInitialAuthType and GetNextAuthTypeAttempt both return
		/// None in that case.
		/// </summary>
		protected enum AuthenticationType
		{
			None = 0,
			Basic,
			Digest,
			NegotiateUserNamePassword,
			Kerberos,
			Ntml,
			NegotiateCurrentUser,
			AnyUserNamePasswordAuth,
			AnyCurrentUserAuth,
		}
	}
}
