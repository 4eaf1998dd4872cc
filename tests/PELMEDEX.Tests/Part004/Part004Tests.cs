using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PELMEDEX.Collections;
using PELMEDEX.IO;
using PELMEDEX.Net;
using PELMEDEX.Threading;
using Xunit;

namespace PELMEDEX.Tests.Part004
{
    public class Part004Tests
    {
        public enum Colour { Red = 1, Green = 2 }

        [Fact]
        public void EnumCheckInfersTheTypeAndThrowsWithAReadableMessage()
        {
            Guard.ArgumentIsValidEnumValue(Colour.Green, "colour");

            var ex = Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentIsValidNonFlagsEnumValue((Colour)7, "colour"));
            Assert.Equal("colour", ex.ParamName);
            Assert.Contains("colour", ex.Message);
        }

        [Flags]
        public enum Access { Read = 1, Write = 2 }

        [Fact]
        public void GuardsThrowTheRightExceptionForEachBrokenRule()
        {
            var empty = Assert.Throws<ArgumentException>(() => Guard.ArgumentNotNullOrEmptyString("", "name"));
            Assert.Equal("name", empty.ParamName);
            Assert.Contains("name", empty.Message);
            Guard.ArgumentInRange(10, "count", 0, 10);
            Assert.Equal("count", Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentInRange(11, "count", 0, 10)).ParamName);
            Guard.ArgumentIsNonNegative(0, "index");
            Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentIsPositive(0, "size"));
            Assert.Throws<InvalidOperationException>(() => Guard.CollectionNotEmpty<int>(new List<int>(), "items"));
            Assert.Throws<ArgumentNullException>(() => Guard.ArgumentCollectionMembersNotNull(new[] { "a", null }, "items"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Guard.CanUseCopyTo(new int[4], 2, 3));
            Guard.ArgumentIsValidEnumValue(Access.Read | Access.Write, "access");
            Assert.Throws<ArgumentOutOfRangeException>(() => Guard.ArgumentIsValidEnumValue((Access)4, "access"));
        }

        [Fact]
        public void SafeTempFileNameGivesAnExistingFile()
        {
            string fileName;
            Assert.True(PathUtilities.TryGetSafeTempFileName(out fileName));
            try
            {
                Assert.True(File.Exists(fileName));
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        public class Person
        {
            public Person(string name, int age) { Name = name; Age = age; }
            [Bindable(true)] public string Name { get; set; }
            [Bindable(true)] public int Age { get; set; }
            public override string ToString() { return Name; }
        }

        public class People : ListBase<Person> { }

        private static People MakePeople()
        {
            var people = new People();
            people.Add(new Person("Smith", 40));
            people.Add(new Person("Jones", 20));
            people.Add(new Person("Sato", 25));
            people.Add(new Person("Brown", 50));
            return people;
        }

        [Fact]
        public void FilterJoinsClausesWithAndBeforeOrAndCanBeRemoved()
        {
            var people = MakePeople();

            people.Filter = "Age > 30 AND Name LIKE 's%' OR Name = 'Jones'";

            Assert.Equal(new[] { "Smith", "Jones" }, people.Select(p => p.Name).ToArray());
            Assert.Equal(new[] { "Sato", "Brown" }, people.ExcludedItems.Select(p => p.Name).ToArray());

            people.RemoveFilter();
            Assert.Equal(4, people.Count);
        }

        [Fact]
        public void FilterNamingAnUnknownPropertyLeavesTheListWhole()
        {
            var people = MakePeople();

            Assert.Throws<ArgumentException>(() => people.Filter = "Height > 3");
            Assert.Equal(4, people.Count);
        }

        [Fact]
        public void SortByOrderByTextUsesEachPropertyInTurn()
        {
            var people = MakePeople();
            people.Add(new Person("Adams", 40));

            people.Sort("Age DESC, Name");

            Assert.Equal(new[] { "Brown", "Adams", "Smith", "Sato", "Jones" }, people.Select(p => p.Name).ToArray());
        }

        [Fact]
        public void SynchronizationContextRunsSendOnItsOwnThreadAndWrapsFailures()
        {
            using (var context = new ThreadSynchronizationContext())
            {
                int callbackThread = 0;
                context.Post(_ => Thread.Sleep(20), null);
                context.Send(_ => callbackThread = Thread.CurrentThread.ManagedThreadId, null);
                Assert.NotEqual(0, callbackThread);
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, callbackThread);

                var ex = Assert.Throws<Exception>(() => context.Send(_ => { throw new InvalidOperationException("boom"); }, null));
                Assert.IsType<InvalidOperationException>(ex.InnerException);
            }
        }

        [Fact]
        public void DigestChallengeIsAnsweredWithTheRightResponse()
        {
            Assert.Equal("welcome", AskListener(HttpAuthenticationModel.Digest, "Digest realm=\"test\", nonce=\"abc123\", qop=\"auth\", opaque=\"xyz\"",
                (auth, method) => IsValidDigest(auth, method, "user", "secret")));
        }

        [Fact]
        public void BasicCredentialsGoWithTheRequest()
        {
            string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:secret"));
            Assert.Equal("welcome", AskListener(HttpAuthenticationModel.Basic, "Basic realm=\"test\"", (auth, method) => auth == expected));
        }

        // Answers 401 with the given challenge until a request carries a valid Authorization header.
        private static string AskListener(HttpAuthenticationModel model, string challenge, Func<string, string, bool> isValid)
        {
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
                    for (int i = 0; i < 4; i++)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        string auth = ctx.Request.Headers["Authorization"];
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

                var client = new HttpRequestResponse("<ping/>", prefix, model);
                client.HttpUserName = "user";
                client.HttpUserPassword = "secret";
                client.UseNetworkCredentials = false;

                string result = client.GetResponse();
                Assert.True(server.Wait(5000) && server.Result);
                return result;
            }
            finally
            {
                listener.Close();
            }
        }

        private static bool IsValidDigest(string header, string method, string user, string password)
        {
            Func<string, string> field = name =>
            {
                Match m = Regex.Match(header, name + "=\"?([^\",]*)\"?");
                return m.Success ? m.Groups[1].Value : null;
            };
            Func<string, string> md5 = text => string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));

            string ha1 = md5(user + ":" + field("realm") + ":" + password);
            string ha2 = md5(method + ":" + field("uri"));
            string expected = md5(ha1 + ":" + field("nonce") + ":" + field("nc") + ":" + field("cnonce") + ":" + field("qop") + ":" + ha2);
            return header.StartsWith("Digest ") && field("username") == user && field("opaque") == "xyz" && field("response") == expected;
        }
    }
}
