using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.Security;

namespace PELMEDEX.IceLib.Connection.StsMethods
{
    /// <summary>
    /// Implementation for the SAML 2.0 EEC Profile of the Advanced Client.
    /// http://docs.oasis-open.org/security/saml/Post2.0/saml-ecp/v2.0/saml-ecp-v2.0.html
    /// </summary>
    /// <example>
    /// The overall communcations are as follows:
    /// 1. Connect to S/P and execute HTTP GET request.
    /// 2. S/P responds with 400 status code and AuthnRequest, IdP location list, and ECP Relay State.
    /// 3. Connect to IdP and execute HTTP POST request with AuthnRequest.
    /// 4. IdP responds with 401 status code and WWW-Authenticate header.
    /// 5. Connect to IdP and execute HTTP POST request with AuthnRequest and credentials.
    /// 6. IdP responds with 200 status code and SAML Response.
    /// 7. Connect to S/P and execute POST with SAML Response.
    /// 8. S/P responds with 200 status code and STS Token in an HTTP header.
    /// </example>
    internal class Saml2EcpSoapSecurityTokenServiceMethod : SamlSecurityTokenServiceMethodBase
    {
        private const string _SubjectAttributeTag = "subject";

        private const string _AuthenticationResultTag = "AuthenticationResult";
        private const string _TokenTag = "Token";

        private const string _MessageIdAttribute = "messageID";
        private const string _IdPLocationAttribute = "Loc";

        private const string _Saml2pPrefix = "saml2p";
        private const string _Saml2pNamespace = "urn:oasis:names:tc:SAML:2.0:protocol";
        private const string _SamlResponseTag = "Response";

        private const string _PaosPrefix = "paos";
        private const string _PaosNamespace = "urn:liberty:paos:2003-08";
        private const string _PaosRequestTag = "Request";
        private const string _PaosResponseTag = "Response";

        private const string _SamlpPrefix = "samlp";
        private const string _SamlpNamespace = "urn:oasis:names:tc:SAML:2.0:protocol";
        private const string _SamlpIdPListTag = "IDPEntry";
    private const string _SamlpAuthnRequestTag = "AuthnRequest";

        private const string _EcpPrefix = "ecp";
        private const string _EcpNamespace = "urn:oasis:names:tc:SAML:2.0:profiles:SSO:ecp";
        private const string _EcpRequestTag = "Request";
        private const string _EcpRelayStateTag = "RelayState";

        private const string _RefToMessageIdAttribute = "refToMessageID";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">SecurityTokenServiceMethodContext</param>
        public Saml2EcpSoapSecurityTokenServiceMethod(SecurityTokenServiceMethodContext context) : base(context)
        {
        }



        /// <summary>
        /// Authenticate the user.
        /// Begin the authentication process with the Service Provider.
        /// Communicate with the Identity Provider(s) as instructed by the Service Provider.
        /// Convey the SAML Response to receive an STS Token.
        /// </summary>
        /// <param name="stsToken">Returns Security Token Service Authentication Token</param>
        /// <param name="error">Returns an error status</param>
        /// <returns>Indiciates success or failure.</returns>
        public override bool Authenticate(out SecureString stsToken, out string error)
        {
            stsToken = null;

            // Connect to the Service Provider - DS1
            var serviceProviderEndpointUri = GetServiceProviderEndpointUri();
            var spResponseString = SendResourceRequestToServiceProvider(serviceProviderEndpointUri);

            // Process the initial response from the Service Provider - DS7
            string ecpRelayStateXml;
            string paosResponseXml;
            string idpEndpoint;
            var authnRequestXml = DetermineIdentityProvider(spResponseString, out ecpRelayStateXml, out paosResponseXml, out idpEndpoint);
            if (string.IsNullOrEmpty(authnRequestXml))
            {
                error = "No <AuthnRequest> specified by the Service Provider: " + serviceProviderEndpointUri;
                return false;
            }
            if (string.IsNullOrEmpty(idpEndpoint))
            {
                error = "No Identity Provider endpoint was specified by the Service Provider: " + serviceProviderEndpointUri;
                return false;
            }

            // Connect to the Identity Provider - PS2
            string authnResponse;
            if (!AuthenticateWithIdentityProvider(authnRequestXml, idpEndpoint, out authnResponse, out error))
            {
                return false;
            }
            if (string.IsNullOrEmpty(authnResponse))
            {
                error = "No Identity Providers were able to authenticate the user.";
                return false;
            }

            // Prepare the SOAP Envelope
            var authnResponseSoapEnvelope = CreateSamlResponseSoapEnvelope(authnResponse, ecpRelayStateXml, paosResponseXml);

            // Connect to the S/P after validating the SAML Response - DS1
            stsToken = ConveySamlResponseToServiceProvider(authnResponseSoapEnvelope, serviceProviderEndpointUri);
            if (stsToken == null || stsToken.Length == 0)
            {
                error = "No STS Token specified by the Service Provider: " + serviceProviderEndpointUri;
                return false;
            }

            error = string.Empty;
            return true;
        }

