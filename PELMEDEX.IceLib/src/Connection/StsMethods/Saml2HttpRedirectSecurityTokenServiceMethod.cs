using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Cache;
using System.Security;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;

using StringUtilities = PELMEDEX.StringUtilities;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
    /// <summary>
    /// Drives a SAML 2.0 sign-in over the HTTP redirect binding: every step is a GET with redirects
    /// followed by hand, and the token comes from a header once the service provider receives the
    /// SAMLResponse URL.
    /// </summary>
    internal class Saml2HttpRedirectSecurityTokenServiceMethod : SamlSecurityTokenServiceMethodBase
    {
        #region Private Constants

        private const string _IdentityProviderTag = "IdentityProvider";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Saml2HttpRedirectSecurityTokenServiceMethod"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public Saml2HttpRedirectSecurityTokenServiceMethod(SecurityTokenServiceMethodContext context)
            : base(context)
        {
        }

        #endregion

        #region ISecurityTokenServiceMethod Implementation

        /// <summary>
        /// Attempts to authenticate with the service provider.
        /// </summary>
        /// <param name="stsToken">The sts token.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        public override bool Authenticate(out SecureString stsToken, out string error)
        {
            stsToken = null;

            string samlRequesterEndpointUri = GetSamlRequesterEndpointUri();
            TraceTopics.Session.verbose("Attempting authentication with Service Provider: {}", samlRequesterEndpointUri);

            // 1. Connect to the resource on the SAML Requester using Basic/Digest/Negotiate/NTLM Authentication.
            string samlRequestLocation = AccessResourceOnSamlRequester(samlRequesterEndpointUri);

            // 2. The service provider+IdP will respond with a 302 redirect Location header containing the SAMLRequest URL.
            if (string.IsNullOrEmpty(samlRequestLocation))
            {
                error = "No Location header was specified by the SAML Requester: " + samlRequesterEndpointUri;
                return false;
            }

            string samlResponseLocation;
            if (!PerformAuthentication(samlRequestLocation, out samlResponseLocation, out error))
            {
                return false;
            }

            // The loop only returns true after setting a location, so null here arises only when a
            // success path leaves it unset.
            if (samlResponseLocation == null)
            {
                error = "No Location header was specified by the Identity Provider.";
                return false;
            }

            // 3. Submit the HTTP GET to the service provider, and receive the STS token in the Server header.
            stsToken = SubmitHttpRedirectToSamlRequester(samlResponseLocation);

            if (stsToken == null || stsToken.Length == 0)
            {
                error = "No STS Token specified by the Service Provider";
                return false;
            }

            error = String.Empty;
            return true;
        }

        #endregion

        #region Private Methods

        private string GetSamlRequesterEndpointUri()
        {
            var serviceProviderEndpoint = ServiceProviderEndpoint;

            string idp;
            if (TryGetServiceProviderParameter(_IdentityProviderTag, out idp))
            {
                serviceProviderEndpoint += string.Format("?{0}={1}", _IdentityProviderTag, Uri.EscapeDataString(idp));
            }
            return serviceProviderEndpoint;
        }

        /// <summary>
        /// Accesses the resource on the SAML Requester.
        /// </summary>
        /// <param name="samlRequesterEndpointUri">The saml requester endpoint URI.</param>
        /// <returns>The URL to be submitted to. This is found in the "Location" header.</returns>
        private string AccessResourceOnSamlRequester(string samlRequesterEndpointUri)
        {
            Action<HttpWebRequest> prepareWebRequest = webRequest =>
                                                           {
                                                               webRequest.Method = "GET";
                                                               webRequest.ProtocolVersion = HttpVersion.Version11;
                                                               webRequest.ContentType = "text/html";
                                                               webRequest.ContentLength = 0;
                                                               webRequest.KeepAlive = false;
                                                               // Automatic redirects are turned off so that the
                                                               // Location header can be read instead of being
                                                               // followed.
                                                               webRequest.AllowAutoRedirect = false;
                                                               TraceTopics.Session.verbose("Sending HTTP GET request to SAML Requester: {}", samlRequesterEndpointUri);
                                                           };

            try
            {
                // Send the request and wait for a response.
                using (HttpWebResponse response = MakeHttpRequest(samlRequesterEndpointUri, prepareWebRequest))
                {
                    // Only 302 and 303 are accepted; 301 and 307 end up as a null location.
                    const int redirect = 302;
                    const int redirectTemp = 303;
                    var statusCode = (int)response.StatusCode;

                    // The SAML Requester Service Provider Endpoint responds with 302, then the next
                    // URL in a Location header.
                    if (statusCode == redirect || statusCode == redirectTemp)
                    {
                        return response.Headers[HttpResponseHeader.Location];
                    }

                    TraceTopics.Session.warning("SAML Requester replied with an invalid status code '{}'", statusCode);
                    return null;
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Caught exception during the intial connection to the SAML Requester at '{}'.", samlRequesterEndpointUri);
                throw;
            }
        }

        /// <summary>
        /// Performs the authentication.
        /// </summary>
        /// <param name="samlRequestLocation">The saml request location.</param>
        /// <param name="samlResponseLocation">The saml response location. Output. Can be null if Locatino is needed.</param>
        /// <param name="error">The error. Output</param>
        /// <returns><c>true</c> if there is a good response. <c>false</c> if authentication failed.</returns>

        private bool PerformAuthentication(string samlRequestLocation,out string samlResponseLocation, out string error)
        {
            samlResponseLocation = null;
            
            var authenticationFields = Context.ProviderContext.AuthenticationFields;

            var triedAuthTypes = new HashSet<AuthenticationType>();
            var authType = GetInitialAuthType(authenticationFields);

            bool cancelled;
            while (true) // looping until we break out.
            {
                try
                {
                    var credentials = GetCredentials(samlRequestLocation, authType, out cancelled);
                    if (cancelled)
                    {
                        error = "User cancelled the request for credentials.";
                        return false;
                    }
                    
                    // Each pass uses the latest redirect target, so credentials are requested for
                    // the current URL.
                    using (HttpWebResponse response = SubmitHttpRedirectToSamlResponder(samlRequestLocation, credentials, authType))
                    {
                        // Tried this auth type.
                        triedAuthTypes.Add(authType);
                        
                        var statusCode = (int)response.StatusCode;
                        TraceTopics.Session.verbose("Identity Provider responded with status code '{}'.", statusCode);

                        // If user has primary and secondary credentials we continue through more than one round of authentication.
                        const int redirect = 302;
                        const int redirectTemp = 303;
                        if (statusCode == redirect || statusCode == redirectTemp)
                        {
                            var redirectLocation = response.Headers[HttpResponseHeader.Location];

                            var samlRequestUri = new Uri(samlRequestLocation);

                            var redirectUri = new Uri(samlRequestUri, redirectLocation);

                            // If we have SAMLResponse in the query string of a redirect, then 
                            // we can stop, otherwise we must continue to follow the redirect 
                            // until we can finally get the authentication information from 
                            // the service provider.
                            if (StringUtilities.Contains(redirectUri.Query, "SAMLResponse", StringComparison.OrdinalIgnoreCase))
                            {
                                // This returns the raw Location value rather than the resolved
                                // URI, so a relative value reaches the final GET unresolved.
                                samlResponseLocation = redirectLocation;
                                error = null;
                                return true;
                            }

                            // A redirect that never produces SAMLResponse keeps this loop going;
                            // there is no upper limit on the number of hops.
                            samlRequestLocation = redirectUri.AbsoluteUri;
                            continue;
                        }

                        // Unauthorized
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Service return the list of available authentication types.
                            // Determine if there is an untried type that is available.
                            var authTypes = response.Headers.GetValues("WWW-Authenticate");
                            if (authTypes == null || authTypes.Length == 0)
                            {
                                TraceTopics.Session.warning("Identity Provider at '{}' replied with Unauthorized but did not provide a WWW-Authenticate header. Not continuing.", samlRequestLocation);
                                error = "Identity Provider replied with Unauthorized but did not provide a WWW-Authenticate header.";
                                return false;
                            }

                            // Find the appropriate authentication type for this connection attempt.
                            authType = GetNextAuthTypeAttempt(authTypes, authType, triedAuthTypes, authenticationFields);

                            // No authentication type available to the user.
                            if (authType == AuthenticationType.None)
                            {
                                error = "Unable to find suitable authentication method for Identity Provider";
                                return false;
                            }

                            // Hand-shake ("try") with the new auth-type.
                            if (!triedAuthTypes.Contains(authType))
                            {
                                // Retry with the new auth type.
                                TraceTopics.Session.verbose("Identity Provider at '{}' responded with WWW-Authenticate '{}'. Retrying with '{}'",
                                                                samlRequestLocation, string.Join(",", authTypes), authType);
                                continue;
                            }
                            else
                            {
                                TraceTopics.Session.verbose("Identity Provider at '{}' requires '{}' authentication but rejected a connection that was using '{}'. This is most commonly caused by invalid credentials.",
                                                            samlRequestLocation, authType, authType);

                                // The type was tried.
                                if (TryRepromptForCredentials())
                                {
                                    // clear the previous attempts, so we can try again.
                                    triedAuthTypes.Clear();
                                }
                                else
                                {
                                    error = "Authentication failed due to invalid credentials. Not continuing.";
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            TraceTopics.Session.warning("Identity Provider at '{}' replied with unsupported status code '{}'. Not continuing.",
                                                        samlRequestLocation, statusCode);
                            error = "Identity Provider replied with unsupported status code.";
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "Caught exception when connecting to the Identity Provider at '{}'. Not continuing.", samlRequestLocation);
                    error = "Exception occured while authenticating with the Identity Provider.";
                    return false;
                }
            } // while(true)
        }

        /// <summary>
        /// Submits the HTTP redirect to SAML responder.
        /// </summary>
        /// <param name="idpEndpoint">The endpoint of the Identity Provider.</param>
        /// <param name="credentials">The credentials.</param>
        /// <param name="credentialsType">Type of the credentials.</param>
        /// <returns>The response from the identity provider server.</returns>
        private HttpWebResponse SubmitHttpRedirectToSamlResponder(string idpEndpoint, ICredentials credentials, AuthenticationType credentialsType)
        {
            Action<HttpWebRequest> prepareWebRequest = idpWebRequest =>
                                                           {
                                                               idpWebRequest.Method = "GET";
                                                               idpWebRequest.ProtocolVersion = HttpVersion.Version11;
                                                               idpWebRequest.ContentType = "text/html";
                                                               idpWebRequest.ContentLength = 0;
                                                               idpWebRequest.KeepAlive = false;
                                                               idpWebRequest.AllowAutoRedirect = false;
                                                               idpWebRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                                                               idpWebRequest.Credentials = credentials;

                                                               TraceTopics.Session.verbose("Sending HTTP GET request to Identity Provider at '{}' with credentials type: '{}'", idpEndpoint, credentialsType);
                                                           };

            // Caller must handle status codes and headers.
            return MakeHttpRequest(idpEndpoint, prepareWebRequest);
        }

        /// <summary>
        /// Submits the HTTP redirect to the SAML requester.
        /// </summary>
        /// <param name="redirectLocation">The redirect location.</param>
        /// <returns>The STS token returned from the service provider.</returns>
        private SecureString SubmitHttpRedirectToSamlRequester(string redirectLocation)
        {
            Action<HttpWebRequest> prepareWebRequest = spWebRequest =>
                                                           {
                                                               spWebRequest.Method = "GET";
                                                               spWebRequest.ProtocolVersion = HttpVersion.Version11;
                                                               spWebRequest.ContentType = "text/html";
                                                               spWebRequest.ContentLength = 0;
                                                               spWebRequest.KeepAlive = false;
                                                               spWebRequest.AllowAutoRedirect = false;
                                                               TraceTopics.Session.verbose("Sending HTTP GET request to SAML Requester: {}", redirectLocation);
                                                           };

            try
            {
                // Send the request and wait for a response.
                using (HttpWebResponse response = MakeHttpRequest(redirectLocation, prepareWebRequest))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The token is read from the StsTokenHeader header; any status other than
                        // 200 gives null.
                        return response.Headers.Get(StsTokenHeader).ConvertToSecureString();
                    }

                    // Redirects (Not Supported)
                    // Unauthorized (Not Supported)
                    TraceTopics.Session.error("Service Provider replied with an invalid status code: '{}'. HTTP Body: '{}'", 
                                                response.StatusCode, GetResponseString(response));
                    return null;
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Caught exception during the final connection to the SAML Requester at '{}'.", redirectLocation);
                throw;
            }
        }
        #endregion

        #region Abstract Member Implementation
        public override void Abort()
        {
            // Nothing to do here:
            // This class does not require any control over any
            // running requests upon aborting.
        }
        #endregion
    }
}
