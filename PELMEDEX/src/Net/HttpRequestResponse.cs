/*
 * Fetches an HTTP resource and returns its body as a string, handing the building and sending of
 * requests to HttpBase. Constructors and properties store the URI, request text, credentials,
 * proxy, authentication model and SSL setting in fields. GetResponse builds an HttpBase from those
 * fields, sets a certificate check, sends the request and reads the body. If the server answers
 * 401 Unauthorized, NegotiateWithCookie gets a redirect URL and cookie from HttpBase and returns
 * the final response from that URL, or from the original URI if none is found.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Specialized;

namespace PELMEDEX.Net
{
    public class HttpRequestResponse
    {
        private string _Uri;
        private string _Request;
        private string _UserPwd;
        private string _UserName;
        /// <summary>
        /// Starts as an empty string, not null, so HttpBase gets an empty string when no proxy is
        /// set.
        /// </summary>
        private string _ProxyServer = String.Empty;

        private bool _BypassSsl;
        private int _ProxyPort;
        /// <summary>
        /// Passed unchanged to every CreateWebRequest and GetFinalResponse call.
        /// </summary>
        private bool _UseNetworkCredentials = true;

        private HttpBase _BaseHttp;
        /// <summary>
        /// Keeps the enum's default until a 401 negotiation sets it to POST, and stays POST for
        /// later calls on the same instance.
        /// </summary>
        private HttpRequestType _RequestType;
        /// <summary>
        /// Digest unless a constructor supplies another model.
        /// </summary>
        private HttpAuthenticationModel _AuthModel = HttpAuthenticationModel.Digest;

        #region Properties

        public string HttpUserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string HttpUserPassword
        {
            set { _UserPwd = value; }
            get { return _UserPwd; }
        }

        public string ProxyServer
        {
            set { _ProxyServer = value; }
            get { return _ProxyServer; }
        }

        public int ProxyPort
        {
            set { _ProxyPort = value; }
            get { return _ProxyPort; }
        }

        public bool BypassSSLErrors
        {
            get { return _BypassSsl; }
            set { _BypassSsl = value; }
        }

        public bool UseNetworkCredentials
        {
            set { _UseNetworkCredentials = value; }
            get { return _UseNetworkCredentials; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Each constructor sets only the fields it takes; the others keep their defaults: no
        /// request text, SSL bypass off, Digest.
        /// </summary>
        public HttpRequestResponse(string uri)
        {
            _Uri = uri;
        }

        public HttpRequestResponse(string request, string uri)
        {
            _Request = request;
            _Uri = uri;
        }

        public HttpRequestResponse(string uri, bool bypassSsl)
        {
            _Uri = uri;
            _BypassSsl = bypassSsl;
        }

        public HttpRequestResponse(string request, string uri, bool bypassSsl)
        {
            _Request = request;
            _Uri = uri;
            _BypassSsl = bypassSsl;
        }

        public HttpRequestResponse(string uri, HttpAuthenticationModel authModel)
        {
            _Uri = uri;
            _AuthModel = authModel;
        }

        public HttpRequestResponse(string request, string uri, HttpAuthenticationModel authModel)
        {
            _Request = request;
            _Uri = uri;
            _AuthModel = authModel;
        }

        public HttpRequestResponse(string uri, HttpAuthenticationModel authModel, bool bypassSsl)
        {
            _Uri = uri;
            _AuthModel = authModel;
            _BypassSsl = bypassSsl;
        }

        public HttpRequestResponse(string request, string uri, HttpAuthenticationModel authModel, bool bypassSsl)
        {
            _Request = request;
            _Uri = uri;
            _AuthModel = authModel;
            _BypassSsl = bypassSsl;
        }
        #endregion
        #region Methods

        public string GetResponse()
        {
            var cookie = String.Empty;
            var result = String.Empty;
            HttpWebResponse response = null;
            // Passed to CreateWebRequest empty; nothing here adds to it.
            var postData = new NameValueCollection();

            // A new HttpBase on every call, so property changes since the last call take effect.
            _BaseHttp = new HttpBase(_UserName, _UserPwd, _ProxyServer, _ProxyPort, _Request);

            try
            {
                //If not set, your requests may fail with transport level exceptions
                _BaseHttp.ServerCertificateValidationCallback = delegate(object theSender,X509Certificate certificate,X509Chain chain,SslPolicyErrors sslPolicyErrors)
                    {
                        // Accepts a certificate with no policy errors, or any certificate at all
                        // when BypassSSLErrors is true.
                        return _BypassSsl || sslPolicyErrors == SslPolicyErrors.None;
                    };

                var req = _BaseHttp.CreateWebRequest(_Uri, postData, _RequestType, _AuthModel, _UseNetworkCredentials);
                response = (HttpWebResponse)req.GetResponse();
                // Decodes the body as code page 1252 whatever charset the response declares.
                var encoding = Encoding.GetEncoding(1252);
                var streamReader = new StreamReader(response.GetResponseStream(), encoding);

                result = streamReader.ReadToEnd();

                streamReader.Close();
                response.Close();
            }
            catch (WebException ex)
            {
                // Only a 401 that carries a response starts negotiation; any other WebException,
                // including one with no response, is rethrown with its original stack.
                var r = ex.Response as HttpWebResponse;
                if (r != null && r.StatusCode == HttpStatusCode.Unauthorized)
                {
                    result = NegotiateWithCookie(r, ref cookie);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Drops the HttpBase after each call, so NegotiateWithCookie can only work while
                // GetResponse is running.
                _BaseHttp = null;
            }

            return result;
        }

        /// <summary>
        /// Needs _BaseHttp to be set, which holds only inside GetResponse; the cookie filled in by
        /// GetRedirectURL is passed on to GetFinalResponse.
        /// </summary>
        internal string NegotiateWithCookie(HttpWebResponse initialResponse, ref string cookie)
        {
            //attempt to retrieve the redirect url to get the appropriate challenge
            var challengeUrl = _BaseHttp.GetRedirectURL(initialResponse, ref cookie);

            //if we are unable to retrieve the url from the initial response, then assume we have been provided the url
            challengeUrl = challengeUrl.Trim();
            // For example, if GetRedirectURL returns "  ", trimming leaves "", so the request goes
            // to the URI given to the constructor.
            if (challengeUrl.Length == 0)
            {
                challengeUrl = _Uri;
            }

            _RequestType = HttpRequestType.POST;
            return _BaseHttp.GetFinalResponse(challengeUrl, cookie, _RequestType, _AuthModel, _UseNetworkCredentials);
        }

        #endregion
    }
}