        private string GetServiceProviderEndpointUri()
        {
            // specify the subject name
            var serviceProviderEndpointUri = ServiceProviderEndpoint;
            string subject;
            if (TryGetServiceProviderParameter(_SubjectAttributeTag, out subject))
            {
                serviceProviderEndpointUri += string.Format("?{0}={1}", _SubjectAttributeTag, Uri.EscapeDataString(subject));
            }

            return serviceProviderEndpointUri;
        }

        /// <summary>
        /// Connect to the Service Provider and request the resource.
        /// </summary>
        /// <param name="serviceProviderEndpointUri">Service Provider connection string</param>
        /// <returns>Http Response</returns>
        private string SendResourceRequestToServiceProvider(string serviceProviderEndpointUri)
        {
            try
            {
                // Prepare the S/P connect requirements
                Action<HttpWebRequest> prepareWebRequest =
                    webRequest =>
                        {
                            // Http Verb
                            webRequest.Method = "GET";

                            // Http Headers
                            webRequest.ProtocolVersion = HttpVersion.Version11;

                            // ECP: 6.1.1 Request for a Resource
            // ECP: clients MUST advertise their supported media types and content 
            // codings using the HTTP transfer coding [Transfer]. 
                            webRequest.Accept = "text/html; application/vnd.paos+xml";

            // ECP: clients MUST add the PAOS HTTP header as described in this profile [PAOS]. Clients MUST request use of the ECP profile by advertising the ECP service.
                            webRequest.Headers.Add("PAOS", "ver='urn:liberty:paos:2003-08'; 'urn:oasis:names:tc:SAML:2.0:profiles:SSO:ecp'");

                            webRequest.KeepAlive = false;

                            TraceTopics.Session.verbose("Sending HTTP PAOS GET request: {}\nto Service Provider: {}", webRequest.Headers, serviceProviderEndpointUri);
                        };

                // Connect to the Service Provider
                using (var spResponse = MakeHttpRequest(serviceProviderEndpointUri, prepareWebRequest))
                {
                    return GetResponseString(spResponse);
                }
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Caught exception during the intial connection to the Service Provider at '{}'.", serviceProviderEndpointUri);
                throw;
            }
        }

