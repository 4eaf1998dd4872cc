/*
 * Covers the recordings manager and policy apply progress of the quality management manager,
 * through sessions the fixture opens against its server. The tests drive the recorder side through
 * the fixture's server and read back its outbox and station playbacks to confirm what the library
 * sent. Completed turns each callback-style async call into a value: it passes a handler that
 * stores the event arguments, waits for them and returns them, so a test can check the Uri, Tags
 * or Error of the finished job. Each test opens and closes its own session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.QualityManagement;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.QualityManagement
{
    /// <summary>The recordings manager's jobs against the stand-in's recorder (qualitymanagement.txt).</summary>
    public class RecordingsManagerTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public RecordingsManagerTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        /// <summary>Waits for an async job's completion and hands back its arguments.</summary>
        private static T Completed<T>(Action<EventHandler<T>> start) where T : AsyncCompletedEventArgs
        {
            // The handler writes this on another thread, and WaitFor polls until it is set.
            T done = null;
            start((sender, e) => done = e);
            Assert.True(StandInFixture.WaitFor(() => done != null));
            return done;
        }

        [Fact]
        public void ExportUrisComeOverHttpOrHttpsAndUnknownRecordingIsRefused()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var recordings = QualityManagementManager.GetInstance(session).RecordingsManager;
                // The plain and secure calls return the same path, differing only in scheme.
                Assert.Equal("http://recorder.standin.localhost/export/R-1001.wav", recordings.GetExportUri("R-1001", RecordingMediaType.PrimaryMedia, "", 0).AbsoluteUri);
                Assert.Equal("https://recorder.standin.localhost/export/R-1001.wav", recordings.GetSecureExportUri("R-1001", RecordingMediaType.PrimaryMedia, "", 0).AbsoluteUri);

                var plain = Completed<GetExportUriCompletedEventArgs>(done => recordings.GetExportUriAsync("R-1002", RecordingMediaType.PrimaryMedia, "", 0, done, null));
                Assert.Equal("http://recorder.standin.localhost/export/R-1002.wav", plain.Uri.AbsoluteUri);
                var secure = Completed<GetExportUriCompletedEventArgs>(done => recordings.GetSecureExportUriAsync("R-1002", RecordingMediaType.PrimaryMedia, "", 0, done, null));
                Assert.Equal("https", secure.Uri.Scheme);

                // An unknown recording is refused by the server, while an empty id is rejected
                // before any call, as a missing argument.
                Assert.Throws<IceLibException>(() => recordings.GetExportUri("R-404", RecordingMediaType.PrimaryMedia, "", 0));
                Assert.Throws<ArgumentNullException>(() => recordings.GetSecureExportUri("", RecordingMediaType.PrimaryMedia, "", 0));
            }
        }

        [Fact]
        public void RecordingsEmailGoesOutFromTheAddressOfTheSettingsEvent()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var recordings = QualityManagementManager.GetInstance(session).RecordingsManager;
                var to = new[] { new EmailAddress("bob@standin.localhost", "Bob") };
                // The cc list is null here. The send is kept as an action so it can be retried
                // inside the wait.
                Action send = () => recordings.SendRecordingsEmail(to, null, "Call", "Listen", new[] { "R-1001" }, EmailPriority.High);

                // The settings arrive in event 542 after the manager asks for them (628).
                Assert.True(StandInFixture.WaitFor(() => { try { send(); return true; } catch (NotCachedException) { return false; } }));
                // The outbox entry joins sender, "Name <address>" recipients, an empty cc,
                // subject, body, recording ids and priority with '|'; High shows as
                // EmailImportance_Important.
                Assert.Equal("alice@standin.localhost|Bob <bob@standin.localhost>||Call|Listen|R-1001|EmailImportance_Important", _Fixture.Server.RecordingsOutbox().Last());
                // The count is kept so the failed send below can be shown to add nothing.
                int sent = _Fixture.Server.RecordingsOutbox().Length;

                // The async failure is delivered in Error instead of being thrown, and the outbox
                // length stays the same.
                var refused = Completed<AsyncCompletedEventArgs>(done => recordings.SendRecordingsEmailAsync(to, to, "Call", "Listen", new[] { "R-404" }, EmailPriority.Low, done, null));
                Assert.IsAssignableFrom<IceLibException>(refused.Error);
                Assert.Equal(sent, _Fixture.Server.RecordingsOutbox().Length);
                // An empty recipient list is rejected as an argument error.
                Assert.Throws<ArgumentException>(() => recordings.SendRecordingsEmail(new EmailAddress[0], null, "Call", "Listen", new[] { "R-1001" }, EmailPriority.Normal));

                // A change of the settings reaches the session as another event 542.
                _Fixture.Server.SetRecorderEmail("alice", "alice@standin.localhost", true);
                // Each try sends another email, and the wait ends when the newest entry comes from
                // the recorder address set above.
                Assert.True(StandInFixture.WaitFor(() => { send(); return _Fixture.Server.RecordingsOutbox().Last().StartsWith("recorder@standin.localhost|"); }));
            }
        }

        [Fact]
        public void TagsAreQueriedAddedAndRemoved()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var recordings = QualityManagementManager.GetInstance(session).RecordingsManager;
                // R-1001 starts with the single tag "escalated".
                Assert.Equal(new[] { "escalated" }, recordings.QueryRecordingTags("R-1001"));

                // Adding an existing tag does not duplicate it, so the result is "escalated" and
                // "vip".
                recordings.AddRecordingTags("R-1001", new[] { "vip", "escalated" });
                Assert.Equal(new[] { "escalated", "vip" }, recordings.QueryRecordingTags("R-1001"));
                recordings.RemoveRecordingTags("R-1001", new[] { "escalated" });
                var queried = Completed<QueryRecordingTagsCompletedEventArgs>(done => recordings.QueryRecordingTagsAsync("R-1001", done, null));
                Assert.Equal(new[] { "vip" }, queried.Tags);

                Assert.Throws<IceLibException>(() => recordings.AddRecordingTags("R-404", new[] { "vip" }));
                // A tag made only of whitespace is rejected as an argument error.
                Assert.Throws<ArgumentException>(() => recordings.AddRecordingTags("R-1001", new[] { " " }));
            }
        }

        [Fact]
        public void AttributesAreQueriedAddedModifiedAndRemoved()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var recordings = QualityManagementManager.GetInstance(session).RecordingsManager;
                // R-1001 starts with Queue=Sales and an Outcome attribute, which the steps below
                // change and remove.
                Assert.Equal("Sales", recordings.QueryRecordingAttributes("R-1001")["Queue"]);

                recordings.AddRecordingAttributes("R-1001", new Dictionary<string, string> { { "Agent", "alice" } });
                recordings.ModifyRecordingAttributes("R-1001", new Dictionary<string, string> { { "Queue", "Support" } });
                recordings.RemoveRecordingAttributes("R-1001", new[] { "Outcome" });
                var attributes = recordings.QueryRecordingAttributes("R-1001");
                // Entries are sorted before comparing, so dictionary order does not matter.
                Assert.Equal(new[] { "Agent=alice", "Queue=Support" }, attributes.Select(a => a.Key + "=" + a.Value).OrderBy(a => a));

                // Adding does not overwrite, and only attributes the recording has are modified or removed.
                Assert.Throws<IceLibException>(() => recordings.AddRecordingAttributes("R-1001", new Dictionary<string, string> { { "Queue", "Sales" } }));
                Assert.Throws<IceLibException>(() => recordings.ModifyRecordingAttributes("R-1001", new Dictionary<string, string> { { "Outcome", "Open" } }));
                Assert.Throws<IceLibException>(() => recordings.RemoveRecordingAttributes("R-1001", new[] { "Outcome" }));
                // An empty attribute set is rejected as an argument error.
                Assert.Throws<ArgumentException>(() => recordings.AddRecordingAttributes("R-1001", new Dictionary<string, string>()));
            }
        }

        [Fact]
        public void StationPlaybackStartsAndStops()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var recordings = QualityManagementManager.GetInstance(session).RecordingsManager;
                const string uri = "http://recorder.standin.localhost/export/R-1001.wav";
                // The returned interaction id is what later stops this playback.
                InteractionId callId = recordings.StartStationAudioPlayback(uri, "7001");
                Assert.Equal(new[] { uri }, _Fixture.Server.StationPlaybacks("7001"));

                recordings.StopStationAudioPlayback(callId);
                Assert.Empty(_Fixture.Server.StationPlaybacks("7001"));
                // Once stopped, the same id is refused.
                Assert.Throws<IceLibException>(() => recordings.StopStationAudioPlayback(callId));
                Assert.Throws<IceLibException>(() => recordings.StartStationAudioPlayback(uri, "9999"));
                // An empty station is treated as a missing argument.
                Assert.Throws<ArgumentNullException>(() => recordings.StartStationAudioPlayback(uri, ""));
            }
        }

        [Fact]
        public void PolicyApplyProgressReachesEachWatcherThatStopsWhenItCompletes()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = QualityManagementManager.GetInstance(session);
                // Two progress watchers on one manager share a single server watch.
                var watchers = new[] { new PolicyApplyProgress(manager), new PolicyApplyProgress(manager) };
                // Handlers add to this list on event threads, so every access is locked.
                var seen = new List<string>();

                // A watch that can't start (the session is down) is taken back whole, so once the
                // session is up again the next handler starts it, and the refused one hears nothing.
                Action reconnect = () => session.Connect(new SessionSettings(), new HostSettings(new HostEndpoint("127.0.0.1", _Fixture.Server.Port)),
                    new ICAuthSettings("alice", "alice-secret"), new StationlessSettings());
                session.Disconnect();
                // The add throws while the session is down, and the handler is not kept, so
                // "refused" never appears.
                Assert.ThrowsAny<IceLibException>(() => watchers[0].Updated += (sender, e) => { lock (seen) { seen.Add("refused"); } });
                reconnect();

                foreach (var watcher in watchers)
                {
                    var progress = watcher;
                    // Declared before assignment so the lambda can remove itself.
                    EventHandler<PolicyApplyProgress.UpdateEventArgs> updated = null;
                    updated = (sender, e) =>
                    {
                        // Entries read "index state", for example "0 Processing".
                        lock (seen) { seen.Add(Array.IndexOf(watchers, progress) + " " + e.State.State); }
                        if (e.State.State == EPolicyApplyState.Complete)
                        {
                            // The handler removes itself on Complete, while the event is being
                            // raised.
                            progress.Updated -= updated;
                        }
                    };
                    progress.Updated += updated;
                }

                // Each watcher stops watching from its handler when the apply completes; the other still hears of it.
                _Fixture.Server.ReportPolicyApplyProgress((int)ERecorderPolicyType.Retention, (int)EPolicyApplyState.Processing, 10, 5);
                _Fixture.Server.ReportPolicyApplyProgress((int)ERecorderPolicyType.Retention, (int)EPolicyApplyState.Complete, 10, 10);
                // Four entries: two reports, each heard by both watchers.
                Assert.True(StandInFixture.WaitFor(() => { lock (seen) { return seen.Count == 4; } }));
                // Sorted because the two watchers' handlers may run in either order.
                Assert.Equal(new[] { "0 Complete", "0 Processing", "1 Complete", "1 Processing" }, seen.OrderBy(s => s));
                // States keeps the last reported values per policy type even after every handler
                // has gone; the Complete report had 10 in both counts.
                Assert.Equal(10UL, watchers[1].States[ERecorderPolicyType.Retention].Progress);

                // With both gone the watch was stopped, so a new watcher starts it again.
                ProgressState next = null;
                EventHandler<PolicyApplyProgress.UpdateEventArgs> onNext = (sender, e) => next = e.State;
                // Adding this handler to a watcher whose watch was stopped starts it again, and
                // the Security report proves it arrived.
                watchers[0].Updated += onNext;
                _Fixture.Server.ReportPolicyApplyProgress((int)ERecorderPolicyType.Security, (int)EPolicyApplyState.Gathering, 0, 0);
                Assert.True(StandInFixture.WaitFor(() => next != null));
                Assert.Equal(ERecorderPolicyType.Security, next.Type);

                // A watch whose stop can't reach the server (the session is down) is stopped all the
                // same, so once the session is up again the next handler starts it anew.
                session.Disconnect();
                // Removing the handler throws while the session is down.
                Assert.ThrowsAny<IceLibException>(() => watchers[0].Updated -= onNext);
                reconnect();
                // Cleared so the wait below sees only the report sent after the restart.
                next = null;
                watchers[0].Updated += onNext;
                _Fixture.Server.ReportPolicyApplyProgress((int)ERecorderPolicyType.Retention, (int)EPolicyApplyState.Gathering, 0, 0);
                Assert.True(StandInFixture.WaitFor(() => next != null));
                Assert.Equal(ERecorderPolicyType.Retention, next.Type);
            }
        }

#pragma warning disable 618 // the recorder user calls are obsolete, but still jobs of the library
        /// <summary>
        /// Warning 618 is turned off for the obsolete recorder user calls.
        /// </summary>
        [Fact]
        public void RecorderUserIsRegisteredAndDeregistered()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var recordings = QualityManagementManager.GetInstance(session).RecordingsManager;
                var registered = recordings.RegisterUser();
                // The individual id is "IND-" followed by the login.
                Assert.Equal("IND-alice", registered.IndividualId);
                Assert.True(registered.UniqueId > 0);
                Assert.True(registered.IsIRAdmin && registered.CanSearch && !registered.CanUseQuestionnaires);

                recordings.DeregisterUser();
                // A second deregistration is refused because the user is no longer registered.
                Assert.Throws<IceLibException>(() => recordings.DeregisterUser());
            }
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                // Bob's registration is refused by the server.
                Assert.Throws<IceLibException>(() => QualityManagementManager.GetInstance(session).RecordingsManager.RegisterUser());
            }
        }
#pragma warning restore 618
    }
}
