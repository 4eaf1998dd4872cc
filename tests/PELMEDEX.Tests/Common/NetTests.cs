/*
 * Exercises PELMEDEX.Net over real loopback sockets. It covers rendezvous settings read from the
 * app config, a ServicePublisher found by ServiceLocator, and HttpRequestResponse answering Basic
 * and Digest challenges from a local HttpListener. AskListener runs the listener on a background
 * task while the client runs on the test thread, and IsValidDigest recomputes the digest response
 * the client should have sent. Free ports are found by briefly opening a socket on port 0.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PELMEDEX.Configuration;
using PELMEDEX.Net;
using PELMEDEX.Net.Rendezvous;
using PELMEDEX.Net.Rendezvous.Configuration;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    /// <summary>
    /// Facts in the Timing collection run with parallelization disabled, so no other collection
    /// runs at the same time.
    /// </summary>
    [CollectionDefinition("Timing", DisableParallelization = true)]
    public class TimingCollection { }

    // The locator waits a fixed time for answers, so these tests run when no others do.
    [Collection("Timing")]
    public class NetTests
    {
        [Fact]
        public void RendezvousSettingsComeFromTheAppConfig()
        {
            var settings = RendezvousSettings.GetSettings(ConfigurationSourceFactory.Create());

            // The service name must be defined in the app config with exactly these address, port
            // and guid values.
            ServiceData service = settings.Services.Get("loopbackService");
            Assert.Equal("127.0.0.1", service.Address);
            Assert.Equal(39521, service.Port);
            Assert.Equal(new Guid("5f1c2a9e-7d3b-4c61-9a0e-2b8d4f6e1c30"), service.ServiceGuid);
        }

        [Fact]
        public void LocatorFindsThePublisherOnThisMachine()
        {
            using (var publisher = new ServicePublisher("loopbackService"))
            {
                // The published hashtable is what locators receive back as EndpointProperties.
                publisher.PublishServiceEndpoint(new Hashtable { { "endpoint", "net.tcp://here:1" } });

                // Exactly one response is expected. It must come from the loopback address and
                // carry the published endpoint.
                HostResponse[] responses = ServiceLocator.LocateService("loopbackService", 500);

                Assert.Equal(IPAddress.Loopback, responses.Single().IPAddress);
                Assert.Equal("net.tcp://here:1", responses.Single().EndpointProperties["endpoint"]);

                // A UdpClient on port 0 gets a free port from the system. The port is released at
                // once and given to a second service with a fresh guid.
                var probe = new System.Net.Sockets.UdpClient(0);
                var other = new ServiceData { ServiceGuid = Guid.NewGuid(), Address = "127.0.0.1", Port = ((IPEndPoint)probe.Client.LocalEndPoint).Port };
                probe.Close();
                using (var second = new ServicePublisher(other))
                {
                    second.PublishServiceEndpoint(new Hashtable { { "endpoint", "net.tcp://there:2" } });

                    // With two publishers up, each lookup, whether by name or by ServiceData, must
                    // return only its own service's response.
                    Assert.Equal("net.tcp://here:1", ServiceLocator.LocateService("loopbackService", 500).Single().EndpointProperties["endpoint"]);
                    Assert.Equal("net.tcp://there:2", ServiceLocator.LocateService(other, 500).Single().EndpointProperties["endpoint"]);
                }
            }
        }

        [Fact]
        public void DigestChallengeIsAnsweredWithTheRightResponse()
        {
            // The listener checks the Digest header against user and secret. The client must use
            // the challenge's realm, nonce and qop and echo its opaque value.
            Assert.Equal("welcome", AskListener(HttpAuthenticationModel.Digest, "Digest realm=\"test\", nonce=\"abc123\", qop=\"auth\", opaque=\"xyz\"",
                (auth, method) => IsValidDigest(auth, method, "user", "secret")));
        }

        [Fact]
        public void BasicCredentialsGoWithTheRequest()
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:secret"));
            Assert.Equal("welcome", AskListener(HttpAuthenticationModel.Basic, "Basic realm=\"test\"", (auth, method) => auth == expected));
            // The second call repeats the request with BypassSSLErrors on. It must still succeed
            // and leave the process-wide certificate callback as it was.
            Assert.Equal("welcome", AskListener(HttpAuthenticationModel.Basic, "Basic realm=\"test\"", (auth, method) => auth == expected, true));
        }

        // Answers 401 with the given challenge until a request carries a valid Authorization header.
        // The request leaves the process-wide certificate check as it found it.
        private static string AskListener(HttpAuthenticationModel model, string challenge, Func<string, string, bool> isValid, bool bypassSsl = false)
        {
            // Port 0 lets the system choose a free TCP port. The probe is stopped so HttpListener
            // can take that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string prefix = "http://127.0.0.1:" + port + "/auth/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                var server = Task.Run(() =>
                {
                    // Serves up to four requests. Each request without a valid header gets 401
                    // with the challenge, which gives the client room to retry with credentials.
                    for (int i = 0; i < 4; i++)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        string auth = ctx.Request.Headers["Authorization"];
                        // The request body is read in full before any reply is sent.
                        new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        if (auth != null && isValid(auth, ctx.Request.HttpMethod))
                        {
                            byte[] body = Encoding.ASCII.GetBytes("welcome");
                            ctx.Response.OutputStream.Write(body, 0, body.Length);
                            ctx.Response.Close();
                            return true;
                        }
                        ctx.Response.StatusCode = 401;
                        ctx.Response.AddHeader("WWW-Authenticate", challenge);
                        ctx.Response.Close();
                    }
                    return false;
                });

                // UseNetworkCredentials is false, so the client answers the challenge from
                // HttpUserName and HttpUserPassword.
                var client = new HttpRequestResponse("<ping/>", prefix, model);
                client.HttpUserName = "user";
                client.HttpUserPassword = "secret";
                client.UseNetworkCredentials = false;
                client.BypassSSLErrors = bypassSsl;

                // The callback is captured before the request so the assertion after it can check
                // it was left unchanged.
                var certificateCheck = ServicePointManager.ServerCertificateValidationCallback;
                string result = client.GetResponse();
                Assert.Same(certificateCheck, ServicePointManager.ServerCertificateValidationCallback);
                // The server task must finish within five seconds, having seen a valid header.
                Assert.True(server.Wait(5000) && server.Result);
                return result;
            }
            finally
            {
                // Closing in finally stops the listener even when an assertion fails.
                listener.Close();
            }
        }

        private static bool IsValidDigest(string header, string method, string user, string password)
        {
            Func<string, string> field = name =>
            {
                // Reads name="value", or an unquoted value up to the next comma. Returns null when
                // the field is absent.
                Match m = Regex.Match(header, name + "=\"?([^\",]*)\"?");
                return m.Success ? m.Groups[1].Value : null;
            };
            // MD5 of the UTF-8 bytes, written as lowercase hex.
            Func<string, string> md5 = text => string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));

            string ha1 = md5(user + ":" + field("realm") + ":" + password);
            string ha2 = md5(method + ":" + field("uri"));
            // For qop auth, the response is MD5(HA1:nonce:nc:cnonce:qop:HA2), where HA1 =
            // MD5(user:realm:password) and HA2 = MD5(method:uri).
            string expected = md5(ha1 + ":" + field("nonce") + ":" + field("nc") + ":" + field("cnonce") + ":" + field("qop") + ":" + ha2);
            // The header must also use the Digest scheme, name the expected user, and echo the
            // opaque value from the challenge unchanged.
            return header.StartsWith("Digest ") && field("username") == user && field("opaque") == "xyz" && field("response") == expected;
        }
    }
}
