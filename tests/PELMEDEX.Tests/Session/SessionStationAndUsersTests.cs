/*
 * Drives station and user operations through sessions from the shared StandInFixture and checks
 * both the session's own view and the server's record. It covers station changes and how they show
 * on a second session of the same user, and watching another user's sessions appear and disappear.
 * It also covers one user forcing another's logout, token issue, and the authentication options a
 * server offers before any login. Events are collected into lists under locks and awaited with
 * StandInFixture.WaitFor, because they may arrive on other threads after the call that caused
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Connection.Extensions;
using Xunit;

namespace PELMEDEX.Tests.Session
{
    /// <summary>Station changes, session watches, forced logout, tokens and allowable logins against the stand-in.</summary>
    public class SessionStationAndUsersTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public SessionStationAndUsersTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void StationChangesReachTheSessionAndTheUsersOtherSession()
        {
            // Two sessions of the same user, so a station change made on one can be observed on
            // the other.
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            using (var other = _Fixture.Connect("alice", "alice-secret"))
            {
                var effective = new List<string>();
                int settingsChanged = 0;
                session.EffectiveStationChanged += (s, e) => { lock (effective) effective.Add(e.EffectiveStation); };
                session.StationSettingsChanged += (s, e) => settingsChanged++;
                var otherEffective = new List<string>();
                other.EffectiveStationChanged += (s, e) => { lock (otherEffective) otherEffective.Add(e.EffectiveStation); };

                // EffectiveStation is asserted right after ChangeStation without waiting, while
                // the other session's event is polled.
                session.ChangeStation(new WorkstationSettings("7101", SupportedMedia.Call));
                Assert.Equal("7101", session.EffectiveStation);
                Assert.Equal("7101", session.GetStationInfo().Extension);
                Assert.True(StandInFixture.WaitFor(() => { lock (otherEffective) return otherEffective.Contains("7101"); }));
                Assert.Equal("7101", other.EffectiveStation);

                // With a remote number station, the effective station becomes that number.
                session.ChangeStation(new RemoteNumberSettings(SupportedMedia.Call, "3175550100", false));
                Assert.Equal(StationType.Remote, session.GetStationInfo().Type);
                // Changing the connection mode raises StationSettingsChanged but adds no effective
                // station, so three station changes plus this call give 4 settings events and
                // three effective values.
                session.SetStationConnectionMode(StationConnectionMode.IndependentOfSession, 5);
                Assert.Equal(StationConnectionMode.IndependentOfSession, session.GetStationSettings().StationConnectionMode);
                session.ChangeStation(new StationlessSettings());
                Assert.Equal(new[] { "7101", "3175550100", string.Empty }, effective.ToArray());
                Assert.Equal(4, settingsChanged);

                // The ready flag is checked on the fixture's server rather than on the session.
                session.SetReadyForInteractions();
                Assert.True(_Fixture.Server.IsReadyForInteractions("alice"));

                // A refused change throws and leaves the previous stationless settings in place.
                var refused = Assert.ThrowsAny<IceLibException>(() => session.ChangeStation(new WorkstationSettings("9999", SupportedMedia.Call)));
                Assert.Equal(-2147221496, refused.ErrorCode); // E_I3ERR_UNKNOWN_STATION
                Assert.IsType<StationlessSettings>(session.GetStationSettings());
            }
        }

        [Fact]
        public void SessionWatchSeesOtherSessionsComeAndGo()
        {
            using (var watcher = _Fixture.Connect("alice", "alice-secret"))
            {
                // The watch belongs to the first session and reports events about sessions of the
                // users it watches.
                var watch = new SessionWatch(watcher);
                var added = new List<string>();
                var removed = new List<string>();
                var changed = new List<bool>();
                watch.SessionWatchedUserAdded += (s, e) => { lock (added) added.Add(e.Settings.UserName); };
                watch.SessionWatchedUserRemoved += (s, e) => { lock (removed) removed.Add(e.Settings.UserName); };
                watch.SessionWatchedUserChanged += (s, e) => { lock (changed) changed.Add(e.Login); };

                using (_Fixture.Connect("bob", "bob-secret"))
                {
                    // StartWatching returns the sessions already open for the watched user:
                    // exactly the one opened just above.
                    var current = watch.StartWatching(new[] { new SessionWatchId(SessionWatchType.User, "bob") });
                    Assert.Equal("bob", current.Single().UserName);

                    // A second session raises one Added event and, once disconnected, one Removed
                    // event; Changed fires twice, login true then false.
                    var second = _Fixture.Connect("bob", "bob-secret");
                    Assert.True(StandInFixture.WaitFor(() => { lock (added) return added.Count == 1; }));
                    second.Disconnect();
                    second.Dispose();
                    Assert.True(StandInFixture.WaitFor(() => { lock (removed) return removed.Count == 1; }));
                    Assert.True(StandInFixture.WaitFor(() => { lock (changed) return changed.Count == 2; }));
                    Assert.Equal(new[] { true, false }, changed.ToArray());
                    // Only the first watched session remains after the second one closes.
                    Assert.Single(watch.GetWatchedSessions());

                    // The watched user is switched and the watch is then stopped; IsWatching
                    // confirms the stop.
                    watch.ChangeWatchedSessions(new[] { new SessionWatchId(SessionWatchType.User, "carol") }, null, false);
                    watch.StopWatching();
                    Assert.False(watch.IsWatching());
                }
                // Read after the first watched session was disposed: only the second session's
                // removal is recorded, so nothing was reported after StopWatching.
                Assert.Equal(new[] { "bob" }, removed.ToArray());
            }
        }

        [Fact]
        public void ForcedLogoutTakesTheOtherUsersSessionDownWithItsReason()
        {
            using (var admin = _Fixture.Connect("alice", "alice-secret"))
            using (var victim = _Fixture.Connect("dave", "dave-secret1"))
            {
                // Whole event args are kept so that the reason of the Down change can be asserted.
                var states = new List<ConnectionStateChangedEventArgs>();
                victim.ConnectionStateChanged += (s, e) => { lock (states) states.Add(e); };

                admin.ForceUserLogout("dave");
                Assert.True(StandInFixture.WaitFor(() => { lock (states) return states.Any(e => e.State == ConnectionState.Down); }));
                // The first Down change must carry AdminLogOff as its reason.
                Assert.Equal(ConnectionStateReason.AdminLogOff, states.First(e => e.State == ConnectionState.Down).Reason);
                Assert.Equal(ConnectionState.Down, victim.ConnectionState);
                // The server must hold no session for the logged-out user.
                Assert.Equal(0, _Fixture.Server.SessionCount("dave"));
                // Forcing the logout of an unknown user throws.
                Assert.ThrowsAny<IceLibException>(() => admin.ForceUserLogout("mallory"));
            }
        }

        [Fact]
        public void AuthenticationTokenIsIssuedForTheSessionsUser()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var result = session.GetAuthenticationToken();
                // The fixture's TokenOwner must give the user id, a bar, then the seed returned
                // with the same token.
                Assert.Equal("bob|" + result.AuthenticationTokenSeed, _Fixture.Server.TokenOwner(result.AuthenticationToken));
            }
        }

        [Fact]
        public void AllowableAuthenticationsComeFromTheServerBeforeLogin()
        {
            // Static call that needs only a host and a language, with no session or credentials.
            var allowables = IceLib.Connection.Session.GetAllowableAuthentications(new HostSettings(new HostEndpoint("127.0.0.1", _Fixture.Server.Port)), "en-US");
            Assert.True(allowables.AllowICAuth);
            Assert.False(allowables.AllowWindowsAuth);
            // Only the provider whose method the library supports is offered.
            Assert.Equal("Corporate sign-in", allowables.AuthProviderDefinitions.Single().DisplayName);
            // The answer is kept on this machine for the next start.
            Assert.False(IceLib.Connection.Session.GetCachedAllowableAuthentications("127.0.0.1", "en-US").AllowWindowsAuth);
        }
    }
}