        /// <summary>
        /// Parse the HTTP Response from the Service Provider to determine which steps to take next.
        /// </summary>
        /// <param name="spResponseString">HTTP Response from the Service Provider.</param>
        /// <param name="ecpRelayStateXml">Service Provider feedback on where to redirect the browser upon completion.</param>
        /// <param name="paosResponseXml">PAOS Response</param>
        /// <param name="idpEndpoint">URL of the Identity Provider.</param>
        /// <returns></returns>
        private static string DetermineIdentityProvider(string spResponseString,
                                                        out string ecpRelayStateXml,
                                                        out string paosResponseXml,
                                                        out string idpEndpoint)
        {
            // parse the Service Provider's HTTP response data
            var foundAuthnRequest = false;
            ecpRelayStateXml = string.Empty;
            var authnRequestXml = new StringBuilder(); // will get validated next

            paosResponseXml = null;
            idpEndpoint = null;

            using (var spResponseReader = new StringReader(spResponseString))
            {
                var readerSettings = new XmlReaderSettings { ProhibitDtd = true, XmlResolver = null };
                using (var spParser = XmlReader.Create(spResponseReader, readerSettings))
                {
                    using (var authnWriter = CreateXmlWriter(authnRequestXml))
                    {
                        spParser.MoveToContent();
                        if (spParser.NodeType == XmlNodeType.Element)
                        {
                            // capture the first Element Node
                            authnWriter.WriteStartElement(spParser.Prefix, spParser.LocalName, spParser.NamespaceURI);
                            if (spParser.MoveToFirstAttribute())
                            {
                                do
                                {
                                    authnWriter.WriteAttributeString(spParser.Prefix, spParser.LocalName, spParser.NamespaceURI, spParser.Value);
                                }
                                while (spParser.MoveToNextAttribute());
                            }
                        }

                        while (spParser.Read())
                        {
                            if (spParser.NodeType == XmlNodeType.Element)
                            {
                                if (IsElement(spParser, _PaosRequestTag, _PaosNamespace))
                                {
                                    paosResponseXml = CreatePaosResponseXml(spParser);
                                }
                                else if (IsElement(spParser, _EcpRequestTag, _EcpNamespace))
                                {
                                    using (var requestReader = spParser.ReadSubtree())
                                    {
                                        requestReader.MoveToContent();
                                        while (requestReader.Read())
                                        {
                                            if (requestReader.NodeType == XmlNodeType.Element && IsElement(requestReader, _SamlpIdPListTag, _SamlpNamespace))
                                            {
                                                var endpoint = requestReader.GetAttribute(_IdPLocationAttribute);
                                                if (idpEndpoint == null && !string.IsNullOrEmpty(endpoint))
                                                {
                                                    idpEndpoint = endpoint;
                                                }
                                            }
                                        }
                                }
                                }
                                else if (IsElement(spParser, _EcpRelayStateTag, _EcpNamespace))
                                {
                                    ecpRelayStateXml = spParser.ReadOuterXml();
                                }
                                else if (IsElement(spParser, _SamlpAuthnRequestTag, _SamlpNamespace))
                                {
                                    foundAuthnRequest = true;
                                    authnWriter.WriteRaw(spParser.ReadOuterXml());
                    }
                    else
                    {
                    // write the child elements/attributes as is
                    authnWriter.WriteStartElement(spParser.Prefix, spParser.LocalName,
                    spParser. NamespaceURI);
                    if (spParser.MoveToFirstAttribute())
                    {
                    do 
                    {
                    authnWriter.WriteAttributeString(spParser. Prefix, spParser.LocalName, spParser.NamespaceURI, spParser.Value);
                    }
                    while (spParser.MoveToNextAttribute());
                    }
                    }
                                }
                            else if (spParser.NodeType == XmlNodeType.EndElement)
                            {
                                // write the closing of the child element
                                authnWriter.WriteEndElement();
                            }
                        }
                    }
                }
            }

            return foundAuthnRequest ? authnRequestXml.ToString() : null;
        }

        /// <summary>
        /// Creates a PAOS Response from the PAOS Request.
        /// </summary>
        /// <param name="paosRequestReader">XmlReader currently positioned on the PAOS Request element</param>
        /// <returns>Xml fragment representing the PAOS Response.</returns>
        private static string CreatePaosResponseXml(XmlReader paosRequestReader)
        {
            var paosResponseXml = new StringBuilder();
            using (var paosWriter = CreateXmlWriter(paosResponseXml))
            {
                paosWriter.WriteStartElement(_PaosPrefix, _PaosResponseTag, _PaosNamespace);

                // need to move that cursor back to PAOS Request
                if (paosRequestReader.MoveToFirstAttribute())
                {
                    do
                    {
                        var localName = paosRequestReader.LocalName;
                        if (string.Compare(localName, _MessageIdAttribute, StringComparison.Ordinal) == 0)
                        {
                            paosWriter.WriteAttributeString(_RefToMessageIdAttribute, paosRequestReader.Value);
                        }
                        else
                        {
                            var prefix = paosRequestReader.Prefix;
                            var nsUri = paosRequestReader.NamespaceURI;
                            paosWriter.WriteAttributeString(prefix, localName, nsUri, paosRequestReader.Value);
                        }
                    }
                    while (paosRequestReader.MoveToNextAttribute());
                }

                paosRequestReader.MoveToElement();
                paosWriter.WriteRaw(paosRequestReader.ReadInnerXml());
                paosWriter.WriteEndElement();
            }

            return paosResponseXml.ToString();
        }

