/*
 * Exercises the session extensions against the fixture's server, opening sessions through the
 * shared class fixture. Each test checks a round trip. Server parameters are read, cached and
 * updated after a server-side change, and custom profile items are set, flushed and read back in a
 * new session. Application requests and responses travel between two sessions' CustomNotification
 * objects, and a password change alters which password the next login accepts. Event handlers
 * store what they receive under a lock, and the test polls with WaitFor until it appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using PELMEDEX.Runtime.Serialization;
using Xunit;

namespace PELMEDEX.Tests.Session
{
    /// <summary>The Session extensions (server parameters, custom profile, custom notifications, password) against the stand-in.</summary>
    public class SessionExtensionTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public SessionExtensionTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void ServerParametersAreReadAndWatchedForChanges()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var parameters = new ServerParameters(session);
                // An unknown name still gets an entry, in request order, marked as not existing.
                var read = parameters.GetServerParameters(new[] { "MaxChatLength", "NoSuchParameter" });
                Assert.Equal("400", read[0].Value);
                Assert.True(read[0].Exists);
                Assert.False(read[1].Exists);

                var changed = new List<ServerParameter>();
                // The list is locked both where the handler adds to it and where the test reads
                // it.
                parameters.ServerParametersChanged += (sender, e) => { lock (changed) changed.AddRange(e.ServerParameters); };
                parameters.StartWatching(new[] { "ConnectionHelpUrl" });
                // After StartWatching, the value comes from the cache without another request.
                Assert.Equal("http://help.standin.localhost/", parameters.GetCachedServerParameter("ConnectionHelpUrl").Value);

                // Changing the value on the server raises ServerParametersChanged, and the cache
                // then holds the new value.
                _Fixture.Server.SetServerParameter("ConnectionHelpUrl", "http://help2.standin.localhost/");
                Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Any(p => p.Value == "http://help2.standin.localhost/"); }));
                Assert.Equal("http://help2.standin.localhost/", parameters.GetCachedServerParameter("ConnectionHelpUrl").Value);
                parameters.StopWatching();
                Assert.False(parameters.IsWatching());
            }
        }

        [Fact]
        public void CustomProfileItemsAreSetFlushedReadAndRemoved()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var profile = CustomProfile.GetLegacyCustomProfile(session);
                Assert.Equal("hello", profile.GetProfileItem("/common", "greeting").Value);

                // Four value types are stored: a string, an int, an int array and a Version.
                profile.SetProfileItem("/common/colours", "background", "blue");
                profile.SetProfileItem("/common/colours", "size", 12);
                profile.SetProfileItem("/common/colours", "shades", new[] { 3, 4 });
                profile.SetProfileItem("/common/colours", "since", new Version(1, 2));
                bool setAsync = false;
                // Set asynchronously; the flag turns true only when the completion reports no
                // error.
                profile.SetProfileItemAsync("/common/colours", "border", "red", (s, e) => setAsync = e.Error == null, null);
                Assert.True(StandInFixture.WaitFor(() => setAsync));
                // The changes persist only through FlushChanges, and the next session reads them
                // back.
                profile.FlushChanges();
            }
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var profile = CustomProfile.GetLegacyCustomProfile(session);
                var items = profile.GetNamespaceContents("/common/colours");
                Assert.Equal("blue", items["background"].Value);
                Assert.Equal(12, items["size"].Value);
                Assert.Equal("red", items["border"].Value);
                Assert.Equal(new[] { 3, 4 }, items["shades"].Value);
                // A stored value of a type other than a simple value or an array of them is not rebuilt; its stored text comes back.
                Assert.Equal(Base64StringSerializer.Serialize(new Version(1, 2)), items["since"].Value);

                // The removal also has to be flushed before another session sees it.
                profile.RemoveProfileItem("/common/colours", "background");
                profile.FlushChanges();
            }
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                // A removed item reads as null, not as an empty value.
                Assert.Null(CustomProfile.GetLegacyCustomProfile(session).GetProfileItem("/common/colours", "background"));
            }
            // An application's profile that was never saved has no file on the server yet: it reads as empty.
            using (var session = _Fixture.Connect("alice", "alice-secret", null, new SessionSettings { ApplicationProfileName = "NeverSaved" }))
            {
                var profile = CustomProfile.GetApplicationCustomProfile(session);
                Assert.False(profile.CheckForApplicationBasedSettings());
                Assert.Null(profile.GetProfileItem("/app", "colour"));
            }
            // An application's profile that was saved reads back in the next session.
            using (var session = _Fixture.Connect("alice", "alice-secret", null, new SessionSettings { ApplicationProfileName = "Themes" }))
            {
                var profile = CustomProfile.GetApplicationCustomProfile(session);
                profile.SetProfileItem("/app", "theme", "dark");
                profile.SetProfileItem("/app", "size", 12);
                profile.FlushChanges();
            }
            using (var session = _Fixture.Connect("alice", "alice-secret", null, new SessionSettings { ApplicationProfileName = "Themes" }))
            {
                var items = CustomProfile.GetApplicationCustomProfile(session).GetNamespaceContents("/app");
                Assert.Equal("dark", items["theme"].Value);
                Assert.Equal(12, items["size"].Value);
            }
            // Another application's profile is read-only; once the session connects again under that
            // application's name, the same profile is its own and can be edited.
            using (var session = _Fixture.Connect("alice", "alice-secret", null, new SessionSettings { ApplicationProfileName = "Viewer" }))
            {
                var other = CustomProfile.GetOtherApplicationCustomProfile(session, "Themes");
                Assert.False(other.CanEditProfileItems);
                // The same session object connects again, this time under the other application's
                // profile name.
                session.Connect(new SessionSettings { ApplicationProfileName = "Themes" }, new HostSettings(new HostEndpoint("127.0.0.1", _Fixture.Server.Port)),
                    new ICAuthSettings("alice", "alice-secret"), new StationlessSettings());
                var own = CustomProfile.GetApplicationCustomProfile(session);
                Assert.True(own.CanEditProfileItems);
                own.SetProfileItem("/app", "theme", "light");
                own.FlushChanges();
                // Keeps the read-only profile object reachable up to here, so it cannot be
                // collected while the session reconnects and its own profile is edited.
                GC.KeepAlive(other);
            }
            using (var session = _Fixture.Connect("alice", "alice-secret", null, new SessionSettings { ApplicationProfileName = "Themes" }))
            {
                Assert.Equal("light", CustomProfile.GetApplicationCustomProfile(session).GetProfileItem("/app", "theme").Value);
            }
        }

        [Fact]
        public void ApplicationRequestReachesTheWatchingSessionAndItsResponseComesBack()
        {
            using (var sender = _Fixture.Connect("alice", "alice-secret"))
            using (var receiver = _Fixture.Connect("bob", "bob-secret"))
            {
                var header = new CustomMessageHeader(CustomMessageType.ApplicationRequest, "standin", "ping");
                var received = new List<CustomMessage>();
                // Both header arrays are empty, so this call on a separate instance adds and
                // removes nothing.
                new CustomNotification(receiver).ChangeWatchedNotifications(new CustomMessageHeader[0], new CustomMessageHeader[0]);
                var handler = new CustomNotification(receiver);
                handler.CustomNotificationReceived += (s, e) => { lock (received) received.Add(e.Message); };
                // The receiver watches the same header the request is built from, so the request
                // reaches this handler.
                handler.StartWatching(new[] { header });

                var responses = new List<CustomMessage>();
                var asker = new CustomNotification(sender);
                asker.CustomNotificationReceived += (s, e) => { lock (responses) responses.Add(e.Message); };
                var request = new CustomRequest(header);
                request.Write("hello bob");
                asker.SendApplicationRequest(request);

                Assert.True(StandInFixture.WaitFor(() => { lock (received) return received.Count == 1; }));
                Assert.Equal("hello bob", received[0].ReadString());

                // Built from the received request; the asker's handler then receives it as an
                // ApplicationResponse.
                var response = new CustomResponse(received[0]);
                response.Write("hello alice");
                handler.SendApplicationResponse(response);
                Assert.True(StandInFixture.WaitFor(() => { lock (responses) return responses.Count == 1; }));
                Assert.Equal(CustomMessageType.ApplicationResponse, responses[0].Header.CustomMessageType);
                Assert.Equal("hello alice", responses[0].ReadString());

                // A response sent from a handler as soon as the request arrives (here one on the asking session) comes back too.
                var quick = new CustomMessageHeader(CustomMessageType.ApplicationRequest, "standin", "quick");
                var answerer = new CustomNotification(sender);
                // Answers from inside the notification handler, while the request is still being
                // delivered.
                answerer.CustomNotificationReceived += (s, e) => { var answer = new CustomResponse(e.Message); answer.Write("at once"); answerer.SendApplicationResponse(answer); };
                answerer.StartWatching(new[] { quick });
                var quickRequest = new CustomRequest(quick);
                quickRequest.Write("quick");
                asker.SendApplicationRequest(quickRequest);
                Assert.True(StandInFixture.WaitFor(() => { lock (responses) return responses.Count == 2; }));
                Assert.Equal("at once", responses[1].ReadString());
                answerer.StopWatching();

                // A server request carries strings only; the stand-in passes it on as a server notification.
                var notice = new CustomMessageHeader(CustomMessageType.ServerNotification, "standin", "notice");
                // Adds the notice header with an empty removal list, then again through the
                // one-argument overload. The original header stays watched throughout.
                handler.ChangeWatchedNotifications(new[] { notice }, new CustomMessageHeader[0]);
                handler.ChangeWatchedNotifications(new[] { notice });
                Assert.True(handler.IsWatching(header));
                var serverRequest = new CustomRequest(notice);
                serverRequest.Write(new[] { "one", "two" });
                // Once a string array has been written, a typed write throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => serverRequest.Write("typed values are refused"));
                asker.SendServerRequestNoResponse(serverRequest);
                // The handler watches the notice header, so the server request arrives as its
                // second message.
                Assert.True(StandInFixture.WaitFor(() => { lock (received) return received.Count == 2; }));
                Assert.Equal(new[] { "one", "two" }, received[1].ReadStrings());
                bool sent = false;
                // The same request is sent again without waiting for it; only an error-free
                // completion is checked.
                asker.SendServerRequestNoResponseAsync(serverRequest, (s, e) => sent = e.Error == null, null);
                Assert.True(StandInFixture.WaitFor(() => sent));
                handler.StopWatching();
            }
        }

        [Fact]
        public void NewPasswordIsNeededForTheNextLoginAndPolicyIsKept()
        {
            using (var session = _Fixture.Connect("carol", "carol-secret1"))
            {
                var security = new IceLib.Connection.Extensions.Security(session);
                var policy = security.GetPasswordPolicy();
                // The policy requires a minimum length of 8 and at least one numeric character.
                Assert.Equal(8, policy.MinimumLength);
                Assert.Equal(1, policy.MinimumNumericCharacters);

                // A six-character password falls below the minimum length and is refused.
                var refused = Assert.ThrowsAny<IceLibException>(() => security.SetPassword("carol-secret1", "short1"));
                Assert.Equal(-2147221243, refused.ErrorCode); // E_I3ERR_PASSWORD_POLICY_VIOLATION
                security.SetPassword("carol-secret1", "carol-secret2");
            }
            // The old password no longer connects. Dispose would run only if Connect succeeded.
            Assert.Throws<IceLibConnectionException>(() => _Fixture.Connect("carol", "carol-secret1").Dispose());
            using (var session = _Fixture.Connect("carol", "carol-secret2"))
            {
                Assert.Equal(ConnectionState.Up, session.ConnectionState);
            }
        }
    }
}
