/*
 * Builds and sends HTTP requests for one set of user, password, proxy and request-body settings,
 * and returns the response text. GetFinalResponse creates a request through the private
 * CreateWebRequest and reads it. On a 401 without network credentials, it takes the
 * WWW-Authenticate challenge and cookie from the error response and sends one more request
 * carrying an Authorization header. GetRedirectURL lets a caller follow a Location header while
 * carrying the cookie forward. The Digest helpers parse the challenge into fields and hash them,
 * using a nonce counter that persists across calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;

namespace PELMEDEX.Net
{
    /// <summary>
    /// Builds the web requests of <see cref="HttpRequestResponse"/>: proxy, body and Basic or Digest
    /// authentication. With network credentials the framework answers the server's challenge;
    /// without them the Authorization header is written here.
    /// </summary>
    public class HttpBase
    {
        private readonly string _UserName;
        private readonly string _Password;
        private readonly string _ProxyServer;
        private readonly int _ProxyPort;
        private readonly string _Request;
        /// <summary>
        /// Counts Digest answers that use qop. It is never reset, so each later header from this
        /// instance carries the next value.
        /// </summary>
        private int _NonceCount;

        /// <summary>
        /// Checks the server certificate of each request made here, in place of the process-wide check.
        /// </summary>
        internal RemoteCertificateValidationCallback ServerCertificateValidationCallback { get; set; }

        public HttpBase(string userName, string password, string proxyServer, int proxyPort, string request)
        {
            // Nulls become empty strings so the Length checks below need no null tests. The
            // request text is kept as given, and WriteBody turns a null into empty text.
            _UserName = userName ?? String.Empty;
            _Password = password ?? String.Empty;
            _ProxyServer = proxyServer ?? String.Empty;
            _ProxyPort = proxyPort;
            _Request = request;
        }

        /// <summary>
        /// Creates the request; a POST sends the form fields of postData or, when there are none,
        /// the request text given to the constructor.
        /// </summary>
        public HttpWebRequest CreateWebRequest(string uri, NameValueCollection postData, HttpRequestType requestType, HttpAuthenticationModel authModel, bool useNetworkCredentials)
        {
            // Passes no cookie and no challenge, so only the credential path or the up-front Basic
            // header can apply.
            return CreateWebRequest(uri, postData, requestType, authModel, useNetworkCredentials, null, null);
        }

        /// <summary>
        /// The cookie and the answer to a challenge go in before the body, since the headers are
        /// sent when the body is written.
        /// </summary>
        private HttpWebRequest CreateWebRequest(string uri, NameValueCollection postData, HttpRequestType requestType, HttpAuthenticationModel authModel, bool useNetworkCredentials, string cookie, string challenge)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            // The enum name becomes the HTTP verb, so POST gives "POST".
            request.Method = requestType.ToString();
            request.ServerCertificateValidationCallback = ServerCertificateValidationCallback;

            if (_ProxyServer.Length > 0)
            {
                request.Proxy = new WebProxy(_ProxyServer, _ProxyPort);
            }

            // Network credentials take precedence over any challenge or Basic header. With no user
            // name, the process's default credentials are used.
            if (useNetworkCredentials)
            {
                if (_UserName.Length > 0)
                {
                    var credentials = new CredentialCache();
                    // The auth model's enum name is registered as the scheme, so the framework
                    // answers only challenges of that scheme for this address.
                    credentials.Add(new Uri(uri), authModel.ToString(), new NetworkCredential(_UserName, _Password));
                    request.Credentials = credentials;
                }
                else
                {
                    request.UseDefaultCredentials = true;
                }
            }
            else if (challenge != null)
            {
                // A non-null challenge comes only from the retry in GetFinalResponse. It may be
                // empty, and an empty one makes the Digest path throw.
                request.Headers[HttpRequestHeader.Authorization] = authModel == HttpAuthenticationModel.Digest
                    ? GetDigestAuthorization(challenge, request.Method, request.RequestUri.PathAndQuery)
                    : GetBasicAuthorization();
            }
            else if (authModel == HttpAuthenticationModel.Basic && _UserName.Length > 0)
            {
                // Basic needs no challenge, so it is sent with the first request.
                request.Headers[HttpRequestHeader.Authorization] = GetBasicAuthorization();
            }

            if (!String.IsNullOrEmpty(cookie))
            {
                request.Headers[HttpRequestHeader.Cookie] = cookie;
            }

            // Only POST gets a body; other verbs ignore both postData and the stored request text.
            if (requestType == HttpRequestType.POST)
            {
                WriteBody(request, postData);
            }

            return request;
        }

        /// <summary>
        /// Returns the address that the response redirects to (empty when it names none) and takes
        /// the cookie that the response sets.
        /// </summary>
        public string GetRedirectURL(HttpWebResponse response, ref string cookie)
        {
            Guard.ArgumentNotNull(response, "response");

            string setCookie = response.Headers[HttpResponseHeader.SetCookie];
            // For "id=42; Path=/" the cookie becomes "id=42". With no Set-Cookie header, the
            // caller's cookie is left unchanged.
            if (!String.IsNullOrEmpty(setCookie))
            {
                // Only the name=value part of the cookie goes back to the server.
                cookie = setCookie.Split(';')[0].Trim();
            }

            string location = response.Headers[HttpResponseHeader.Location];
            if (String.IsNullOrEmpty(location))
            {
                return String.Empty;
            }

            return new Uri(response.ResponseUri, location).ToString();
        }

        /// <summary>
        /// Sends the request with the cookie and returns the response text. Without network
        /// credentials a 401 challenge is answered once with a Basic or Digest Authorization header.
        /// </summary>
        public string GetFinalResponse(string url, string cookie, HttpRequestType requestType, HttpAuthenticationModel authModel, bool useNetworkCredentials)
        {
            // Passing an empty form collection means a POST here sends the request text from the
            // constructor.
            HttpWebRequest request = CreateWebRequest(url, new NameValueCollection(), requestType, authModel, useNetworkCredentials, cookie, null);

            try
            {
                return ReadResponse(request);
            }
            catch (WebException ex)
            {
                var challengeResponse = ex.Response as HttpWebResponse;
                // Only a 401 without network credentials is retried. Other failures, including
                // those with no response, propagate unchanged.
                if (useNetworkCredentials || challengeResponse == null || challengeResponse.StatusCode != HttpStatusCode.Unauthorized)
                {
                    throw;
                }

                string challenge = challengeResponse.Headers[HttpResponseHeader.WwwAuthenticate];
                // Called only to pick up a cookie the 401 may set; the redirect address it returns
                // is ignored. Closing the response frees the connection before the retry.
                GetRedirectURL(challengeResponse, ref cookie);
                challengeResponse.Close();

                // The retry sits outside the try, so a second failure, such as another 401,
                // reaches the caller. An absent challenge becomes empty so the challenge branch is
                // still taken.
                return ReadResponse(CreateWebRequest(url, new NameValueCollection(), requestType, authModel, false, cookie, challenge ?? String.Empty));
            }
        }

        private string GetBasicAuthorization()
        {
            // For user "a" and password "b" this gives "Basic YTpi", the Base64 of "a:b".
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_UserName + ":" + _Password));
        }

        /// <summary>
        /// Answers a Digest challenge (RFC 2617, MD5, with qop "auth" when the server offers it).
        /// </summary>
        private string GetDigestAuthorization(string challenge, string method, string digestUri)
        {
            if (challenge == null || !challenge.TrimStart().StartsWith("Digest", StringComparison.OrdinalIgnoreCase))
            {
                throw new WebException("The server did not send a Digest challenge.");
            }

            // The scheme word is stripped so that only the comma-separated fields are parsed. A
            // missing field comes back null and concatenates as empty text.
            Dictionary<string, string> fields = ParseChallenge(challenge.TrimStart().Substring("Digest".Length));
            string realm = GetField(fields, "realm");
            string nonce = GetField(fields, "nonce");
            string opaque = GetField(fields, "opaque");
            string qop = GetField(fields, "qop");

            string ha1 = Md5Hex(_UserName + ":" + realm + ":" + _Password);
            string ha2 = Md5Hex(method + ":" + digestUri);

            var header = new StringBuilder();
            header.AppendFormat("Digest username=\"{0}\", realm=\"{1}\", nonce=\"{2}\", uri=\"{3}\"", _UserName, realm, nonce, digestUri);

            // A qop of "auth,auth-int" selects auth. "auth-int" alone does not, and the header
            // then falls back to the form without nc and cnonce.
            bool useQop = qop != null && Array.Exists(qop.Split(','), q => q.Trim() == "auth");
            if (useQop)
            {
                // The counter is formatted as eight lowercase hex digits: the first use gives
                // "00000001" and the 255th gives "000000ff".
                string nc = (++_NonceCount).ToString("x8");
                string cnonce = Guid.NewGuid().ToString("N");
                string response = Md5Hex(ha1 + ":" + nonce + ":" + nc + ":" + cnonce + ":auth:" + ha2);
                header.AppendFormat(", qop=auth, nc={0}, cnonce=\"{1}\", response=\"{2}\"", nc, cnonce, response);
            }
            else
            {
                header.AppendFormat(", response=\"{0}\"", Md5Hex(ha1 + ":" + nonce + ":" + ha2));
            }

            if (opaque != null)
            {
                header.AppendFormat(", opaque=\"{0}\"", opaque);
            }

            header.Append(", algorithm=MD5");
            return header.ToString();
        }

        private static Dictionary<string, string> ParseChallenge(string fieldsText)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            // Each pass skips separators, reads a name up to '=', then reads a quoted or bare
            // value. For realm="x", qop=auth this stores realm → x and qop → auth. An unclosed
            // quote takes the rest of the text, and text with no further '=' ends the loop. A
            // repeated name overwrites the earlier value, and lookups ignore case.
            while (i < fieldsText.Length)
            {
                while (i < fieldsText.Length && (fieldsText[i] == ',' || Char.IsWhiteSpace(fieldsText[i])))
                    i++;

                int equals = fieldsText.IndexOf('=', i);
                if (equals < 0)
                    break;

                string name = fieldsText.Substring(i, equals - i).Trim();
                i = equals + 1;

                string value;
                if (i < fieldsText.Length && fieldsText[i] == '"')
                {
                    int close = fieldsText.IndexOf('"', i + 1);
                    if (close < 0)
                        close = fieldsText.Length;
                    value = fieldsText.Substring(i + 1, close - i - 1);
                    i = close + 1;
                }
                else
                {
                    int comma = fieldsText.IndexOf(',', i);
                    if (comma < 0)
                        comma = fieldsText.Length;
                    value = fieldsText.Substring(i, comma - i).Trim();
                    // i is left on the comma, which the skip at the top of the loop then consumes.
                    i = comma;
                }

                fields[name] = value;
            }

            return fields;
        }

        private static string GetField(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static string Md5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32
                // characters.
                var hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        private void WriteBody(HttpWebRequest request, NameValueCollection postData)
        {
            string body;
            // Fields are URL-encoded: key "a b" with value "1&2" becomes "a%20b=1%262", and a null
            // value gives "key=".
            if (postData != null && postData.Count > 0)
            {
                var form = new StringBuilder();
                foreach (string key in postData.AllKeys)
                {
                    if (form.Length > 0)
                        form.Append('&');
                    form.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(postData[key] ?? String.Empty));
                }
                body = form.ToString();
                request.ContentType = "application/x-www-form-urlencoded";
            }
            else
            {
                body = _Request ?? String.Empty;
                request.ContentType = "text/xml";
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            // ContentLength counts UTF-8 bytes, not characters, and must be set before the request
            // stream is opened.
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            // The body is decoded with code page 1252 whatever charset the response declares.
            // Disposing the response also releases its connection.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(1252)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