        /// <summary>
        /// Trust Service Negotiation
        /// </summary>
        /// <param name="idpEndpoint">Identity Provider endpoint to connect to.</param>
        /// <param name="authnRequestXml">AuthnRequest xml received from S/P</param>
        /// <param name="samlResponse">Authentication Response received from Identity Provider</param>
        /// <param name="error">Description of any error that occured</param>
        /// <returns>Indicates success or failure</returns>
        /// <remarks>This method may create this sequence of events:
        /// 1. Connect to IdP without authentication.
        /// 2. If IdP requires authentication, it responds with 401 and authentication type to use.
        /// 3. Connect to IdP with the required authentication type but without the user credentials.
        /// 4. If IdP requires us to know which credentials to pull from the client keychain, it responds with 401 again.
        /// 5. Connect to IdP with the correct authentication type and credentials.
        /// 6. IdP authenticates the user and sends back a 200 status code and the SAML Response.
        /// </remarks>
        private bool AuthenticateWithIdentityProvider(string authnRequestXml,
                                                      string idpEndpoint,
                                                      out string samlResponse,
                                                      out string error)
        {
            samlResponse = null;

            var encoding = new UTF8Encoding();
            var requestBytes = encoding.GetBytes(authnRequestXml);
            
            // ADV-101906: Validate authenticationFields
            // i.e. if specified Authentication type is Negotiate, can't specify username and pw; In this case, just ignore what is in username/pw because we're trying to negotiate to get a token.
            var authenticationFields = Context.ProviderContext.AuthenticationFields;

            // http://msdn.microsoft.com/en-us/library/windows/desktop/aa380494(v=vs.85).aspx
            var attemptedAuthTypes = new System.Collections.Generic.HashSet<AuthenticationType>();
            var credentialsType = GetInitialAuthType(authenticationFields);
            bool isCredentialsCancelled;

            while (true)
            {
                try
                {
                    // determine the credentials to use
                    var credentials = GetCredentials(idpEndpoint, credentialsType, out isCredentialsCancelled);
                    if (isCredentialsCancelled)
                    {
                        error = "User cancelled the request for credentials.";
                        return false;
                    }

                    // connect to the Identity Provider
                    using (var idpResponse = ConnectToIdentityProvider(idpEndpoint, requestBytes, credentials, credentialsType))
                    {
                        attemptedAuthTypes.Add(credentialsType);

                        // Per the exmaple in the spec, the ECP IdP is going to return the following response codes:
                        //  200 if the ECP request was processed successfully and a SAML Response was produced
                        //  400 if the ECP request was invalid in some way
                        //  401 if the ECP client-IdP request did not include the required authentication information
                        //  403 if the ECP IdP authentication or authorization failed
                        //  Others? The spec has a link to SAML Errata for additional examples.
                        var httpStatusCode = (int)idpResponse.StatusCode;
                        TraceTopics.Session.verbose("Identity Provider at '{}' responded with status code '{}'.", idpEndpoint, httpStatusCode);

                    // 200 series
                    if (200 <= httpStatusCode && httpStatusCode < 300)
                    {
                        // expected for the ECP flow to act this way - required by the spec
                        // get the samlp:Response and escape the rest of the processing
                        var idpReply = GetResponseString(idpResponse);
                        string authnResponseXml;
                        if (TryGetSamlResponseString(idpReply, out authnResponseXml))
                        {
                            samlResponse = authnResponseXml;
                            error = null;
                            return true;
                        }

                        error = "Identity Provider replied with an invalid SAML Response.";
                        return false;
                    }

                    // 400 - Bad Request - Unsupported by the SAML ECP IdP.

                    // 401 - Not Authenticated - Try on the next call.
                    if (idpResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // If the Identity Provider needs authentication,
                        // it will include the authentication option(s) the IdP supports.
                        var authOptions = idpResponse.Headers.GetValues("WWW-Authenticate");
                        if (authOptions == null || authOptions.Length == 0)
                        {
                            TraceTopics.Session.warning("Identity Provider at '{}' replied with Unauthorized but did not provide a WWW-Authenticate header. Not continuing.", idpEndpoint);
                            error = "Identity Provider replied with Unauthorized but did not provide a WWW-Authenticate header.";
                            return false;
                        }

                                credentialsType = GetNextAuthTypeAttempt(authOptions, credentialsType, attemptedAuthTypes, authenticationFields);
                        if (credentialsType == AuthenticationType.None)
                        {
                            error = "Unable to find suitable authentication method for Identity Provider";
                            return false;
                        }

                        if (!attemptedAuthTypes.Contains(credentialsType))
                        {
                            TraceTopics.Session.verbose("Identity Provider at '{}' responded with WWW-Authenticate '{}'. Retrying with '{}'", idpEndpoint, string.Join(",", authOptions), credentialsType);
                            continue;
                        }

                        TraceTopics.Session.verbose("Identity Provider at '{}' requires '{}' authentication but rejected a connection that was using '{}'. This is most commonly caused by invalid credentials.", idpEndpoint, credentialsType, credentialsType);
                        
                        // If set to Negotiate, and the current protocol fails, there are no further protocols to attempt.
                        if (TryRepromptForCredentials())
                        {
                            attemptedAuthTypes.Clear();
                            continue;
                        }

                        error = "Authentication failed due to invalid credentials. Not continuing.";
                        return false;
                    }

                    // 403 - Not Authorized - Inform the user.

                    // leftover status code - not sure what happened
                            TraceTopics.Session.warning("Identity Provider at '{}' replied with unsupported status code '{}'. Not continuing.", idpEndpoint, httpStatusCode);
                    error = "Identity Provider replied with unsupported status code.";
                    return false;
                    }
                }

                catch (Exception ex)
                {
                    TraceTopics.Session.exception(ex, "Caught exception when connecting to the Identity Provider at '{}'. Not continuing.", idpEndpoint);
                    error = "Exception occured while authenticating with the Identity Provider.";
                    return false;
                }
            }
        }

