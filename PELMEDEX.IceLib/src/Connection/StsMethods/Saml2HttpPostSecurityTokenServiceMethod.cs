using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Security;
using System.Text;
using System.Xml;

using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;

using StringUtilities = PELMEDEX.StringUtilities;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
    /// <summary>
    /// Drives a SAML 2.0 sign-in over the HTTP POST binding: fetch the requester's form, post its
    /// SAMLRequest to the identity provider, then post the returned SAMLResponse back to the
    /// service provider and read the token from a response header.
    /// </summary>
    internal class Saml2HttpPostSecurityTokenServiceMethod : SamlSecurityTokenServiceMethodBase
    {
        #region Private Constants

        private const string _IdentityProviderTag = "IdentityProvider";

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Saml2HttpPostSecurityTokenServiceMethod"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public Saml2HttpPostSecurityTokenServiceMethod(SecurityTokenServiceMethodContext context)
            : base(context)
        {
        }

        #endregion

        #region ISecurityTokenServiceMethod Implementation

        /// <summary>
        /// Attempts to authenticate to the sts.
        /// </summary>
        /// <param name="stsToken">The sts token.</param>
        /// <param name="error">The error.</param>
        /// <returns>True on successful authentication, false otherwise.</returns>
        public override bool Authenticate(out SecureString stsToken, out string error)
        {
            stsToken = null;

            // When an IdentityProvider parameter is configured it is appended as the only query
            // string, so the configured endpoint must not already carry a query.
            string samlRequesterEndpointUri = GetSamlRequesterEndpointUri();
            TraceTopics.Session.verbose("Attempting authentication with Service Provider: {}", samlRequesterEndpointUri);

            // 1. Connect to the resource on the SAML Requester using Basic/Digest/Negotiate/NTLM Authentication.
            string responseXhtml = AccessResourceOnSamlRequester(samlRequesterEndpointUri);

            // 2. The server will respond with an XHTML page with one post.  The 'action' attribute of 
            //    the form is the URL to which the request will be posted. Within the form will be a 
            //    SAMLRequest element.
            SamlRequestValues samlRequestValues;
            // The null check is kept alongside the return value so that a true result with no
            // values still fails here.
            if (!ExtractFieldsFromSamlRequesterResponseXhtml(responseXhtml, out samlRequestValues) || samlRequestValues == null)
            {
                error = "No SAMLRequest specified by the SAML Requester: " + samlRequesterEndpointUri;
                return false;
            }
            
            // the action of this xhtml page is the identity provider endpoint
            string idpEndpoint = samlRequestValues.IdentityProviderEndpoint;
            
            if (string.IsNullOrEmpty(idpEndpoint))
            {
                error = "No Identity Provider endpoint was specified by the SAML Requester: " + samlRequesterEndpointUri;
                return false;
            }
            if (string.IsNullOrEmpty(samlRequestValues.SamlRequest))
            {
                error = "No SAMLRequest specified by the SAML Requester: " + samlRequesterEndpointUri;
                return false;
            }
            
            // 3. Create the SAMLRequest message, base-64 encode it, URL encode it and post it to the Identity
            //    Provider. This will occur in a loop and set the authentication status because
            //    successive calls will be required to negotiate and satisfy the authentication
            //    requirements of the identity provider.

            SamlResponseValues spPostInfo;
            // Credentials and the choice of authentication type are negotiated inside this call,
            // which may prompt the user; on false it has already set error.
            if (!PerformAuthentication(samlRequestValues, samlRequesterEndpointUri, out spPostInfo, out error))
            {
                return false;
            }
            
            if (spPostInfo == null)
            {
                error = "No SAMLResponse specified by the Identity Provider: " + idpEndpoint;
                return false;
            }
            if (string.IsNullOrEmpty(spPostInfo.ServiceProviderEndpoint))
            {
                error = "No SAML Requester post-back endpoint was specified by the Identity Provider: " + idpEndpoint;
                return false;
            }
            if (string.IsNullOrEmpty(spPostInfo.SamlResponse))
            {
                error = "No SAMLResponse specified by the Identity Provider: " + idpEndpoint;
                return false;
            }

            // 4. Submit the HTTP POST to the service provider, and receive the STS token in the Server header
            stsToken = SubmitHttpPostToSamlRequester(spPostInfo, idpEndpoint);

            // An empty token is treated like a missing header, so an empty header value never
            // counts as success.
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
        /// <returns>The XHTML page returned from the server.</returns>
        private string AccessResourceOnSamlRequester(string samlRequesterEndpointUri)
        {
            // The request is built inside a callback so that MakeHttpRequest can apply these
            // settings to the request it creates.
            Action<HttpWebRequest> prepareWebRequest = webRequest =>
                                                           {
                                                               webRequest.Method = "GET";
                                                               webRequest.ProtocolVersion = HttpVersion.Version11;
                                                               webRequest.ContentType = "text/html";
                                                               webRequest.ContentLength = 0;
                                                               webRequest.KeepAlive = false;
                                                               TraceTopics.Session.verbose("Sending HTTP GET request to SAML Requester: {}", samlRequesterEndpointUri);
                                                           };

            try
            {
                // Send the request and wait for a response.
                using (HttpWebResponse response = MakeHttpRequest(samlRequesterEndpointUri, prepareWebRequest))
                {
                    return GetResponseString(response);
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Caught exception during the intial connection to the SAML Requester at '{}'.", samlRequesterEndpointUri);
                // The exception is rethrown after tracing, so Authenticate propagates it and does
                // not turn it into an error string.
                throw;
            }
        }

        /// <summary>
        /// Extracts the fields from SAML requester response XHTML.
        /// </summary>
        /// <param name="responseXhtml">The response XHTML.</param>
        /// <param name="samlRequestValues">The saml request values.</param>
        /// <returns>
        /// True if the fields were successfully extracted, false otherwise.
        /// </returns>
        private static bool ExtractFieldsFromSamlRequesterResponseXhtml(string responseXhtml, out SamlRequestValues samlRequestValues)
        {
            string actionTarget;
            string data;
            string relayState;
            if (ExtractFieldsFromXhtml(responseXhtml, "SAMLRequest", out actionTarget, out data, out relayState))
            {
                samlRequestValues = new SamlRequestValues
                                        {
                                            IdentityProviderEndpoint = actionTarget, 
                                            SamlRequest = data,
                                            RelayState = relayState
                                        };
                return true;
            }

            TraceTopics.Session.error("Unable to extract fields for SAMLRequest from XHTML:\n{}", I3Trace.obfuscated(), responseXhtml);
            samlRequestValues = null;
            return false;
        }

        /// <summary>
        /// Performs the authentication.
        /// </summary>
        /// <param name="samlRequestValues"> The saml request values.</param>
        /// <param name="spEndpoint">The service provider endpoint uri.</param>
        /// <param name="samlResponseValues">The saml response values.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        private bool PerformAuthentication(SamlRequestValues samlRequestValues, string spEndpoint, out SamlResponseValues samlResponseValues, out string error)
        {
            samlResponseValues = null;
            
            var idpEndpoint = samlRequestValues.IdentityProviderEndpoint;

            var authenticationFields = Context.ProviderContext.AuthenticationFields;

            // Types are recorded only after a response arrives, so a type whose request threw is
            // never marked as tried; any exception ends the loop anyway.
            var triedAuthTypes = new HashSet<AuthenticationType>();
            var authType = GetInitialAuthType(authenticationFields);

            bool cancelled;
            while (true) // looping until we break out.
            {
                try
                {
                    var credentials = GetCredentials(idpEndpoint, authType, out cancelled);
                    if (cancelled)
                    {
                        error = "User cancelled the request for credentials.";
                        return false;
                    }
                    
                    using (HttpWebResponse response = SubmitHttpPostToSamlResponder(samlRequestValues, spEndpoint, credentials, authType))
                    {
                        // Tried this auth type.
                        triedAuthTypes.Add(authType);
                        
                        int statusCode = (int) response.StatusCode;

                        TraceTopics.Session.verbose("Identity Provider at '{}' responded with status code '{}'.", idpEndpoint, statusCode);

                        // Any 2xx counts as success; the body must then hold a form carrying
                        // SAMLResponse.
                        if (200 <= statusCode && statusCode < 300)
                        {
                            var responseXhtmlDocument = GetResponseString(response);
                            if (ExtractFieldsFromSamlResponderResponseXhtml(responseXhtmlDocument, out samlResponseValues))
                            {
                                error = null;
                                return true;
                            }
                            
                            error = "Identity Provider replied with an invalid SAML Response.";
                            return false;
                        }

                        // Redirects (Not Supported)
                        // Should be no redirect during a post.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Service return the list of available authentication types.
                            // Determine if there is an untried type that is available.
                            var authTypes = response.Headers.GetValues("WWW-Authenticate");
                            if (authTypes == null || authTypes.Length == 0)
                            {
                                // No authentication type available from the service.
                                TraceTopics.Session.warning("Identity Provider at '{}' replied with Unauthorized but did not provide a WWW-Authenticate header. Not continuing.", idpEndpoint);
                                error = "Identity Provider replied with Unauthorized but did not provide a WWW-Authenticate header.";
                                return false;
                            }

                            // The header values are the schemes the provider offers; None means
                            // none of them is both untried and usable with the configured fields.
                            authType = GetNextAuthTypeAttempt(authTypes, authType, triedAuthTypes, authenticationFields);
                            if (authType == AuthenticationType.None)
                            {
                                // No authentication type available to the user.
                                error = "Unable to find suitable authentication method for Identity Provider";
                                return false;
                            }

                            // A type that is new is tried on the next pass; a type already tried
                            // and rejected again points to bad credentials.
                            if (!triedAuthTypes.Contains(authType))
                            {
                                // Retry with the new auth type.
                                TraceTopics.Session.verbose("Identity Provider at '{}' responded with WWW-Authenticate '{}'. Retrying with '{}'", idpEndpoint, string.Join(",", authTypes), authType);
                                continue;
                            }
                            else
                            {
                                // The type was tried.
                                TraceTopics.Session.verbose("Identity Provider at '{}' requires '{}' authentication but rejected a connection that was using '{}'. This is most commonly caused by invalid credentials.", idpEndpoint, authType, authType);
                                
                                // A reprompt clears the tried set, so every offered type can be
                                // tried again with the new credentials; declining ends the loop.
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
                            TraceTopics.Session.warning("Identity Provider at '{}' replied with unsupported status code '{}'. Not continuing.", idpEndpoint, statusCode);
                            error = "Identity Provider replied with unsupported status code.";
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "Caught exception when connecting to the Identity Provider at '{}'. Not continuing.", idpEndpoint);
                    error = "Exception occured while authenticating with the Identity Provider.";
                    return false;
                }
            } // while (true)
        }

        /// <summary>
        /// Submits the HTTP post to SAML responder.
        /// </summary>
        /// <param name="samlRequestValues">The saml request values.</param>
        /// <param name="spEndpoint">The sp endpoint.</param>
        /// <param name="credentials">The credentials.</param>
        /// <param name="credentialsType">Type of the credentials.</param>
        /// <returns></returns>
        private HttpWebResponse SubmitHttpPostToSamlResponder(SamlRequestValues samlRequestValues, string spEndpoint, ICredentials credentials, AuthenticationType credentialsType)
        {
            var idpEndpoint = samlRequestValues.IdentityProviderEndpoint;

            var sb = new StringBuilder();
            if (samlRequestValues.RelayState != null)
            {
                // Example: RelayState "x y" and SAMLRequest "abc" give the body
                // "RelayState=x%20y&SAMLRequest=abc".
                sb.AppendFormat("{0}={1}&", "RelayState", Uri.EscapeDataString(samlRequestValues.RelayState));
            }
            sb.AppendFormat("{0}={1}", "SAMLRequest", Uri.EscapeDataString(samlRequestValues.SamlRequest));

            // Create UTF-8 encoding.
            var utf8 = new UTF8Encoding();
            var bytes = utf8.GetBytes(sb.ToString());

            var utf8Base64 = new UTF8Encoding();
            var bytesBase64 = utf8Base64.GetBytes(idpEndpoint);
            // The cookie value carries the UTF-8 bytes of the endpoint URL in base 64, so the
            // cookie holds only characters that are valid in a cookie.
            var idpEndpointInBase64 = Convert.ToBase64String(bytesBase64);

            Action<HttpWebRequest> prepareWebRequest = idpWebRequest =>
                                                           {
                                                               idpWebRequest.Method = "POST";
                                                               idpWebRequest.ProtocolVersion = HttpVersion.Version11;
                                                               idpWebRequest.Referer = spEndpoint;
                                                               idpWebRequest.ContentType = "application/x-www-form-urlencoded";
                                                               // Keep-alive stays on here, unlike the other
                                                               // requests, because the negotiated authentication in
                                                               // the loop may span several round trips on one
                                                               // connection.
                                                               idpWebRequest.KeepAlive = true;
                                                               idpWebRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                                                               // A new cookie container is created for each
                                                               // attempt, so cookies from earlier responses are not
                                                               // sent on the retries.
                                                               idpWebRequest.CookieContainer = new CookieContainer();
                                                               // new Uri throws when the form action is relative or
                                                               // malformed; the caller's catch turns that into an
                                                               // authentication failure.
                                                               idpWebRequest.CookieContainer.Add(new Uri(idpEndpoint), new Cookie("MSISIPSelectionPersistent", idpEndpointInBase64));
                                                               // Turning off Expect: 100-continue makes the body go
                                                               // out with the headers in one step.
                                                               idpWebRequest.ServicePoint.Expect100Continue = false;
                                                               idpWebRequest.Credentials = credentials;

                                                               TraceTopics.Session.verbose("Sending HTTP POST request to Identity Provider at '{}' with credentials type: '{}'", idpEndpoint, credentialsType);
                                                           };

            // The caller owns the returned response and must dispose it.
            return MakeHttpRequest(idpEndpoint, prepareWebRequest, bytes);
        }

        /// <summary>
        /// Extracts the fields from SAML responder response XHTML.
        /// </summary>
        /// <param name="responseXhtmlDocument">The response xhtml document.</param>
        /// <param name="responseValues">The response values.</param>
        /// <returns></returns>
        private static bool ExtractFieldsFromSamlResponderResponseXhtml(string responseXhtmlDocument, out SamlResponseValues responseValues)
        {
            string actionTarget;
            string data;
            string relayState;
            if (ExtractFieldsFromXhtml(responseXhtmlDocument, "SAMLResponse", out actionTarget, out data, out relayState))
            {
                responseValues = new SamlResponseValues { ServiceProviderEndpoint = actionTarget, SamlResponse = data, RelayState = relayState };
                return true;
            }

            TraceTopics.Session.error("Unable to extract fields for SAMLResponse from XHTML:\n{}", I3Trace.obfuscated(), responseXhtmlDocument);
            responseValues = null;
            return false;
        }

        /// <summary>
        /// Submits the HTTP post to the SAML requester.
        /// </summary>
        /// <param name="samlResponseValues">The saml response values.</param>
        /// <param name="idpEndpoint">The identity provider endpoint.</param>
        /// <returns></returns>
        private SecureString SubmitHttpPostToSamlRequester(SamlResponseValues samlResponseValues, string idpEndpoint)
        {
            var spEndpoint = samlResponseValues.ServiceProviderEndpoint;

            var sb = new StringBuilder();
            if (samlResponseValues.RelayState != null)
            {
                sb.AppendFormat("{0}={1}&", "RelayState", Uri.EscapeDataString(samlResponseValues.RelayState));
            }
            sb.AppendFormat("{0}={1}", "SAMLResponse", Uri.EscapeDataString(samlResponseValues.SamlResponse));

            // Create UTF-8 encoding.
            var utf8 = new UTF8Encoding();
            var bytes = utf8.GetBytes(sb.ToString());

            Action<HttpWebRequest> prepareWebRequest = spWebRequest =>
                                                           {
                                                               spWebRequest.Method = "POST";
                                                               spWebRequest.ProtocolVersion = HttpVersion.Version11;
                                                               spWebRequest.Referer = idpEndpoint;
                                                               spWebRequest.ContentType = "application/x-www-form-urlencoded";
                                                               spWebRequest.KeepAlive = false;
                                                               spWebRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                                                               spWebRequest.ServicePoint.Expect100Continue = false;

                                                               TraceTopics.Session.verbose("Sending HTTP POST request to Service Provider: {}", spEndpoint);
                                                           };

            try
            {
                // Send the request and wait for a response.
                using (HttpWebResponse response = MakeHttpRequest(spEndpoint, prepareWebRequest, bytes))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The token is read from the StsTokenHeader header, not from the body.
                        return response.Headers.Get(StsTokenHeader).ConvertToSecureString();
                    }

                    // Redirects (Not Supported)
                    // Unauthorized (Not Supported)
                    TraceTopics.Session.error("Service Provider replied with an invalid status code: '{}'. HTTP Body: '{}'", response.StatusCode, GetResponseString(response));
                    return null;
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Caught exception during the final connection to the SAML Requester at '{}'.", spEndpoint);
                throw;
            }
        }

        #endregion

        #region Fallback Xhtml Parsing

        /// <summary>
        /// Tries to extract the needed information from XHTML. First, this treats
        /// the input as XHTML. If parsing as XHTML fails, text-based indexes are
        /// used to find the form section of the document, and it is tried again.
        /// This has been shown to be necessary because some data, such as SAMLResponses
        /// may contain characters that are not valid in XML (like ^Z), causing the parsing
        /// to fail.
        /// </summary>
        /// <param name="xhtmlDocument">The complete XHTML document.</param>
        /// <param name="dataIdentifier">The name of the attribute used to store the data.</param>
        /// <param name="actionTarget">The form's action target (location to submit).</param>
        /// <param name="data">The value of the data attribute.</param>
        /// <param name="relayState">The optional relay-state.</param>
        /// <returns>True if data was found.</returns>
        private static bool ExtractFieldsFromXhtml(string xhtmlDocument, string dataIdentifier, out string actionTarget, out string data, out string relayState)
        {
            try
            {
                if (ExtractFieldsFromXhtmlStrict(xhtmlDocument, dataIdentifier, out actionTarget, out data, out relayState))
                {
                    return true;
                }

                TraceTopics.Session.warning("XHTML document is not valid XHTML. Falling back to attempt to parse it anyway.");

                var startOfXmlDeclarationIndex = xhtmlDocument.IndexOf("<?xml", StringComparison.OrdinalIgnoreCase);
                if(startOfXmlDeclarationIndex > 0)
                {
                    var xmlOnlyDocument = xhtmlDocument.Substring(startOfXmlDeclarationIndex);
                    if (ExtractFieldsFromXhtmlStrict(xmlOnlyDocument, dataIdentifier, out actionTarget, out data, out relayState))
                    {
                        TraceTopics.Session.note("XHTML was successfully parsed after removing the invalid data before the XML declaration.");
                        return true;
                    }
                }

                var startOfHtmlTagIndex = xhtmlDocument.IndexOf("<html", StringComparison.OrdinalIgnoreCase);
                if(startOfHtmlTagIndex > 0)
                {
                    var htmlOnlyDocument = xhtmlDocument.Substring(startOfHtmlTagIndex);
                    if (ExtractFieldsFromXhtmlStrict(htmlOnlyDocument, dataIdentifier, out actionTarget, out data, out relayState))
                    {
                        TraceTopics.Session.note("XHTML was successfully parsed after removing all data before the <html> start tag.");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves all outputs null and the method returns false.
                TraceTopics.Session.exception(ex, "Exception while trying to extract fields from XHTML.");
            }

            actionTarget = null;
            data = null;
            relayState = null;
            return false;
        }

        /// <summary>
        /// Reads the document as XML and takes fields from form elements. The action is kept only
        /// when the method is POST, case-insensitive. For every form, input names and values are
        /// collected until the end of the document, not the end of that form, so a later form
        /// overwrites the earlier outputs.
        /// </summary>
        private static bool ExtractFieldsFromXhtmlStrict(string xhtmlDocument, string dataIdentifier, out string actionTarget, out string data, out string relayState)
        {
            actionTarget = null;
            data = null;
            relayState = null;
            bool dataFound = false;

            try
            {
                using (var reader = new StringReader(xhtmlDocument))
                {
                    // DTDs are allowed because XHTML pages often declare a doctype; a null
                    // resolver keeps the parser from fetching any external DTD or entity.
                    var settings = new XmlReaderSettings { ProhibitDtd = false, XmlResolver = null };
                    using (var xmlReader = XmlReader.Create(reader, settings))
                    {
                        xmlReader.MoveToContent();

                        while (xmlReader.Read())
                        {
                            if (xmlReader.NodeType == XmlNodeType.Element
                                && string.Equals(xmlReader.Name, "form", StringComparison.OrdinalIgnoreCase))
                            {
                                // parse the form attributes
                                if (xmlReader.MoveToFirstAttribute())
                                {
                                    string methodValue = null;
                                    string actionValue = null;
                                    do
                                    {
                                        if (string.Equals(xmlReader.Name, "method", StringComparison.OrdinalIgnoreCase))
                                        {
                                            methodValue = xmlReader.Value;
                                        }
                                        else if (string.Equals(xmlReader.Name, "action", StringComparison.OrdinalIgnoreCase))
                                        {
                                            actionValue = xmlReader.Value;
                                        }
                                    } while (xmlReader.MoveToNextAttribute());

                                    if (string.Equals(methodValue, "POST", StringComparison.OrdinalIgnoreCase))
                                    {
                                        actionTarget = actionValue;
                                    }
                                }

                                // Read past the method and intervening data, read each input element until we reach
                                // the form end element.
                                var fieldValues = new Dictionary<string, string>();
                                // This inner loop reads to the end of the document, so the outer
                                // loop ends after the first form is handled.
                                while (xmlReader.Read())
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Element
                                        && string.Equals(xmlReader.Name, "input", StringComparison.OrdinalIgnoreCase)
                                        && xmlReader.MoveToFirstAttribute())
                                    {
                                        // An input without a name is stored under an empty key.
                                        var key = string.Empty;
                                        var value = string.Empty;
                                        do
                                        {
                                            if (string.Equals(xmlReader.Name, "name", StringComparison.OrdinalIgnoreCase))
                                            {
                                                key = xmlReader.Value;
                                            }
                                            else if (string.Equals(xmlReader.Name, "value", StringComparison.OrdinalIgnoreCase))
                                            {
                                                value = xmlReader.Value; // Do not unescape data: This is content consumed by a browser.
                                            }
                                        } while (xmlReader.MoveToNextAttribute());
                                        // A repeated input name makes Add throw, which the catch
                                        // below turns into a false result.
                                        fieldValues.Add(key, value);
                                    }
                                }

                                if (fieldValues.TryGetValue(dataIdentifier, out data))
                                {
                                    dataFound = true;
                                }
                                // RelayState stays null when the form has no RelayState input, and
                                // the posts then leave it out of the body.
                                fieldValues.TryGetValue("RelayState", out relayState);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Malformed XML yields false so that the caller can try its text-based fallbacks.
                return false;
            }
            return dataFound;
        }
        #endregion

        #region Override of SamlSecurityTokenServiceMethodBase

        public override void Abort()
        {
            // Nothing to do here:
            // This class does not require any control over any
            // running requests upon aborting.
        }

        #endregion

        // Small collection of credential parameters to a abstract SAML authN request.
        private class SamlRequestValues
        {
            public string IdentityProviderEndpoint { get; set; }
            public string SamlRequest { get; set; }
            public string RelayState { get; set; }
        }

        // Small collection of credential parameters to a abstract SAML authN response.
        private class SamlResponseValues
        {
            public string ServiceProviderEndpoint { get; set; }
            public string SamlResponse { get; set; }
            public string RelayState { get; set; }
        }
    }
}
