/*
 * Connects IceLib sessions to the StandInFixture's server on the loopback address and checks the
 * outcomes. These are a successful login with its user, station and versions, the order of the Up
 * and Down states, and automatic reconnection after the server drops the connection. It also
 * checks the error codes for a wrong password, an unknown user and an unknown station. Refused
 * logins must throw IceLibConnectionException and leave the session not Up.
 */
using System.Collections.Generic;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using Xunit;

namespace PELMEDEX.Tests.Session
{
    public class SessionConnectTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public SessionConnectTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        private void Connect(IceLib.Connection.Session session, string user, string password, StationSettings station = null)
        {
            session.Connect(new SessionSettings(), new HostSettings(new HostEndpoint("127.0.0.1", _Fixture.Server.Port)),
                new ICAuthSettings(user, password), station ?? new StationlessSettings());
        }

        [Fact]
        public void ConnectsAsUserFromDataFileAndDisconnects()
        {
            // Written from the event handler under a lock and read only after the session has been
            // disposed.
            var states = new List<ConnectionState>();
            using (var session = new IceLib.Connection.Session())
            {
                session.ConnectionStateChanged += (sender, e) => { lock (states) states.Add(e.State); };

                Connect(session, "alice", "alice-secret");
                Assert.Equal(ConnectionState.Up, session.ConnectionState);
                Assert.Equal("alice", session.UserId);
                // A stationless login is expected to leave the effective station empty.
                Assert.Equal(string.Empty, session.EffectiveStation);
                // The versions come from the version line of the stand-in's server.txt.
                Assert.Equal(new System.Version(16, 1, 0, 0), session.SessionManagerVersion);
                Assert.Equal(new System.Version(16, 1, 0, 0), session.InteractionCenterReleaseVersion);

                session.Disconnect();
                Assert.Equal(ConnectionState.Down, session.ConnectionState);
            }
            lock (states)
            {
                // Other states the event may report are filtered out, so only the order Up then
                // Down is asserted, and that order must still hold after Dispose.
                Assert.Equal(new[] { ConnectionState.Up, ConnectionState.Down }, states.Where(s => s == ConnectionState.Up || s == ConnectionState.Down).ToArray());
            }
        }

        [Fact]
        public void DroppedConnectionGoesDownAndReconnects()
        {
            var states = new List<ConnectionState>();
            // This session comes from the fixture already connected, so the handler added below
            // sees only later changes.
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                session.ConnectionStateChanged += (sender, e) => { lock (states) states.Add(e.State); };
                // A reconnect interval of 1 keeps the retry quick; the 15000 ms wait below must
                // cover both detecting the drop and reconnecting.
                session.SetAutoReconnectInterval(1);

                // The wait passes only once Down has been seen and the most recent state is Up
                // again.
                _Fixture.Server.DropConnections("bob");
                Assert.True(StandInFixture.WaitFor(() => { lock (states) return states.Contains(ConnectionState.Down) && states.Last() == ConnectionState.Up; }, 15000));
                Assert.Equal(ConnectionState.Up, session.ConnectionState);
                // After reconnecting, the server holds exactly one session for the user.
                Assert.Equal(1, _Fixture.Server.SessionCount("bob"));

                // Without auto-reconnect the session stays down.
                session.AutoReconnectEnabled = false;
                // Cleared so that the next wait sees only the states from the second drop.
                lock (states) states.Clear();
                _Fixture.Server.DropConnections("bob");
                Assert.True(StandInFixture.WaitFor(() => { lock (states) return states.Contains(ConnectionState.Down); }));
                // WaitFor returns false after 2500 ms without the session coming back Up, which is
                // what this test expects.
                Assert.False(StandInFixture.WaitFor(() => session.ConnectionState == ConnectionState.Up, 2500));
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (var session = new IceLib.Connection.Session())
            {
                // Connect throws synchronously, and the state check afterwards shows that a
                // refused login does not leave the session Up.
                var ex = Assert.Throws<IceLibConnectionException>(() => Connect(session, "alice", "not-her-password"));
                Assert.Equal(-2147221503, ex.ErrorCode); // E_I3ERR_AUTHENTICATION
                Assert.NotEqual(ConnectionState.Up, session.ConnectionState);
            }
        }

        [Fact]
        public void UnknownUserIsRefused()
        {
            using (var session = new IceLib.Connection.Session())
            {
                var ex = Assert.Throws<IceLibConnectionException>(() => Connect(session, "mallory", "anything"));
                Assert.Equal(-2147221497, ex.ErrorCode); // E_I3ERR_UNKNOWN_USER
                Assert.NotEqual(ConnectionState.Up, session.ConnectionState);
            }
        }

        [Fact]
        public void LoginAtUnknownStationIsRefused()
        {
            using (var session = new IceLib.Connection.Session())
            {
                var ex = Assert.Throws<IceLibConnectionException>(() => Connect(session, "bob", "bob-secret", new WorkstationSettings("9999", SupportedMedia.Call)));
                Assert.Equal(-2147221496, ex.ErrorCode); // E_I3ERR_UNKNOWN_STATION
                Assert.NotEqual(ConnectionState.Up, session.ConnectionState);
            }
        }
    }
}