        /// <summary>
        /// Wrap the valid SAML Response in order to be recieved by the Service Provider.
        /// </summary>
        /// <param name="idpResponse">The HttpResponse received from the Identity Provider.</param>
        /// <param name="ecpRelayStateXml">ECP Relay State received from the Service Provider.</param>
        /// <param name="paosResponseXml">PAOS Response Xml.</param>
        /// <returns>The embodiement within the SOAP V1.1 Envelope</returns>
        /// <remarks>This is largely based upon the example found in 5.3 of the ECP Spec.</remarks>
        private static string CreateSamlResponseSoapEnvelope(string idpResponse,
                                                             string ecpRelayStateXml,
                                                             string paosResponseXml)
        {
            var soapEnvelope = new StringBuilder();

            using (var soapWriter = CreateXmlWriter(soapEnvelope))
            {
                soapWriter.WriteStartElement("SOAP-ENV", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
                soapWriter.WriteAttributeString("xmlns", _PaosPrefix, null, _PaosNamespace);
                soapWriter.WriteAttributeString("xmlns", _SamlpPrefix, null, _SamlpNamespace);

                soapWriter.WriteStartElement("Header", "http://schemas.xmlsoap.org/soap/envelope/");
                if (!string.IsNullOrEmpty(paosResponseXml))
                {
                    soapWriter.WriteRaw(paosResponseXml);
                }
                if (!string.IsNullOrEmpty(ecpRelayStateXml))
                {
                    soapWriter.WriteRaw(ecpRelayStateXml);
                }
                soapWriter.WriteEndElement(); // header

                soapWriter.WriteStartElement("Body", "http://schemas.xmlsoap.org/soap/envelope/");
                soapWriter.WriteRaw(idpResponse);
                soapWriter.WriteEndElement(); // body

                soapWriter.WriteEndElement(); // envelope
            }

            return soapEnvelope.ToString();
        }

        /// <summary>
        /// Convey the validated SAML Response from the Identity Provider via a POST request to the Service Provider.
        /// </summary>
        /// <param name="authnResponse">SAML Response from the Identity Provider.</param>
        /// <param name="spEndpoint">Service Provider end point that will return our STS Token</param>
        /// <returns>STS Token sent back via an HTTP Header in the response.</returns>
        private SecureString ConveySamlResponseToServiceProvider(string authnResponse, string spEndpoint)
        {
            try
            {
                var encoding = new UTF8Encoding();
                var requestBytes = encoding.GetBytes(authnResponse);

                // Prepare the S/P connect requirements
                Action<HttpWebRequest> prepareWebRequest =
                    spWebRequest =>
                        {
                            // Http Verb
                            spWebRequest.Method = "POST";

                            // Http Headers
                            spWebRequest.ProtocolVersion = HttpVersion.Version11;
                            spWebRequest.ContentType = "text/xml;charset=UTF-8";

                            // ECP: 6.2.2 Client Interaction with the Service Provider
            // If an initial HTTP GET or POST request is answered by a response
            // that does not contain a PAOS header field, then this must be
            // interpreted by the client as an unsupported service response. If the
            // response does not contain a Content-type header field of
            // "application/vnd.paos+xml" then the response must be treated as an
            // unsupported service error. The profile does not describe the client
            // behavior in the face of other errors in the response.
                            spWebRequest.Accept = "text/html; application/vnd.paos+xml";

            // ECP: clients MUST add the PAOS HTTP header as described in this profile [PAOS]. Clients MUST request use of the ECP profile by advertising the ECP service.
                            spWebRequest.Headers.Add("PAOS", "ver='urn:liberty:paos:2003-08'; 'urn:oasis:names:tc:SAML:2.0:profiles:SSO:ecp'");

                            spWebRequest.KeepAlive = false;

                            TraceTopics.Session.verbose("Sending HTTP PAOS POST request: {}\nto Service Provider: {}", spWebRequest.Headers, spEndpoint);
                        };

                // Connect to the Service Provider
                using (var spResponse = MakeHttpRequest(spEndpoint, prepareWebRequest, requestBytes))
                {
                    if (spResponse.StatusCode == HttpStatusCode.OK)
                    {
                        return spResponse.Headers.Get(StsTokenHeader).ConvertToSecureString();
                    }

                    TraceTopics.Session.error("Service Provider replied with an invalid status code: '{}'. HTTP Body: '{}'", spResponse.StatusCode, GetResponseString(spResponse));
                }

                return null;
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex, "Caught exception during the final connection to the Service Provider at '{}'.", spEndpoint);
                throw;
            }
        }

        /// <summary>
        /// Connect to the Identity Provider.
        /// Reference: Section 5.2 in ECP; Using HTTP as the Request-Response Protocol
        /// </summary>
        /// <param name="idpEndpoint">Identity Provider endpoint</param>
        /// <param name="encodedAuthnRequest">Encoded AuthnRequest</param>
        /// <param name="credentials">Use credentials</param>
        /// <param name="credentialsType">Indicates whether to use anonymous credentials or credentials from the user.</param>
        /// <returns>Http Response</returns>
        private HttpWebResponse ConnectToIdentityProvider(string idpEndpoint,
            byte[] encodedAuthnRequest,
            ICredentials credentials,
            AuthenticationType credentialsType)
        {
            // Prepare the IdP connect requirements
            Action<HttpWebRequest> prepareWebRequest =
                idpWebRequest =>
                    {
                        // Http Verb
                        idpWebRequest.Credentials = credentials;
                        idpWebRequest.Method = "POST";

                        // Http Headers
                        idpWebRequest.ProtocolVersion = HttpVersion.Version11;
                        idpWebRequest.ContentType = "text/xml;charset=UTF-8";

                        // ECP: 5.2.2 Message Exchange
            // The initial message exchange follows the SOAP HTTP conventions
            // defined in [SOAPv1.1]. The Content-Type request header field must be
            // text/xml and the SOAPAction HTTP header field must not be empty. The
            // value of the SOAPAction header field is not defined here. 
                        idpWebRequest.Headers.Add("SOAPAction", "http://www.oasis-open.org/committees/security");
                        idpWebRequest.KeepAlive = false;

                        TraceTopics.Session.verbose("Sending HTTP SOAP POST request: '{}'\nto Identity Provider at '{}' with credentials type: '{}'", idpWebRequest.Headers, idpEndpoint, credentialsType);
                    };

            // Connect to the Identity Provider
            return MakeHttpRequest(idpEndpoint, prepareWebRequest, encodedAuthnRequest);
        }

        /// <summary>
        /// Determine whether the HTTP Response has a SAML Response embedded or not.
        /// </summary>
        /// <param name="httpResponse">HTTP response from Identity Provider.</param>
        /// <param name="samlResponseXml">SAML Response XML if one exists in the HttpResponse, otherwise null</param>
        /// <returns>A boolean indicating if the operation was successful or not.</returns>
        private static bool TryGetSamlResponseString(string httpResponse, out string samlResponseXml)
        {
            try
            {
                using (var reader = new StringReader(httpResponse))
                {
                    using (var parser = XmlReader.Create(reader))
                    {
                        parser.MoveToContent();
                        while (parser.Read())
                        {
                            if (parser.NodeType == XmlNodeType.Element && IsElement(parser, _SamlResponseTag, _Saml2pNamespace))
                            {
                                samlResponseXml = parser.ReadOuterXml();
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
                samlResponseXml = null;
                return false;
            }

            samlResponseXml = null;
            return false;
        }

        public override void Abort()
        {
            //do nothing            
        }

        private static bool IsElement(XmlReader xmlReader, string localName, string namespaceUri)
        {
            return (string.Equals(xmlReader.LocalName, localName, StringComparison.Ordinal) && string.Equals(xmlReader.NamespaceURI, namespaceUri, StringComparison.Ordinal));
        }
    }
}
